/*
 * Turns Data into bar rectangles for one of the linear symbologies. layout() resets its state,
 * converts the module width and heights to pixels, and hands the data to the encoder for Type.
 * Each encoder checks the characters, adds any check digit and appends elements through
 * addElements, addCharacters, addEanDigit or addPostnetBar. All of these advance the shared cursor
 * mPosition, whose final value becomes the symbol's width. layout() then adds the bearer bars and
 * the text height. drawText relies on mText and mTextTop as left by the latest layout().
 */
using System;
using System.Drawing;

namespace BarcodeLib.Barcode.WinForms
{
    /// <summary>
    /// ITF14, Identcode and Leitcode are Interleaved 2 of 5 with fixed lengths and weights; UPCA,
    /// UPCE, EAN8 and EAN13 share upcEan.
    /// </summary>
    public enum BarcodeType { Code39, Code128, Codabar, Interleaved25, ITF14, Identcode, Leitcode, UPCA, UPCE, EAN8, EAN13, Postnet, Planet }

    /// <summary>
    /// TopBottom adds a bar above and below the symbol; Frame adds these plus an upright bar at
    /// each end, standing off the symbol by a quiet zone.
    /// </summary>
    public enum BearerBar { None, TopBottom, Frame }

    /// <summary>
    /// Picks one of the last four characters of CodabarChars.
    /// </summary>
    public enum CodabarStartStopChar { A, B, C, D }

    /// <summary>
    /// Linear (1D) barcode engine driven by LinearWinForm.
    /// </summary>
    public class Linear : BarcodeImage
    {
        #region Defaults
        public const BarcodeType DefaultType = BarcodeType.Code128;
        public const bool DefaultAddCheckSum = false;
        /// <summary>
        /// In UOM units, like the other lengths here.
        /// </summary>
        public const float DefaultBarHeight = 80;
        public static readonly Color DefaultBarColor = Color.Black;
        public const bool DefaultShowText = true;
        public const float DefaultTextMargin = 6;
        /// <summary>
        /// Static, so every instance that keeps the default shares this one Font.
        /// </summary>
        public static readonly Font DefaultTextFont = new Font(FontFamily.GenericSansSerif, 9f);
        public static readonly Color DefaultTextFontColor = Color.Black;
        public const bool DefaultShowCheckSumChar = true;
        public const string DefaultSData = "";
        public const float DefaultSSeparation = 15;
        public const int DefaultUPCENumber = 0;
        public const float DefaultInterGap = 1;
        /// <summary>
        /// Wide-to-narrow ratio for Code 39 and Interleaved 2 of 5; Codabar uses a fixed 3.
        /// </summary>
        public const float DefaultN = 2;
        public const bool DefaultShowStartStopChar = true;
        public const BearerBar DefaultBearerBars = BearerBar.None;
        public const float DefaultBearerBarWidth = 1;
        public const CodabarStartStopChar DefaultCodabarStartChar = CodabarStartStopChar.A;
        public const CodabarStartStopChar DefaultCodabarStopChar = CodabarStartStopChar.A;
        /// <summary>
        /// Postnet and Planet short bars are BarHeight divided by this, so 80 gives 32.
        /// </summary>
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
        /// <summary>
        /// A 2 or 5 digit UPC/EAN supplement, placed SSeparation (in UOM units) after the main
        /// symbol.
        /// </summary>
        public string SData { get; set; } = DefaultSData;
        public float SSeparation { get; set; } = DefaultSSeparation;
        /// <summary>
        /// UPC-E number system, 0 or 1; it picks the parity set and leads the text.
        /// </summary>
        public int UPCENumber { get; set; } = DefaultUPCENumber;
        /// <summary>
        /// Space between Code 39 characters, in modules.
        /// </summary>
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
        /// <summary>
        /// Seven widths instead of six, so the stop begins and ends with a bar.
        /// </summary>
        private const string Code128Stop = "2331112";

