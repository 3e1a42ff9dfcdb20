/*
 * Fills a two-column list with a mark's name, path, format type name, record count, test
 * parameters and scratch state, and adds the maximum normal load, tangential load and depth when
 * there are records.
 */
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using CyvaRex.Data.Format;

namespace CyvaRex.DataViewer
{
    /// <summary>
    /// Lists a mark's test: its file, format, parameters and extremes.
    /// </summary>
    public class TestInformation : Form
    {
        private ListView listViewInformation;

        public TestInformation(DataFile mark, string name)
        {
            InitializeComponent();
            Text = "Test Information - " + name;

            Add("Mark", name);
            Add("File", mark.DiskPath);
            Add("Format", mark.GetType().Name);
            Add("Records", mark.Data.Count);
            Add("Velocity (mm/s)", mark.Parameters.VelocityMmPerS);
            Add("Points per mm", mark.Parameters.PointsPerMm);
            Add("Mark length (mm)", mark.Parameters.Mark.LengthMm);
            Add("Mark width (mm)", mark.Parameters.Mark.NominalWidth);
            Add("Scratch found", mark.ScratchFound ? "Yes" : "No");
            // Max throws on an empty sequence, so the three maxima rows are left out for a mark
            // with no records.
            if (mark.Data.Count > 0)
            {
                Add("Maximum normal load (N)", mark.Data.Max(s => s.Scaled.NormalLoad));
                Add("Maximum tangential load (N)", mark.Data.Max(s => s.Scaled.TangentionalLoad));
                Add("Maximum depth (um)", mark.Data.Max(s => s.Scaled.Depth));
            }
        }

        private void Add(string property, object value)
        {
            // Values are formatted in the current culture, so a width of 1.5 shows as "1,5" where
            // the comma is the decimal separator.
            listViewInformation.Items.Add(new ListViewItem(new[] { property, string.Format(CultureInfo.CurrentCulture, "{0}", value) }));
        }

        private void InitializeComponent()
        {
            listViewInformation = new ListView()
            {
                Dock = DockStyle.Fill,
                View = View.Details,
                FullRowSelect = true,
                GridLines = true
            };
            listViewInformation.Columns.Add("Property", 170);
            listViewInformation.Columns.Add("Value", 260);

            Controls.Add(listViewInformation);
            ClientSize = new System.Drawing.Size(440, 260);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
        }
    }
}
