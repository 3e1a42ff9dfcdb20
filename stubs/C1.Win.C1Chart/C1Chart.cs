// Stands in for C1.Win.C1Chart.C1Chart (ComponentOne chart): draws its series as lines on scaled axes.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace C1.Win.C1Chart
{
    public class GridMajor
    {
        public Color Color { get; set; } = Color.LightGray;
    }

    public class Axis
    {
        private double _max;
        private double _min;

        public string Text { get; set; } = "";
        public bool AutoMax { get; set; } = true;
        public bool AutoMin { get; set; } = true;
        public Color ForeColor { get; set; } = Color.Black;
        public GridMajor GridMajor { get; } = new GridMajor();

        /// <summary>
        /// Setting a bound fixes it: that side is no longer scaled to the data.
        /// </summary>
        public double Max
        {
            get { return _max; }
            set { _max = value; AutoMax = false; }
        }

        public double Min
        {
            get { return _min; }
            set { _min = value; AutoMin = false; }
        }
    }

    public class Rounding
    {
        public int All { get; set; }
    }

    public class Border
    {
        public Rounding Rounding { get; } = new Rounding();
    }

    public class Style
    {
        public Color BackColor { get; set; } = SystemColors.Control;
        public Border Border { get; } = new Border();
    }

    public class PlotArea
    {
        public Color BackColor { get; set; } = Color.White;
    }

    public class ChartArea
    {
        public Axis AxisX { get; } = new Axis();
        public Axis AxisY { get; } = new Axis();
        public Style Style { get; } = new Style();
        public PlotArea PlotArea { get; } = new PlotArea();
    }

    public class C1Chart : Control, ISupportInitialize
    {
        private const int LeftMargin = 70;
        private const int RightMargin = 15;
        private const int TopMargin = 10;
        private const int BottomMargin = 40;
        private bool _loaded;

        public C1Chart()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.Selectable, true);
            ChartGroups = new ChartGroupCollection(this);
            ChartArea = new ChartArea();
        }

        /// <summary>
        /// Raised once, when the chart is first created on screen.
        /// </summary>
        public event EventHandler Load;

        /// <summary>
        /// The chart's saved settings, kept as given.
        /// </summary>
        public string PropBag { get; set; }

        public ChartGroupCollection ChartGroups { get; private set; }

        public ChartArea ChartArea { get; private set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            if (_loaded)
                return;
            _loaded = true;
            Load?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            base.OnMouseDown(e);
        }

        private Rectangle PlotRectangle
        {
            get
            {
                return new Rectangle(LeftMargin, TopMargin, Math.Max(1, Width - LeftMargin - RightMargin), Math.Max(1, Height - TopMargin - BottomMargin));
            }
        }

        /// <summary>
        /// The axis range: fixed bounds where set, else the extent of the finite data.
        /// </summary>
        private void GetRange(Axis axis, bool isX, out double min, out double max)
        {
            double dataMin = double.MaxValue;
            double dataMax = double.MinValue;
            ChartDataSeriesCollection seriesList = ChartGroups[0].ChartData.SeriesList;
            for (int s = 0; s < seriesList.Count; s++)
            {
                ChartDataSeries series = seriesList[s];
                ChartDataArray values = isX ? series.X : series.Y;
                int length = series.PointData.Length;
                for (int i = 0; i < length; i++)
                {
                    double value = values.Get(i);
                    if (double.IsNaN(value) || double.IsInfinity(value))
                        continue;
                    dataMin = Math.Min(dataMin, value);
                    dataMax = Math.Max(dataMax, value);
                }
            }
            if (dataMin > dataMax)
            {
                dataMin = 0d;
                dataMax = 1d;
            }
            min = axis.AutoMin ? dataMin : axis.Min;
            max = axis.AutoMax ? dataMax : axis.Max;
            if (max <= min)
            {
                double pad = Math.Abs(min) > 0d ? Math.Abs(min) * 0.1 : 1d;
                if (axis.AutoMax || !axis.AutoMin)
                    max = min + pad;
                if (axis.AutoMin && !axis.AutoMax)
                    min = max - pad;
                if (max <= min)
                    max = min + pad;
            }
        }

        internal bool DataToPixel(double x, double y, out PointF pixel)
        {
            pixel = PointF.Empty;
            if (double.IsNaN(x) || double.IsInfinity(x) || double.IsNaN(y) || double.IsInfinity(y))
                return false;
            double xMin, xMax, yMin, yMax;
            GetRange(ChartArea.AxisX, true, out xMin, out xMax);
            GetRange(ChartArea.AxisY, false, out yMin, out yMax);
            pixel = ToPixel(x, y, PlotRectangle, xMin, xMax, yMin, yMax);
            return true;
        }

        private static PointF ToPixel(double x, double y, Rectangle plot, double xMin, double xMax, double yMin, double yMax)
        {
            double px = plot.Left + (x - xMin) / (xMax - xMin) * plot.Width;
            double py = plot.Bottom - (y - yMin) / (yMax - yMin) * plot.Height;
            return new PointF((float)Math.Max(-1e6, Math.Min(1e6, px)), (float)Math.Max(-1e6, Math.Min(1e6, py)));
        }

        /// <summary>
        /// A step of 1, 2 or 5 times a power of ten giving about six grid lines.
        /// </summary>
        private static double TickStep(double range)
        {
            double raw = range / 6d;
            double power = Math.Pow(10d, Math.Floor(Math.Log10(raw)));
            double fraction = raw / power;
            return (fraction < 1.5 ? 1d : fraction < 3.5 ? 2d : fraction < 7.5 ? 5d : 10d) * power;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;
            Rectangle plot = PlotRectangle;
            double xMin, xMax, yMin, yMax;
            GetRange(ChartArea.AxisX, true, out xMin, out xMax);
            GetRange(ChartArea.AxisY, false, out yMin, out yMax);

            using (SolidBrush back = new SolidBrush(ChartArea.Style.BackColor))
                graphics.FillRectangle(back, ClientRectangle);
            using (SolidBrush plotBack = new SolidBrush(ChartArea.PlotArea.BackColor))
                graphics.FillRectangle(plotBack, plot);

            DrawXAxis(graphics, plot, xMin, xMax);
            DrawYAxis(graphics, plot, yMin, yMax);

            GraphicsState state = graphics.Save();
            graphics.SetClip(plot);
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            ChartDataSeriesCollection seriesList = ChartGroups[0].ChartData.SeriesList;
            for (int s = 0; s < seriesList.Count; s++)
                DrawSeries(graphics, seriesList[s], plot, xMin, xMax, yMin, yMax);
            graphics.Restore(state);

            using (Pen border = new Pen(ChartArea.AxisX.ForeColor))
                graphics.DrawRectangle(border, plot);
            base.OnPaint(e);
        }

        /// <summary>
        /// Draws only solid lines that join the points. SymbolStyle, LineStyle.Pattern and
        /// PlotFilter are never read, while ComponentOne C1Chart also draws each point's symbol and
        /// the series' line pattern.
        /// </summary>
        private static void DrawSeries(Graphics graphics, ChartDataSeries series, Rectangle plot, double xMin, double xMax, double yMin, double yMax)
        {
            int length = series.PointData.Length;
            using (Pen pen = new Pen(series.LineStyle.Color, Math.Max(1, series.LineStyle.Thickness)))
            {
                System.Collections.Generic.List<PointF> run = new System.Collections.Generic.List<PointF>();
                for (int i = 0; i <= length; i++)
                {
                    double x = i < length ? series.X.Get(i) : double.NaN;
                    double y = i < length ? series.Y.Get(i) : double.NaN;
                    if (double.IsNaN(x) || double.IsInfinity(x) || double.IsNaN(y) || double.IsInfinity(y))
                    {
                        // A missing value breaks the line.
                        if (run.Count > 1)
                            graphics.DrawLines(pen, run.ToArray());
                        run.Clear();
                        continue;
                    }
                    run.Add(ToPixel(x, y, plot, xMin, xMax, yMin, yMax));
                }
            }
        }

        private void DrawXAxis(Graphics graphics, Rectangle plot, double min, double max)
        {
            Axis axis = ChartArea.AxisX;
            double step = TickStep(max - min);
            using (Pen grid = new Pen(axis.GridMajor.Color))
            using (SolidBrush text = new SolidBrush(axis.ForeColor))
            using (StringFormat centre = new StringFormat { Alignment = StringAlignment.Center })
            {
                foreach (double tick in Ticks(min, max, step))
                {
                    float x = ToPixel(tick, min, plot, min, max, 0d, 1d).X;
                    graphics.DrawLine(grid, x, plot.Top, x, plot.Bottom);
                    graphics.DrawString(Label(tick, step), Font, text, x, plot.Bottom + 2, centre);
                }
                graphics.DrawString(axis.Text ?? "", Font, text, plot.Left + plot.Width / 2f, plot.Bottom + 4 + Font.Height, centre);
            }
        }

        private void DrawYAxis(Graphics graphics, Rectangle plot, double min, double max)
        {
            Axis axis = ChartArea.AxisY;
            double step = TickStep(max - min);
            using (Pen grid = new Pen(axis.GridMajor.Color))
            using (SolidBrush text = new SolidBrush(axis.ForeColor))
            using (StringFormat right = new StringFormat { Alignment = StringAlignment.Far, LineAlignment = StringAlignment.Center })
            using (StringFormat centre = new StringFormat { Alignment = StringAlignment.Center })
            {
                foreach (double tick in Ticks(min, max, step))
                {
                    float y = ToPixel(0d, tick, plot, 0d, 1d, min, max).Y;
                    graphics.DrawLine(grid, plot.Left, y, plot.Right, y);
                    graphics.DrawString(Label(tick, step), Font, text, plot.Left - 3, y, right);
                }
                GraphicsState state = graphics.Save();
                graphics.TranslateTransform(2, plot.Top + plot.Height / 2f);
                graphics.RotateTransform(-90f);
                graphics.DrawString(axis.Text ?? "", Font, text, 0, 0, centre);
                graphics.Restore(state);
            }
        }

        private static System.Collections.Generic.IEnumerable<double> Ticks(double min, double max, double step)
        {
            double first = Math.Ceiling(min / step) * step;
            for (int n = 0; n < 50 && first + n * step <= max + step * 1e-9; n++)
                yield return first + n * step;
        }

        private static string Label(double tick, double step)
        {
            // Rounds away the sum error of the tick loop.
            return (Math.Round(tick / step) * step).ToString("G6");
        }
    }
}