        // Code 39 and Codabar: a 1 bit is a wide element, the first element in the highest bit.
        private const string Code39Chars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%*";
        /// <summary>
        /// Indexed by the character's position in Code39Chars; each value gives nine elements.
        /// </summary>
        private static readonly int[] Code39Wide = {
            0x034, 0x121, 0x061, 0x160, 0x031, 0x130, 0x070, 0x025, 0x124, 0x064, 0x109, 0x049, 0x148, 0x019, 0x118,
            0x058, 0x00D, 0x10C, 0x04C, 0x01C, 0x103, 0x043, 0x142, 0x013, 0x112, 0x052, 0x007, 0x106, 0x046, 0x016,
            0x181, 0x0C1, 0x1C0, 0x091, 0x190, 0x0D0, 0x085, 0x184, 0x0C4, 0x0A8, 0x0A2, 0x08A, 0x02A, 0x094 };
        /// <summary>
        /// Data may use only the first sixteen; A to D are the start and stop characters.
        /// </summary>
        private const string CodabarChars = "0123456789-$:/.+ABCD";
        /// <summary>
        /// Each value gives seven elements.
        /// </summary>
        private static readonly int[] CodabarWide = {
            0x003, 0x006, 0x009, 0x060, 0x012, 0x042, 0x021, 0x024, 0x030, 0x048,
            0x00C, 0x018, 0x045, 0x051, 0x054, 0x015, 0x01A, 0x029, 0x00B, 0x00E };

        // Interleaved 2 of 5: five elements a digit.
        private const string Interleaved25Widths = "nnwwnwnnnwnwnnwwwnnnnnwnwwnwnnnwwnnnnnwwwnnwnnwnwn";

        // UPC/EAN: the L code of each digit, space first; R is the same bar first, G is L reversed.
        private const string EanWidths = "3211222121221411113212311114131212133112";
        // A 1 bit is a G digit. EAN-13 by its first digit; UPC-E number system 0 by the check
        // digit, whose inverse is number system 1 and whose low five bits are EAN-5's parity.
        private static readonly int[] EanParity = { 0x00, 0x0B, 0x0D, 0x0E, 0x13, 0x19, 0x1C, 0x15, 0x16, 0x1A };
        /// <summary>
        /// Six bits per value, read from bit 5 down, one for each UPC-E digit.
        /// </summary>
        private static readonly int[] UpcEParity = { 0x38, 0x34, 0x32, 0x31, 0x2C, 0x26, 0x23, 0x2A, 0x29, 0x25 };

        // Postnet's five bars a digit, 1 for tall; Planet swaps tall and short.
        private const string PostnetTall = "11000000110010100110010010101001100100011001010100";
        #endregion

        #region Private Variables
        private float mX;          // module width in pixels
        private float mPosition;   // where the next element starts, in pixels
        private float mTop;        // top of the bars, below a bearer bar
        /// <summary>
        /// Height of the bars in pixels, bearer bars not included.
        /// </summary>
        private float mBarsHeight;
        /// <summary>
        /// Top of the text in pixels from the symbol's top.
        /// </summary>
        private float mTextTop;
        private string mText;      // human-readable text, null when none is drawn
        #endregion

        internal override Color foreColor()
        {
            return this.BarColor;
        }

