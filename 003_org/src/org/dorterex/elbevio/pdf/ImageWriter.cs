/*
 * Renders a laid-out HTML document into bitmaps on a PD4Device. layoutAndPaint lays the document
 * out at a given width and paints it as one image. The write overloads save that single image as
 * PNG. multiLayoutAndPaint instead paints the document slice by slice for as long as the device
 * asks for a new page, and returns all of the device's results.
 */
using System;
using System.Collections;

using System.Drawing;
using System.Drawing.Imaging;

using System.IO;
using org.dorterex.html.doc;


namespace org.dorterex.elbevio.pdf
{
    public class ImageWriter
    {
        public virtual void write(Document doc, String imageType, int width, int height, StreamWriter outS)
        {
            // Passes on the writer's underlying stream, so the image bytes go straight to the
            // Stream overload.
            write(doc, imageType, width, height, outS.BaseStream);
        }


        public virtual void write(Document doc, String imageType, int width, int height, Stream outS)
        {
            // If height is 0 or less, layoutAndPaint falls back to the document's laid-out height.
            System.Drawing.Bitmap image = layoutAndPaint(doc, width, height, false);
            image.Save(outS, System.Drawing.Imaging.ImageFormat.Png);
            image.Dispose();
        }        

        public ArrayList multiLayoutAndPaint(Document doc, int pageWidth, int pageHeight, bool debug)
        {
            doc.layout(pageWidth);
            PD4Device d = new PD4Device(pageWidth, pageHeight, doc.Height, 0);
            int pageIndex = 0;
            int total_offset = 0;
            do
            {
                if (pageIndex > 0)
                {
                    // clean the device from previous results
                    d.startNewPage();
                    total_offset = d.CurrentOffset;
                }

                d.BgColor = Color.White;
                d.FillRectangle(d.Brush, 0, 0, pageWidth, pageHeight);

                // Painting at -total_offset shifts the content up so that this page's slice lands
                // at y=0. For example, an offset of 1000 paints document rows 1000 and beyond at
                // the top of the device. The clip rectangle starts at the same shifted origin.
                doc.paint(0, -total_offset, new Rectangle(0, -total_offset, pageWidth, pageHeight + total_offset), d);
                pageIndex++;
            }
            while (d.NewPageNeeded);
            return d.Result;
        }

        public Bitmap layoutAndPaint(Document doc, int width, int hx, bool debug)
        {
            doc.layout(width);
            int height = doc.Height;
            if (hx > 0)
            {
                height = hx;
            }

            // Caps the bitmap at 48000 pixels high, whatever the document or caller asks for.
            if (height > 48000)
            {
                height = 48000;
            }
            PD4Device d = new PD4Device(width, width, height, 0);
            d.DevType = 2;

            SupportClass.GraphicsManager.manager.SetColor(d, Color.White);
            d.BgColor = Color.White;
            d.FillRectangle(d.Brush, 0, 0, width, height);
            doc.paint(0, 0, new Rectangle(0, 0, width, height), d);
            d.MyDispose();
            
            // The single painted page is the first entry of the device's result list.
            return (Bitmap)d.Result[0];
        }
    }
}
