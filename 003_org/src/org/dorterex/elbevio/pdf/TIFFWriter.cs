/*
 * Writes a document as TIFF. A single page goes through layoutAndPaint and the GDI+ TIFF encoder.
 * For multiple pages, the bitmaps from multiLayoutAndPaint go to writePages. writePages builds a
 * little-endian TIFF in memory: each page's pixel strip is followed by its IFD. Each IFD is linked
 * in by seeking back and patching the previous next-IFD pointer.
 */
using System.Collections;

using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

using org.dorterex.html.doc;

namespace org.dorterex.elbevio.pdf
{
    public class TIFFWriter : ImageWriter
    {
        public virtual void write(Document doc, int width, int height, bool multipage, Stream outS, bool compressed)
        {
            if (multipage)
            {
                ArrayList l = multiLayoutAndPaint(doc, width, height, false);
                // libgdiplus has no multi-frame encoder (Image.SaveAdd): the pages are written here
                writePages(l, outS, compressed);
            }
            else
            {
                Bitmap image = layoutAndPaint(doc, width, height, false);
                image.Save(outS, System.Drawing.Imaging.ImageFormat.Tiff);
                image.Dispose();
            }
        }

        /// <summary>Writes the page bitmaps as one baseline TIFF: 8-bit RGB, one strip per page,
        /// uncompressed or (compressed) Deflate.</summary>
        private static void writePages(ArrayList pages, Stream outS, bool compressed)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            // "II" marks little-endian byte order, and 42 is the TIFF magic number.
            w.Write((byte) 'I'); w.Write((byte) 'I'); w.Write((short) 42);
            // Remembers where the first-IFD offset sits so it can be patched later. If there are
            // no pages, it stays 0 and the output is just the 8-byte header.
            long nextIfdPointer = ms.Position;
            w.Write(0);
            for (int p = 0; p < pages.Count; p++)
            {
                Bitmap page = (Bitmap) pages[p];
                byte[] rgb = new byte[page.Width * page.Height * 3];
                // Locking as 32bppArgb gives 4 bytes per pixel in B, G, R, A order. Rows are
                // copied one at a time because Stride can exceed Width*4.
                BitmapData bd = page.LockBits(new Rectangle(0, 0, page.Width, page.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                byte[] row = new byte[page.Width * 4];
                for (int y = 0; y < page.Height; y++)
                {
                    System.Runtime.InteropServices.Marshal.Copy(bd.Scan0 + y * bd.Stride, row, 0, row.Length);
                    for (int x = 0; x < page.Width; x++)
                    {
                        // For example, with width 10, pixel x=2, y=1 starts at (10+2)*3 = 36.
                        int o = (y * page.Width + x) * 3;
                        // Swaps blue and red to get RGB order and drops alpha.
                        rgb[o] = row[x * 4 + 2];
                        rgb[o + 1] = row[x * 4 + 1];
                        rgb[o + 2] = row[x * 4];
                    }
                }
                page.UnlockBits(bd);
                if (compressed)
                {
                    MemoryStream z = new MemoryStream();
                    // leaveOpen keeps z readable after disposal, and disposal flushes the final
                    // zlib block. The zlib-wrapped Deflate output matches Compression value 8.
                    using (System.IO.Compression.ZLibStream zs = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Optimal, true))
                    {
                        zs.Write(rgb, 0, rgb.Length);
                    }
                    rgb = z.ToArray();
                }
                uint stripOffset = (uint) ms.Position;
                w.Write(rgb);
                // Pads to an even offset, since TIFF requires IFDs to start on a word boundary.
                if (ms.Position % 2 == 1)
                {
                    w.Write((byte) 0);
                }
                uint bitsOffset = (uint) ms.Position;
                // Three SHORTs do not fit in an entry's 4-byte value field, so tag 258 points at
                // them here.
                w.Write((short) 8); w.Write((short) 8); w.Write((short) 8);
                uint ifd = (uint) ms.Position;
                // Points the previous next-IFD field, or the header's, at this IFD, then returns
                // to write it.
                ms.Position = nextIfdPointer;
                w.Write(ifd);
                ms.Position = ifd;
                // tag, type (3 SHORT, 4 LONG), count, value or offset
                int[,] entries = {
                    {254, 4, 1, 2}, {256, 4, 1, page.Width}, {257, 4, 1, page.Height}, {258, 3, 3, (int) bitsOffset},
                    {259, 3, 1, compressed ? 8 : 1}, {262, 3, 1, 2}, {273, 4, 1, (int) stripOffset}, {277, 3, 1, 3},
                    {278, 4, 1, page.Height}, {279, 4, 1, rgb.Length}, {284, 3, 1, 1}, {297, 3, 2, p | (pages.Count << 16)}};
                // Tags are in ascending order as TIFF requires. Tag 297 packs the page index in
                // the low 16 bits and the count in the high 16 bits, so page 1 of 3 gives 1 |
                // 3<<16.
                w.Write((short) entries.GetLength(0));
                for (int i = 0; i < entries.GetLength(0); i++)
                {
                    w.Write((short) entries[i, 0]); w.Write((short) entries[i, 1]); w.Write(entries[i, 2]);
                    // A single SHORT is masked to 16 bits so it fills the field's first two bytes.
                    // Other values are written as a full int, which for tag 297 puts the page
                    // index before the count.
                    w.Write(entries[i, 1] == 3 && entries[i, 2] == 1 ? (int) (ushort) entries[i, 3] : entries[i, 3]);
                }
                // This IFD's next pointer is patched by the next page, or stays 0 to end the
                // chain.
                nextIfdPointer = ms.Position;
                w.Write(0);
            }
            w.Flush();
            // The file is assembled in memory, so the back-patching never needs to seek in outS.
            ms.WriteTo(outS);
        }
    }
}