        internal override void layout()
        {
            // Cleared first, so data refused below leaves no text to draw.
            this.mText = null;
            string data = this.Data;
            // Null and empty data are refused, which prepare() turns into a blank image unless
            // IsThrowException is set.
            if (string.IsNullOrEmpty(data))
                throw new ArgumentException("Data is empty");

            this.mX = this.toPixel(this.BarWidth);
            this.mBarsHeight = this.toPixel(this.BarHeight);
            float bearer = this.BearerBars == BearerBar.None ? 0 : this.toPixel(this.BearerBarWidth);
            this.mTop = bearer;
            // A frame stands a quiet zone of 10 modules off the bars, so that they stay readable.
            this.mPosition = this.BearerBars == BearerBar.Frame ? bearer + 10 * this.mX : 0;

            // Each encoder returns the text to show under the symbol.
            string text;
            switch (this.Type)
            {
                case BarcodeType.Code128:
                    // Tilde escapes apply only to Code 128.
                    text = this.code128(this.ProcessTilde ? this.processTilde(data) : data);
                    break;
                case BarcodeType.Code39:
                    text = this.code39(data);
                    break;
                case BarcodeType.Codabar:
                    text = this.codabar(data);
                    break;
                case BarcodeType.Interleaved25:
                    // Arguments are the required length (0 for any), then the check weights from
                    // the right.
                    text = this.interleaved25(data, this.AddCheckSum, 0, 3, 1);
                    break;
                case BarcodeType.ITF14:
                    // 13 digits plus a check digit weighted 3 and 1.
                    text = this.interleaved25(data, true, 13, 3, 1);
                    break;
                case BarcodeType.Identcode:
                    // 11 digits, weights 4 and 9.
                    text = this.interleaved25(data, true, 11, 4, 9);
                    break;
                case BarcodeType.Leitcode:
                    // 13 digits, weights 4 and 9.
                    text = this.interleaved25(data, true, 13, 4, 9);
                    break;
                case BarcodeType.Postnet:
                case BarcodeType.Planet:
                    text = this.postnet(data, this.Type == BarcodeType.Planet);
                    break;
                default:
                    // UPCA, UPCE, EAN8 and EAN13.
                    text = this.upcEan(data);
                    break;
            }

            // Worked through with mX 2 and bearer 4: the symbol starts at 24 and ends at, say,
            // 224. The right quiet zone runs to 244, the right bar covers 244 to 248, and the
            // width is 248. Both upright bars span the bars plus both bearers.
            if (this.BearerBars == BearerBar.Frame)
            {
                this.mPosition += 10 * this.mX;
                this.mBars.Add(new RectangleF(0, 0, bearer, this.mBarsHeight + 2 * bearer));
                this.mBars.Add(new RectangleF(this.mPosition, 0, bearer, this.mBarsHeight + 2 * bearer));
                this.mPosition += bearer;
            }
            // The horizontal bearers span the whole width, frame included; the bars start below
            // the top bearer because mTop equals bearer.
            if (bearer > 0)
            {
                this.mBars.Add(new RectangleF(0, 0, this.mPosition, bearer));
                this.mBars.Add(new RectangleF(0, bearer + this.mBarsHeight, this.mPosition, bearer));
            }

            float height = this.mBarsHeight + 2 * bearer;
            if (this.ShowText)
            {
                this.mText = text;
                // The text starts TextMargin below the lower bearer, and its line height is taken
                // at Resolution so it matches the pixel font in drawText.
                this.mTextTop = height + this.toPixel(this.TextMargin);
                height = this.mTextTop + this.TextFont.GetHeight(this.Resolution);
            }
            // The cursor's final position is the symbol's width.
            this.mSymbolSize = new SizeF(this.mPosition, height);
        }

        internal override void drawText(Graphics graphics, float x, float y)
        {
            if (this.mText == null)
                return;
            // Rebuilt in pixels so the text scales with Resolution: 9 points at 96 dpi is 12
            // pixels.
            using (Font font = new Font(this.TextFont.FontFamily, this.TextFont.SizeInPoints * this.Resolution / 72f, this.TextFont.Style, GraphicsUnit.Pixel))
            using (Brush brush = new SolidBrush(this.TextFontColor))
            using (StringFormat format = new StringFormat { Alignment = StringAlignment.Center })
            {
                // Centred on the whole symbol width, which includes any frame and supplement.
                graphics.DrawString(this.mText, font, brush, x + this.mSymbolSize.Width / 2, y + this.mTextTop, format);
            }
        }

