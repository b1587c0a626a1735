/*
 * Gives a Graphics-like drawing surface that works in one of two modes, picked by the constructor.
 * Built with a StreamWriter, it creates a PD4OutputStream over that writer and forwards drawing,
 * clipping, fonts, page breaks, links, forms and document metadata to it, truncating float
 * coordinates to ints. Built with pixel sizes, it leaves the stream null and paints through GDI+
 * into bitmaps collected in Result: one per page, or one covering the whole document when DevType
 * is 2. Members that draw in both modes test ous == null to choose the path; members that forward
 * without that test work only in stream mode. Copies made by create share the stream, the page
 * list, the saved-state stack and the current canvas.
 */
using System;
using System.Collections;
using System.Text;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using org.dorterex.elbevio;
using org.dorterex.cache;
using org.dorterex.font;

using Font = System.Drawing.Font;
using Image = System.Drawing.Image;
using Color = System.Drawing.Color;
using Rectangle = System.Drawing.Rectangle;

namespace org.dorterex.elbevio.pdf
{
	public class PD4Device
	{
        /// <summary>
        /// Writer handed to the stream-mode constructor; MyDispose closes it last.
        /// </summary>
        StreamWriter  os;
        /// <summary>
        /// Output stream that receives every stream-mode call; null in bitmap mode, and that null
        /// is the mode test used throughout.
        /// </summary>
        PD4OutputStream ous;
        int            userSpaceWidth;
        /// <summary>
        /// Current font; init sets a 12-point Serif default, and setFont replaces it only when
        /// given a non-null font.
        /// </summary>
        Font           f;
        Color          fg = Color.White;
        Color          bg = Color.Black;
        /// <summary>
        /// Current brush and pen. Their setters and the FgColor/BgColor setters keep them in step
        /// with fg and bg. The drawing methods use the pen or brush passed to them, not these
        /// fields; the one exception is DrawString in bitmap mode, which falls back to this brush
        /// when given null.
        /// </summary>
        SolidBrush     brush = new SolidBrush(Color.Black);
        Pen            pen = Pens.Black;
        /// <summary>
        /// Last path passed to the Clip setter. The Clip getter does not read it back.
        /// </summary>
        GraphicsPath   cp = null;
        /// <summary>
        /// -1 until the first drawImage(img, x, y) call reads the Block environment variable; then
        /// 0 if it is unset or empty, 1 otherwise. It is cached per instance, so each copy reads
        /// the variable again.
        /// </summary>
        int            ih          = -1;
        /// <summary>
        /// Width of the last non-null clip set in stream mode, truncated to int; -1 after a null
        /// clip.
        /// </summary>
        int            repWidth    = -1;
        /// <summary>
        /// Cached by the Context property the first time it is read.
        /// </summary>
        Graphics       context     = null;

        // bitmap mode (ImageWriter): no PDF stream; pages are painted into bitmaps
        ArrayList      result;
        /// <summary>
        /// Graphics of the bitmap now being painted; created on demand by Canvas and disposed by
        /// startNewPage or MyDispose.
        /// </summary>
        Graphics       canvas;
        /// <summary>
        /// GraphicsState objects pushed by Save and popped by Restore in bitmap mode; shared with
        /// copies, so saves and restores must nest across all of them.
        /// </summary>
        System.Collections.Stack states;
        /// <summary>
        /// Set through DevType; 2 makes one bitmap of the full documentHeight, and any other value
        /// makes page-sized bitmaps of bitmapHeight.
        /// </summary>
        int            devType;
        int            bitmapHeight;
        /// <summary>
        /// Full document height in pixels; sizes the bitmap when DevType is 2 and ends paging in
        /// NewPageNeeded.
        /// </summary>
        int            documentHeight;
        /// <summary>
        /// Top of the current page within the document; startNewPage advances it by bitmapHeight.
        /// </summary>
        int            offset;


        /// <summary>
        /// Stream-mode constructor: builds the output stream over os, then sets width, insets and
        /// line thickness on it, and clips to the whole document.
        /// </summary>
        public PD4Device(StreamWriter os, Size pageSize, Rectangle pageInsets, Rectangle originalPageInsets, 
                         int userSpaceWidth,
                         int multicolumn, Hashtable extraProps, int gap, bool idle) 
        {
            // init must run first so a font exists before anything else is configured.
            init();
            debug("PD4Device(StreamWriter, Size ... bg: ");
            this.os = os;
            // originalPageInsets is passed to the stream constructor and then set again through
            // the property, with pageInsets set after it; a caller reading the insets later sees
            // pageInsets.
            this.ous = new PD4OutputStream(os, idle, pageSize, originalPageInsets, extraProps, multicolumn, gap);

            ous.setUserSpaceWidth(userSpaceWidth);
            ous.OriginalPageInsets = originalPageInsets;
            ous.PageInsets = pageInsets;
            ous.LineThickness = -1;

            this.userSpaceWidth = userSpaceWidth;
            // The clip starts as the full document: from (0,0), userSpaceWidth wide and as tall as
            // the stream reports the document to be.
            RectangleF rect = new RectangleF(0, 0, userSpaceWidth, ous.ActualDocumentHeight-0);
            Clip = SupportClass.CreateGraphicsPath(rect);
        }


        /// <summary>Bitmap mode: paints pages of width x height pixels (DevType 2: one image of the
        /// whole document height) into the bitmaps of Result.</summary>
        public PD4Device(int width, int height, int documentHeight, int offset)
        {
            // No stream is created, so ous stays null and every dual-mode member takes its bitmap
            // path. No clip is set here.
            init();
            this.userSpaceWidth = width;
            this.bitmapHeight = height;
            this.documentHeight = documentHeight;
            this.offset = offset;
            // Starts empty; the first drawing call adds the first page through Canvas.
            result = new ArrayList();
            states = new System.Collections.Stack();
        }

        /// <summary>The device type: 2 paints the whole document into one bitmap.</summary>
        public int DevType {
            set { devType = value; }
        }

        /// <summary>The painted pages (bitmap mode).</summary>
        public ArrayList Result {
            get { return result; }
        }

        /// <summary>
        /// Creates a bitmap the first time it is needed after construction or after startNewPage.
        /// For example, width 800 and height 1000 gives an 800x1000 ARGB page; with DevType 2 and
        /// documentHeight 3500 it gives one 800x3500 image. Each new bitmap is appended to result,
        /// which owns it, and anti-aliasing is switched on for shapes and text.
        /// </summary>
        Graphics Canvas {
            get {
                if (canvas == null) {
                    Bitmap page = new Bitmap(userSpaceWidth, devType == 2 ? documentHeight : bitmapHeight, PixelFormat.Format32bppArgb);
                    // The page joins Result before anything is drawn on it, so CurrentPageNumber
                    // counts a page as soon as any drawing touches it.
                    result.Add(page);
                    canvas = Graphics.FromImage(page);
                    canvas.SmoothingMode = SmoothingMode.AntiAlias;
                    canvas.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                }
                return canvas;
            }
        }

