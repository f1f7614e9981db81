using System;
using System.Drawing;
using System.Windows.Forms;
using ZXing;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Reads back what the controls draw, with ZXing.Net's reader or from pixels.
/// </summary>
static class Read
{
    public static Result decode(Bitmap bitmap, params BarcodeFormat[] formats)
    {
        BarcodeReader reader = new BarcodeReader { AutoRotate = true };
        reader.Options.TryHarder = true;
        if (formats.Length > 0)
            reader.Options.PossibleFormats = formats;
        return reader.Decode(bitmap);
    }

    public static string text(Bitmap bitmap, params BarcodeFormat[] formats)
    {
        Result result = decode(bitmap, formats);
        return result == null ? null : result.Text;
    }

    /// <summary>
    /// What the control paints on screen.
    /// </summary>
    public static Bitmap screen(Control control)
    {
        Bitmap bitmap = new Bitmap(control.Width, control.Height);
        control.DrawToBitmap(bitmap, new Rectangle(0, 0, control.Width, control.Height));
        return bitmap;
    }

    public static bool isDark(Bitmap bitmap, int x, int y)
    {
        return bitmap.GetPixel(x, y).GetBrightness() < 0.5f;
    }

    /// <summary>
    /// Pixels near color: within 100 in each channel, so that text's smoothed edges count too.
    /// </summary>
    public static int count(Bitmap bitmap, Color color)
    {
        int count = 0;
        for (int x = 0; x < bitmap.Width; x++)
            for (int y = 0; y < bitmap.Height; y++)
            {
                Color pixel = bitmap.GetPixel(x, y);
                if (Math.Abs(pixel.R - color.R) < 100 && Math.Abs(pixel.G - color.G) < 100 && Math.Abs(pixel.B - color.B) < 100)
                    count++;
            }
        return count;
    }
}