        /// <summary>
        /// Adds elements whose widths are digits in modules, or n for one module and w for wide
        /// modules; they alternate from a bar, or from a space when bar is false.
        /// </summary>
        private void addElements(string widths, float wide, bool bar = true)
        {
            foreach (char c in widths)
            {
                // With mX 2 and a wide ratio of 2, 'w' gives 4 pixels, 'n' gives 2 and '3' gives
                // 6.
                float width = (c == 'w' ? wide : c == 'n' ? 1 : c - '0') * this.mX;
                // Only bars are stored; a space just moves the cursor.
                if (bar)
                    this.mBars.Add(new RectangleF(this.mPosition, this.mTop, width, this.mBarsHeight));
                this.mPosition += width;
                bar = !bar;
            }
        }

        /// <summary>
        /// Refuses data with a character outside chars, or of another length than length when it is above 0.
        /// </summary>
        private void checkChars(string data, string chars, int length = 0)
        {
            foreach (char c in data)
                if (chars.IndexOf(c) < 0)
                    throw new ArgumentException(this.Type + " cannot encode '" + c + "'");
            // The length is checked only after every character has passed.
            if (length > 0 && data.Length != length)
                throw new ArgumentException(this.Type + " takes " + length + " digits, not " + data.Length);
        }

        /// <summary>
        /// The mod-10 check digit of digits, weighted weight1, weight2, weight1, ... from the right.
        /// </summary>
        private static char checkDigit(string digits, int weight1, int weight2)
        {
            // For "12345" with weights 3 and 1: 5·3 + 4·1 + 3·3 + 2·1 + 1·3 = 33, so the digit is
            // (10 − 3) % 10 = 7. The outer % 10 turns a sum that is a multiple of 10 into 0.
            int sum = 0;
            for (int i = 0; i < digits.Length; i++)
                sum += (digits[digits.Length - 1 - i] - '0') * (i % 2 == 0 ? weight1 : weight2);
            return (char)('0' + (10 - sum % 10) % 10);
        }

        /// <summary>
        /// Sums the positions in chars of the characters in symbol; callers check the characters
        /// first.
        /// </summary>
        private static int valueSum(string symbol, string chars)
        {
            int sum = 0;
            foreach (char c in symbol)
                sum += chars.IndexOf(c);
            return sum;
        }

        #region Code 39 and Codabar
        private string code39(string data)
        {
            // The first 43 characters leave out '*', so the data cannot contain the start and stop
            // character.
            this.checkChars(data, Code39Chars.Substring(0, 43));
            // The check character is the sum of the values mod 43.
            string check = this.AddCheckSum ? Code39Chars[valueSum(data, Code39Chars) % 43].ToString() : "";
            // Each character has nine elements with the wide ratio N, and InterGap modules between
            // characters.
            this.addCharacters("*" + data + check + "*", Code39Chars, Code39Wide, 9, this.N, this.InterGap);
            string star = this.ShowStartStopChar ? "*" : "";
            return star + data + (this.ShowCheckSumChar ? check : "") + star;
        }

        private string codabar(string data)
        {
            // The first 16 characters leave out A to D, which serve only as start and stop.
            this.checkChars(data, CodabarChars.Substring(0, 16));
            string start = CodabarChars[16 + (int)this.CodabarStartChar].ToString();
            string stop = CodabarChars[16 + (int)this.CodabarStopChar].ToString();
            // The check makes the sum of the values of start, data, check and stop a multiple of
            // 16: a sum of 37 leaves 5, so the check is value 11, '$'.
            string check = this.AddCheckSum ? CodabarChars[(16 - valueSum(start + data + stop, CodabarChars) % 16) % 16].ToString() : "";
            this.addCharacters(start + data + check + stop, CodabarChars, CodabarWide, 7, 3, 1);
            // The text never shows the start and stop characters.
            return data + (this.ShowCheckSumChar ? check : "");
        }