        /// <summary>
        /// Copy constructor used by create. The copy shares the stream, writer, page list, state
        /// stack and paging fields with gr2, and takes gr2's font.
        /// </summary>
        protected internal PD4Device(PD4Device gr2) 
        {
            init();
            f = gr2.f;
            os = gr2.os;
            ous = gr2.ous;
            result = gr2.result;
            states = gr2.states;
            devType = gr2.devType;
            bitmapHeight = gr2.bitmapHeight;
            documentHeight = gr2.documentHeight;
            offset = gr2.offset;
            // In bitmap mode the copy draws on gr2's Graphics. Reading gr2.Canvas also creates
            // gr2's first page if it has none. Because the object is shared, clip and transform
            // changes made through the copy act on the parent too.
            if (ous == null) canvas = gr2.Canvas;
            debug("PD4Device(PD4Device... bg: ");
            // The width must be set before Clip: the Clip getter on gr2 builds its rectangle from
            // gr2's width, and in bitmap mode the setter applies the clip to the canvas already
            // taken over above.
            this.userSpaceWidth = gr2.userSpaceWidth;
            Clip    = gr2.Clip;
            if (ous != null) ous.LineThickness = -1;

        }

        /// <summary>
        /// Resets the font and the stored clip path; each constructor calls it before copying or
        /// setting any other state.
        /// </summary>
        void init () 
        {
            f     = new Font("Serif", 12, FontStyle.Regular, GraphicsUnit.Point);
            cp    = null;
        }

        public void AddMetafileComment(byte[] b) {
			throw new Exception("Not implemented yet");
        }

        public GraphicsContainer BeginContainer() {
            throw new Exception("Not implemented yet");
        }

        public GraphicsContainer BeginContainer (
            Rectangle   dstrect,
            Rectangle   srcrect,
            GraphicsUnit unit
            ) {
            throw new Exception("Not implemented yet");
        }

        public GraphicsContainer BeginContainer (
            RectangleF   dstrect,
            RectangleF   srcrect,
            GraphicsUnit unit
            ) {
            throw new Exception("Not implemented yet");
        }

        public void Clear (Color color) {
            debug("Clear(Color color)");
		}
		
        /// <summary>
        /// In stream mode the getter asks the stream, so it can differ from the cached field.
        /// </summary>
        public virtual int UserSpaceWidth {
            set {
                // Bitmap mode only stores the width; bitmaps already created keep their size.
                if (ous == null) { this.userSpaceWidth = value; return; }
                ous.setUserSpaceWidth(value);
                this.userSpaceWidth = value;
                // In stream mode a width change also resets the clip to the full document at the
                // new width.
                Rectangle rect = new Rectangle(0, 0, value, ous.ActualDocumentHeight-0);
                Clip = SupportClass.CreateGraphicsPath(rect); 
            }
            get {
                if (ous == null) return userSpaceWidth;
                return ous.getUserSpaceWidth();
            }
        }

        /// <summary>
        /// Forwards without a null check, like the other forwarding-only members below, so it may
        /// be called only on a device built with a writer.
        /// </summary>
        public virtual Rectangle PageInsets{ 
            set {  this.ous.PageInsets = value;}
        }

        /// <summary>
        /// In bitmap mode this is one page height, not the document height.
        /// </summary>
        public virtual int UserSpaceHeight{
            get{return ous == null ? bitmapHeight : ous.UserSpaceHeight;}
        }

        public virtual string AuthorName {
            set {
                ous.AuthorName = value;
            }
        }

        public virtual string DocumentTitle {
            set {
                ous.DocumentTitle = value;
            }
        }


        /// <summary>
        /// Always starts at (0,0), because the Clip getter builds a fresh rectangle from the width
        /// and the document height.
        /// </summary>
        public RectangleF ClipBounds {
            
            get {
                return Clip.GetBounds();
            }
        }

        public GraphicsPath Clip { 
            get {
                // In bitmap mode the height is documentHeight; in stream mode it is the stream's
                // current document height.
                RectangleF rect = new RectangleF(0, 0, UserSpaceWidth, (ous == null ? documentHeight : ous.ActualDocumentHeight)-0);
                return SupportClass.CreateGraphicsPath(rect);
            }
            set {
                
                // Remembered in both modes before the mode test.
                cp = value;
                if (ous == null) {
                    // In bitmap mode the clip goes straight to the Graphics; if no page exists
                    // yet, this creates one.
                    if (cp != null) Canvas.SetClip(cp); else Canvas.ResetClip();
                    return;
                }
                if (cp != null) {
                    RectangleF bounds = value.GetBounds();
                    ous.Clip = cp;
                    // Bounds width truncated to int, for example 612.8 becomes 612. A null value
                    // leaves the stream's clip unchanged.
                    repWidth = (int) bounds.Width;
                } 
                else{
                    repWidth    = -1;               
                }
            }
        }

        public virtual int NeededScrollDistance{
            get{
                return ous.NeededScrollDistance;
            }
        }
        

        /// <summary>
        /// In stream mode the clip is rebuilt at the new height before the stream learns that
        /// height; its X and Y come from ClipBounds, which are 0.
        /// </summary>
        public virtual int ActualDocumentHeight{
            set{
                if (ous == null) { documentHeight = value; return; }
                RectangleF clipBounds = ClipBounds;
                if (Clip != null) {
                    RectangleF rect = new RectangleF(clipBounds.X, clipBounds.Y, 
                                                     UserSpaceWidth, value);
                    Clip = SupportClass.CreateGraphicsPath(rect);
                }
                ous.ActualDocumentHeight = value;
            }
        }

        public virtual  bool NewPageNeeded {
            get{
                // In bitmap mode, with bitmapHeight 1000 and documentHeight 2500, offset 0 and
                // offset 1000 give true, while offset 2000 gives false because 3000 is not below
                // 2500. DevType 2 never needs a second page.
                if (ous == null) return devType != 2 && offset + bitmapHeight < documentHeight;
                return ous.NewPageNeeded;
            }
        }

        public static bool VersionOlder14 {
            get {
                return false;
            }
        }
        
        public virtual int CurrentOffset{
            get{
                if (ous == null) return offset;
                return ous.CurrentOffset;
            }
        }

        public virtual StringBuilder CallParameters{ 
            set{this.ous.CallParameters = value;}
        }

        public virtual ResourceCache DataCache{ 
            set{this.ous.DataCache = value;}
        }

        public virtual bool Rtl{
            get{return ous.Rtl;}
            set{ous.Rtl = value;}
        }
        
        /// <summary>
        /// In bitmap mode this counts bitmaps created so far: 0 before any drawing, and
        /// startNewPage does not raise it until something is drawn on the next page.
        /// </summary>
        public virtual int CurrentPageNumber{
            get{return ous == null ? result.Count : ous.PageCount;}
        }

        public virtual string Description{ 
            set{this.ous.Description = value;}
        }

        public virtual string Keywords{ 
            set{this.ous.Keywords = value;}
        }

        public virtual int PageBreaksNr{ get{ 
        return this.ous.PageBreaksNr;}
        }

        public virtual bool ImgSplitEnabled {
            get{return ous.ImgSplitEnabled;}
        }
        /// <summary>
        /// The setter copies the brush colour into bg; the BgColor setter goes the other way and
        /// builds a new SolidBrush.
        /// </summary>
        public SolidBrush Brush {
            get {
                return brush;
            }
            set {
                brush = value;
                bg = brush.Color;
            }
        }

