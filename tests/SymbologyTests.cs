/*
 * Drives each symbology through LinearWinForm and checks the result by decoding it with ZXing.Net
 * or, for Postnet and Planet, by measuring bar heights. The tests cover check digits and padding,
 * Code 39 widths and gaps, bearer bars, the number system and supplement of UPC and EAN, and the
 * switches that show or hide check and start-stop characters in the text. They also check that
 * refused input draws only the 20 by 20 margins.
 */
using System.Drawing;
using System.Linq;
using BarcodeLib.Barcode.WinForms;
using Xunit;
using ZXing;

/// <summary>
/// Each symbology through LinearWinForm, read back with ZXing.Net's reader or, for Postnet and
/// Planet, from pixels.
/// </summary>
public class SymbologyTests
{
    [Fact]
    public void Code39DrawsWideElementsGapsAndMod43Check()
    {
        LinearWinForm linear = new LinearWinForm { Type = BarcodeType.Code39, Data = "CODE-39 $/+%" };
        Assert.Equal("CODE-39 $/+%", Read.text(linear.drawBarcode()));
        linear.Data = "ABC123";
        linear.AddCheckSum = true;
        linear.N = 3;
        linear.InterGap = 2;
        using (Bitmap bitmap = linear.drawBarcode())
        {
            // The mod 43 check is 10 + 11 + 12 + 1 + 2 + 3 = 39, the value of $, and the reader
            // returns it as part of the text.
            Assert.Equal("ABC123$", Read.text(bitmap));
            // Nine characters of six narrow and three wide elements, eight gaps.
            Assert.Equal(20 + 9 * (6 + 3 * 3) + 8 * 2, bitmap.Width);
        }
    }

    [Fact]
    public void CodabarDrawsItsStartStopAndMod16Check()
    {
        LinearWinForm linear = new LinearWinForm { Type = BarcodeType.Codabar, Data = "123-$:/.+45" };
        Assert.Equal("123-$:/.+45", Read.text(linear.drawBarcode()));
        linear.Data = "31117013206375";
        linear.AddCheckSum = true;
        linear.CodabarStartChar = CodabarStartStopChar.B;
        linear.CodabarStopChar = CodabarStartStopChar.D;
        BarcodeReader reader = new BarcodeReader();
        reader.Options.ReturnCodabarStartEnd = true;
        // The mod 16 sum over B, the digits and D is 17 + 40 + 19 = 76. 76 mod 16 is 12 and 16 -
        // 12 = 4, so the check digit is 4.
        Assert.Equal("B311170132063754D", reader.Decode(linear.drawBarcode()).Text);
    }

    /// <summary>
    /// Interleaved 2 of 5 needs an even digit count. Seven digits gain a leading 0, and 123456 with
    /// its check digit 5 becomes seven digits and is padded too.
    /// </summary>
    [Theory]
    [InlineData(BarcodeType.Interleaved25, "1234567", false, "01234567")]
    [InlineData(BarcodeType.Interleaved25, "123456", true, "01234565")]
    [InlineData(BarcodeType.ITF14, "1540014128876", false, "15400141288763")]
    [InlineData(BarcodeType.Identcode, "56310243031", false, "563102430313")]
    [InlineData(BarcodeType.Leitcode, "1234567890123", false, "12345678901236")]
    public void Interleaved25TypesAddTheirCheckDigit(BarcodeType type, string data, bool addCheckSum, string decoded)
    {
        LinearWinForm linear = new LinearWinForm { Type = type, Data = data, AddCheckSum = addCheckSum, N = 3 };
        Assert.Equal(decoded, Read.text(linear.drawBarcode()));
    }

    [Fact]
    public void BearerBarsBorderTheBarsAndTheyStillRead()
    {
        LinearWinForm linear = new LinearWinForm { Type = BarcodeType.ITF14, Data = "1540014128876", BearerBars = BearerBar.TopBottom, BearerBarWidth = 4, ShowText = false };
        using (Bitmap bitmap = linear.drawBarcode())
        {
            Assert.Equal("15400141288763", Read.text(bitmap));
            // The height is the 10 px margins, a 4 px bearer bar above and below, and 80 px bars.
            // Rows 10 and 97 are the outer rows of the two bearer bars.
            Assert.Equal(20 + 4 + 80 + 4, bitmap.Height);
            Assert.True(Enumerable.Range(10, bitmap.Width - 20).All(x => Read.isDark(bitmap, x, 10) && Read.isDark(bitmap, x, 97)));
        }
        linear.BearerBars = BearerBar.Frame;
        using (Bitmap bitmap = linear.drawBarcode())
        {
            Assert.Equal("15400141288763", Read.text(bitmap));
            // Frame bars at both ends, a 10 module quiet zone inside them.
            Assert.True(Read.isDark(bitmap, 10, 50) && Read.isDark(bitmap, bitmap.Width - 11, 50));
            // After the 4 px frame bar at x 10 to 13, x 14 to 23 must stay light.
            Assert.DoesNotContain(Enumerable.Range(14, 10), x => Read.isDark(bitmap, x, 50));
        }
    }

