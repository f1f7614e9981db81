/*
 * Two designer-visible WinForms controls wrap the barcode encoders Linear and PDF417, one control
 * per encoder. Each control keeps its own copy of every setting in private fields, seeded from the
 * encoder class's static defaults and changed only through plain property setters. Before any draw
 * or save, setBarcodeObject copies every field onto a single encoder instance owned by the
 * control, so the encoder works from the current property values. Painting draws through that
 * instance at the screen's dpi and then resizes the control to the generated image, swapping width
 * and height for sideways orientations, while Bitmap, stream and file output keep the configured
 * resolution.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Design;
using System.ComponentModel;


namespace BarcodeLib.Barcode.WinForms
{
    /// <summary>
    /// WinForms wrapper control for Linear class
    /// </summary>
    [ToolboxBitmap(typeof(LinearWinForm), "logo.bmp")]
    public class LinearWinForm : UserControl
    {
        #region Private Variables
        /// <summary>
        /// Each private field backs exactly one public property and matches one member of the
        /// encoder; a field changes only through its setter and reaches the encoder only when
        /// setBarcodeObject copies it across.
        /// </summary>
        private BarcodeType mType;
        private string mData;

        private bool mAddCheckSum;
        private bool mResizeImage;

        /// <summary>
        /// Size, margin and image dimension fields are stored as given, with no unit conversion in
        /// this control; the encoder receives them together with mUOM.
        /// </summary>
        private UnitOfMeasure mUOM;
        private float mBarWidth;
        private float mBarHeight;
        private float mLeftMargin;
        private float mRightMargin;
        private float mTopMargin;
        private float mBottomMargin;
        /// <summary>
        /// Configured dpi: the Bitmap and save paths draw with it, while drawBarcode(Graphics)
        /// swaps in the screen dpi for one draw and then puts this value back into the encoder.
        /// </summary>
        private int   mResolution;
        private RotateOrientation mRotate;
        private float mImageWidth;
        private float mImageHeight;
        private bool mBWRRatioMode;
        private float mBWRFactor;

        private Color mBackgroundColor;
        private Color mBarColor;
        
        //Text Configuration
        private bool mShowText;
        private float mTextMargin;
        /// <summary>
        /// The same Font reference is handed to the encoder in setBarcodeObject, so the control and
        /// the encoder point at one Font object.
        /// </summary>
        private Font mTextFont;
        private Color mTextFontColor;

        private bool mShowCheckSumChar;

        //UPC/EAN Supplement Settings
        private string mSData;
        private float mSSeparation ;
        /// <summary>
        /// Any int is accepted here; the range in the UPCENumber description is not checked by this
        /// control.
        /// </summary>
        private int m_UPCE_NumberSystem;

        private float mInterGap;
        private float mN;

        private bool mShowStartStopChar;

        private BearerBar mBearerBars;
        private float mBearerBarWidth;
        private CodabarStartStopChar mCodabarStartChar;
        private CodabarStartStopChar mCodabarStopChar;

        private float mBarHeightRatio;  //ratio of tall bar to short bar for POSTNET and PLANET
        private bool mProcessTilde;

        private ImageFormat mImageFormat;
        /// <summary>
        /// One encoder instance, created at the end of the constructor and reused by every draw and
        /// save; between calls it holds whatever the last setBarcodeObject wrote, plus the restored
        /// Resolution.
        /// </summary>
        private Linear mLinear;

        private bool mIsThrowException;
        #endregion


        /// <summary>
        /// InitializeComponent runs first to set the name and starting size, then every field takes
        /// the matching static default from Linear, so a freshly placed control renders the
        /// encoder's default barcode on its first paint.
        /// </summary>
        public LinearWinForm() : base()
        {
            this.InitializeComponent();

            this.mType = Linear.DefaultType;
            this.mData = Linear.DefaultData;

            this.mAddCheckSum = Linear.DefaultAddCheckSum;
            this.mResizeImage = Linear.DefaultResizeImage;

            this.mUOM = Linear.DefaultUOM;
            this.mBarWidth = Linear.DefaultBarWidth;
            this.mBarHeight = Linear.DefaultBarHeight;
            this.mLeftMargin = Linear.DefaultLeftMargin;
            this.mRightMargin = Linear.DefaultRightMargin;
            this.mTopMargin = Linear.DefaultTopMargin;
            this.mBottomMargin = Linear.DefaultBottomMargin;
            this.mResolution = Linear.DefaultResolution;
            this.mRotate = Linear.DefaultRotate;
            this.mImageWidth = Linear.DefaultImageWidth;
            this.mImageHeight = Linear.DefaultImageHeight;
            this.mBWRRatioMode = Linear.DefaultBWRRatioMode;
            this.mBWRFactor = Linear.DefaultBWRFactor;

            this.mBarColor = Linear.DefaultBarColor;
            this.mBackgroundColor = Linear.DefaultBackgroundColor;
            this.mShowText = Linear.DefaultShowText;
            this.mTextMargin = Linear.DefaultTextMargin;
            this.mTextFont = Linear.DefaultTextFont;
            this.mTextFontColor = Linear.DefaultTextFontColor;
            this.mShowCheckSumChar = Linear.DefaultShowCheckSumChar;

            this.mSData = Linear.DefaultSData;
            this.mSSeparation = Linear.DefaultSSeparation;
            this.m_UPCE_NumberSystem = Linear.DefaultUPCENumber;

            this.mInterGap = Linear.DefaultInterGap;
            this.mN = Linear.DefaultN;

            this.mShowStartStopChar = Linear.DefaultShowStartStopChar;

            this.mBearerBars = Linear.DefaultBearerBars;
            this.mBearerBarWidth = Linear.DefaultBearerBarWidth;
            this.mCodabarStartChar = Linear.DefaultCodabarStartChar;
            this.mCodabarStopChar = Linear.DefaultCodabarStopChar;
            
            this.mBarHeightRatio = Linear.DefaultBarHeightRatio;
            this.mProcessTilde = Linear.DefaultProcessTilde;

            this.mImageFormat = Linear.DefaultImageFormat;
            this.mIsThrowException = Linear.DefaultIsThrowException;

            this.mLinear = new Linear();
        }

        /// <summary>
        /// Only forwards to the UserControl disposal; this override releases nothing of its own.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Every repaint re-encodes from the current fields; the property setters do not request a
        /// repaint themselves, so a change made in code shows once the control is next painted.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            this.drawBarcode(e.Graphics);
        }

        /// <summary>
        /// Copies every field onto mLinear unconditionally, with no checks or conversions; each
        /// public draw and save method calls it first, so the encoder never draws with settings
        /// older than the current properties.
        /// </summary>
        private void setBarcodeObject()
        {
            mLinear.Type = this.mType;
            mLinear.Data = this.mData;

            mLinear.AddCheckSum = this.mAddCheckSum;
            mLinear.ResizeImage = this.mResizeImage;

            mLinear.UOM = this.mUOM;
            mLinear.BarWidth = this.mBarWidth;
            mLinear.BarHeight = this.mBarHeight;
            mLinear.LeftMargin = this.mLeftMargin;
            mLinear.RightMargin = this.mRightMargin;
            mLinear.TopMargin = this.mTopMargin;
            mLinear.BottomMargin = this.mBottomMargin;
            mLinear.Resolution = this.mResolution;
            mLinear.Rotate = this.mRotate;
            mLinear.ImageWidth = this.mImageWidth;
            mLinear.ImageHeight = this.mImageHeight;
            mLinear.BWRRatioMode = this.mBWRRatioMode;
            mLinear.BWRFactor = this.mBWRFactor;

            mLinear.BackgroundColor = this.mBackgroundColor;
            mLinear.BarColor = this.mBarColor;
            mLinear.ShowText = this.mShowText;
            mLinear.TextMargin = this.mTextMargin;
            mLinear.TextFont = this.mTextFont;
            mLinear.TextFontColor = this.mTextFontColor;
            mLinear.ShowCheckSumChar = this.mShowCheckSumChar;

            mLinear.SData = this.mSData;
            mLinear.SSeparation = this.mSSeparation;
            mLinear.UPCENumber = this.m_UPCE_NumberSystem;

            mLinear.InterGap = this.mInterGap;
            mLinear.N = this.mN;

            mLinear.ShowStartStopChar = this.mShowStartStopChar;

            mLinear.BearerBars = this.mBearerBars;
            mLinear.BearerBarWidth = this.mBearerBarWidth;
            mLinear.CodabarStartChar = this.mCodabarStartChar;
            mLinear.CodabarStopChar = this.mCodabarStopChar;
            
            mLinear.BarHeightRatio = this.mBarHeightRatio;
            mLinear.ProcessTilde = this.mProcessTilde;

            mLinear.ImageFormat = this.mImageFormat;
            mLinear.IsThrowException = this.mIsThrowException;
        }

        /// <summary>
        /// Encodes and draws a barcode on the given graphics context.
        /// </summary>
        public void drawBarcode(Graphics graphics)
        {
            // Refreshes the encoder first so a property changed since the previous paint is part
            // of this draw.
            this.setBarcodeObject();

            //Set object used to draw the barcode to the visible surface
            graphics.PageUnit = GraphicsUnit.Pixel;
            // With a pixel page unit, a scale of 1 makes one drawing unit equal one device pixel,
            // so the pixel sizes the encoder computes land unchanged on the surface.
            graphics.PageScale = 1.0f;

            //hold original resolution setting
            int ori_Resolution = mLinear.Resolution;
            // The cast truncates a fractional dpi toward zero, for example a DpiX of 96.0 gives 96
            // and 144.5 gives 144.
            mLinear.Resolution = (int)graphics.DpiX; //dpi resolution desired
            mLinear.drawBarcode(graphics);
            // Puts the configured dpi back, so the encoder does not keep the screen dpi between
            // calls; with Resolution 300 on a 96 dpi screen, the paint draws at 96 and the encoder
            // then holds 300 again.
            mLinear.Resolution = ori_Resolution;  //reload original resolution setting

            //dynamically resize control to fit barcode
            if (this.Rotate == RotateOrientation.NoRotation || this.Rotate == RotateOrientation.BottomFacingUp)
            {
                // Upright and upside-down images have the same outer shape, so the control takes
                // the generated width and height as they are; the sizes come from the draw just
                // finished at screen dpi.
                this.Width = mLinear.getGeneratedImageWidthInPixel();
                this.Height = mLinear.getGeneratedImageHeightInPixel();
            }
            else
            {
                // Any other orientation swaps the two sides: a generated image 200 pixels wide and
                // 80 high gives a control 80 wide and 200 high.
                this.Width = mLinear.getGeneratedImageHeightInPixel();
                this.Height = mLinear.getGeneratedImageWidthInPixel();
            }
        }

        /// <summary>
        /// Renders the barcode to a Bitmap
        /// </summary>
        public Bitmap drawBarcode()
        {
            // Unlike the Graphics overload, this one leaves Resolution as configured and does not
            // change the control's size.
            this.setBarcodeObject();
            return mLinear.drawBarcode();
        }

        public void SaveAsImage(System.IO.Stream fileStream)
        {
            this.setBarcodeObject();
            // setBarcodeObject runs just before the write, so the encoder holds the current
            // ImageFormat and configured Resolution when it writes to the stream.
            this.mLinear.drawBarcode(fileStream);
        }

        public void SaveAsImage(string filename)
        {
            this.setBarcodeObject();
            // Same as the stream overload, with the encoder writing to the named file instead.
            this.mLinear.drawBarcode(filename);
        }

        #region Barcode Data
        /// <summary>
        /// Category and Description only group and label the property in the designer's property
        /// grid; every setter below just stores the value, with no validation and no repaint.
        /// </summary>
        [Category("Barcode Basic"), Description("Barcode symbology type")]
        public BarcodeType Type
        {
            get { return mType; }
            set { this.mType = value; }
        }

        [Category("Barcode Basic"), Description("Barcode data value to encode. Default is 12345")]
        public string Data
        {
            get { return mData; }
            set { this.mData = value; }
        }

        [Category("Barcode Basic"), Description("Whether a checksum digit applied to the end of barcode data")]
        public bool AddCheckSum
        {
            get { return this.mAddCheckSum; }
            set { this.mAddCheckSum = value; }
        }

        [Category("Barcode Basic"), Description("Encoding image format")]
        public ImageFormat ImageFormat
        {
            get { return this.mImageFormat; }
            set { this.mImageFormat = value; }
        }
        #endregion

        #region Size
        [Category("Barcode Size"), Description("Auto resize barcode image")]
        public bool ResizeImage
        {
            get { return this.mResizeImage; }
            set { this.mResizeImage = value; }
        }

        [Category("Barcode Size"), Description("Unit of measure for all size related settings")]
        public UnitOfMeasure UOM
        {
            get { return this.mUOM; }
            set { this.mUOM = value; }
        }

        [Category("Barcode Size"), Description("Barcode module width")]
        public float BarWidth
        {
            get { return mBarWidth; }
            set { this.mBarWidth = value; }
        }

        [Category("Barcode Size"), Description("Barcode module height")]
        public float BarHeight
        {
            get { return mBarHeight; }
            set { this.mBarHeight = value; }
        }

        [Category("Barcode Size"), Description("Barcode image left margin")]
        public float LeftMargin
        {
            get { return mLeftMargin; }
            set { this.mLeftMargin = value; }
        }

        [Category("Barcode Size"), Description("Barcode image right margin")]
        public float RightMargin
        {
            get { return mRightMargin; }
            set { this.mRightMargin = value; }
        }


        [Category("Barcode Size"), Description("Barcode image top margin")]
        public float TopMargin
        {
            get { return mTopMargin; }
            set { this.mTopMargin = value; }
        }

        [Category("Barcode Size"), Description("Barcode image bottom margin")]
        public float BottomMargin
        {
            get { return mBottomMargin; }
            set { this.mBottomMargin = value; }
        }

        [Category("Barcode Size"), Description("Barcode image resolution in dpi")]
        public int  Resolution
        {
            get { return mResolution; }
            set { this.mResolution = value; }
        }

        [Category("Barcode Size"), Description("Barcode image orientation")]
        public RotateOrientation Rotate
        {
            get { return this.mRotate; }
            set { this.mRotate = value; }
        }

        [Category("Barcode Size"), Description("Barcode image width")]
        public float ImageWidth
        {
            get { return mImageWidth; }
            set { this.mImageWidth = value; }
        }

        [Category("Barcode Size"), Description("Barcode image height")]
        public float ImageHeight
        {
            get { return mImageHeight; }
            set { this.mImageHeight = value; }
        }

        [Category("Bar Width Reduction"), Description("BWR ratio mode flag")]
        public bool BWRRatioMode
        {
            get { return this.mBWRRatioMode; }
            set { this.mBWRRatioMode = value; }
        }

        [Category("Bar Width Reduction"), Description("BWR factor")]
        public float BWRFactor
        {
            get { return this.mBWRFactor; }
            set { this.mBWRFactor = value; }
        }
        #endregion


        #region Color
        [Category("Barcode Color"), Description("Barcode background color")]
        public Color BackgroundColor
        {
            get { return this.mBackgroundColor; }
            set { this.mBackgroundColor = value; }
        }

        [Category("Barcode Color"), Description("Barcode foreground color")]
        public Color BarColor
        {
            get { return this.mBarColor; }
            set { this.mBarColor = value; }
        }
        #endregion


        #region Text

        [Category("Barcode Text"), Description("Whether to display barcode data")]
        public bool ShowText
        {
            get { return mShowText; }
            set { this.mShowText = value; }
        }

        [Category("Barcode Text"), Description("Distance between barcode modules and text")]
        public float TextMargin
        {
            set { mTextMargin = value; }
            get { return mTextMargin; }
        }

        [Category("Barcode Text"), Description("Barcode data text font style")]
        public Font TextFont
        {
            get { return mTextFont; }
            set { this.mTextFont = value; }
        }

        [Category("Barcode Text"), Description("Text color")]
        public Color TextFontColor
        {
            get { return this.mTextFontColor; }
            set { this.mTextFontColor = value; }
        }

        [Category("Barcode Text"), Description("Whether to display the checksum character in the barcode text")]
        public bool ShowCheckSumChar
        {
            get { return this.mShowCheckSumChar; }
            set { this.mShowCheckSumChar = value; }
        }
        #endregion


        #region UPC/EAN
        /// <summary>
        /// The setter stores any string; nothing here enforces the 2 or 5 digits named in the
        /// description.
        /// </summary>
        [Category("Barcode UPC/EAN"), Description("UPC/EAN supplement data. It should be 2 or 5 digits")]
        public string SData
        {
            get { return this.mSData; }
            set { this.mSData = value; }
        }

        [Category("Barcode UPC/EAN"), Description("The separation between the barcode and the supplement")]
        public float SSeparation
        {
            get { return mSSeparation; }
            set { this.mSSeparation = value; }
        }

        /// <summary>
        /// Stored as given; values other than 0 or 1 are not rejected here.
        /// </summary>
        [Category("Barcode UPC/EAN"), Description("For UPCE only. UPCE Number System. 0 or 1.")]
        public int UPCENumber
        {
            get { return this.m_UPCE_NumberSystem; }
            set { this.m_UPCE_NumberSystem = value; }
        }
        #endregion


        #region Code39

        [Category("Barcode Code39"), Description("The space between 2 characters in code 39; This a multiple of X; The default is 1")]
        public float InterGap
        {
            get { return this.mInterGap; }
            set { this.mInterGap = value; }
        }

        /// <summary>
        /// The 2.0 to 3.0 range in the description is not enforced by this setter; the stored value
        /// is passed to the encoder as is.
        /// </summary>
        [Category("Barcode Code39"), Description("For code39, ITF14, Interleaved 25, Identcode, Leitcode. Wide/narrow ratio, 2.0 - 3.0 inclusive, default is 2.")]
        public float N
        {
            get { return this.mN; }
            set { this.mN = value; }
        }

        [Category("Barcode Code39"), Description("If true, display a * in the beginning and end of barcode text")]
        public bool ShowStartStopChar
        {
            get { return this.mShowStartStopChar; }
            set { this.mShowStartStopChar = value; }
        }
        #endregion

        /// <summary>
        /// Without a Category attribute the property grid places this property under its default
        /// Misc group.
        /// </summary>
        public BearerBar BearerBars
        {
            get { return this.mBearerBars; }
            set { this.mBearerBars = value; }
        }


        #region Code128
        /// <summary>
        /// The empty Description leaves the property grid with no help text for this property.
        /// </summary>
        [Category("Barcode Code128"), Description("")]
        public bool ProcessTilde
        {
            get { return this.mProcessTilde; }
            set { this.mProcessTilde = value; }
        }
        #endregion
        

        #region  Codabar
        [Category("Barcode Codabar"), Description("Codabar start char, valids are A, B, C, D")]
        public CodabarStartStopChar CodabarStartChar
        {
            get { return this.mCodabarStartChar; }
            set { this.mCodabarStartChar = value; }
        }

        [Category("Barcode Codabar"), Description("Codabar stop char, valids are A, B, C, D")]
        public CodabarStartStopChar CodabarStopChar
        {
            get { return this.mCodabarStopChar; }
            set { this.mCodabarStopChar = value; }
        }
        #endregion

        #region Postnet and Planet
        [Category("Barcode Postnet Planet"), Description("Short bar vs tall bar ratio")]
        public float BarHeightRatio
        {
            get { return this.mBarHeightRatio; }
            set { this.mBarHeightRatio = value; }
        }
        #endregion

        /// <summary>
        /// Like BearerBars, this has no Category or Description, so it also appears under Misc in
        /// the property grid.
        /// </summary>
        public float BearerBarWidth
        {
            get { return this.mBearerBarWidth; }
            set { mBearerBarWidth = value; }
        }

        /// <summary>
        /// SuspendLayout and ResumeLayout(false) set the name and the 277 by 76 starting size
        /// without running a layout pass; the first paint replaces that size with the barcode's.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.Name = "LinearWinForm";
            this.Size = new Size(277, 76);
            this.ResumeLayout(false);
        }
    } //end LinearWinForm


    /// <summary>
    /// WinForms wrapper control for PDF417 class
    /// </summary>
    [ToolboxBitmap(typeof(PDF417WinForm), "logo.bmp")]
    public class PDF417WinForm : UserControl
    {

        /// <summary>
        /// Same scheme as LinearWinForm: each field backs one property, matches one PDF417 member
        /// and is copied across by setBarcodeObject.
        /// </summary>
        private string mData;
        private bool mProcessTilde;
        private PDF417Encoding mEncoding;
        private PDF417ErrorCorrectionLevel mECL;
        /// <summary>
        /// Rows and columns are stored unchecked; the 1 to 30 range in the Columns description is
        /// not enforced by this control.
        /// </summary>
        private int mRows;
        private int mColumns;
        private bool mCompact;

        private bool mResizeImage;

        private UnitOfMeasure mUOM;
        private float mBarWidth;
        /// <summary>
        /// Module width to height ratio, passed to the encoder unchanged; its description gives 0
        /// to 1.0, which this control does not check.
        /// </summary>
        private float mBarRatio;
        private float mLeftMargin;
        private float mRightMargin;
        private float mTopMargin;
        private float mBottomMargin;
        private int mResolution;
        private RotateOrientation mRotate;
        private float mImageWidth;
        private float mImageHeight;
        private bool mBWRRatioMode;
        private float mBWRFactor;

        private Color mBackgroundColor;
        private Color mModuleColor;

        private ImageFormat mImageFormat;
        /// <summary>
        /// One PDF417 instance, created last in the constructor and reused by every draw and save.
        /// </summary>
        private PDF417 mPDF417;

        private bool mIsThrowException;

        /// <summary>
        /// Fields take PDF417's static defaults; no name or size is set here, and the first paint
        /// resizes the control to the generated symbol.
        /// </summary>
        public PDF417WinForm()
            : base()
        {
            this.mData = PDF417.DefaultData;
            this.mProcessTilde = PDF417.DefaultProcessTilde;
            this.mEncoding = PDF417.DefaultEncoding;
            this.mECL = PDF417.DefaultECL;
            this.mRows = PDF417.DefaultRows;
            this.mColumns = PDF417.DefaultColumns;
            this.mCompact = PDF417.DefaultCompact;

            this.mResizeImage = PDF417.DefaultResizeImage;

            this.mUOM = PDF417.DefaultUOM;
            this.mBarWidth = PDF417.DefaultBarWidth;
            this.mBarRatio = PDF417.DefaultBarRatio;
            this.mLeftMargin = PDF417.DefaultLeftMargin;
            this.mRightMargin = PDF417.DefaultRightMargin;
            this.mTopMargin = PDF417.DefaultTopMargin;
            this.mBottomMargin = PDF417.DefaultBottomMargin;
            this.mResolution = PDF417.DefaultResolution;
            this.mRotate = PDF417.DefaultRotate;
            this.mImageWidth = PDF417.DefaultImageWidth;
            this.mImageHeight = PDF417.DefaultImageHeight;
            this.mBWRRatioMode = PDF417.DefaultBWRRatioMode;
            this.mBWRFactor = PDF417.DefaultBWRFactor;

            this.mModuleColor = PDF417.DefaultModuleColor;
            this.mBackgroundColor = PDF417.DefaultBackgroundColor;

            this.mImageFormat = PDF417.DefaultImageFormat;
            this.mIsThrowException = PDF417.DefaultIsThrowException;

            this.mPDF417 = new PDF417();
        }

        /// <summary>
        /// Only forwards to the UserControl disposal; nothing of this control's own is released.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Re-encodes from the current fields on every repaint, since the setters do not trigger
        /// one.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            this.drawBarcode(e.Graphics);
        }

        /// <summary>
        /// Copies every field onto mPDF417 with no checks; each public draw and save method calls
        /// it first so the encoder matches the current properties.
        /// </summary>
        private void setBarcodeObject()
        {
            mPDF417.Data = this.mData;
            mPDF417.ProcessTilde = this.mProcessTilde;
            mPDF417.Encoding = this.mEncoding;
            mPDF417.ECL = this.mECL;
            mPDF417.Rows = this.mRows;
            mPDF417.Columns = this.mColumns;
            mPDF417.Compact = this.mCompact;

            mPDF417.ResizeImage = this.mResizeImage;

            mPDF417.UOM = this.mUOM;
            mPDF417.BarWidth = this.mBarWidth;
            mPDF417.BarRatio = this.mBarRatio;
            mPDF417.LeftMargin = this.mLeftMargin;
            mPDF417.RightMargin = this.mRightMargin;
            mPDF417.TopMargin = this.mTopMargin;
            mPDF417.BottomMargin = this.mBottomMargin;
            mPDF417.Resolution = this.mResolution;
            mPDF417.Rotate = this.mRotate;
            mPDF417.ImageWidth = this.mImageWidth;
            mPDF417.ImageHeight = this.mImageHeight;
            mPDF417.BWRRatioMode = this.mBWRRatioMode;
            mPDF417.BWRFactor = this.mBWRFactor;

            mPDF417.BackgroundColor = this.mBackgroundColor;
            mPDF417.ModuleColor = this.mModuleColor;

            mPDF417.ImageFormat = this.mImageFormat;
            mPDF417.IsThrowException = this.mIsThrowException;
        }

        /// <summary>
        /// Encodes and draws a barcode on the given graphics context.
        /// </summary>
        public void drawBarcode(Graphics graphics)
        {
            // Refreshes the encoder so properties changed since the last paint are included.
            this.setBarcodeObject();

            //Set object used to draw the barcode to the visible surface
            graphics.PageUnit = GraphicsUnit.Pixel;
            // Pixel unit with scale 1 maps one drawing unit to one device pixel for the encoder's
            // output.
            graphics.PageScale = 1.0f;

            //hold original resolution setting
            int ori_Resolution = mPDF417.Resolution;
            // Truncating cast: a DpiX of 120.0 becomes 120, and any fraction is dropped.
            mPDF417.Resolution = (int)graphics.DpiX; //dpi resolution desired
            mPDF417.drawBarcode(graphics);
            // Restores the configured dpi so the encoder does not keep the screen value; with
            // Resolution 300 on a 96 dpi screen, the paint uses 96 and the encoder holds 300
            // afterwards.
            mPDF417.Resolution = ori_Resolution;  //reload original resolution setting

            //dynamically resize control to fit barcode
            if (this.Rotate == RotateOrientation.NoRotation || this.Rotate == RotateOrientation.BottomFacingUp)
            {
                // Upright and upside-down symbols keep their outer shape, so the control takes the
                // generated width and height directly.
                this.Width = mPDF417.getGeneratedImageWidthInPixel();
                this.Height = mPDF417.getGeneratedImageHeightInPixel();
            }
            else
            {
                // Other orientations swap the sides: a generated symbol 300 pixels wide and 120
                // high gives a control 120 wide and 300 high.
                this.Width = mPDF417.getGeneratedImageHeightInPixel();
                this.Height = mPDF417.getGeneratedImageWidthInPixel();
            }
        }

        /// <summary>
        /// Renders the barcode to a Bitmap
        /// </summary>
        public Bitmap drawBarcode()
        {
            // Keeps the configured Resolution and does not resize the control, unlike the Graphics
            // overload.
            setBarcodeObject();
            return mPDF417.drawBarcode();
        }

        public void SaveAsImage(System.IO.Stream fileStream)
        {
            this.setBarcodeObject();
            // The encoder writes with the ImageFormat and Resolution just copied by
            // setBarcodeObject.
            this.mPDF417.drawBarcode(fileStream);
        }

        public void SaveAsImage(string filename)
        {
            this.setBarcodeObject();
            // Same as the stream overload, writing to the named file through the encoder.
            this.mPDF417.drawBarcode(filename);
        }

        /// <summary>
        /// As in LinearWinForm, the attributes only affect the property grid; the setters store
        /// values without validation or repaint.
        /// </summary>
        [Category("Barcode Basic"), Description("Barcode data value to encode")]
        public string Data
        {
            get { return this.mData; }
            set { this.mData = value; }
        }

        [Category("Barcode Basic"), Description("When enabled, the tilde character (~) can be used to specify special characters in the input data.")]
        public bool ProcessTilde
        {
            get { return this.mProcessTilde; }
            set { this.mProcessTilde = value; }
        }

        [Category("Barcode Basic"), Description("Specify how the information is encoded in PDF417 barcode.")]
        public PDF417Encoding Encoding
        {
            get { return mEncoding; }
            set { this.mEncoding = value; }
        }

        [Category("Barcode Basic"), Description("PDF417 error correction level, which enables the data to be restored even if the symbol is partially dirty or damaged.")]
        public PDF417ErrorCorrectionLevel ECL
        {
            get { return mECL; }
            set { this.mECL = value; }
        }

        [Category("Barcode Basic"), Description("PDF417 number of rows")]
        public int Rows
        {
            get { return this.mRows; }
            set { this.mRows = value; }
        }

        [Category("Barcode Basic"), Description("PDF417 number of columns, 1 - 30. Commonly, the maximum value of 30 is difficult to be read by most scanners.")]
        public int Columns
        {
            get { return this.mColumns; }
            set { this.mColumns = value; }
        }

        [Category("Barcode Basic"), Description("Determine whether to encode a truncated PDF417 barcode for space concern.")]
        public bool Compact
        {
            get { return this.mCompact; }
            set { this.mCompact = value; }
        }

        [Category("Barcode Basic"), Description("Encoding image format")]
        public ImageFormat ImageFormat
        {
            get { return this.mImageFormat; }
            set { this.mImageFormat = value; }
        }

        #region Size
        [Category("Barcode Size"), Description("Auto resize barcode image")]
        public bool ResizeImage
        {
            get { return this.mResizeImage; }
            set { this.mResizeImage = value; }
        }

        [Category("Barcode Size"), Description("Unit of measure for all size related settings")]
        public UnitOfMeasure UOM
        {
            get { return this.mUOM; }
            set { this.mUOM = value; }
        }

        [Category("Barcode Size"), Description("Barcode module width.")]
        public float BarWidth
        {
            get { return mBarWidth; }
            set { this.mBarWidth = value; }
        }

        [Category("Barcode Size"), Description("PDF417 module width to module height ratio, 0 - 1.0 inclusive.")]
        public float BarRatio
        {
            get { return mBarRatio; }
            set { this.mBarRatio = value; }
        }

        [Category("Barcode Size"), Description("Barcode image left margin")]
        public float LeftMargin
        {
            get { return mLeftMargin; }
            set { this.mLeftMargin = value; }
        }

        [Category("Barcode Size"), Description("Barcode image right margin")]
        public float RightMargin
        {
            get { return mRightMargin; }
            set { this.mRightMargin = value; }
        }


        [Category("Barcode Size"), Description("Barcode image top margin")]
        public float TopMargin
        {
            get { return mTopMargin; }
            set { this.mTopMargin = value; }
        }

        [Category("Barcode Size"), Description("Barcode image bottom margin")]
        public float BottomMargin
        {
            get { return mBottomMargin; }
            set { this.mBottomMargin = value; }
        }

        [Category("Barcode Size"), Description("Barcode image resolution in dpi")]
        public int Resolution
        {
            get { return mResolution; }
            set { this.mResolution = value; }
        }

        [Category("Barcode Size"), Description("Barcode image orientation")]
        public RotateOrientation Rotate
        {
            get { return this.mRotate; }
            set { this.mRotate = value; }
        }

        [Category("Barcode Size"), Description("Barcode image width")]
        public float ImageWidth
        {
            get { return mImageWidth; }
            set { this.mImageWidth = value; }
        }

        [Category("Barcode Size"), Description("Barcode image height")]
        public float ImageHeight
        {
            get { return mImageHeight; }
            set { this.mImageHeight = value; }
        }

        [Category("Bar Width Reduction"), Description("BWR ratio mode flag")]
        public bool BWRRatioMode
        {
            get { return this.mBWRRatioMode; }
            set { this.mBWRRatioMode = value; }
        }

        [Category("Bar Width Reduction"), Description("BWR factor")]
        public float BWRFactor
        {
            get { return this.mBWRFactor; }
            set { this.mBWRFactor = value; }
        }
        #endregion

        #region Color
        /// <summary>
        /// Background and module colors are copied to the encoder only on the next draw or save,
        /// like every other property.
        /// </summary>
        [Category("Barcode Color"), Description("Barcode background color")]
        public Color BackgroundColor
        {
            get { return this.mBackgroundColor; }
            set { this.mBackgroundColor = value; }
        }

        [Category("Barcode Color"), Description("Barcode foreground color")]
        public Color ModuleColor
        {
            get { return this.mModuleColor; }
            set { this.mModuleColor = value; }
        }
        #endregion
    } //end PDF417WinForm

} //end namespace
