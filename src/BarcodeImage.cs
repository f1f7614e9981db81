/*
 * Lays out a symbol through a subclass's layout(), then sizes, draws, saves or turns the image
 * around it. Every drawBarcode overload runs prepare() before painting: prepare() refills the
 * shared mBars and mSymbolSize through layout() and sets the image size in mWidth and mHeight.
 * render() reads those fields, so it must not run without a fresh prepare(). The stream and file
 * overloads go through the Bitmap overload, which is the only one that makes its own surface.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Text.RegularExpressions;

namespace BarcodeLib.Barcode.WinForms
{
    /// <summary>
    /// Read by toPixel(): Pixel leaves a length as it is, while Inch and CM scale it by Resolution.
    /// </summary>
    public enum UnitOfMeasure { Pixel, Inch, CM }

    /// <summary>
    /// BottomFacingLeft turns the image a quarter clockwise, BottomFacingRight a quarter anticlockwise.
    /// </summary>
    public enum RotateOrientation { NoRotation, BottomFacingLeft, BottomFacingUp, BottomFacingRight }

    /// <summary>
    /// What Linear and PDF417 share: units, margins, image size, rotation, colours and image
    /// formats. An engine only lays out the dark bars of its symbol; this class places them in
    /// the image and draws, saves or turns it.
    /// </summary>
    public abstract class BarcodeImage
    {
        #region Defaults
        public const string DefaultData = "12345";
        public const bool DefaultProcessTilde = false;
        public const bool DefaultResizeImage = false;
        public const UnitOfMeasure DefaultUOM = UnitOfMeasure.Pixel;
        public const float DefaultBarWidth = 1;
        public const float DefaultLeftMargin = 10;
        public const float DefaultRightMargin = 10;
        public const float DefaultTopMargin = 10;
        public const float DefaultBottomMargin = 10;
        public const int DefaultResolution = 96;
        public const RotateOrientation DefaultRotate = RotateOrientation.NoRotation;
        /// <summary>
        /// A size of 0 leaves the image at margins plus symbol; see prepare().
        /// </summary>
        public const float DefaultImageWidth = 0;
        public const float DefaultImageHeight = 0;
        public const bool DefaultBWRRatioMode = false;
        /// <summary>
        /// A factor of 0 leaves every bar at its full width.
        /// </summary>
        public const float DefaultBWRFactor = 0;
        public static readonly Color DefaultBackgroundColor = Color.White;
        public static readonly ImageFormat DefaultImageFormat = ImageFormat.Png;
        /// <summary>
        /// With false, refused data gives an image of background and margins only instead of an
        /// exception.
        /// </summary>
        public const bool DefaultIsThrowException = false;
        #endregion

        #region Properties
        public string Data { get; set; } = DefaultData;
        public bool ProcessTilde { get; set; } = DefaultProcessTilde;
        public bool ResizeImage { get; set; } = DefaultResizeImage;
        /// <summary>
        /// Applies to every length passed through toPixel(): the bar width, margins, ImageWidth,
        /// ImageHeight and, outside ratio mode, BWRFactor.
        /// </summary>
        public UnitOfMeasure UOM { get; set; } = DefaultUOM;
        public float BarWidth { get; set; } = DefaultBarWidth;
        public float LeftMargin { get; set; } = DefaultLeftMargin;
        public float RightMargin { get; set; } = DefaultRightMargin;
        public float TopMargin { get; set; } = DefaultTopMargin;
        public float BottomMargin { get; set; } = DefaultBottomMargin;
        /// <summary>
        /// Dots per inch: it converts inches and centimetres in toPixel() and is stored in the
        /// saved bitmap.
        /// </summary>
        public int Resolution { get; set; } = DefaultResolution;
        public RotateOrientation Rotate { get; set; } = DefaultRotate;
        public float ImageWidth { get; set; } = DefaultImageWidth;
        public float ImageHeight { get; set; } = DefaultImageHeight;
        /// <summary>
        /// True makes BWRFactor a fraction of BarWidth; false makes it a length in UOM.
        /// </summary>
        public bool BWRRatioMode { get; set; } = DefaultBWRRatioMode;
        public float BWRFactor { get; set; } = DefaultBWRFactor;
        public Color BackgroundColor { get; set; } = DefaultBackgroundColor;
        public ImageFormat ImageFormat { get; set; } = DefaultImageFormat;
        public bool IsThrowException { get; set; } = DefaultIsThrowException;
        #endregion

        #region Private Variables
        // Filled by layout(): the dark bars in pixels from the symbol's top left corner, and the
        // symbol's size, text included.
        internal List<RectangleF> mBars = new List<RectangleF>();
        internal SizeF mSymbolSize;

        /// <summary>
        /// Image size in pixels before rotation, set by prepare(); a quarter-turned bitmap swaps
        /// the two.
        /// </summary>
        private int mWidth;
        private int mHeight;
        #endregion

        internal BarcodeImage()
        {
        }

        /// <summary>
        /// Lays out the symbol of Data; throws ArgumentException when the data is refused.
        /// </summary>
        internal abstract void layout();

        /// <summary>
        /// Colour of the brush that fills every rectangle in mBars.
        /// </summary>
        internal abstract Color foreColor();

        /// <summary>
        /// Called after the bars, inside the same rotation, with the pixel offsets of the left and
        /// top margins; the base draws nothing.
        /// </summary>
        internal virtual void drawText(Graphics graphics, float x, float y)
        {
        }

        #region Drawing
        /// <summary>
        /// Paints from the origin of the caller's surface; the surface's transform is restored
        /// afterwards.
        /// </summary>
        public void drawBarcode(Graphics graphics)
        {
            this.prepare();
            this.render(graphics);
        }

        public Bitmap drawBarcode()
        {
            this.prepare();
            // A quarter turn swaps the sides: a 220 by 110 image becomes a 110 by 220 bitmap.
            bool quarter = this.Rotate == RotateOrientation.BottomFacingLeft || this.Rotate == RotateOrientation.BottomFacingRight;
            Bitmap bitmap = new Bitmap(quarter ? this.mHeight : this.mWidth, quarter ? this.mWidth : this.mHeight);
            // Matches the bitmap's stored resolution to the one toPixel() used for inches and
            // centimetres.
            bitmap.SetResolution(this.Resolution, this.Resolution);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                this.render(graphics);
            }
            return bitmap;
        }

        /// <summary>
        /// The stream is left open; only the bitmap is disposed.
        /// </summary>
        public void drawBarcode(Stream stream)
        {
            using (Bitmap bitmap = this.drawBarcode())
            {
                bitmap.Save(stream, this.ImageFormat);
            }
        }

        public void drawBarcode(string filename)
        {
            using (Bitmap bitmap = this.drawBarcode())
            {
                bitmap.Save(filename, this.ImageFormat);
            }
        }

        /// <summary>
        /// The size from the latest drawing, before rotation; 0 if nothing has been drawn yet.
        /// </summary>
        public int getGeneratedImageWidthInPixel()
        {
            return this.mWidth;
        }

        public int getGeneratedImageHeightInPixel()
        {
            return this.mHeight;
        }

        private void prepare()
        {
            // layout() only appends to mBars, so bars from an earlier drawing would otherwise
            // stay.
            this.mBars.Clear();
            this.mSymbolSize = SizeF.Empty;
            try
            {
                this.layout();
            }
            catch (ArgumentException)
            {
                // A bare throw passes the engine's own exception and message to the caller.
                if (this.IsThrowException)
                    throw;
                // Refused data leaves the margins and the background only.
                this.mBars.Clear();
                this.mSymbolSize = SizeF.Empty;
            }

            // With 10 pixel margins and a 200 by 90 symbol, the image is 220 by 110.
            float width = this.toPixel(this.LeftMargin) + this.mSymbolSize.Width + this.toPixel(this.RightMargin);
            float height = this.toPixel(this.TopMargin) + this.mSymbolSize.Height + this.toPixel(this.BottomMargin);
            // A fixed size does not scale or centre the symbol: the bars stay at the left and top
            // margins, and any that fall outside a smaller bitmap are cut off.
            if (!this.ResizeImage && this.ImageWidth > 0)
                width = this.toPixel(this.ImageWidth);
            if (!this.ResizeImage && this.ImageHeight > 0)
                height = this.toPixel(this.ImageHeight);
            this.mWidth = (int)Math.Round(width);
            this.mHeight = (int)Math.Round(height);
        }

        private void render(Graphics graphics)
        {
            // Saved so that the rotation below does not outlast this call.
            GraphicsState state = graphics.Save();
            switch (this.Rotate)
            {
                // Translate then rotate maps (x, y) to (mHeight - y, x), which puts the mWidth by
                // mHeight image into a bitmap mHeight wide.
                case RotateOrientation.BottomFacingLeft:
                    graphics.TranslateTransform(this.mHeight, 0);
                    graphics.RotateTransform(90);
                    break;
                // Maps (x, y) to (mWidth - x, mHeight - y), turning the image in place.
                case RotateOrientation.BottomFacingUp:
                    graphics.TranslateTransform(this.mWidth, this.mHeight);
                    graphics.RotateTransform(180);
                    break;
                // Maps (x, y) to (y, mWidth - x), which fills a bitmap mWidth tall.
                case RotateOrientation.BottomFacingRight:
                    graphics.TranslateTransform(0, this.mWidth);
                    graphics.RotateTransform(270);
                    break;
            }

            // Fills the whole unrotated area, so a fixed-size image is painted up to its edges as
            // well.
            using (Brush background = new SolidBrush(this.BackgroundColor))
                graphics.FillRectangle(background, 0, 0, this.mWidth, this.mHeight);

            // Bar width reduction narrows each dark bar about its centre; no bar moves.
            float reduction = this.BWRRatioMode ? this.BWRFactor * this.toPixel(this.BarWidth) : this.toPixel(this.BWRFactor);
            // In ratio mode, a factor of 0.25 with a 2 pixel bar width gives a 0.5 pixel
            // reduction, so a 4 pixel bar at x 20 is drawn 3.5 wide from 20.25. The reduction
            // applies to every rectangle, bearer bars included.
            float left = this.toPixel(this.LeftMargin);
            float top = this.toPixel(this.TopMargin);
            using (Brush bars = new SolidBrush(this.foreColor()))
            {
                foreach (RectangleF bar in this.mBars)
                    graphics.FillRectangle(bars, left + bar.X + reduction / 2, top + bar.Y, bar.Width - reduction, bar.Height);
            }
            // Text is drawn after the bars so it lies on top of them.
            this.drawText(graphics, left, top);
            graphics.Restore(state);
        }
        #endregion

        /// <summary>
        /// At 96 dpi, 1 inch gives 96 pixels and 2.54 cm gives 96 pixels as well; pixel values pass
        /// through unchanged.
        /// </summary>
        internal float toPixel(float value)
        {
            if (this.UOM == UnitOfMeasure.Inch)
                return value * this.Resolution;
            if (this.UOM == UnitOfMeasure.CM)
                return value * this.Resolution / 2.54f;
            return value;
        }

        /// <summary>
        /// Data with each ~ddd replaced by the character whose code is ddd.
        /// </summary>
        internal string processTilde(string data)
        {
            // Only a tilde followed by exactly three digits is replaced, so "~065" becomes 'A'.
            // Any other tilde stays as it is.
            return Regex.Replace(data, "~([0-9]{3})", match => ((char)int.Parse(match.Groups[1].Value)).ToString());
        }
    }
}