        /// <summary>
        /// The setter copies the pen colour into fg; the FgColor setter builds a new Pen from the
        /// colour.
        /// </summary>
        public Pen Pen {
            get {
                return pen;
            }
            set {
                pen = value;
                fg = pen.Color;
            }
        }

        public Color FgColor {
            get {
                return fg;
            }
            set {
                fg = value;
                pen = new Pen(fg);
            }
        }

        public Color BgColor {
            get {
                return bg;
            }
            set {
                bg = value;
                brush = new SolidBrush(bg);
            }
        }

        /// <summary>
        /// Read once from SupportClass and cached; it is used only to measure region bounds in the
        /// DrawImage overloads that take point arrays.
        /// </summary>
        public Graphics Context {
            get {
                if (context == null) {
                    context = SupportClass.Context;
                }
                return context;
            }
        }

        protected internal static void debug(String str) {
        }
        public virtual double getScaleFactor(int pageNumber)
        {
            return ous.getScaleFactor(pageNumber);
        }
        public virtual double getScaleFactor()
        {
            return ous.getScaleFactor();
        }

        public virtual int computeWidthByHeight(int height)
        {
            return ous.computeWidthByHeight(height);
        }

        public PD4Device create(){
            return new PD4Device(this);
        }

        /// <summary>
        /// Width and height are not used: the copy is only shifted by (x, y). In bitmap mode that
        /// shift acts on the shared canvas.
        /// </summary>
        public PD4Device create(int x, int y, int width, int height)
        {
            debug("create(int x, int y, int width, int height) " +
                    x + " " + y);
            PD4Device newGr = new PD4Device(this);
            newGr.TranslateTransform(x, y);
            return newGr;
        }

        public void interpolateImages(bool mode)
        {
            ous.interpolateImages(mode);
        }

        /// <summary>
        /// A null font is ignored. Bitmap mode keeps only the field; the stream also receives the
        /// font in stream mode.
        /// </summary>
        public void setFont(Font f) {
            if (f != null) {
                this.f = f;
                debug("setFont(Font)"+f.ToString());
                if (ous != null) ous.setFont(f);
            }
        }
        
        /// <summary>
        /// Takes the Font from the metrics object for the field, while the stream receives the
        /// metrics object itself.
        /// </summary>
        public virtual void setFont(PD4FontMetrics fm)
        {
            if (fm != null) {
                debug("setFont(PD4FontMetrics) "+fm.FontFace);
                this.f = fm.Font;
                if (ous != null) ous.setFont(fm);
            }
        }


        public Font Font {
            set {
                setFont(value);
            }
            get {
                return f;
            }
        }

        /// <summary>
        /// Returns its argument unchanged.
        /// </summary>
        public Font getFontMetrics(Font f) {
            return f;
        }
        
        public virtual bool probe(int y, int height){
            return ous.probe(y,height);
        }

        public void Save() {
            // Bitmap mode pushes a GDI+ state onto the shared stack, which creates a page if none
            // exists; stream mode hands the save to the stream.
            if (ous == null) { states.Push(Canvas.Save()); return; }
            ous.saveContext();
        }

        public void Restore() {
            // Restoring with an empty stack does nothing in bitmap mode.
            if (ous == null) { if (states.Count > 0) Canvas.Restore((GraphicsState) states.Pop()); return; }
            ous.restoreContext();
		}

        public void TranslateTransform(float x, float y) {
            debug("translateTransform(float, float) x: " + x + ", y: " + y);
            if (ous == null) { Canvas.TranslateTransform(x, y); return; }
            // The origin moves by truncated whole units, so a shift of 0.9 is dropped entirely.
            ous.moveOrigin((int)x, (int)y);
        }

        /// <summary>
        /// Reduces the destination shape to its bounding box. The first point opens the path and
        /// the rest are joined by lines. For example, (0,0), (100,0), (120,50) gives bounds
        /// 0,0,120x50, and the image is stretched into that axis-aligned box rather than being
        /// skewed.
        /// </summary>
        public void DrawImage(Image img, System.Drawing.Point[] shape) {
            byte[] b = new byte[shape.Length];
            for (int i = 0; i < b.Length; i++) {
                b[i] = (byte)((i == 0) ? PathPointType.Start : PathPointType.Line);
            }
            GraphicsPath gp = new GraphicsPath(shape, b);
            Region r = new Region(gp);
            RectangleF rect = r.GetBounds(Context);
            DrawImage(img, rect);
		}

        public void DrawImage(Image img, PointF[] shape) {
            byte[] b = new byte[shape.Length];
            for (int i = 0; i < b.Length; i++) {
                b[i] = (byte)((i == 0) ? PathPointType.Start : PathPointType.Line);
            }
            GraphicsPath gp = new GraphicsPath(shape, b);
            Region r = new Region(gp);
            RectangleF rect = r.GetBounds(Context);
            DrawImage(img, rect);
		}

		public void DrawImage(Image img, Point point) {
            DrawImage(img, point.X, point.Y);
		}

        public void DrawImage(Image img, PointF point) {
            DrawImage(img, point.X, point.Y);
		}

        public void DrawImage(Image img, Rectangle rect) {
            doDrawImage(img, rect.X, rect.Y, rect.Width, rect.Height);
		}

        /// <summary>
        /// Each coordinate is truncated toward zero, for example 10.7 becomes 10 and -0.5 becomes
        /// 0.
        /// </summary>
        public void DrawImage(Image img, RectangleF rect) {
            doDrawImage(img, (int)rect.X, (int)rect.Y,
                        (int)rect.Width, (int)rect.Height);
		}

		/// <summary>
		/// The shape becomes a bounding box as above; the source rectangle and unit are passed on,
		/// and the overloads they lead to end at the IntPtr overload.
		/// </summary>
		public void DrawImage(Image img, Point[] shape, Rectangle r2, GraphicsUnit gu) {
            byte[] b = new byte[shape.Length];
            for (int i = 0; i < b.Length; i++) {
                b[i] = (byte)((i == 0) ? PathPointType.Start : PathPointType.Line);
            }
            GraphicsPath gp = new GraphicsPath(shape, b);
            Region r = new Region(gp);
            RectangleF r1 = r.GetBounds(Context);
            DrawImage(img, r1, new RectangleF(r2.X, r2.Y, r2.Width, r2.Height), gu);
		}

		public void DrawImage(Image img, PointF[] shape, RectangleF r2, GraphicsUnit gu) {
            byte[] b = new byte[shape.Length];
            for (int i = 0; i < b.Length; i++) {
                b[i] = (byte)((i == 0) ? PathPointType.Start : PathPointType.Line);
            }
            GraphicsPath gp = new GraphicsPath(shape, b);
            Region r = new Region(gp);
            RectangleF r1 = r.GetBounds(Context);
            DrawImage(img, r1, r2, gu);
		}

        public void DrawImage(Image img, int x, int y) {
            drawImage(img, x, y);
        }

        public void DrawImage(Image img, float x, float y) {
			drawImage(img, (int)x, (int)y);
		}

		public void DrawImage(Image img, Rectangle dest,
				int x, int y, int w, int h, 
				GraphicsUnit gu) {
			DrawImage(img, dest, x, y, w, h, gu,
					null, null, (IntPtr)0);
		}

		public void DrawImage(Image img, Rectangle dest,
				float x, float y, float w, float h, 
				GraphicsUnit gu) {
			DrawImage(img, dest, x, y, w, h, gu,
					null, null, (IntPtr)0);
		}


