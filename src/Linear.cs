using System;
using System.Drawing;

namespace BarcodeLib.Barcode.WinForms
{
    public enum BarcodeType { Code39, Code128, Codabar, Interleaved25, ITF14, Identcode, Leitcode, UPCA, UPCE, EAN8, EAN13, Postnet, Planet }

    public enum BearerBar { None, TopBottom, Frame }

    public enum CodabarStartStopChar { A, B, C, D }

    /// <summary>
    /// Linear (1D) barcode engine driven by LinearWinForm.
    /// </summary>
    public class Linear : BarcodeImage
    {
        #region Defaults
        public const BarcodeType DefaultType = BarcodeType.Code128;
        public const bool DefaultAddCheckSum = false;
        public const float DefaultBarHeight = 80;
        public static readonly Color DefaultBarColor = Color.Black;
        public const bool DefaultShowText = true;
        public const float DefaultTextMargin = 6;
        public static readonly Font DefaultTextFont = new Font(FontFamily.GenericSansSerif, 9f);
        public static readonly Color DefaultTextFontColor = Color.Black;
        public const bool DefaultShowCheckSumChar = true;
        public const string DefaultSData = "";
        public const float DefaultSSeparation = 15;
        public const int DefaultUPCENumber = 0;
        public const float DefaultInterGap = 1;
        public const float DefaultN = 2;
        public const bool DefaultShowStartStopChar = true;
        public const BearerBar DefaultBearerBars = BearerBar.None;
        public const float DefaultBearerBarWidth = 1;
        public const CodabarStartStopChar DefaultCodabarStartChar = CodabarStartStopChar.A;
        public const CodabarStartStopChar DefaultCodabarStopChar = CodabarStartStopChar.A;
        public const float DefaultBarHeightRatio = 2.5f;
        #endregion

        #region Properties
        public BarcodeType Type { get; set; } = DefaultType;
        public bool AddCheckSum { get; set; } = DefaultAddCheckSum;
        public float BarHeight { get; set; } = DefaultBarHeight;
        public Color BarColor { get; set; } = DefaultBarColor;
        public bool ShowText { get; set; } = DefaultShowText;
        public float TextMargin { get; set; } = DefaultTextMargin;
        public Font TextFont { get; set; } = DefaultTextFont;
        public Color TextFontColor { get; set; } = DefaultTextFontColor;
        public bool ShowCheckSumChar { get; set; } = DefaultShowCheckSumChar;
        public string SData { get; set; } = DefaultSData;
        public float SSeparation { get; set; } = DefaultSSeparation;
        public int UPCENumber { get; set; } = DefaultUPCENumber;
        public float InterGap { get; set; } = DefaultInterGap;
        public float N { get; set; } = DefaultN;
        public bool ShowStartStopChar { get; set; } = DefaultShowStartStopChar;
        public BearerBar BearerBars { get; set; } = DefaultBearerBars;
        public float BearerBarWidth { get; set; } = DefaultBearerBarWidth;
        public CodabarStartStopChar CodabarStartChar { get; set; } = DefaultCodabarStartChar;
        public CodabarStartStopChar CodabarStopChar { get; set; } = DefaultCodabarStopChar;
        public float BarHeightRatio { get; set; } = DefaultBarHeightRatio;
        #endregion

        #region Patterns
        // Element widths in modules, bar first: Code 128 values 0 to 105, then its stop.
        private const string Code128Widths =
            "212222222122222221121223121322131222122213122312132212221213221312231212112232122132122231113222" +
            "123122123221223211221132221231213212223112312131311222321122321221312212322112322211212123212321" +
            "232121111323131123131321112313132113132311211313231113231311112133112331132131113123113321133121" +
            "313121211331231131213113213311213131311123311321331121312113312311332111314111221411431111111224" +
            "111422121124121421141122141221112214112412122114122411142112142211241211221114413111241112134111" +
            "111242121142121241114212124112124211411212421112421211212141214121412121111143111341131141114113" +
            "114311411113411311113141114131311141411131211412211214211232";
        private const string Code128Stop = "2331112";
        #endregion

        #region Private Variables
        private float mX;          // module width in pixels
        private float mPosition;   // where the next element starts, in pixels
        private float mTop;        // top of the bars, below a bearer bar
        private float mBarsHeight;
        private string mText;      // human-readable text, null when none is drawn
        #endregion

        internal override Color foreColor()
        {
            return this.BarColor;
        }

