/*
 * Checks what LinearWinForm and PDF417WinForm share: painting on a shown form, drawBarcode
 * bitmaps, SaveAsImage to a stream and to a file, sizes from units and resolution, rotation,
 * refused data, tilde escapes, the PDF417 settings, and colours with bar width reduction. Most
 * checks decode the drawn image back to text through Read.text. The others count or test pixels
 * through Read, so they depend on the default 10 px margins and 1 px modules that the expected
 * sizes assume.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using BarcodeLib.Barcode.WinForms;
using Xunit;

/// <summary>
/// What both controls offer: paint, Bitmap, save, and the drawing rules with Code 128 and PDF417.
/// </summary>
public class ControlTests
{
    [Fact]
    public void ControlsPaintOnAShownFormSizedToTheirBarcodes()
    {
        using (Form form = new Form())
        {
            LinearWinForm linear = new LinearWinForm { Data = "Shown 128" };
            // Top 150 keeps the second control clear of the first on the form.
            PDF417WinForm pdf417 = new PDF417WinForm { Data = "Shown PDF417", Top = 150 };
            form.Controls.Add(linear);
            form.Controls.Add(pdf417);
            form.Show();
            // DoEvents lets the shown form handle its paint messages before the screen is read
            // back.
            Application.DoEvents();
            using (Bitmap bitmap = linear.drawBarcode())
                Assert.Equal(bitmap.Size, linear.Size);
            using (Bitmap bitmap = pdf417.drawBarcode())
                Assert.Equal(bitmap.Size, pdf417.Size);
            Assert.Equal("Shown 128", Read.text(Read.screen(linear)));
            Assert.Equal("Shown PDF417", Read.text(Read.screen(pdf417)));
            using (Bitmap canvas = new Bitmap(400, 400))
            using (Graphics graphics = Graphics.FromImage(canvas))
                foreach (dynamic control in new Control[] { linear, pdf417 })
                {
                    control.drawBarcode(graphics);
                    // Drawing again on the same Graphics after each control would throw if the
                    // control had disposed it.
                    graphics.FillRectangle(Brushes.White, 0, 0, 1, 1);
                }
        }
    }

    [Fact]
    public void BitmapsDecodeToTheData()
    {
        LinearWinForm linear = new LinearWinForm { Data = "Mixed ab 0123456789 \t!" };
        Assert.Equal(linear.Data, Read.text(linear.drawBarcode()));
        PDF417WinForm pdf417 = new PDF417WinForm { Data = "PDF417 bitmap 0123" };
        Assert.Equal(pdf417.Data, Read.text(pdf417.drawBarcode()));
    }

    [Fact]
    public void SaveAsImageWritesTheImageFormat()
    {
        string file = Path.GetTempFileName();
        try
        {
            foreach (dynamic control in new Control[] { new LinearWinForm { Data = "Saved" }, new PDF417WinForm { Data = "Saved", BarWidth = 2 } })
            {
                // With no ImageFormat set, the stream must hold a PNG. The stream is rewound
                // before Bitmap reads it.
                MemoryStream stream = new MemoryStream();
                control.SaveAsImage(stream);
                stream.Position = 0;
                using (Bitmap png = new Bitmap(stream))
                {
                    Assert.Equal(ImageFormat.Png.Guid, png.RawFormat.Guid);
                    Assert.Equal("Saved", Read.text(png));
                }
                control.ImageFormat = ImageFormat.Bmp;
                control.SaveAsImage(file);
                using (Bitmap bmp = new Bitmap(file))
                {
                    Assert.Equal(ImageFormat.Bmp.Guid, bmp.RawFormat.Guid);
                    Assert.Equal("Saved", Read.text(bmp));
                }
            }
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Fact]
    public void SizesFollowUnitResolutionAndImageSize()
    {
        // At 300 dpi, 1 in by 0.5 in gives 300 by 150 px, and the 0.01 in bar width gives 3 px
        // modules.
        LinearWinForm linear = new LinearWinForm { UOM = UnitOfMeasure.Inch, Resolution = 300, ImageWidth = 1, ImageHeight = 0.5f, BarWidth = 0.01f, BarHeight = 0.2f, ShowText = false };
        linear.LeftMargin = linear.RightMargin = linear.TopMargin = linear.BottomMargin = 0.1f;
        using (Bitmap bitmap = linear.drawBarcode())
        {
            Assert.Equal(new Size(300, 150), bitmap.Size);
            Assert.Equal(300, (int)bitmap.HorizontalResolution);
            Assert.Equal("12345", Read.text(bitmap));
        }
        linear.UOM = UnitOfMeasure.CM;
        linear.ImageWidth = 2.54f;
        // 2.54 cm is one inch, so the width stays 300 px.
        Assert.Equal(300, linear.drawBarcode().Width);

        // Fitted to the barcode: "12345" takes 6 codewords and the stop, 79 modules of 3 px.
        linear.UOM = UnitOfMeasure.Inch;
        linear.ResizeImage = true;
        // The margins of 0.1 in are 30 px each, so the fitted width is 30 + 237 + 30 = 297 px.
        Assert.Equal(30 + 79 * 3 + 30, linear.drawBarcode().Width);

        // Subset C packs two digits a codeword: start, six pairs, check and stop.
        LinearWinForm digits = new LinearWinForm { Data = "123456789012" };
        // The stop is 13 modules wide, which gives 9 × 11 + 2. Default 10 px margins sit at each
        // side at 1 px a module, so the width is 121.
        Assert.Equal(10 + 9 * 11 + 2 + 10, digits.drawBarcode().Width);
    }

    [Fact]
    public void RotateTurnsTheImageAndTheControl()
    {
        using (Form form = new Form())
        {
            // TopMargin 0 makes the bars touch the top edge, and the rotation checks below rely on
            // that.
            LinearWinForm linear = new LinearWinForm { TopMargin = 0, BottomMargin = 40, ShowText = false };
            form.Controls.Add(linear);
            form.Show();
            Application.DoEvents();
            Size upright = linear.Size;
            linear.Rotate = RotateOrientation.BottomFacingLeft;
            linear.Refresh();
            // A quarter turn swaps the control's width and height.
            Assert.Equal(new Size(upright.Height, upright.Width), linear.Size);

            // The first bar, at x 10, touches the top edge: a clockwise quarter turn puts that edge
            // on the right.
            using (Bitmap left = linear.drawBarcode())
            {
                Assert.Equal("12345", Read.text(left));
                Assert.True(Read.isDark(left, left.Width - 1, 10) && !Read.isDark(left, 0, 10));
            }
            linear.Rotate = RotateOrientation.BottomFacingRight;
            using (Bitmap right = linear.drawBarcode())
                Assert.True(Read.isDark(right, 0, right.Height - 11) && !Read.isDark(right, right.Width - 1, right.Height - 11));
            linear.Rotate = RotateOrientation.BottomFacingUp;
            using (Bitmap down = linear.drawBarcode())
                Assert.True(Read.isDark(down, down.Width - 11, down.Height - 1) && !Read.isDark(down, down.Width - 11, 0));
        }
    }

    [Fact]
    public void RefusedDataDrawsTheMarginsOnly()
    {
        LinearWinForm linear = new LinearWinForm { Data = "caf\u00e9", BackgroundColor = Color.Yellow };
        using (Bitmap bitmap = linear.drawBarcode())
            Assert.Equal(20 * 20, Read.count(bitmap, Color.Yellow));
        PDF417WinForm pdf417 = new PDF417WinForm { Data = "letters", Encoding = PDF417Encoding.Numeric };
        // Letters cannot be numerically compacted, so the control falls back to the margin-only 20
        // by 20 image instead of throwing.
        Assert.Equal(new Size(20, 20), pdf417.drawBarcode().Size);
        linear.Data = "";
        Assert.Equal(new Size(20, 20), linear.drawBarcode().Size);

        Linear engine = new Linear { Data = "caf\u00e9", IsThrowException = true };
        // On the engine with IsThrowException set, the refusal surfaces as ArgumentException, and
        // its message names the character.
        Assert.Contains("\u00e9", Assert.Throws<ArgumentException>(() => engine.drawBarcode()).Message);
    }

    [Fact]
    public void TildeStandsForTheCharacterWithThatCode()
    {
        // Each tilde takes three decimal digits: 065 becomes A and 009 becomes a tab.
        LinearWinForm linear = new LinearWinForm { Data = "~065~009z", ProcessTilde = true };
        Assert.Equal("A\tz", Read.text(linear.drawBarcode()));
        linear.ProcessTilde = false;
        Assert.Equal("~065~009z", Read.text(linear.drawBarcode()));
        PDF417WinForm pdf417 = new PDF417WinForm { Data = "~066~067", ProcessTilde = true, BarWidth = 2 };
        Assert.Equal("BC", Read.text(pdf417.drawBarcode()));
    }

    [Fact]
    public void PDF417SettingsShapeTheSymbol()
    {
        PDF417WinForm pdf417 = new PDF417WinForm { Data = "Settings", Columns = 3, Rows = 12, BarRatio = 0.5f };
        using (Bitmap bitmap = pdf417.drawBarcode())
        {
            // Start, left indicator, 3 data columns, right indicator and stop; rows X / BarRatio high.
            Assert.Equal(new Size(20 + 17 * 7 + 1, 20 + 12 * 2), bitmap.Size);
            Assert.Equal("Settings", Read.text(bitmap));
        }
        pdf417.Compact = true;
        using (Bitmap bitmap = pdf417.drawBarcode())
        {
            // Compact mode drops the right indicator and shortens the stop to one module, which
            // leaves 5 × 17 + 1.
            Assert.Equal(20 + 17 * 5 + 1, bitmap.Width);
            Assert.Equal("Settings", Read.text(bitmap));
        }
        int level2 = pdf417.drawBarcode().Height;
        pdf417.Rows = 0;
        pdf417.ECL = PDF417ErrorCorrectionLevel.Level5;
        // With Rows free, level 5's 64 error correction codewords need more rows than level 2's 8
        // did, so the symbol grows taller.
        Assert.True(pdf417.drawBarcode().Height > level2);
        pdf417.Encoding = PDF417Encoding.Byte;
        Assert.Equal("Settings", Read.text(pdf417.drawBarcode()));
    }

    [Fact]
    public void ColoursAndBarWidthReductionFillTheirParts()
    {
        LinearWinForm linear = new LinearWinForm { BarWidth = 3, BarColor = Color.Red, BackgroundColor = Color.Yellow, TextFontColor = Color.Blue };
        int full = Read.count(linear.drawBarcode(), Color.Red);
        Assert.True(Read.count(linear.drawBarcode(), Color.Blue) > 0);
        // "12345": start, 12, 34, Code B, 5 and check of 3 bars each, and the stop's 4 bars, each 1 px narrower.
        linear.BWRFactor = 1;
        Bitmap reduced = linear.drawBarcode();
        // Each of the 22 bars loses one 80 px high column of red pixels.
        Assert.Equal(full - 22 * 80, Read.count(reduced, Color.Red));
        Assert.Equal("12345", Read.text(reduced));
        linear.BWRRatioMode = true;
        linear.BWRFactor = 1 / 3f;
        // In ratio mode the factor scales BarWidth: 1/3 of 3 px is again 1 px.
        Assert.Equal(full - 22 * 80, Read.count(linear.drawBarcode(), Color.Red));

        PDF417WinForm pdf417 = new PDF417WinForm { ModuleColor = Color.Green };
        Assert.True(Read.count(pdf417.drawBarcode(), Color.Green) > 0);
    }
}