        /// <summary>
        /// Draws each character of symbol by its wide bits among count elements, gap modules apart.
        /// </summary>
        private void addCharacters(string symbol, string chars, int[] wide, int count, float ratio, float gap)
        {
            for (int i = 0; i < symbol.Length; i++)
            {
                // A character's index in chars selects its wide bits.
                int bits = wide[chars.IndexOf(symbol[i])];
                string pattern = "";
                // The highest of the count bits is the first element, which is a bar.
                for (int bit = count - 1; bit >= 0; bit--)
                    pattern += (bits >> bit & 1) == 1 ? 'w' : 'n';
                // The gap is a space before each character but the first.
                if (i > 0)
                    this.mPosition += gap * this.mX;
                this.addElements(pattern, ratio);
            }
        }
        #endregion

        #region Interleaved 2 of 5
        private string interleaved25(string data, bool addCheck, int length, int weight1, int weight2)
        {
            // A length of 0 allows any number of digits.
            this.checkChars(data, "0123456789", length);
            string check = addCheck ? checkDigit(data, weight1, weight2).ToString() : "";
            string digits = data + check;
            // Digits are encoded in pairs, so an odd count gets a leading zero. The check digit is
            // computed before this, and the zero shows in the text.
            if (digits.Length % 2 == 1)
                digits = "0" + digits;
            // Start pattern: four narrow elements, beginning with a bar.
            this.addElements("nnnn", this.N);
            for (int i = 0; i < digits.Length; i += 2)
            {
                // The first digit of a pair sets the bars, the second the spaces between them.
                string pattern = "";
                for (int k = 0; k < 5; k++)
                    pattern += Interleaved25Widths[(digits[i] - '0') * 5 + k].ToString() + Interleaved25Widths[(digits[i + 1] - '0') * 5 + k];
                this.addElements(pattern, this.N);
            }
            // Stop pattern: a wide bar, a narrow space and a narrow bar.
            this.addElements("wnn", this.N);
            // With no check digit, check.Length is 0 and the text keeps every digit.
            return this.ShowCheckSumChar ? digits : digits.Substring(0, digits.Length - check.Length);
        }
        #endregion