		public void DrawImage(Image img, Point[] shape, Rectangle srcRect,
			   GraphicsUnit @gu, ImageAttributes ia,
			   Graphics.DrawImageAbort handler) {
			DrawImage(img, shape, srcRect, gu, ia, handler, 0);
		}

        public void DrawImage(Image img, PointF[] shape, RectangleF srcRect,
			   GraphicsUnit @gu, ImageAttributes ia,
			   Graphics.DrawImageAbort handler) {
			DrawImage(img, shape, srcRect, gu, ia, handler, 0);
		}

        public void DrawImage(Image img, PointF[] shape, RectangleF srcRect,
			   GraphicsUnit gu, ImageAttributes ia) {
			DrawImage(img, shape, srcRect, gu, ia, null);
		}

        public void DrawImage(Image img, Rectangle dest,
				float x, float y, float w, float h, 
				GraphicsUnit gu, ImageAttributes ia) {
			DrawImage(img, dest, x, y, w, h, gu, ia, null);
        }

        public void DrawImage(Image img, Rectangle dest,
				int x, int y, int w, int h, 
				GraphicsUnit gu, ImageAttributes ia) {
			DrawImage(img, dest, x, y, w, h, gu, ia, null, (IntPtr)0);
		}

        public void DrawImage(Image img, Rectangle dest,
				int x, int y, int w, int h, 
				GraphicsUnit gu, ImageAttributes ia,
				Graphics.DrawImageAbort handler) {
			DrawImage(img, dest, x, y, w, h, gu, ia, handler, (IntPtr)0);
        }

        public void DrawImage(Image img, Rectangle dest,
				float x, float y, float w, float h, 
				GraphicsUnit gu, ImageAttributes ia,
				Graphics.DrawImageAbort handler) {
			DrawImage(img, dest, x, y, w, h, gu, ia, handler, (IntPtr)0);
        }

		public void DrawImage(Image img, Rectangle r1, Rectangle r2, GraphicsUnit gu) {
            DrawImage(img, r1, r2.X, r2.Y, r2.Width, r2.Height, gu);
		}

		public void DrawImage(Image img, RectangleF r1, RectangleF r2, GraphicsUnit gu) {
            DrawImage(img, new Rectangle((int)r1.X, (int)r1.Y,
                        (int)r1.Width, (int)r1.Height),
                    r2.X, r2.Y, r2.Width, r2.Height, gu);
		}

		/// <summary>
		/// Uses the full image bounds in pixels as the source rectangle. The call passes through
		/// the RectangleF, float and IntPtr overloads and ends in doDrawImage with the truncated
		/// destination.
		/// </summary>
		public void DrawImage(Image img, int x, int y, 
                              int w, int h) {
			GraphicsUnit gu = GraphicsUnit.Pixel;
            DrawImage(img, new RectangleF(x, y, w, h), 
                      img.GetBounds(ref gu),
                      GraphicsUnit.Pixel);
		}

		public void DrawImage(Image img, float x, float y,
                              float w, float h) {
			GraphicsUnit gu = GraphicsUnit.Pixel;
            DrawImage(img, new RectangleF(x, y, w, h), 
                      img.GetBounds(ref gu),
                      GraphicsUnit.Pixel);
		}

		public void DrawImage(Image img, int x, int y, 
				Rectangle srcRect, GraphicsUnit gu) {
			DrawImage(img, new Rectangle(x, y,
						srcRect.Width, srcRect.Height), 
						srcRect, gu);
		}

		public void DrawImage(Image img, float x, float y, 
				RectangleF srcRect, GraphicsUnit gu) {
			DrawImage(img, new RectangleF(x, y, srcRect.Width, 
						srcRect.Height), 
						srcRect, gu);
		}

		/// <summary>
		/// Bounding box of the shape, truncated to an int rectangle; cbdata is wrapped into an
		/// IntPtr for the last overload.
		/// </summary>
		public void DrawImage(Image img, Point[] shape, Rectangle srcRect,
			   GraphicsUnit @gu, ImageAttributes ia,
			   Graphics.DrawImageAbort handler, int cbdata) {
            byte[] b = new byte[shape.Length];
            for (int i = 0; i < b.Length; i++) {
                b[i] = (byte)((i == 0) ? PathPointType.Start : PathPointType.Line);
            }
            GraphicsPath gp = new GraphicsPath(shape, b);
            Region r = new Region(gp);
            RectangleF r1 = r.GetBounds(Context);
            DrawImage(img, new Rectangle((int) r1.X, (int) r1.Y,
                    (int) r1.Width, (int) r1.Height), 
                    srcRect.X, srcRect.Y, srcRect.Width, srcRect.Height,
                    gu, ia, handler, new IntPtr(cbdata));
		}

		public void DrawImage(Image img, PointF[] shape, RectangleF srcRect,
			   GraphicsUnit @gu, ImageAttributes ia,
			   Graphics.DrawImageAbort handler, int cbdata) {
            byte[] b = new byte[shape.Length];
            for (int i = 0; i < b.Length; i++) {
                b[i] = (byte)((i == 0) ? PathPointType.Start : PathPointType.Line);
            }
            GraphicsPath gp = new GraphicsPath(shape, b);
            Region r = new Region(gp);
            RectangleF r1 = r.GetBounds(Context);
            DrawImage(img, new Rectangle((int) r1.X, (int) r1.Y,
                    (int) r1.Width, (int) r1.Height), 
                    srcRect.X, srcRect.Y, srcRect.Width, srcRect.Height,
                    gu, ia, handler, new IntPtr(cbdata));
		}

		public void DrawImage(Image img, Rectangle dest,
				float x, float y, float w, float h, 
				GraphicsUnit gu, ImageAttributes ia,
				Graphics.DrawImageAbort handler, IntPtr cbdata) {
			DrawImage(img, dest, (int) x, (int) y, (int) w, (int) h,
						gu, ia, handler, cbdata);
		}

		/// <summary>
		/// Every overload with a source rectangle ends here. Only the destination rectangle is
		/// passed on: the source rectangle, unit, attributes, abort handler and callback data are
		/// not read.
		/// </summary>
		public void DrawImage(Image img, Rectangle dest,
				int x, int y, int w, int h, 
				GraphicsUnit gu, ImageAttributes ia,
				Graphics.DrawImageAbort handler, IntPtr cbdata) {
			doDrawImage(img, dest.X, dest.Y,
						dest.Width, dest.Height);
            debug("drawImage(Image dest...)");
		}

		public void DrawImageUnscaled(Image img, Point p) {
			DrawImage(img, p.X, p.Y);
		}

		public  void DrawImageUnscaled(Image img, Rectangle dest) {
			DrawImage(img, dest);
		}

		public  void DrawImageUnscaled(Image img, int x, int y) {
			DrawImage(img, x, y);
		}

		public  void DrawImageUnscaled(Image img, int x, int y,
				int w, int h) {
			GraphicsUnit g = GraphicsUnit.Pixel;
            DrawImage(img, new RectangleF(x, y, w, h),
					img.GetBounds(ref g), g);
		}

		public  void DrawLine(Pen pen,
				Point p1, Point p2) {
			DrawLine(pen,
					p1.X, p1.Y,
					p2.X, p2.Y);
		}

