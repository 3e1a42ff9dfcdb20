using System.Windows.Forms;
using DataViewer.Classes;

namespace DataViewer
{
    /// <summary>
    /// The diagnostics recovery window of a test.
    /// </summary>
    public class DiagnosticsRecovery : Form
    {
        public DiagnosticsRecovery(Test test)
        {
            Text = "Diagnostics Recovery - " + test.FileName;
        }
    }
}