        #region UPC/EAN
        private string upcEan(string data)
        {
            BarcodeType type = this.Type;
            // Lengths exclude the check digit: UPC-A 11, EAN-13 12, EAN-8 7, UPC-E 6.
            this.checkChars(data, "0123456789", type == BarcodeType.UPCA ? 11 : type == BarcodeType.EAN13 ? 12 : type == BarcodeType.EAN8 ? 7 : 6);
            string text;
            if (type == BarcodeType.UPCE)
            {
                if (this.UPCENumber != 0 && this.UPCENumber != 1)
                    throw new ArgumentException("UPCENumber must be 0 or 1");
                // The check digit is the one of the UPC-A that the last digit expands to.
                char last = data[5];
                // For "123453", the last digit 3 gives "123" + "00000" + "45", and number system 0
                // makes it "01230000045".
                string upca = this.UPCENumber + (last <= '2' ? data.Substring(0, 2) + last + "0000" + data.Substring(2, 3)
                    : last == '3' ? data.Substring(0, 3) + "00000" + data.Substring(3, 2)
                    : last == '4' ? data.Substring(0, 4) + "00000" + data[4]
                    : data.Substring(0, 5) + "0000" + last);
                char check = checkDigit(upca, 3, 1);
                // Number system 1 uses the inverted six bits.
                int parity = UpcEParity[check - '0'] ^ (this.UPCENumber == 0 ? 0 : 0x3F);
                // Guard pattern: bar, space, bar.
                this.addElements("111", 1);
                for (int i = 0; i < 6; i++)
                    this.addEanDigit(data[i], (parity >> (5 - i) & 1) == 1, false);
                // End guard of six narrow elements starting with a space, so it ends on a bar.
                this.addElements("111111", 1, false);
                text = this.UPCENumber + data + (this.ShowCheckSumChar ? check.ToString() : "");
            }
            else
            {
                char check = checkDigit(data, 3, 1);
                // UPC-A gets a leading 0 to be drawn as a 13-digit EAN; the check digit is
                // unchanged, since the zero adds nothing to the sum.
                string digits = (type == BarcodeType.UPCA ? "0" : "") + data + check;
                // EAN-13's first digit is drawn as the parity of the next six.
                int first = digits.Length % 2;
                int half = digits.Length / 2;
                int parity = first == 1 ? EanParity[digits[0] - '0'] : 0;
                this.addElements("111", 1);
                for (int i = 0; i < half; i++)
                    this.addEanDigit(digits[first + i], (parity >> (half - 1 - i) & 1) == 1, false);
                // Centre guard: five narrow elements starting with a space.
                this.addElements("11111", 1, false);
                for (int i = 0; i < half; i++)
                    this.addEanDigit(digits[first + half + i], false, true);
                this.addElements("111", 1);
                // The text leaves out the 0 added for UPC-A.
                text = data + (this.ShowCheckSumChar ? check.ToString() : "");
            }

            // A supplement may follow any of the four UPC/EAN types.
            string supplement = this.SData ?? "";
            if (supplement.Length == 0)
                return text;
            if (supplement.Length != 2 && supplement.Length != 5)
                throw new ArgumentException("SData must be 2 or 5 digits");
            this.checkChars(supplement, "0123456789");
            // Two digits pick parity by their value mod 4: "34" gives 2, binary 10, so the first
            // digit is G and the second L. Five digits index by their weighted sum mod 10 (weights
            // 3 and 9 from the right): "12345" sums to 81, so the index is 1.
            int supplementParity = supplement.Length == 2 ? int.Parse(supplement) % 4 : UpcEParity[(10 - (checkDigit(supplement, 3, 9) - '0')) % 10] & 0x1F;
            this.mPosition += this.toPixel(this.SSeparation);
            // Supplement start pattern, beginning with a bar.
            this.addElements("112", 1);
            for (int i = 0; i < supplement.Length; i++)
            {
                if (i > 0)
                    this.addElements("11", 1, false);
                this.addEanDigit(supplement[i], (supplementParity >> (supplement.Length - 1 - i) & 1) == 1, false);
            }
            // The text shows the supplement after a space.
            return text + " " + supplement;
        }

        /// <summary>
        /// Adds a digit's L code, its G code when even, or its R code when right.
        /// </summary>
        private void addEanDigit(char digit, bool even, bool right)
        {
            // Four widths per digit.
            char[] widths = EanWidths.Substring((digit - '0') * 4, 4).ToCharArray();
            if (even)
                Array.Reverse(widths);
            // Right codes start with a bar; L and G codes start with a space.
            this.addElements(new string(widths), 1, right);
        }
        #endregion

        #region Postnet and Planet
        private string postnet(string data, bool planet)
        {
            this.checkChars(data, "0123456789");
            // With both weights 1, the check brings the digit sum to a multiple of 10: "12345"
            // sums to 15, so the check is 5.
            char check = checkDigit(data, 1, 1);
            // The symbol begins and ends with a tall frame bar.
            this.addPostnetBar(true);
            foreach (char digit in data + check)
                for (int k = 0; k < 5; k++)
                    this.addPostnetBar((PostnetTall[(digit - '0') * 5 + k] == '1') != planet);
            this.addPostnetBar(true);
            // Removes the space after the last bar, so the width ends on that bar.
            this.mPosition -= this.mX;
            return data + (this.ShowCheckSumChar ? check.ToString() : "");
        }