		public  void DrawLine(Pen pen, 
				PointF p1, PointF p2) {
			DrawLine(pen, 
					p1.X, p1.Y,
					p2.X, p2.Y);
		}

		/// <summary>
		/// Lines are drawn one segment per call. The int overload is the one that draws; the Point,
		/// PointF and float overloads all arrive here, and floats are truncated.
		/// </summary>
		public  void DrawLine(Pen pen, 
				int x1, int y1, int x2, int y2) {
			debug("drawLine(int, int, int, int)"+x1+","+y1+","+x2+","+y2);
			if (ous == null) { Canvas.DrawLine(pen, x1, y1, x2, y2); return; }
			// In stream mode only the pen colour reaches the stream; width, dash style and caps
			// are not passed.
			ous.setLineColor(pen.Color, false);
			ous.drawLine(x1, y1, x2, y2);
		}

		public void DrawLine(Pen pen, 
				float x1, float y1, float x2, float y2) {
			DrawLine(pen, (int) x1, (int) y1, (int) x2, (int) y2);
        }

        public  void DrawBeziers(Pen pen,
				Point[] points) {
			// Walks cubic segments that share end points: 7 points give two curves (0-3 and 3-6),
			// while 6 points give one curve, and points 4 and 5 are skipped.
			for (int i = 0; i < points.Length - 3; i += 3) {
				int j = i + 1;
				Point ptA = points[i];
				Point ptB = points[j];
				j++;
				Point ptC = points[j];
				j++;
				Point ptD = points[j];
				DrawBezier(pen,
						ptA, ptB, ptC, ptD);
			}			
		}

		public  void DrawBeziers(Pen pen,
				PointF[] points) {
			for (int i = 0; i < points.Length - 3; i += 3) {
				int j = i + 1;
				PointF ptA = points[i];
				PointF ptB = points[j];
				j++;
				PointF ptC = points[j];
				j++;
				PointF ptD = points[j];
				DrawBezier(pen,
						ptA, ptB, ptC, ptD);
			}			
		}

		/// <summary>
		/// A null array or one with fewer than two points draws nothing; n points give n-1
		/// segments.
		/// </summary>
		public  void DrawLines(Pen pen,
				Point[] points) {
			if (points != null && points.Length > 1) {
				for (int i = 0; i < points.Length - 1; i++) {
					DrawLine(pen,
							points[i], points[i + 1]);
				}
			}
		}

		public  void DrawLines(Pen pen,
				PointF[] points) {
			if (points != null && points.Length > 1) {
				for (int i = 0; i < points.Length - 1; i++) {
					DrawLine(pen,
							points[i], points[i + 1]);
				}
			}
		}

		/// <summary>
		/// Joins the path's points with straight lines, so curve control points become vertices and
		/// a closed figure is not joined back to its start.
		/// </summary>
		public void DrawPath(Pen pen,
				GraphicsPath path) {
                     DrawLines(pen, path.PathPoints);
		}

		/// <summary>
		/// Draws the open chain and then the closing edge, so 3 points give segments 0-1, 1-2 and
		/// 2-0.
		/// </summary>
		public  void DrawPolygon(Pen pen,
				Point[] points) {
			if (points != null && points.Length > 1) {
				for (int i = 0; i < points.Length - 1; i++) {
					DrawLine(pen,
							points[i], points[i + 1]);
				}
				DrawLine(pen,
						points[points.Length - 1], points[0]);
			}
		}

		public  void DrawPolygon(Pen pen,
				PointF[] points) {
			if (points != null && points.Length > 1) {
				for (int i = 0; i < points.Length - 1; i++) {
					DrawLine(pen,
							points[i], points[i + 1]);
				}
				DrawLine(pen,
						points[points.Length - 1], points[0]);
			}
		}

		public  void DrawRectangle(Pen pen,
				Rectangle r) {
			DrawRectangle(pen,
					r.X, r.Y, r.Width, r.Height);
		}

		public  void DrawRectangle(Pen pen, 
				int x, int y, int w, int h) {
			if (ous == null) { Canvas.DrawRectangle(pen, x, y, w, h); return; }
			ous.setLineColor(pen.Color, false);
			ous.drawRectangle(x, y, w, h);
		}

		/// <summary>
		/// Bitmap mode draws with float precision, while stream mode truncates each value.
		/// </summary>
		public  void DrawRectangle(Pen pen,
				float x, float y, float w, float h) {
			if (ous == null) { Canvas.DrawRectangle(pen, x, y, w, h); return; }
			ous.setLineColor(pen.Color, false);
			ous.drawRectangle((int)x, (int)y, (int) w, (int) h);
		}

		public  void DrawRectangles(Pen pen,
				Rectangle[] r) {
			for (int i = 0; i < r.Length; i++) {
				DrawRectangle(pen,
						r[i].X, r[i].Y,
						r[i].Width, r[i].Height);
			}
		}

		public  void DrawRectangles(Pen pen,
				RectangleF[] r) {
			for (int i = 0; i < r.Length; i++) {
				DrawRectangle(pen,
						r[i].X, r[i].Y,
						r[i].Width, r[i].Height);
			}
		}

		public  void DrawEllipse(Pen pen,
				Rectangle r) {
			DrawEllipse(pen,
					r.X, r.Y, r.Width, r.Height);
		}

		public  void DrawEllipse(Pen pen,
				RectangleF r) {
			DrawEllipse(pen,
					r.X, r.Y, r.Width, r.Height);
		}

		public  void DrawEllipse(Pen pen,
				int x, int y, int w, int h) {
			if (ous == null) { Canvas.DrawEllipse(pen, x, y, w, h); return; }
			ous.setLineColor(pen.Color, false);
			ous.drawOval(x, y, w, h, false);
		}

		public  void DrawEllipse(Pen pen,
				float x, float y, float w, float h) {
			DrawEllipse(pen,
					(int) x, (int) y, (int) w, (int) h);
		}

		public  void DrawArc(Pen pen,
				Rectangle r, float a1, float a2) {
			DrawArc(pen,
					r.X, r.Y, r.Width, r.Height, a1, a2);
		}

		public  void DrawArc(Pen pen,
				RectangleF r, float a1, float a2) {
			DrawArc(pen,
					r.X, r.Y, r.Width, r.Height, a1, a2);
		}

		public  void DrawArc(Pen pen,
				int x, int y, int w, int h, int a1, int a2) {
			DrawArc(pen,
					(float) x, (float) y, (float) w, (float) h, (float) a1, (float) a2);
		}

		public  void DrawArc(Pen pen,
				float x, float y, float w, float h, 
				float a1, float a2) {
			debug("drawArc(...)");
		}

		public void DrawPie(Pen pen,
				Rectangle r, float a1, float a2) {
			DrawArc(pen,
					r.X, r.Y, r.Width, r.Height, a1, a2);
		}

		public  void DrawPie(Pen pen,
				RectangleF r, float a1, float a2) {
			DrawArc(pen,
					r.X, r.Y, r.Width, r.Height, a1, a2);
		}

		public  void DrawPie(Pen pen,
				int x, int y, int w, int h, int a1, int a2) {
			DrawArc(pen,
					x, y, w, h, a1, a2);
		}

		public  void DrawPie(Pen pen,
				float x, float y, float w, float h, 
				float a1, float a2) {
			debug("drawArc(...)");
		}

