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
                int index = 0;
                ImageCodecInfo[] cis = ImageCodecInfo.GetImageEncoders();

                for (; index < cis.Length; index++)
                    if (cis[index].MimeType == "image/tiff") break;


                if (index > 0 && index < cis.Length)
                {
                    var encParams = new EncoderParameters(2);
                    var ie = Encoder.SaveFlag;

                    encParams.Param[1] = new EncoderParameter(ie, (long)EncoderValue.MultiFrame);


                    if (compressed)
                        encParams.Param[0] = new EncoderParameter(ie, (long)EncoderValue.CompressionCCITT3);
                    else
                        encParams.Param[0] = new EncoderParameter(ie, (long)EncoderValue.CompressionNone);

                    var bitmap = (Bitmap)l[0];
                    bitmap.Save(outS, cis[index], encParams);

                    for (int i = 1; i < l.Count; i++)
                    {
                        var image = (Bitmap)l[i];
                        encParams.Param[0] = new EncoderParameter(ie, (long)EncoderValue.FrameDimensionPage);

                        bitmap.SaveAdd(image, encParams);

                    }

                    encParams.Param[0] = new EncoderParameter(ie, (long)EncoderValue.Flush);

                    bitmap.SaveAdd(encParams);
                    bitmap.Dispose();
                }
            }
            else
            {
                Bitmap image = layoutAndPaint(doc, width, height, false);
                image.Save(outS, System.Drawing.Imaging.ImageFormat.Tiff);
                image.Dispose();
            }
        }
    }
}