        internal override void layout()
        {
            this.mText = null;
            string data = this.Data;
            if (string.IsNullOrEmpty(data))
                throw new ArgumentException("Data is empty");

            this.mX = this.toPixel(this.BarWidth);
            this.mBarsHeight = this.toPixel(this.BarHeight);
            this.mTop = 0;
            this.mPosition = 0;

            string text;
            switch (this.Type)
            {
                case BarcodeType.Code128:
                    text = this.code128(this.ProcessTilde ? this.processTilde(data) : data);
                    break;
                default:
                    throw new ArgumentException(this.Type + " is not supported");
            }

            float height = this.mTop + this.mBarsHeight;
            if (this.ShowText)
            {
                this.mText = text;
                height += this.toPixel(this.TextMargin) + this.TextFont.GetHeight(this.Resolution);
            }
            this.mSymbolSize = new SizeF(this.mPosition, height);
        }

        internal override void drawText(Graphics graphics, float x, float y)
        {
            if (this.mText == null)
                return;
            using (Font font = new Font(this.TextFont.FontFamily, this.TextFont.SizeInPoints * this.Resolution / 72f, this.TextFont.Style, GraphicsUnit.Pixel))
            using (Brush brush = new SolidBrush(this.TextFontColor))
            using (StringFormat format = new StringFormat { Alignment = StringAlignment.Center })
            {
                float top = y + this.mTop + this.mBarsHeight + this.toPixel(this.TextMargin);
                graphics.DrawString(this.mText, font, brush, x + this.mSymbolSize.Width / 2, top, format);
            }
        }

        /// <summary>
        /// Adds elements whose widths are given as digits in modules, or as n (narrow) and w (wide
        /// modules); they alternate from a bar, or from a space when bar is false.
        /// </summary>
        private void addElements(string widths, float wide, bool bar = true)
        {
            foreach (char c in widths)
            {
                float width = (c == 'w' ? wide : c == 'n' ? 1 : c - '0') * this.mX;
                if (bar)
                    this.mBars.Add(new RectangleF(this.mPosition, this.mTop, width, this.mBarsHeight));
                this.mPosition += width;
                bar = !bar;
            }
        }

        #region Code 128
        private string code128(string data)
        {
            foreach (char c in data)
                if (c > 127)
                    throw new ArgumentException("Code 128 cannot encode '" + c + "'");

            // cost[i, set]: fewest codewords for data from i on when set (A, B, C) is current;
            // choice[i, set]: the set that encodes the character at i then.
            int n = data.Length;
            int[,] cost = new int[n + 1, 3];
            int[,] choice = new int[n, 3];
            for (int i = n - 1; i >= 0; i--)
                for (int set = 0; set < 3; set++)
                {
                    cost[i, set] = 1 << 28;
                    for (int next = 0; next < 3; next++)
                    {
                        int step = code128Step(data, i, next);
                        int total = (next != set ? 1 : 0) + 1 + (step > 0 ? cost[i + step, next] : 1 << 28);
                        if (total < cost[i, set])
                        {
                            cost[i, set] = total;
                            choice[i, set] = next;
                        }
                    }
                }

            int current = 0;
            for (int set = 1; set < 3; set++)
                if (cost[0, set] < cost[0, current])
                    current = set;
            int start = 103 + current;
            int sum = start;
            int count = 0;
            this.addElements(Code128Widths.Substring(start * 6, 6), 1);
            for (int i = 0; i < n; i += code128Step(data, i, current))
            {
                if (choice[i, current] != current)
                {
                    current = choice[i, current];
                    // Code A is 101, Code B 100, Code C 99.
                    sum += ++count * (101 - current);
                    this.addElements(Code128Widths.Substring((101 - current) * 6, 6), 1);
                }
                int value = current == 2 ? int.Parse(data.Substring(i, 2)) : data[i] < 32 ? data[i] + 64 : data[i] - 32;
                sum += ++count * value;
                this.addElements(Code128Widths.Substring(value * 6, 6), 1);
            }
            this.addElements(Code128Widths.Substring(sum % 103 * 6, 6), 1);
            this.addElements(Code128Stop, 1);
            return data;
        }

        /// <summary>
        /// How many characters from index i subset set (0 A, 1 B, 2 C) encodes in one codeword, 0 if none.
        /// </summary>
        private static int code128Step(string data, int i, int set)
        {
            if (set == 2)
                return i + 1 < data.Length && char.IsDigit(data[i]) && char.IsDigit(data[i + 1]) ? 2 : 0;
            return (set == 0 ? data[i] < 96 : data[i] >= 32) ? 1 : 0;
        }
        #endregion
    }
}
