using System;
using System.Windows.Forms;

namespace CyvaRex.DataViewer
{
    static class Program
    {
        /// <summary>
        /// Runs the viewer on its own, opening the scratch project (*.sp5) named on the command
        /// line, if any.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.Run(new DataViewer(args.Length > 0 ? args[0] : null, false));
        }
    }
}
