/*
 * Builds a PDF417 symbol as a list of rectangles from Data. layout expands tilde escapes when
 * ProcessTilde is set and passes the settings to ZXing's PDF417Writer as encode hints. It then
 * scans the returned BitMatrix row by row, merges each run of dark modules into one rectangle in
 * mBars, and sets mSymbolSize. foreColor returns ModuleColor, and empty data or a writer failure
 * ends in ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ZXing;
using ZXing.Common;
using ZXing.PDF417;
using ZXing.PDF417.Internal;

namespace BarcodeLib.Barcode.WinForms
{
    /// <summary>
    /// layout casts these members to ZXing's Compaction by their number, so their order sets the
    /// mapping: Auto 0, Text 1, Byte 2, Numeric 3.
    /// </summary>
    public enum PDF417Encoding { Auto, Text, Byte, Numeric }

    public enum PDF417ErrorCorrectionLevel { Level0, Level1, Level2, Level3, Level4, Level5, Level6, Level7, Level8 }

    /// <summary>
    /// PDF417 engine driven by PDF417WinForm. ZXing.Net's PDF417Writer encodes the symbol.
    /// </summary>
    public class PDF417 : BarcodeImage
    {
        #region Defaults
        public const PDF417Encoding DefaultEncoding = PDF417Encoding.Auto;
        public const PDF417ErrorCorrectionLevel DefaultECL = PDF417ErrorCorrectionLevel.Level2;
        /// <summary>
        /// Zero leaves the row count open, so layout lets the writer choose between 3 and 90 rows.
        /// </summary>
        public const int DefaultRows = 0;
        public const int DefaultColumns = 5;
        public const bool DefaultCompact = false;
        public const float DefaultBarRatio = 0.33f;
        public static readonly Color DefaultModuleColor = Color.Black;
        #endregion

        #region Properties
        public PDF417Encoding Encoding { get; set; } = DefaultEncoding;
        public PDF417ErrorCorrectionLevel ECL { get; set; } = DefaultECL;
        public int Rows { get; set; } = DefaultRows;
        public int Columns { get; set; } = DefaultColumns;
        public bool Compact { get; set; } = DefaultCompact;
        public float BarRatio { get; set; } = DefaultBarRatio;
        public Color ModuleColor { get; set; } = DefaultModuleColor;
        #endregion

        internal override Color foreColor()
        {
            return this.ModuleColor;
        }

        internal override void layout()
        {
            string data = this.ProcessTilde && this.Data != null ? this.processTilde(this.Data) : this.Data;
            if (string.IsNullOrEmpty(data))
                throw new ArgumentException("Data is empty");

            // A positive Columns or Rows sets both the minimum and the maximum, so Columns 3 means
            // exactly 3 data columns. Zero or less widens the range to 1 to 30 columns or 3 to 90
            // rows.
            Dictionary<EncodeHintType, object> hints = new Dictionary<EncodeHintType, object>
            {
                { EncodeHintType.MARGIN, 0 },
                { EncodeHintType.PDF417_ASPECT_RATIO, PDF417AspectRatio.A1 },
                { EncodeHintType.ERROR_CORRECTION, (ZXing.PDF417.Internal.PDF417ErrorCorrectionLevel)(int)this.ECL },
                { EncodeHintType.PDF417_COMPACTION, (Compaction)(int)this.Encoding },
                { EncodeHintType.PDF417_COMPACT, this.Compact },
                { EncodeHintType.PDF417_DIMENSIONS, new Dimensions(this.Columns > 0 ? this.Columns : 1, this.Columns > 0 ? this.Columns : 30,
                    this.Rows > 0 ? this.Rows : 3, this.Rows > 0 ? this.Rows : 90) },
            };
            BitMatrix matrix;
            try
            {
                matrix = new PDF417Writer().encode(data, BarcodeFormat.PDF_417, 0, 0, hints);
            }
            catch (Exception e)
            {
                throw new ArgumentException(e.Message, e);
            }

            // Every row starts with a bar 8 modules wide, so a dark ninth module in the top row
            // means the writer turned the symbol a quarter: turn it back.
            bool turned = matrix[8, 0];
            // When the symbol is turned, the matrix height counts the modules across a symbol row
            // and the width counts the rows.
            int columns = turned ? matrix.Height : matrix.Width;
            int rows = turned ? matrix.Width : matrix.Height;
            float x = this.toPixel(this.BarWidth);
            // For example, 1 px modules with BarRatio 0.5 give 2 px rows, so 12 rows stand 24 px
            // high.
            float height = x / this.BarRatio;
            for (int row = 0; row < rows; row++)
            {
                // The column index runs one past the last module, so a dark run that reaches the
                // right edge is still closed and added.
                for (int column = 0, run = 0; column <= columns; column++)
                {
                    // A turned matrix is read at x = row and y = columns - 1 - column, which
                    // undoes the quarter turn.
                    if (column < columns && (turned ? matrix[row, columns - 1 - column] : matrix[column, row]))
                        run++;
                    else if (run > 0)
                    {
                        // A run of 3 dark modules ending before column 10 becomes one rectangle
                        // that starts at 7 modules and is 3 modules wide.
                        this.mBars.Add(new RectangleF((column - run) * x, row * height, run * x, height));
                        run = 0;
                    }
                }
            }
            this.mSymbolSize = new SizeF(columns * x, rows * height);
        }
    }
}