		public  void DrawIcon(Icon icon, Rectangle r) {
			DrawIcon(icon, r.X, r.Y);
		}

		public void DrawIcon(Icon icon, int x, int y) {
			debug("drawIcon(...)");
		}

		public  void DrawIconUnstretched(Icon icon, Rectangle targetRect) {
			DrawIcon(icon, targetRect);
		}

        public void DrawBezier(Pen pen, Point a, Point b, Point c, Point d) {
			DrawBezier(pen,
					a.X, a.Y, b.X, b.Y, c.X, c.Y, d.X, d.Y);
        }

		public  void DrawBezier(Pen pen, PointF a, PointF b, PointF c, PointF d) {
			DrawBezier(pen,
					a.X, a.Y, b.X, b.Y, c.X, c.Y, d.X, d.Y);
		}

		public  void DrawBezier(Pen pen, float ax, float ay, float bx, 
			                    float by, float cx, float cy, float dx, float dy) {
			debug("drawBezier(...)");
		}

		public  void DrawClosedCurve(Pen pen,
				Point[] p) {
			DrawClosedCurve(pen,
					p, 0, FillMode.Winding);
		}

		public  void DrawClosedCurve(Pen pen,
				PointF[] p) {
			DrawClosedCurve(pen,
					p, 0, FillMode.Winding);
		}
			
		public void DrawClosedCurve(Pen pen,
				Point[] p, float a, FillMode b) {
			debug("drawClosedCurve(...)");
		}

		public void DrawClosedCurve(Pen pen,
				PointF[] p, float a, FillMode b) {
			debug("drawClosedCurve(...)");
		}

		public void DrawCurve(Pen pen,
				Point[] p) {
			DrawCurve(pen,
					p, 0, 0, 0);
		}

		public void DrawCurve(Pen pen,
				PointF[] p) {
			DrawCurve(pen,
					p, 0, 0, 0);
		}

		public void DrawCurve(Pen pen,
				Point[] p, float a) {
			DrawCurve(pen,
					p, 0, 0, a);
		}

		public void DrawCurve(Pen pen,
				PointF[] p, float a) {
			DrawCurve(pen,
					p, 0, 0, a);
		}

		public void DrawCurve(Pen pen,
				PointF[] p, int x, int y) {
			DrawCurve(pen,
					p, x, y, 0);
		}

		public void DrawCurve(Pen pen,
				Point[] p, int x, int y, float a) {
			debug("drawCurve(...)");
		}

		public void DrawCurve(Pen pen,
				PointF[] p, int x, int y, float a) {
			debug("drawCurve(...)");
		}

		public  void FillClosedCurve(Brush brush,
				Point[] p) {
			FillClosedCurve(brush,
					p, FillMode.Winding, 0);
		}

		public  void FillClosedCurve(Brush b,
				PointF[] p) {
			FillClosedCurve(b,
					p, FillMode.Winding, 0);
		}

		public  void FillClosedCurve(Brush b,
				Point[] p, FillMode a) {
			FillClosedCurve(b,
					p, a, 0);
		}

		public  void FillClosedCurve(Brush b,
				PointF[] p, FillMode a) {
			FillClosedCurve(b,
					p, a, 0);
		}

		public  void FillClosedCurve(Brush b,
				Point[] p, FillMode a, float bb) {
			debug("fillClosedCurve(...)");
		}

		public  void FillClosedCurve(Brush b,
				PointF[] p, FillMode a, float bb) {
			debug("fillClosedCurve(...)");
		}

		public  void FillPath(Brush b,
				GraphicsPath path) {
			FillPolygon(b,
					path.PathPoints);
		}

		public  void FillPie(Brush b,
				Rectangle r, float a, float bb) {
			FillPie(b,
					r.X, r.Y, r.Width, r.Height,
					a, bb);
		}

		public  void FillPie(Brush b,
				int x, int y, int w, int h,
				int a, int bb) {
			FillPie(b,
					(float) x, (float) y, (float) w, (float) h, (float) a, (float) bb);
		}

		public  void FillPie(Brush b,
				float x, float y, float w, float h,
				float a, float bb) {
			debug("fillPie(...)");
		}

		public  void FillRectangle(Brush b,
				Rectangle r) {
			FillRectangle(b,
					r.X, r.Y, r.Width, r.Height);
		}

		public  void FillRectangle(Brush b,
				RectangleF r) {
			FillRectangle(b,
					r.X, r.Y, r.Width, r.Height);
		}


		/// <summary>
		/// In stream mode the fill takes its colour from the line colour set on the stream. Only a
		/// SolidBrush updates that colour; any other brush fills with whatever colour was set last.
		/// </summary>
		public  void FillRectangle(Brush b,
				int x, int y, int w, int h) {
			if (ous == null) { Canvas.FillRectangle(b, x, y, w, h); return; }
			if (b is SolidBrush) {
				ous.setLineColor(((SolidBrush) b).Color, false);
			}
			ous.fillRectangle(x, y, w, h);
		}

		public  void FillRectangle(Brush b,
				float x, float y, float w, float h) {
			FillRectangle(b,
					(int) x, (int) y, (int) w, (int) h);
		}

		public  void FillRectangles(Brush b,
				Rectangle[] r) {
			for (int i = 0; i < r.Length; i++) {
				FillRectangle(b,
						r[i].X, r[i].Y, r[i].Width, r[i].Height);
			}
		}

		public  void FillRectangles(Brush b,
				RectangleF[] r) {
			for (int i = 0; i < r.Length; i++) {
				FillRectangle(b,
						r[i].X, r[i].Y, r[i].Width, r[i].Height);
			}
		}

		public  void FillEllipse(Brush b,
				Rectangle r) {
			FillEllipse(b,
					r.X, r.Y, r.Width, r.Height);
		}

		public  void FillEllipse(Brush b,
				RectangleF r) {
			FillEllipse(b,
					r.X, r.Y, r.Width, r.Height);
		}

		public  void FillEllipse(Brush b,
				int x, int y, int w, int h) {
			if (ous == null) { Canvas.FillEllipse(b, x, y, w, h); return; }
			if (b is SolidBrush) {
				ous.setLineColor(((SolidBrush) b).Color, false);
			}
			ous.drawOval(x, y, w, h, true);
		}

		public  void FillEllipse(Brush b,
				float x, float y, float w, float h) {
			FillEllipse(b, (int) x, (int) y, (int) w, (int) h);
		}

		public  void FillPolygon(Brush b,
				Point[] p) {
			FillPolygon(b,
					p, FillMode.Winding);
		}

		public  void FillPolygon(Brush b,
				PointF[] p) {
			FillPolygon(b,
					p, FillMode.Winding);
		}

		/// <summary>
		/// In stream mode the fill mode is not passed on; only the points, as parallel x and y
		/// arrays, and the brush colour reach the stream.
		/// </summary>
		public  void FillPolygon(Brush b,
				Point[] p, FillMode a) {
			if (ous == null) { Canvas.FillPolygon(b, p, a); return; }
			int[] x = new int[p.Length];
			int[] y = new int[p.Length];
			for (int i = 0; i < p.Length; i++) {
				x[i] = p[i].X;
				y[i] = p[i].Y;
			}
			if (b is SolidBrush) {
				ous.setLineColor(((SolidBrush) b).Color, false);
			}
			ous.fillPolygon(x, y, p.Length);
		}

