/*
 * Lists the mean of each series of a mark over the records whose position lies in a From–To range,
 * and recomputes the list whenever either bound changes. Position is mm along the scratch when the
 * scratch was found, otherwise the record index, and To starts at the mark's length or last
 * record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CyvaRex.Data.Format;
using CyvaRex.Data.Sensors;

namespace CyvaRex.DataViewer
{
    /// <summary>
    /// Means of a mark's series over the records between two positions, in the chart's units: mm
    /// along the scratch when it was found, record numbers otherwise.
    /// </summary>
    public class LookupMean : Form
    {
        private DataFile Mark;
        private NumericUpDown numericUpDownFrom;
        private NumericUpDown numericUpDownTo;
        private ListView listViewMeans;

        public LookupMean(DataFile mark, string name)
        {
            Mark = mark;
            InitializeComponent();
            Text = "Lookup Mean - " + name;

            // Setting To raises ValueChanged and so runs Lookup. The call below still fills the
            // list when To keeps its default 0, as for a mark with one record.
            numericUpDownTo.Value = Mark.ScratchFound ? (decimal)Mark.Parameters.Mark.LengthMm : Mark.Data.Count - 1;
            Lookup();
        }

        private double Position(SensorSet s)
        {
            return Mark.ScratchFound ? s.Raw.Virtual.LateralPositionMm : s.Raw.Virtual.Record;
        }

        private void Lookup()
        {
            double from = (double)numericUpDownFrom.Value, to = (double)numericUpDownTo.Value;
            // Both bounds are inclusive: From 1.00 and To 2.00 keep records at 1.0 and 2.0 mm.
            // When From exceeds To, no record passes.
            List<SensorSet> records = Mark.Data.Where(s => Position(s) >= from && Position(s) <= to).ToList();

            listViewMeans.Items.Clear();
            listViewMeans.Items.Add(new ListViewItem(new[] { "Records", records.Count.ToString() }));
            // Average throws on an empty sequence, so only the record count is listed when no
            // record is in range.
            if (records.Count > 0)
            {
                Add("Normal Load", records.Average(s => s.Scaled.NormalLoad));
                Add("Tangential Load", records.Average(s => s.Scaled.TangentionalLoad));
                Add("Lateral Position", records.Average(s => s.Scaled.LateralPosition));
                Add("Depth", records.Average(s => s.Scaled.Depth));
                Add("SCoF", records.Average(s => s.Raw.Virtual.SCoF));
                Add("Contrast", records.Average(s => s.Raw.Virtual.Contrast));
            }
        }

        private void Add(string series, double mean)
        {
            // Means show three decimals, so 1.23456 shows as 1.235.
            listViewMeans.Items.Add(new ListViewItem(new[] { series, String.Format("{0:0.000}", mean) }));
        }

        private void InitializeComponent()
        {
            Label labelFrom = new Label() { Text = "From", Location = new System.Drawing.Point(12, 14), AutoSize = true };
            numericUpDownFrom = new NumericUpDown() { Location = new System.Drawing.Point(50, 12), Width = 70, DecimalPlaces = 2, Minimum = -100000, Maximum = 100000 };
            Label labelTo = new Label() { Text = "To", Location = new System.Drawing.Point(130, 14), AutoSize = true };
            numericUpDownTo = new NumericUpDown() { Location = new System.Drawing.Point(155, 12), Width = 70, DecimalPlaces = 2, Minimum = -100000, Maximum = 100000 };
            numericUpDownFrom.ValueChanged += (s, e) => Lookup();
            numericUpDownTo.ValueChanged += (s, e) => Lookup();

            listViewMeans = new ListView()
            {
                Location = new System.Drawing.Point(12, 44),
                Size = new System.Drawing.Size(260, 170),
                View = View.Details,
                GridLines = true
            };
            listViewMeans.Columns.Add("Series", 130);
            listViewMeans.Columns.Add("Mean", 120);

            Controls.AddRange(new Control[] { labelFrom, numericUpDownFrom, labelTo, numericUpDownTo, listViewMeans });
            ClientSize = new System.Drawing.Size(284, 226);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
        }
    }
}
