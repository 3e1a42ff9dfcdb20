using System.Drawing;
using System.Windows.Forms;
using DataViewer.Classes;

namespace DataViewer
{
    /// <summary>
    /// Lists the channel files of a test for diagnostics recovery.
    /// </summary>
    public class DiagnosticsRecovery : Form
    {
        public DiagnosticsRecovery(Test test)
        {
            Text = "Diagnostics Recovery - " + test.FileName;
            Size = new Size(600, 300);
            ListBox files = new ListBox();
            files.Dock = DockStyle.Fill;
            foreach (Module module in test.Modules)
                foreach (Channel channel in module.Channels)
                    files.Items.Add(channel.FileName);
            Controls.Add(files);
        }
    }
}
