// Stands in for C1.Win.C1Chart's data model: chart groups, data series and their styles.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace C1.Win.C1Chart
{
    /// <summary>
    /// Each of these enums holds only the one or two members used here. The ComponentOne enums
    /// define many more values.
    /// </summary>
    public enum SymbolShapeEnum
    {
        None
    }

    public enum LinePatternEnum
    {
        Solid
    }

    public enum FillTypeEnum
    {
        Solid
    }

    public enum FitTypeEnum
    {
        Line
    }

    public enum CoordinateFocusEnum
    {
        XandYCoord,
        XCoord
    }

    public enum PlotElementEnum
    {
        Points
    }

    /// <summary>
    /// One coordinate of a series: a resizable array of doubles.
    /// </summary>
    public class ChartDataArray
    {
        private double[] _values = new double[0];

        public int Length
        {
            get { return _values.Length; }
        }

        public object this[int index]
        {
            get { return _values[index]; }
            set { _values[index] = Convert.ToDouble(value); }
        }

        public void CopyDataIn(object data)
        {
            Array array = (Array)data;
            double[] values = new double[array.Length];
            for (int i = 0; i < values.Length; i++)
                values[i] = Convert.ToDouble(array.GetValue(i));
            _values = values;
        }

        public object CopyDataOut()
        {
            return _values.Clone();
        }

        internal double Get(int index)
        {
            return _values[index];
        }

        internal void Resize(int length)
        {
            Array.Resize(ref _values, length);
        }
    }

    /// <summary>
    /// Sets the point count of both coordinates of a series at once.
    /// </summary>
    public class PointData
    {
        private readonly ChartDataSeries _series;

        internal PointData(ChartDataSeries series)
        {
            _series = series;
        }

        public int Length
        {
            get { return Math.Min(_series.X.Length, _series.Y.Length); }
            set
            {
                _series.X.Resize(value);
                _series.Y.Resize(value);
            }
        }
    }

    public class LineStyle
    {
        public int Thickness { get; set; } = 1;
        public Color Color { get; set; } = Color.DarkBlue;
        public LinePatternEnum Pattern { get; set; } = LinePatternEnum.Solid;
    }

    public class SymbolStyle
    {
        public SymbolShapeEnum Shape { get; set; } = SymbolShapeEnum.None;
    }

    public class FillStyle
    {
        public FillTypeEnum FillType { get; set; } = FillTypeEnum.Solid;
        public Color Color1 { get; set; } = Color.Black;
    }

    public class ChartDataSeries
    {
        public ChartDataSeries()
        {
            X = new ChartDataArray();
            Y = new ChartDataArray();
            PointData = new PointData(this);
            LineStyle = new LineStyle();
            SymbolStyle = new SymbolStyle();
            FillStyle = new FillStyle();
            FitType = FitTypeEnum.Line;
        }

        public ChartDataArray X { get; private set; }
        public ChartDataArray Y { get; private set; }
        public PointData PointData { get; private set; }
        public LineStyle LineStyle { get; private set; }
        public SymbolStyle SymbolStyle { get; private set; }
        public FillStyle FillStyle { get; private set; }
        public FitTypeEnum FitType { get; set; }
        /// <summary>
        /// Kept as set; the stand-in draws every point.
        /// </summary>
        public int PlotFilter { get; set; }
    }

    public class ChartDataSeriesCollection
    {
        private readonly List<ChartDataSeries> _series = new List<ChartDataSeries>();
        private readonly C1Chart _owner;

        internal ChartDataSeriesCollection(C1Chart owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// Count and the indexer are internal in this stub, so only code inside the stub can read
        /// the series list. The ComponentOne collection exposes both publicly.
        /// </summary>
        internal int Count
        {
            get { return _series.Count; }
        }

        internal ChartDataSeries this[int index]
        {
            get { return _series[index]; }
        }

        public void Clear()
        {
            _series.Clear();
            _owner.Invalidate();
        }

        public ChartDataSeries AddNewSeries()
        {
            ChartDataSeries series = new ChartDataSeries();
            _series.Add(series);
            _owner.Invalidate();
            return series;
        }
    }

    public class ChartGroupData
    {
        internal ChartGroupData(C1Chart owner)
        {
            SeriesList = new ChartDataSeriesCollection(owner);
        }

        public ChartDataSeriesCollection SeriesList { get; private set; }
    }

    /// <summary>
    /// A group of series drawn on the chart area's axes; maps pixels to data points and back.
    /// </summary>
    public class ChartGroup
    {
        private readonly C1Chart _owner;

        internal ChartGroup(C1Chart owner)
        {
            _owner = owner;
            ChartData = new ChartGroupData(owner);
        }

        public ChartGroupData ChartData { get; private set; }

        /// <summary>
        /// Finds the point of any series nearest to the pixel (x, y), or nearest in x alone for
        /// XCoord; distance is in pixels.
        /// </summary>
        public bool CoordToDataIndex(int x, int y, CoordinateFocusEnum focus, ref int seriesIndex, ref int pointIndex, ref int distance)
        {
            bool found = false;
            double best = double.MaxValue;
            for (int s = 0; s < ChartData.SeriesList.Count; s++)
            {
                int point;
                double d;
                if (Nearest(s, x, y, focus == CoordinateFocusEnum.XCoord, out point, out d) && d < best)
                {
                    best = d;
                    seriesIndex = s;
                    pointIndex = point;
                    distance = (int)Math.Round(d);
                    found = true;
                }
            }
            return found;
        }

        /// <summary>
        /// Finds the point of the given series nearest to the pixel (x, y); distance is in pixels.
        /// </summary>
        public bool CoordToPointIndex(int x, int y, PlotElementEnum element, int seriesIndex, ref int pointIndex, ref int distance)
        {
            int point;
            double d;
            if (seriesIndex < 0 || seriesIndex >= ChartData.SeriesList.Count || !Nearest(seriesIndex, x, y, false, out point, out d))
                return false;
            pointIndex = point;
            distance = (int)Math.Round(d);
            return true;
        }

        /// <summary>
        /// Gives the pixel at which a point of a series is drawn.
        /// </summary>
        public bool DataIndexToCoord(int seriesIndex, int pointIndex, ref int x, ref int y)
        {
            if (seriesIndex < 0 || seriesIndex >= ChartData.SeriesList.Count)
                return false;
            ChartDataSeries series = ChartData.SeriesList[seriesIndex];
            if (pointIndex < 0 || pointIndex >= series.PointData.Length)
                return false;
            PointF pixel;
            if (!_owner.DataToPixel(series.X.Get(pointIndex), series.Y.Get(pointIndex), out pixel))
                return false;
            x = (int)Math.Round(pixel.X);
            y = (int)Math.Round(pixel.Y);
            return true;
        }

        private bool Nearest(int seriesIndex, int x, int y, bool xOnly, out int pointIndex, out double distance)
        {
            ChartDataSeries series = ChartData.SeriesList[seriesIndex];
            pointIndex = -1;
            distance = double.MaxValue;
            int length = series.PointData.Length;
            for (int i = 0; i < length; i++)
            {
                PointF pixel;
                if (!_owner.DataToPixel(series.X.Get(i), series.Y.Get(i), out pixel))
                    continue;
                double dx = pixel.X - x;
                double dy = xOnly ? 0 : pixel.Y - y;
                double d = Math.Sqrt(dx * dx + dy * dy);
                if (d < distance)
                {
                    distance = d;
                    pointIndex = i;
                }
            }
            return pointIndex >= 0;
        }
    }

    public class ChartGroupCollection
    {
        private readonly ChartGroup[] _groups;

        internal ChartGroupCollection(C1Chart owner)
        {
            // Only one chart group exists in this stub, so ChartGroups[1] throws. ComponentOne
            // C1Chart has a second group for the second Y axis.
            _groups = new[] { new ChartGroup(owner) };
        }

        public ChartGroup this[int index]
        {
            get { return _groups[index]; }
        }
    }
}