    [Theory]
    [InlineData(BarcodeType.UPCA, "01234567890", 0, "", "012345678905")]
    [InlineData(BarcodeType.EAN13, "400638133393", 0, "12", "4006381333931")]
    [InlineData(BarcodeType.EAN8, "5512345", 0, "", "55123457")]
    [InlineData(BarcodeType.UPCE, "425261", 0, "52495", "04252614")]
    [InlineData(BarcodeType.UPCE, "123453", 0, "", "01234531")]
    [InlineData(BarcodeType.UPCE, "123454", 1, "", "11234540")]
    [InlineData(BarcodeType.UPCE, "654329", 1, "", "16543294")]
    public void UpcEanAddTheirCheckDigitAndSupplement(BarcodeType type, string data, int numberSystem, string supplement, string decoded)
    {
        // Short UPC-E data is decoded as eight digits: the number system, the six digits and the
        // check digit.
        LinearWinForm linear = new LinearWinForm { Type = type, Data = data, UPCENumber = numberSystem, SData = supplement };
        Result result = Read.decode(linear.drawBarcode());
        Assert.Equal(decoded, result.Text);
        // The extension metadata is read only when a supplement was drawn.
        if (supplement != "")
            Assert.Equal(supplement, result.ResultMetadata[ResultMetadataType.UPC_EAN_EXTENSION]);
    }

    [Fact]
    public void PostnetAndPlanetDrawTallAndShortBars()
    {
        // "12345" and its check digit 5, between two tall frame bars.
        LinearWinForm linear = new LinearWinForm { Type = BarcodeType.Postnet, Data = "12345", BarHeight = 50, BarHeightRatio = 2, ShowText = false };
        // Each digit is five bars, two of them tall. The check digit 5 brings 1 + 2 + 3 + 4 + 5 =
        // 15 up to 20, and short bars are 50 / 2 = 25 px.
        Assert.Equal("1" + "00011" + "00101" + "00110" + "01001" + "01010" + "01010" + "1", bars(linear.drawBarcode(), 25));
        linear.Type = BarcodeType.Planet;
        linear.BarHeightRatio = 5;
        // Planet inverts the pattern to three tall bars and two short ones, and ratio 5 makes the
        // short bars 10 px.
        Assert.Equal("1" + "11100" + "11010" + "11001" + "10110" + "10101" + "10101" + "1", bars(linear.drawBarcode(), 10));
    }

    /// <summary>
    /// The bars, 1 px wide and 1 px apart from x 10, as 1 for tall (50 px) and 0 for short.
    /// </summary>
    private static string bars(Bitmap bitmap, int shortHeight)
    {
        string bars = "";
        for (int x = 10; x < bitmap.Width - 10; x += 2)
        {
            // Bars stand on y 59, the last row of 50 px bars below a 10 px margin, so dark pixels
            // are counted upward from there until the first light one.
            int height = Enumerable.Range(0, 60).TakeWhile(up => Read.isDark(bitmap, x, 59 - up)).Count();
            Assert.True(height == 50 || height == shortHeight, "bar at " + x + " is " + height + " px high");
            // The pixel to the right must be light, so every bar is followed by a 1 px gap.
            Assert.False(Read.isDark(bitmap, x + 1, 59));
            bars += height == 50 ? "1" : "0";
        }
        return bars;
    }

    [Fact]
    public void TextShowsTheCheckAndStartStopCharactersAsSet()
    {
        foreach (BarcodeType type in new[] { BarcodeType.Code39, BarcodeType.Codabar, BarcodeType.ITF14, BarcodeType.UPCE, BarcodeType.EAN13, BarcodeType.Postnet })
        {
            // 425261 is used for Code 39, Codabar, UPC-E and Postnet, while ITF-14 and EAN-13 need
            // their own digit counts.
            string data = type == BarcodeType.ITF14 ? "1540014128876" : type == BarcodeType.EAN13 ? "400638133393" : "425261";
            LinearWinForm linear = new LinearWinForm { Type = type, Data = data, AddCheckSum = true, TextFontColor = Color.Blue };
            int shown = Read.count(linear.drawBarcode(), Color.Blue);
            linear.ShowCheckSumChar = false;
            int hidden = Read.count(linear.drawBarcode(), Color.Blue);
            // Hiding the check character must remove some blue text but not all of it.
            Assert.True(shown > hidden && hidden > 0, type + ": " + shown + " then " + hidden);
        }
        LinearWinForm code39 = new LinearWinForm { Type = BarcodeType.Code39, TextFontColor = Color.Blue };
        int stars = Read.count(code39.drawBarcode(), Color.Blue);
        code39.ShowStartStopChar = false;
        // Code 39's default text shows the start and stop characters, and hiding them must remove
        // blue pixels.
        Assert.True(stars > Read.count(code39.drawBarcode(), Color.Blue));
    }

    /// <summary>
    /// Each row breaks its type's input rules: lowercase in Code 39, a letter in a digit-only
    /// symbology, a short digit count, a three-digit supplement, number system 2, or a hyphen in
    /// Postnet.
    /// </summary>
    [Theory]
    [InlineData(BarcodeType.Code39, "abc", "", 0)]
    [InlineData(BarcodeType.Codabar, "12A", "", 0)]
    [InlineData(BarcodeType.Interleaved25, "12a", "", 0)]
    [InlineData(BarcodeType.ITF14, "154001412887", "", 0)]
    [InlineData(BarcodeType.EAN13, "40063813339", "", 0)]
    [InlineData(BarcodeType.EAN8, "9638507", "123", 0)]
    [InlineData(BarcodeType.UPCE, "425261", "", 2)]
    [InlineData(BarcodeType.Postnet, "123-4", "", 0)]
    public void RefusedDataDrawsNoBars(BarcodeType type, string data, string supplement, int numberSystem)
    {
        LinearWinForm linear = new LinearWinForm { Type = type, Data = data, SData = supplement, UPCENumber = numberSystem };
        Assert.Equal(new Size(20, 20), linear.drawBarcode().Size);
    }
}