        /// <summary>
        /// Adds a bar X wide and the space X wide after it; a short bar stands on the baseline.
        /// </summary>
        private void addPostnetBar(bool tall)
        {
            // A short bar is the full height divided by BarHeightRatio: 80 / 2.5 = 32.
            float height = tall ? this.mBarsHeight : this.mBarsHeight / this.BarHeightRatio;
            // Bottom-aligned, so short and tall bars share a baseline.
            this.mBars.Add(new RectangleF(this.mPosition, this.mTop + this.mBarsHeight - height, this.mX, height));
            this.mPosition += 2 * this.mX;
        }
        #endregion

        #region Code 128
        private string code128(string data)
        {
            // Only characters 0 to 127 can be encoded.
            foreach (char c in data)
                if (c > 127)
                    throw new ArgumentException(this.Type + " cannot encode '" + c + "'");

            // cost[i, set]: fewest codewords for data from i on when set (A, B, C) is current;
            // choice[i, set]: the set that encodes the character at i then.
            int n = data.Length;
            // Row n stays 0 as the base case: nothing is left to encode past the end.
            int[,] cost = new int[n + 1, 3];
            int[,] choice = new int[n, 3];
            for (int i = n - 1; i >= 0; i--)
                for (int set = 0; set < 3; set++)
                {
                    // 1 << 28 marks a state that cannot be reached, and adding small counts to it
                    // cannot overflow.
                    cost[i, set] = 1 << 28;
                    for (int next = 0; next < 3; next++)
                    {
                        int step = code128Step(data, i, next);
                        // A change of set costs one codeword and the character one more; a step of
                        // 0 means the set cannot encode here.
                        int total = (next != set ? 1 : 0) + 1 + (step > 0 ? cost[i + step, next] : 1 << 28);
                        if (total < cost[i, set])
                        {
                            cost[i, set] = total;
                            choice[i, set] = next;
                        }
                    }
                }

            // Starts in the set with the fewest codewords; its start codeword is 103 plus the set
            // number.
            int current = 0;
            for (int set = 1; set < 3; set++)
                if (cost[0, set] < cost[0, current])
                    current = set;
            // Each codeword after the start counts in the mod-103 check by its position.
            int sum = 103 + current;
            // count is the weight of each codeword in the check.
            int count = 0;
            this.addElements(Code128Widths.Substring(sum * 6, 6), 1);
            Action<int> codeword = value =>
            {
                // The first data codeword is weighted 1, so value 33 adds 33.
                sum += ++count * value;
                this.addElements(Code128Widths.Substring(value * 6, 6), 1);
            };
            // The loop steps by the set current after any switch, since the body updates current
            // before the increment runs.
            for (int i = 0; i < n; i += code128Step(data, i, current))
            {
                if (choice[i, current] != current)
                {
                    current = choice[i, current];
                    // Code A is 101, Code B 100, Code C 99.
                    codeword(101 - current);
                }
                // Set C encodes a digit pair as its number, so "42" is 42. In A and B, a code
                // below 32 adds 64, and any other character subtracts 32, so 'A' (65) is 33.
                codeword(current == 2 ? int.Parse(data.Substring(i, 2)) : data[i] < 32 ? data[i] + 64 : data[i] - 32);
            }
            // The check codeword is the weighted sum mod 103, followed by the stop.
            this.addElements(Code128Widths.Substring(sum % 103 * 6, 6), 1);
            this.addElements(Code128Stop, 1);
            // The text is the data after tilde processing.
            return data;
        }

        /// <summary>
        /// How many characters from index i subset set (0 A, 1 B, 2 C) encodes in one codeword, 0 if none.
        /// </summary>
        private static int code128Step(string data, int i, int set)
        {
            // Set C needs two digits in a row.
            if (set == 2)
                return i + 1 < data.Length && char.IsDigit(data[i]) && char.IsDigit(data[i + 1]) ? 2 : 0;
            // Set A covers 0 to 95 and set B covers 32 to 127.
            return (set == 0 ? data[i] < 96 : data[i] >= 32) ? 1 : 0;
        }
        #endregion
    }
}
