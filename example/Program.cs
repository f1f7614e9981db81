using System;
using System.Drawing;
using System.Windows.Forms;
using BarcodeLib.Barcode.WinForms;

namespace Example
{
    /// <summary>
    /// One form showing a Code 128 barcode and a PDF417 symbol; each control sizes itself to its barcode.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Form form = new Form { Text = "Barcodes", Size = new Size(480, 360) };
            LinearWinForm linear = new LinearWinForm { Location = new Point(10, 10), Data = "Code 128 ABC-123", BarWidth = 2, BarHeight = 60 };
            PDF417WinForm pdf417 = new PDF417WinForm { Location = new Point(10, 150), Data = "PDF417 from the example", BarWidth = 2, Columns = 4 };
            form.Controls.Add(linear);
            form.Controls.Add(pdf417);
            Application.Run(form);
        }
    }
}
