/*
 * A small tool window asks for the weight of an exponential moving average, from 0.01 to 1, and
 * raises Smoothing with that weight each time Apply is clicked.
 */
using System;
using System.Windows.Forms;
using CyvaRex.Data.Format;

namespace CyvaRex.DataViewer
{
    public delegate void SmoothingHandler(DataSmoothing SmoothingOperation, params double[] Smoothing);

    /// <summary>
    /// Asks for the weight of an exponential moving average and raises Smoothing with it.
    /// </summary>
    public class SmoothingControl : Form
    {
        /// <summary>
        /// The empty default handler lets Smoothing be raised with no subscriber and no null check.
        /// </summary>
        public event SmoothingHandler Smoothing = delegate { };

        private NumericUpDown numericUpDownWeight;
        private Button buttonApply;

        public SmoothingControl()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            Label label = new Label() { Text = "Weight of each new value (0.01 - 1)", Location = new System.Drawing.Point(12, 14), AutoSize = true };
            numericUpDownWeight = new NumericUpDown()
            {
                Location = new System.Drawing.Point(12, 36),
                DecimalPlaces = 2,
                Increment = 0.05M,
                Minimum = 0.01M,
                Maximum = 1M,
                Value = 0.2M
            };
            buttonApply = new Button() { Text = "Apply", Location = new System.Drawing.Point(150, 34) };
            buttonApply.Click += buttonApply_Click;

            Controls.AddRange(new Control[] { label, numericUpDownWeight, buttonApply });
            ClientSize = new System.Drawing.Size(240, 72);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Text = "Exponential Moving Average";
        }

        private void buttonApply_Click(object sender, EventArgs e)
        {
            Smoothing(DataSmoothing.ExponentialMovingAverage, (double)numericUpDownWeight.Value);
        }
    }
}