		public  void FillPolygon(Brush b,
				PointF[] p, FillMode a) {
			if (ous == null) { Canvas.FillPolygon(b, p, a); return; }
			int[] x = new int[p.Length];
			int[] y = new int[p.Length];
			for (int i = 0; i < p.Length; i++) {
				x[i] = (int) p[i].X;
				y[i] = (int) p[i].Y;
			}
			if (b is SolidBrush) {
				ous.setLineColor(((SolidBrush) b).Color, false);
			}
			ous.fillPolygon(x, y, p.Length);
		}

		public void FillRegion(Brush brush, Region region) {
			debug("fillRegion()");
		}

		/// <summary>
		/// The point is the text baseline in both modes. Every DrawString overload ends here.
		/// </summary>
		public  void DrawString(String s, 
				Font f, 
				Brush b, 
			    PointF p) {
			if (ous == null) {
				// p is on the baseline
				Font font = f ?? this.f;
				// Converts the font size to pixels: a 12-point font at 96 dpi gives 12 * 96 / 72 =
				// 16 pixels, while a pixel-unit font is used as is.
				float em = font.Unit == GraphicsUnit.Pixel ? font.Size : font.SizeInPoints * Canvas.DpiY / 72f;
				// Scales the em height by the family's ascent ratio; for example, a cell ascent of
				// 1800 on an em height of 2048 gives about 14.1 pixels at 16 pixels per em.
				float ascent = em * font.FontFamily.GetCellAscent(font.Style) / font.FontFamily.GetEmHeight(font.Style);
				// GDI+ places text by the top of its line, so the ascent is subtracted to put the
				// baseline on p.Y. The typographic format avoids the extra padding of the default
				// format. A null font or brush falls back to the device's own.
				Canvas.DrawString(s, font, b ?? brush, p.X, p.Y - ascent, StringFormat.GenericTypographic);
				return;
			}
			if (b is SolidBrush) {
				ous.setLineColor(((SolidBrush) b).Color, false);
			}
			// In stream mode the font argument is ignored: text uses whatever font was last given
			// to setFont, at truncated coordinates.
			ous.drawText((int) p.X, (int) p.Y, s, false);
			debug("drawString(string' ... ) s: '"+ s+"' y: " + p.Y);
		}

		/// <summary>
		/// Only the rectangle's top-left corner is used, and it is taken as the baseline point;
		/// there is no wrapping or alignment. The StringFormat overloads below likewise drop the
		/// format.
		/// </summary>
		public  void DrawString(String s, 
				Font f, 
				Brush b, 
				RectangleF r) {
			DrawString(s,
					f, b,
					new PointF(r.X, r.Y));
			debug("drawString(String ... )");
		}

		public void DrawString(String s, 
				Font f, 
				Brush b, 
				PointF p, 
				StringFormat sf) {
			DrawString(s,
					f, b, p);
			debug("drawString(String ... )");
		}

		public  void DrawString(String s, 
				Font f, 
				Brush b, 
				RectangleF r, 
				StringFormat sf) {
			DrawString(s,
					f, b, new PointF(r.X, r.Y));
			debug("drawString(String ... )");
		}

		public  void DrawString(String s,
				Font f, Brush b,
				float x, float y) {
			DrawString(s,
					f, b, new PointF(x, y));
		}

		public  void DrawString(String s,
				Font f, Brush b,
				float x, float y,
				StringFormat sf) {
			DrawString(s,
					f, b,
					new PointF(x, y));
			debug("drawString(String ... )");
		}

		public virtual void addBookmark(int y, String destination, 
								 String destinationLabel) {
			this.ous.addBookmark(y, destination, destinationLabel);
		}

		public virtual void addDestination(int y, String destination) {
			this.ous.addDestination(y, destination);
		}

		public virtual void addBookmark(int y, int level,
								 String destinationLabel, int hash) { 
			this.ous.addBookmark(y, level, destinationLabel, hash);
		}
        
        public virtual void addHyperlink(Rectangle position, String href, 
                                  Uri base_Renamed, String destinationLabel) {
            this.ous.addHyperlink(position, href, base_Renamed, destinationLabel);
        }

        /// <summary>
        /// Draws at the image's own size. The image's hash code, as text, is passed as the last
        /// argument to the stream.
        /// </summary>
        public bool drawImage(Image img, int x, int y) {
            debug("drawImage(x, y, ...)");
            
            // The environment check happens before the mode test, so it runs once per instance
            // even in bitmap mode.
            if (ih < 0) {
                String envVar = null;
                envVar = System.Environment.GetEnvironmentVariable("Block");
                if (envVar == null || (envVar.Length == 0)) {
                    ih = 0;
                } else {
                    ih = 1;
                }
            }

            if (ous == null) { Canvas.DrawImage(img, x, y); return true; }
            RectangleF clip = this.ClipBounds;
            // With Block set and a clip of positive width, the clip width is passed as the target
            // width (for example 612 for a 612-wide clip); otherwise -1 is passed for both width
            // and height.
            if (clip.Width > 0 && ih > 0) {
                this.ous.drawImage(img, x, y, (int) this.ClipBounds.Width, -1,
						 null, String.Empty + img.GetHashCode());

            } else {
                this.ous.drawImage(img, x, y, -1, -1, 
						 null, String.Empty + img.GetHashCode());
            }

            return true;
        }

        public virtual void registerImage(System.Drawing.Image img, int width, int height,
                                   bool isRadio, bool checked_Renamed,
                                   String identifier) {
            debug("registerImage");
                                    
			this.ous.registerImage(img, width, height,
                                   isRadio, checked_Renamed, identifier);
		}

        public virtual bool embedImage(byte[] data, byte[] header, String path,
            int x, int y,
            int width, int height,
			int xwidth, int xheight,
			String hash, bool grayscale) {
            debug("doDrawImage(" + 
                    width + ", " +
                    height);
			this.ous.embedImage(data, header, x, y,
                width, height, xwidth, xheight, path, hash, grayscale);
			return true;
		}
        
        public virtual bool embedPageBackgroundImage(byte[] data, byte[] header, String path,
            int x, int y,
            int width, int height,
            int xwidth, int xheight,
            String hash, bool grayscale) {
            debug("doDrawBackgroundImage(" +
                    width + ", " +
                    height);
			this.ous.embedPageBackgroundImage(data, header, x, y,
                width, height, xwidth, xheight, path, hash, grayscale);
			return true;
		}

        public virtual bool drawPageBackgroundImage(Image img,
            int x, int y,
            int width, int height,
            String path) {
            debug("doDrawBackgroundImage(" +
                    width + ", " +
                    height);
                this.ous.drawPageBackgroundImage(img, x, y,
                    width, height, null, path);
			return true;
        }

		/// <summary>
		/// Passes the image's hash code, as text, as the path argument.
		/// </summary>
		private bool doDrawImage(Image img, int x, int y, int width, int height) {
            debug("doDrawImage(" + 
                    width + ", " +
                    height);
			this.drawImage(img, x, y,
						width, height,
						 String.Empty + img.GetHashCode());
			return true;
		}

