using System;
using System.Drawing;
using System.Windows.Forms;
using DataViewer;

namespace DTSViewer.Example
{
    /// <summary>
    /// A window holding the DTS test-file viewer; Browse... opens a .dts.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Form form = new Form { Text = "DTS Test-File Viewer", Size = new Size(1100, 650) };
            form.Controls.Add(new TestData(false, true) { Dock = DockStyle.Fill });
            Application.Run(form);
        }
    }
}
