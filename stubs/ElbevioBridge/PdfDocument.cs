// Stands in for com.elbevio.PdfDocument of ELBEVIO.jar (with what it has from com.elbevio.pdf.PdfDocumentBase) as
// ElbevioNet's PdfDocument, PdfDocumentBase and Pdf.Open/Write/Save/Merge call it: open PDF bytes, a stream or a URL
// (file:, http(s):) with an optional password, write it (encrypted with a password and the engine's permission bits,
// or not), merge, append, delete pages, and read the pages' sizes and boxes, the permissions, the PDF version and the
// document information. The work goes to PDFsharp. A protected PDF opened with its user password can be read (and
// appended to another) but not changed or written: PDFsharp, like the PDF standard, wants the owner password for that.
// What is not here (overlay, underlay, getPageContent, dumpOutlines, getMetadata, read, computeScope) answers
// java.lang.NoSuchMethodException.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using org.dorterex.elbevio.pdf;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using PdfSharp.Pdf.Security;
using SharpDocument = PdfSharp.Pdf.PdfDocument;

namespace ElbevioBridge
{
    [Java("com.elbevio.PdfDocument", "com.elbevio.pdf.PdfDocumentBase", "java.lang.Object")]
    internal sealed class PdfDocument
    {
        // the engine's permission bits (PD4Constants, AllowPrint = 4|2048) and PDFsharp's settings for them; PDFsharp has
        // none for AllowContentExtraction (512, extraction for accessibility): it always grants it, as PDF 2.0 asks
        private static readonly (int Bit, Func<PdfSecuritySettings, bool> Get, Action<PdfSecuritySettings, bool> Set)[] Permits =
        {
            (PD4Constants.AllowDegradedPrint, s => s.PermitPrint, (s, on) => s.PermitPrint = on),
            (PD4Constants.AllowPrint & ~PD4Constants.AllowDegradedPrint, s => s.PermitFullQualityPrint, (s, on) => s.PermitFullQualityPrint = on),
            (PD4Constants.AllowModify, s => s.PermitModifyDocument, (s, on) => s.PermitModifyDocument = on),
            (PD4Constants.AllowCopy, s => s.PermitExtractContent, (s, on) => s.PermitExtractContent = on),
            (PD4Constants.AllowAnnotate, s => s.PermitAnnotations, (s, on) => s.PermitAnnotations = on),
            (PD4Constants.AllowFillingForms, s => s.PermitFormsFill, (s, on) => s.PermitFormsFill = on),
            (PD4Constants.AllowAssembly, s => s.PermitAssembleDocument, (s, on) => s.PermitAssembleDocument = on),
        };

        private static readonly string[] Boxes = { "MediaBox", "CropBox", "BleedBox", "TrimBox", "ArtBox" };

        private SharpDocument _document;

        /// <summary>PDF bytes (a stream arrives as bytes too); password null: none.</summary>
        public PdfDocument(byte[] pdf, string password)
        {
            _document = Open(pdf, password);
        }

        public PdfDocument(string url, string password) : this(EngineDocument.Fetch(new Uri(url)), password)
        {
        }

        public static void MergePDFs(byte[] pdf1, byte[] pdf2, Stream output)
        {
            var merged = new PdfDocument(pdf1, null);
            merged.Append(new PdfDocument(pdf2, null));
            merged.Write(output);
        }

        /// <summary>Without encryption.</summary>
        public void Write(Stream output) => output.Write(Snapshot());

        /// <summary>Encrypted like the engine's PDFs: RC4 128 bit (PDF 1.4), password as the user password (null: none, only the
        /// permissions protect it), a random owner password.</summary>
        public void Write(Stream output, string password, int permissions)
        {
            var copy = Open(Snapshot(), null);
            copy.SecurityHandler.SetEncryptionToV2With128Bits(); // before the passwords, which would pick AES and PDF 1.6
            copy.SecuritySettings.UserPassword = password ?? "";
            copy.SecuritySettings.OwnerPassword = Convert.ToBase64String(RandomNumberGenerator.GetBytes(12));
            foreach (var permit in Permits) permit.Set(copy.SecuritySettings, (permissions & permit.Bit) != 0);
            copy.Save(output, false);
        }

        public void Append(PdfDocument other)
        {
            var source = other._document.IsReadOnly ? other._document : PdfReader.Open(new MemoryStream(other.Snapshot()), PdfDocumentOpenMode.Import);
            foreach (var page in source.Pages) _document.AddPage(page);
        }