        /// <summary>
        /// Scales the image into the given width and height in both modes.
        /// </summary>
        public virtual bool drawImage(System.Drawing.Image img,
            int x, int y, int width, int height, String path) {
            debug("drawImage(" +
                    width + ", " +
                    height);
                if (ous == null) { Canvas.DrawImage(img, x, y, width, height); return true; }
                this.ous.drawImage(img, x, y,
                        width, height,
                         null,
                         path);
            return true;
        }

        /// <summary>
        /// Bitmap mode disposes the Graphics but keeps the bitmap in Result. The next drawing call
        /// then opens a new page through Canvas.
        /// </summary>
        public virtual void startNewPage(){
            if (ous == null) {
                if (canvas != null) canvas.Dispose();
                canvas = null;
                // Moves the page window down by one page height; NewPageNeeded compares this
                // offset with documentHeight.
                offset += bitmapHeight;
                return;
            }
            this.ous.startNewPage();
            // In stream mode the clip is rebuilt from the stream's new current offset, and the
            // setter passes that rectangle to the stream.
            Rectangle rect = new Rectangle(0, ous.CurrentOffset,
                                     UserSpaceWidth, ous.ActualDocumentHeight-0);
            Clip = SupportClass.CreateGraphicsPath(rect);

            debug("startNewPage() - clip: "+ClipBounds);
        }

        /// <summary>
        /// Releases the canvas first, then closes the stream and finally the writer it was built
        /// on. An IOException from the writer is ignored. The bitmaps in Result are not disposed
        /// here.
        /// </summary>
        public void MyDispose() {
            debug("PD4Device.myDispose()");
            debug("PD4Device.myDispose() -> close(false)");
            if (canvas != null) {
                canvas.Dispose();
                canvas = null;
            }
            if (ous != null) {
                ous.Close();
            }
            if (os != null) {
                try {
                    os.Close();
                } catch (IOException) {
            }
        }}

        public override String ToString() {
            return this.GetType().FullName +
                    "[font : " + SupportClass.GraphicsManager.manager.GetFont(this) +
                    "; foreground: " + SupportClass.GraphicsManager.manager.GetColor(this) +
                    "; gState : ...]";
        }

        public virtual void updateInsets(Rectangle pageInsets) {
            this.ous.PageInsets = pageInsets;
        }
        
        public virtual void embedFontsFrom(String from) {
            this.ous.embedFonts(from);
        }
        
        public virtual String ttfLocation() {
            return this.ous.ttfLocation();
        }

        public virtual bool shouldEmbedTTFs() {
            return this.ous.shouldEmbedFonts();
        }

        public virtual void enableImgSplit(bool b) {
            this.ous.enableImgSplit(b);
        }

        /// <summary>
        /// A positive newWidth updates only the cached field, not the UserSpaceWidth setter, so the
        /// clip is left unchanged; the stream receives the width in every case.
        /// </summary>
        public  virtual void pageBreak(int y, int newWidth, String newPageSize, bool multicolumn) {
            if (newWidth > 0) {
                this.userSpaceWidth = newWidth;
            }
            this.ous.markPageBreak(y, newWidth, newPageSize, multicolumn);
        }

        /// <summary>
        /// Marks a break at y with no change of width, page size or column layout.
        /// </summary>
        public virtual void pageBreak(int y) {
            this.ous.markPageBreak(y, -1, null, false);
        }

        public virtual void printHeaderAndFooter(PD4PageMark header, PD4PageMark footer) {
            this.ous.printHeaderAndFooter(header, footer);
        }

        /// <summary>
        /// Header and footer watermarks are checked independently, so both, one or neither may be
        /// drawn. A null mark, a null URL or a URL whose text is empty is skipped.
        /// </summary>
        public virtual void printWatermarks(PD4PageMark header, PD4PageMark footer,
            Uri documentBase, bool debugOn)
        {
            if (header != null) {
                Uri whUrl;
                if ((whUrl = header.WatermarkUrl) != null && whUrl.ToString().Length > 0) {
                    this.ous.drawWatermarkImage(documentBase, whUrl.ToString(),
                        header.WatermarkBounds, header.WatermarkOpacity, debugOn);
                }
            }
            if (footer != null) {
                Uri wfUrl;
                if ((wfUrl = footer.WatermarkUrl) != null && wfUrl.ToString().Length > 0) {
                    this.ous.drawWatermarkImage(documentBase, wfUrl.ToString(),
                        footer.WatermarkBounds, footer.WatermarkOpacity, debugOn);
                }
            }

        }

        public virtual void startHtmlHeaderFooterObject(int pageNumber) {
            this.ous.startHtmlHeaderFooterObject(pageNumber);
        }

        public virtual void resetOrigin() {
            this.ous.resetOrigin();
        }

        public virtual void shiftOriginToBottom(double physOffsetFromPageBottom, int pixelOffsetFromPageBottom) {
            this.ous.shiftOriginToBottom(physOffsetFromPageBottom, pixelOffsetFromPageBottom);
        }

        public virtual void shiftOrigin(int delta) {
            this.ous.shiftOrigin(delta);
        }
        
        public virtual void setPassword(String password, int permissions, bool isStrong) {
            this.ous.setPassword(password, permissions, isStrong);
        }

        public void rotate(double theta) {
            PD4Device.debug("PD4Device.rotate(...)");
        }

        public void scale(double sx, double sy) {
        PD4Device.debug("PD4Device.scale(...)");
        }

        public void shear(double shx, double shy) {
        PD4Device.debug("PD4Device.shear(...)");
        }

        public void translate(double tx, double ty) {
            PD4Device.debug("PD4Device.translate("+tx+", "+ty);
        }

        public void rotate(double theta, double x, double y) {
            PD4Device.debug("PD4Device.rotate(...)");
        }

        public virtual bool fitsTheCurrentPage(int y, int height){
            return this.ous.fitsTheCurrentPage(y, height);
        }

        public virtual void embedAttachment(Rectangle rect, byte[] attachment,
                                            String fileName, String description,
                                            String icon) {
            ous.embedAttachment(rect, attachment, fileName, description, icon);
        }

        public virtual void addFormElement(int type, Rectangle position, String value_Renamed,
                                           String name, bool checked_Renamed, ArrayList options,
                                           bool multiselect, bool readOnly, int size) {
            this.ous.addFormElement(type, position, value_Renamed, name, checked_Renamed,
                options, multiselect, readOnly, size);
        }

        public virtual void paintBackground(Color bgcolor) {
            if (bgcolor.IsEmpty) return; // no background color: PD4PageMark answers Color.Empty (null in Java)
            this.ous.paintPageBackground(bgcolor);
        }

        public virtual void allocateHeaderSpace(int headerHeight) {
            this.ous.allocateHeaderSpace(headerHeight);
        }
        public virtual void allocateFooterSpace(int footerHeight) {
            this.ous.allocateFooterSpace(footerHeight);
        }
        public virtual void contentGenerationDone() {
            this.ous.contentGenerationDone();
        }

        public virtual void selectPage(int j) { ous.selectPage(j); }

        public virtual void processNewDocument() {
            ous.processNewDocument();
        }

        /// <summary>
        /// Passes all six matrix values and the width straight to the stream.
        /// </summary>
        public void updateCTM(double a, double b, double c, double d, double e, double f, double width) {
            ous.updateCTM(a, b, c, d, e, f, width);
        }

    }
}