        /// <summary>Deletes page pageNumber (1: the first); answers the number of pages left.</summary>
        public int DeletePage(int pageNumber)
        {
            _document.Pages.Remove(Page(pageNumber - 1));
            return _document.PageCount;
        }

        public int GetNumberOfPages() => _document.PageCount;

        /// <summary>The media box's size in points; pageIndex 0: the first page.</summary>
        public PageSize GetPageSize(int pageIndex)
        {
            var box = GetPageBox(pageIndex, "MediaBox");
            return new PageSize(Math.Abs(box[2] - box[0]), Math.Abs(box[3] - box[1]));
        }

        /// <summary>The box as the PDF has it (llx, lly, urx, ury); a missing one is the crop box, a missing crop box the media box.</summary>
        public float[] GetPageBox(int pageIndex, string boxName)
        {
            var page = Page(pageIndex);
            var name = boxName?.TrimStart('/');
            if (!Boxes.Contains(name)) throw new JavaThrowable("java.lang.IllegalArgumentException", "not a page box: " + boxName);
            while (name != "MediaBox" && !page.Elements.ContainsKey("/" + name)) name = name == "CropBox" ? "MediaBox" : "CropBox";
            var box = page.Elements.GetRectangle("/" + name);
            return new[] { (float)box.X1, (float)box.Y1, (float)box.X2, (float)box.Y2 };
        }

        /// <summary>The engine's bits that the document grants: all for one that is not protected.</summary>
        public int GetPermissions()
        {
            var handler = _document.SecurityHandler.Elements;
            var p = handler.ContainsKey("/P") ? handler.GetInteger("/P") : -1;
            return Permits.Where(x => x.Get(_document.SecuritySettings)).Sum(x => x.Bit) | (p & PD4Constants.AllowContentExtraction);
        }

        public string GetPdfFormatVersion() => _document.Version / 10 + "." + _document.Version % 10;

        public string GetTitle() => _document.Info.Title;

        public void SetTitle(string title) => _document.Info.Title = title;

        public string GetAuthor() => _document.Info.Author;

        public void SetAuthor(string author) => _document.Info.Author = author;

        public string GetSubject() => _document.Info.Subject;

        public void SetSubject(string subject) => _document.Info.Subject = subject;

        public string GetKeywords() => _document.Info.Keywords;

        public void SetKeywords(string keywords) => _document.Info.Keywords = keywords;

        public string GetCreator() => _document.Info.Creator;

        public void SetCreator(string creator) => _document.Info.Creator = creator;

        public string GetProducer() => _document.Info.Producer;

        public string GetCreationDate() => Date(_document.Info.CreationDate);

        public void SetModDate() => _document.Info.ModificationDate = DateTime.Now;

        public string GetModDate() => Date(_document.Info.ModificationDate);

        /// <summary>ISO 8601 (2024-05-01T12:00:00+02:00); null: none.</summary>
        private static string Date(DateTime date) =>
            date == DateTime.MinValue ? null : date.ToString("yyyy-MM-dd'T'HH:mm:ssK", CultureInfo.InvariantCulture);

        private PdfPage Page(int index) => index >= 0 && index < _document.PageCount
            ? _document.Pages[index]
            : throw new JavaThrowable("java.lang.IndexOutOfBoundsException", "Index: " + index + ", Size: " + _document.PageCount);

        /// <summary>The document as PDF bytes without encryption. PDFsharp saves a document only once: it goes on from these bytes.</summary>
        private byte[] Snapshot()
        {
            if (_document.IsReadOnly) throw new JavaThrowable("java.io.IOException", "the document was opened with its user password: changing or writing it needs the owner password");
            _document.SecurityHandler.SetEncryptionToNoneAndResetPasswords();
            var bytes = new MemoryStream();
            _document.Save(bytes, false);
            _document = Open(bytes.ToArray(), null);
            return bytes.ToArray();
        }

        /// <summary>For changes; a protected PDF opened with its user password only for reading (PDFsharp's import mode).</summary>
        private static SharpDocument Open(byte[] pdf, string password)
        {
            try
            {
                try { return PdfReader.Open(new MemoryStream(pdf), password, PdfDocumentOpenMode.Modify); }
                catch (PdfReaderException) { return PdfReader.Open(new MemoryStream(pdf), password, PdfDocumentOpenMode.Import); }
            }
            catch (Exception e) when (e is PdfReaderException || e is InvalidOperationException)
            {
                throw new JavaThrowable("java.io.IOException", e.Message, e);
            }
        }
    }
}
