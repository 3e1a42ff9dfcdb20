/*
 * Renders time-series plots of signal samples onto a MAUI canvas, with a right-hand panel that
 * shows signal names and their values at a pointer time. Callers set a list of signals, then a
 * nested sample map (signal, mission id, samples). SetData derives each signal's value range and
 * the count of two-state rows, and all the layout maths depends on those. Draw lays down, in
 * order, the value grid of the foreground signal, the time axis with click and hover cursors,
 * every signal's trace, and finally the legend panel over the plot's right edge. The hover
 * position becomes TouchTime during drawing, and the legend reads it back to show values at that
 * instant.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Graphics.Platform;
using Microsoft.Maui.Platform;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Color = Microsoft.Maui.Graphics.Color;
using Size = Microsoft.Maui.Graphics.Size;

namespace DataViewer
{
    /// <summary>
    /// Layout, left to right: a plot area of width minus LegendWidth minus ValueWidth, then a name
    /// column LegendWidth wide, then a value column ValueWidth wide. Vertically, with n two-state
    /// signals and height h, their rows sit from h - 20n down to h - 20, the time axis at h - 20n -
    /// 30, and values map into the top h - 20n - 40 pixels; e.g. h 400 and n 3 give rows at 340,
    /// 360, 380, the axis at 310 and a 300-pixel value band.
    /// </summary>
    public class CANGraph : IDrawable
    {
        /// <summary>
        /// Width of the name column; every x boundary of the plot area subtracts it and ValueWidth.
        /// </summary>
        public float LegendWidth { get => legendWidth; set => legendWidth = value; }
        /// <summary>
        /// Vertical spacing of the entries for signals longer than two: the k-th such name is
        /// centred at k times this value, and HitTest uses the same positions.
        /// </summary>
        public float LegendHeight { get => legendHeight; set => legendHeight = value; }
        public float ValueWidth { get => valueWidth; set => valueWidth = value; }
        /// <summary>
        /// Pointer time written by DrawAxis during Draw, in the display zone with Kind Unspecified;
        /// DrawLegend reads it to pick the samples whose values it shows.
        /// </summary>
        public DateTime? TouchTime { get => touchTime; set => touchTime = value; }

        /// <summary>
        /// Display order of signals; rows, legend entries and hit testing all walk this list in the
        /// same order, so their running counters agree.
        /// </summary>
        private LinkedList<UISignal> signals = new LinkedList<UISignal>();
        /// <summary>
        /// Samples keyed by signal, then by mission id, each list read as ascending in TimeStamp.
        /// The outer dictionary, each inner dictionary and each list are locked around reads.
        /// </summary>
        private Dictionary<Signal, Dictionary<long, List<Data>>> data = new Dictionary<Signal, Dictionary<long, List<Data>>>();
        private float legendWidth = 250;
        private float legendHeight = 15;
        private float valueWidth = 90;
        private Microsoft.Maui.Graphics.Font font = new Microsoft.Maui.Graphics.Font("OpenSans",weight: 400);
        private int fontSize = 14;
        /// <summary>
        /// Start of the visible range, read as UTC ticks; every x position is an offset from it.
        /// With these defaults maxTime lies before minTime, so SetTimeRange has to run before Draw
        /// gives a usable scale.
        /// </summary>
        private DateTime minTime = DateTime.MaxValue;
        private DateTime maxTime = DateTime.MinValue;
        private DateTime? touchTime;
        /// <summary>
        /// Count of signals with SignalLength of two or less, set in SetData; it shifts the axis,
        /// the value band and every row.
        /// </summary>
        private int numDigital = 0;
        /// <summary>
        /// Last pointer position; DrawAxis draws the red cursor and the touch time from it and
        /// shades between it and clickPoint.
        /// </summary>
        private PointF? hoverPoint = null;
        private PointF? clickPoint = null;
        /// <summary>
        /// Canvas size from the last Draw, kept for HitTest, which receives no rectangle.
        /// </summary>
        private float height;
        private float width;
        /// <summary>
        /// Only the value "deutsch" selects NameDE; any other value shows NameEN.
        /// </summary>
        private string language = "english";
        /// <summary>
        /// Zone used for axis labels and the touch time; minTime, maxTime and the sample times are
        /// handled as UTC.
        /// </summary>
        private TimeZoneInfo timeZone = TimeZoneInfo.Utc;
        /// <summary>
        /// Signal drawn last and thickest, shown in bold, whose range sets the value grid; null
        /// until a hover hits a legend entry.
        /// </summary>
        private UISignal foregroundSignal = null;
        /// <summary>
        /// local scales each signal to its own MinRawValue to MaxRawValue, global to the union of
        /// those ranges over all signals.
        /// </summary>
        private SCALES graphScale = SCALES.local;

        public CANGraph() { }

        /// <summary>
        /// Sets the UTC window that spans the plot width; one hour across 600 pixels gives about
        /// 1.67e-8 pixels per tick.
        /// </summary>
        public void SetTimeRange(DateTime from, DateTime to)
        {
            minTime = from;
            maxTime = to;
        }

        /// <summary>
        /// Stores the pointer and, if it lies on a legend entry, makes that signal the foreground;
        /// a miss keeps the previous foreground. The returned TouchTime is the one computed by the
        /// last Draw, since DrawAxis updates it while drawing.
        /// </summary>
        public DateTime? SetHoverPoint(PointF? point)
        {
            hoverPoint = point;
            if (point != null)
            {
                UISignal sig = HitTest((PointF)point);
                if (sig != null)
                {
                    foregroundSignal = sig;
                }
            }
            return TouchTime;
        }

        /// <summary>
        /// Anchor of the shaded band that DrawAxis draws between this point and the hover point.
        /// </summary>
        public void SetClickPoint(PointF? point)
        {
            clickPoint = point;
        }

        /// <summary>
        /// Maps a point in the legend panel to the signal whose entry is there, or null. A point
        /// left of the panel, over the plot, is rejected before any row is checked.
        /// </summary>
        public UISignal HitTest(PointF point)
        {
            if (point.X < width - LegendWidth - ValueWidth)
            {
                return null;
            }
            // These counters mirror DrawLegend's, so the k-th signal of each kind is matched at
            // the same y where its name was drawn.
            int currentNumDigital = 0;
            int currentNumAnalog = 0;
            lock (data)
            {
                foreach (UISignal signal in signals)
                {
                    if (signal.SignalLength <= 2)
                    {
                        currentNumDigital++;
                        // Two-state rows: the first such signal sits at height - 20n and the last
                        // at height - 20. A hit lies within fontSize / 2, which is 7 after the
                        // integer division, above or below that centre.
                        float y = height - 20 * (numDigital + 1 - currentNumDigital);
                        if (point.Y > y - fontSize / 2 && point.Y < y + fontSize / 2)
                        {
                            return signal;
                        }
                    }
                    else
                    {
                        float pixelPerValue = (height - 20 * numDigital - 40) / (float)(signal.MaxRawValue - signal.MinRawValue);
                        currentNumAnalog++;
                        // Entries for longer signals are stacked from the top at k * LegendHeight,
                        // e.g. 15, 30, 45 with the default, with the same 7-pixel band.
                        if (point.Y > (currentNumAnalog) * LegendHeight - fontSize / 2 && point.Y < (currentNumAnalog) * LegendHeight + fontSize / 2)
                        {
                            return signal;
                        }
                    }
                }
            }
            return null;
        }

        public void SetLanguage(string language)
        {
            this.language = language;
        }

        public void SetTimeZone(TimeZoneInfo timeZone)
        {
            this.timeZone = timeZone;
        }

        public void SetGraphScale(SCALES graphScale)
        {
            this.graphScale = graphScale;
        }

        /// <summary>
        /// Replaces the list but recomputes neither ranges nor numDigital.
        /// </summary>
        public void SetSignals(LinkedList<UISignal> signals)
        {
            lock (this.signals)
            {
                this.signals = signals;
            }
        }

        /// <summary>
        /// Swaps in the sample map, then recomputes numDigital and each signal's value range over
        /// all its missions.
        /// </summary>
        public void SetData(Dictionary<Signal, Dictionary<long, List<Data>>> data)
        {
            lock (this.data)
            {
                this.data = data;
            }

            lock (this.data)
            {
                numDigital = 0;

                // Walks this.signals, so SetSignals has to run first for the counts and ranges to
                // belong to the new list.
                foreach (UISignal signal in this.signals)
                {
                    if (signal.SignalLength <= 2)
                    {
                        numDigital++;
                    }
                    // Starting from inverted extremes lets the first defined sample set both
                    // bounds.
                    signal.MinRawValue = float.MaxValue;
                    signal.MaxRawValue = float.MinValue;
                    if (data.ContainsKey(signal))
                    {
                        // Each inner dictionary and list is locked while it is read, as the
                        // drawing methods do.
                        lock (data[signal])
                        {
                            foreach (long missionId in data[signal].Keys)
                            {
                                lock (data[signal][missionId])
                                {
                                    foreach (Data d in data[signal][missionId])
                                    {
                                        // Samples whose RawValue equals UndefValue are left out,
                                        // and the bounds come from the scaled Value, not from
                                        // RawValue.
                                        if (signal.MinRawValue > d.Value && d.RawValue != signal.UndefValue)
                                        {
                                            signal.MinRawValue = d.Value;
                                        }
                                        if (signal.MaxRawValue < d.Value && d.RawValue != signal.UndefValue)
                                        {
                                            signal.MaxRawValue = d.Value;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // With no defined sample the range falls back to 0..0, which the next step
                    // widens to -1..1.
                    if (signal.MinRawValue == float.MaxValue)
                    {
                        signal.MinRawValue = 0;
                        signal.MaxRawValue = 0;
                    }
                    // A flat range is widened by one on each side, e.g. a constant 5 gives 4..6,
                    // so the value-to-pixel divisions never get a zero span.
                    if (signal.MaxRawValue == signal.MinRawValue)
                    {
                        signal.MaxRawValue++;
                        signal.MinRawValue--;
                    }
                }
            }
        }

        /// <summary>
        /// Draws horizontal grid lines and their labels for one signal's value range across the
        /// plot area, with labels at x 5; two-state signals get no grid.
        /// </summary>
        private void DrawScale(ICanvas canvas, RectF dirtyRect, double pixelPerTick, UISignal signal, double minValue, double maxValue)
        {
            canvas.StrokeSize = 1;
            canvas.StrokeColor = Colors.Gray;
            canvas.FontColor = Colors.Gray;
            if (signal.SignalLength > 2)
            {
                // Pixels per value unit in the band above the axis. A value v is drawn at
                // bandHeight - (v - minValue) * pixelPerValue + 5, so minValue lands 5 below the
                // band bottom and maxValue at y 5.
                double pixelPerValue = (dirtyRect.Height - 20 * numDigital - 40) / (maxValue - minValue);
                double range = maxValue - minValue;
                // The step is the power of ten one below the range's rounded magnitude, halved
                // when that gives fewer than 5 lines. Range 37 gives log10 1.57, rounded to 2,
                // step 10, and only 3.7 lines, so the step becomes 5; range 250 keeps step 10.
                double scale = Math.Pow(10, Math.Round(Math.Log10(range)) - 1);
                if (range / scale < 5)
                {
                    scale /= 2;
                }
                float y = 0;
                // The lines lie on multiples of the step, so zero always falls on a grid line, and
                // start at the first multiple inside the range on each side of zero. The guard
                // keeps a zero step from looping forever.
                if (scale > 0)
                {
                    // Positive lines start at the larger of one step and the first multiple at or
                    // above minValue: for -12..37 with step 5 they are 5 to 35, and for 100..137
                    // they start at 100.
                    for (double d = Math.Max(scale, Math.Ceiling(minValue / scale) * scale); d < maxValue; d += scale)
                    {
                        y = (float)(dirtyRect.Height - 20 * numDigital - 40 - (d - minValue) * pixelPerValue + 5);
                        canvas.DrawString(Math.Round(d,5).ToString(), 5, y - 7, HorizontalAlignment.Left);
                        canvas.DrawLine(0, y, dirtyRect.Width - LegendWidth - ValueWidth, y);
                    }
                    // Negative lines mirror this downward: for -12..37 they are -5 and -10. An
                    // all-positive range draws none, because the start is at most -step.
                    for (double d = Math.Min(-scale, Math.Floor(maxValue / scale) * scale); d > minValue; d -= scale)
                    {
                        y = (float)(dirtyRect.Height - 20 * numDigital - 40 - (d - minValue) * pixelPerValue + 5);
                        canvas.DrawString(Math.Round(d, 5).ToString(), 5, y - 7, HorizontalAlignment.Left);
                        canvas.DrawLine(0, y, dirtyRect.Width - LegendWidth - ValueWidth, y);
                    }
                }
                // The zero line, where zero lies in the range, is drawn last and thicker so it
                // stands out from the grid.
                if (minValue <= 0 && maxValue >= 0)
                {
                    canvas.StrokeSize = 2;
                    y = (float)(dirtyRect.Height - 20 * numDigital - 40 - (0 - minValue) * pixelPerValue + 5);
                    canvas.DrawString("0", 5, y - 7, HorizontalAlignment.Left);
                    canvas.DrawLine(0, y, dirtyRect.Width - LegendWidth - ValueWidth, y);
                }
            }
        }

        /// <summary>
        /// Draws one signal's samples for all its missions. Two-state signals take the next bottom
        /// row through currentNumDigital, and other signals are scaled into the value band with the
        /// given min and max. The counters are passed by ref so the caller's row order carries on
        /// across calls.
        /// </summary>
        private void DrawSignal(ICanvas canvas, RectF dirtyRect, double pixelPerTick, float strokeSize, UISignal signal, double minValue, double maxValue, Dictionary<long, List<Data>> data, ref int currentNumDigital, ref int currentNumAnalog)
        {
            canvas.StrokeSize = strokeSize;
            if (signal.SignalLength <= 2)
            {
                canvas.StrokeColor = Colors.Black;
                canvas.FillColor = signal.Color;
                currentNumDigital++;
                // Same row formula as HitTest and DrawLegend, so the bar, the legend entry and the
                // hit band line up.
                float y = dirtyRect.Height - 20 * (numDigital + 1 - currentNumDigital);
                foreach (long missionId in data.Keys)
                {
                    List<Data> datas = data[missionId];
                    if (datas.Count >= 1)
                    {
                        Data prev = datas[0];
                        // prev only moves when a run ends, so it marks the run's first sample, and
                        // each run draws one shape from its start to curr. A list with a single
                        // sample draws nothing.
                        for (int i = 1; i < datas.Count; i++)
                        {
                            Data curr = datas[i];
                            // The last sample closes the final run even without a change and ends
                            // it at the last timestamp: samples 0,0,1,1 at t 0..3 give off from 0
                            // to 2 and on from 2 to 3.
                            if (curr.RawValue != prev.RawValue || i == datas.Count - 1)
                            {
                                switch (prev.RawValue)
                                {
                                    case 0: // off
                                        // Off is a one-pixel line at the row centre and on is a
                                        // 15-pixel bar from y - 7, filled with the signal colour;
                                        // raw values outside 0..3 draw nothing.
                                        canvas.FillRectangle((float)((prev.TimeStamp.Ticks - minTime.Ticks) * pixelPerTick), y - 0, (float)((curr.TimeStamp.Ticks - prev.TimeStamp.Ticks) * pixelPerTick), 1);
                                        break;
                                    case 1: // on
                                        canvas.FillRectangle((float)((prev.TimeStamp.Ticks - minTime.Ticks) * pixelPerTick), y - 7, (float)((curr.TimeStamp.Ticks - prev.TimeStamp.Ticks) * pixelPerTick), 15);
                                        break;
                                    case 2: // error
                                        // Error and invalid states are marked by a letter in a 20
                                        // by 20 box centred on the run start, not by a bar.
                                        canvas.DrawString("E", (float)((prev.TimeStamp.Ticks - minTime.Ticks) * pixelPerTick) - 10, y - 10, 20, 20, HorizontalAlignment.Center, VerticalAlignment.Center);
                                        break;
                                    case 3: // invalid
                                        canvas.DrawString("X", (float)((prev.TimeStamp.Ticks - minTime.Ticks) * pixelPerTick) - 10, y - 10, 20, 20, HorizontalAlignment.Center, VerticalAlignment.Center);
                                        // An O marks where an invalid run ends in another state.
                                        if (curr.RawValue != 3)
                                            canvas.DrawString("O", (float)((curr.TimeStamp.Ticks - minTime.Ticks) * pixelPerTick) - 10, y - 10, 20, 20, HorizontalAlignment.Center, VerticalAlignment.Center);
                                        break;
                                }
                                prev = curr;
                            }
                        }
                    }
                }
            }
            else
            {
                canvas.StrokeColor = signal.Color;
                // Same band scale as DrawScale, so a trace sits on the grid when both get the same
                // min and max.
                float pixelPerValue = (dirtyRect.Height - 20 * numDigital - 40) / (float)(maxValue - minValue);
                currentNumAnalog++;
                foreach (long missionId in data.Keys)
                {
                    List<Data> datas = data[missionId];
                    // This flag is true while the path has a current point that the next defined
                    // sample can be joined to with LineTo. It is false when the next defined sample
                    // must start a new figure with MoveTo.
                    bool pathHasPoint = false;
                    // A line needs two samples, so a list with fewer is skipped.
                    if (datas.Count >= 2)
                    {
                        Data prev = datas[0];
                        PathF path = new PathF();
                        // An undefined first sample starts no figure and gets an X at the middle
                        // of the value band, since it has no value to place.
                        if (prev.RawValue != signal.UndefValue)
                        {
                            path.MoveTo((float)((prev.TimeStamp.Ticks - minTime.Ticks) * pixelPerTick), dirtyRect.Height - 20 * numDigital - 40 - (float)(prev.Value - minValue) * pixelPerValue + 5);
                            pathHasPoint = true;
                        }
                        else
                        {
                            canvas.DrawString("X", (float)((prev.TimeStamp.Ticks - minTime.Ticks) * pixelPerTick) - 10, (dirtyRect.Height - 20 * numDigital - 40) / 2 - 10, 20, 20, HorizontalAlignment.Center, VerticalAlignment.Center);
                        }
                        for (int i = 1; i < datas.Count; i++)
                        {
                            Data curr = datas[i];

                            if (curr.RawValue != signal.UndefValue) // non undef value
                            {
                                if (prev.RawValue == signal.UndefValue) // last was undef value
                                {
                                    // The O box top is 10 above the sample's line y, which centres
                                    // the 20-pixel box on the point, as the X boxes are.
                                    canvas.DrawString("O", (float)((curr.TimeStamp.Ticks - minTime.Ticks) * pixelPerTick) - 10, dirtyRect.Height - 20 * numDigital - 40 - (float)(curr.Value - minValue) * pixelPerValue - 5, 20, 20, HorizontalAlignment.Center, VerticalAlignment.Center);
                                    if (pathHasPoint)
                                    {
                                        path.LineTo((float)((curr.TimeStamp.Ticks - minTime.Ticks) * pixelPerTick), dirtyRect.Height - 20 * numDigital - 40 - (float)(curr.Value - minValue) * pixelPerValue + 5);
                                    }
                                    else
                                    {
                                        path.MoveTo((float)((curr.TimeStamp.Ticks - minTime.Ticks) * pixelPerTick), dirtyRect.Height - 20 * numDigital - 40 - (float)(curr.Value - minValue) * pixelPerValue + 5);
                                        pathHasPoint = true;
                                    }
                                }
                                else // last was not undef, just add the line
                                {
                                    path.LineTo((float)((curr.TimeStamp.Ticks - minTime.Ticks) * pixelPerTick), dirtyRect.Height - 20 * numDigital - 40 - (float)(curr.Value - minValue) * pixelPerValue + 5);
                                }
                            }
                            else // curr is undef
                            {
                                // On leaving defined data, the line is held flat at prev's value
                                // up to the undefined sample's time and closed there with an X.
                                // The next defined sample then starts a new figure.
                                if (prev.RawValue != signal.UndefValue) // if prev was not undef, draw sign
                                {
                                    if (pathHasPoint) // prev was not undef, but is in path. so only draw line to prev.
                                        path.LineTo((float)((curr.TimeStamp.Ticks - minTime.Ticks) * pixelPerTick), dirtyRect.Height - 20 * numDigital - 40 - (float)(prev.Value - minValue) * pixelPerValue + 5);
                                    else // prev was not in path, not undef, so start a new path
                                        path.MoveTo((float)((curr.TimeStamp.Ticks - minTime.Ticks) * pixelPerTick), dirtyRect.Height - 20 * numDigital - 40 - (float)(prev.Value - minValue) * pixelPerValue + 5);
                                    canvas.DrawString("X", (float)((curr.TimeStamp.Ticks - minTime.Ticks) * pixelPerTick) - 10, dirtyRect.Height - 20 * numDigital - 40 - (float)(prev.Value - minValue) * pixelPerValue - 5, 20, 20, HorizontalAlignment.Center, VerticalAlignment.Center);
                                    pathHasPoint = false; // prev is in path, next value direct appended or new path started
                                }
                            }
                            prev = curr;
                        }
                        // Each mission's samples form one path, holding all its figures, stroked
                        // once.
                        canvas.DrawPath(path);
                    }
                }
            }
        }

        /// <summary>
        /// Draws all traces: first every signal except the foreground at stroke 2.5, then the
        /// foreground at stroke 4 so that it lies on top.
        /// </summary>
        private void DrawGraph(ICanvas canvas, RectF dirtyRect, double pixelPerTick)
        {
            int currentNumDigital = 0;
            int currentNumAnalog = 0;
            int foregroundSignalIndex = 0;
            // Union of all signals' ranges, used when graphScale is global.
            double maxValue = double.MinValue;
            double minValue = double.MaxValue;
            lock (data)
            {
                canvas.StrokeLineCap = Microsoft.Maui.Graphics.LineCap.Square; //Square start and end points
                canvas.StrokeLineJoin = Microsoft.Maui.Graphics.LineJoin.Bevel; //Beveled between lines
                canvas.StrokeSize = 1;
                foreach (UISignal signal in signals) //Calculate min and max value
                {
                    maxValue = Math.Max(maxValue, signal.MaxRawValue);
                    minValue = Math.Min(minValue, signal.MinRawValue);
                }
                foreach (UISignal signal in signals) //Draw background signals
                {
                    // The foreground is matched by SignalId, not by reference.
                    if (foregroundSignal != null && foregroundSignal.SignalId == signal.SignalId) //Ignore to draw foreground signal
                    {
                        if (signal.SignalLength <= 2) //Save the legend height for the foreground signal
                        {
                            // The foreground's row index is saved before it is counted, and
                            // DrawSignal increments it first, so the later call lands on the
                            // foreground's own row: as the second two-state signal it is saved as
                            // 1 and drawn at row 2.
                            foregroundSignalIndex = currentNumDigital;
                            currentNumDigital++;
                        }
                    }
                    else if (data.ContainsKey(signal)) //Signal might not have data
                    {
                        lock (data[signal])
                        {
                            DrawSignal(canvas, dirtyRect, pixelPerTick, 2.5f, signal, graphScale == SCALES.local ? signal.MinRawValue : minValue, graphScale == SCALES.local ? signal.MaxRawValue : maxValue, data[signal], ref currentNumDigital, ref currentNumAnalog);
                        }
                    }
                    else if (signal.SignalLength <= 2) //A digital signal without data still holds its row
                    {
                        currentNumDigital++;
                    }
                }
                if (foregroundSignal != null) //Foreground exists
                {
                    Random random = new Random(foregroundSignal.SignalId);
                    Microsoft.Maui.Graphics.Color scolor = Microsoft.Maui.Graphics.Color.FromRgb((byte)random.Next(200), (byte)random.Next(200), (byte)random.Next(200));
                    lock (data) //Draw foreground
                    {
                        if (data.ContainsKey(foregroundSignal)) //sort of confusing, but foregroundSignal is a UISignal object, but data is lined to Signal and threading requires any access to data to be locked. So get the values/lock for correct object 
                        {
                            lock (data[foregroundSignal])
                            {
                                DrawSignal(canvas, dirtyRect, pixelPerTick, 4f, foregroundSignal, graphScale == SCALES.local ? foregroundSignal.MinRawValue : minValue, graphScale == SCALES.local ? foregroundSignal.MaxRawValue : maxValue, data[foregroundSignal], ref foregroundSignalIndex, ref currentNumAnalog);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes each signal's name in the name column and, when TouchTime is set, its value at
        /// that time in the value column.
        /// </summary>
        private void DrawLegend(ICanvas canvas, RectF dirtyRect)
        {
            int currentNumDigital = 0;
            int currentNumAnalog = 0;
            lock (data)
            {
                foreach (UISignal signal in signals)
                {
                    string name = language.Equals("deutsch") ? signal.NameDE : signal.NameEN;
                    // Bold marks the foreground entry, the one the hover last hit.
                    if ((foregroundSignal!=null && foregroundSignal.SignalId == signal.SignalId ))
                    {
                        canvas.Font = Microsoft.Maui.Graphics.Font.DefaultBold;
                    } 
                    else
                    {
                        canvas.Font = Microsoft.Maui.Graphics.Font.Default;
                    }
                    if (signal.SignalLength <= 2)
                    {
                        canvas.FontColor = signal.Color;
                        currentNumDigital++;
                        // Same row formula as DrawSignal, so each name lines up with its bar.
                        float y = dirtyRect.Height - 20 * (numDigital + 1 - currentNumDigital);
                        // Text is clipped to its box, so long names stay out of the value column.
                        canvas.DrawString(name, dirtyRect.Width - LegendWidth - ValueWidth + 5, y - fontSize / 2, LegendWidth - 10, fontSize * 1.5f, HorizontalAlignment.Left, VerticalAlignment.Top, textFlow:TextFlow.ClipBounds, 30);
                        if (data.ContainsKey(signal))
                        {
                            lock (data[signal])
                            {
                                foreach (long missionId in data[signal].Keys)
                                {
                                    List<Data> datas = data[signal][missionId];
                                    if (datas.Count >= 1)
                                    {
                                        Data prev = datas[0];
                                        for (int i = 1; i < datas.Count; i++)
                                        {
                                            Data curr = datas[i];
                                            // A change point or the last sample ends a run, so the
                                            // state shown is the one of the run that contains the
                                            // pointer.
                                            if (curr.RawValue != prev.RawValue || i == datas.Count - 1)
                                            {
                                                if (touchTime != null)
                                                {
                                                    // TouchTime is wall-clock time in the display zone.
                                                    // With Kind Unspecified it is turned back into UTC
                                                    // through timeZone so that it can be compared with
                                                    // the sample timestamps.
                                                    DateTime time = touchTime.Value.Kind == DateTimeKind.Unspecified ? TimeZoneInfo.ConvertTimeToUtc((DateTime)touchTime,timeZone) : (DateTime)touchTime;
                                                    // Half-open interval: a touch exactly on a run's
                                                    // start belongs to that run, and a touch at or after
                                                    // the last sample matches nothing.
                                                    if (prev.TimeStamp <= time && time < curr.TimeStamp)
                                                    {
                                                        switch (prev.RawValue)
                                                        {
                                                            case 0: // off
                                                                canvas.DrawString("off", dirtyRect.Width - ValueWidth + 5, y - fontSize / 2, ValueWidth - 10, fontSize * 1.5f, HorizontalAlignment.Left, VerticalAlignment.Top, textFlow:TextFlow.ClipBounds, 30);
                                                                break;
                                                            case 1: // on
                                                                canvas.DrawString("on", dirtyRect.Width - ValueWidth + 5, y - fontSize / 2, ValueWidth - 10, fontSize * 1.5f, HorizontalAlignment.Left, VerticalAlignment.Top, textFlow: TextFlow.ClipBounds, 30);
                                                                break;
                                                            case 2: // error
                                                                canvas.DrawString("err", dirtyRect.Width - ValueWidth + 5, y - fontSize / 2, ValueWidth - 10, fontSize * 1.5f, HorizontalAlignment.Left, VerticalAlignment.Top, textFlow: TextFlow.ClipBounds, 30);
                                                                break;
                                                            case 3: // invalid
                                                                canvas.DrawString("undef", dirtyRect.Width - ValueWidth + 5, y - fontSize / 2, ValueWidth - 10, fontSize * 1.5f, HorizontalAlignment.Left, VerticalAlignment.Top, textFlow: TextFlow.ClipBounds, 30);
                                                                break;
                                                        }
                                                    }
                                                }
                                                prev = curr;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        canvas.FontColor = signal.Color;
                        float pixelPerValue = (dirtyRect.Height - 20 * numDigital - 40) / (float)(signal.MaxRawValue - signal.MinRawValue);
                        currentNumAnalog++;
                        // These names are stacked from the top at k * LegendHeight, matching
                        // HitTest.
                        canvas.DrawString(name, dirtyRect.Width - LegendWidth - ValueWidth + 5, currentNumAnalog * LegendHeight - fontSize / 2, LegendWidth - 10, fontSize * 1.5f, HorizontalAlignment.Left, VerticalAlignment.Top, textFlow: TextFlow.ClipBounds, 30);
                        if (data.ContainsKey(signal))
                        {
                            lock (data[signal])
                            {
                                foreach (long missionId in data[signal].Keys)
                                {
                                    List<Data> datas = data[signal][missionId];
                                    // Fewer than two samples give no interval, so no value is
                                    // shown.
                                    if (datas.Count >= 2)
                                    {
                                        Data prev = datas[0];
                                        for (int i = 1; i < datas.Count; i++)
                                        {
                                            Data curr = datas[i];
                                            if (touchTime != null)
                                            {
                                                DateTime time = touchTime.Value.Kind == DateTimeKind.Unspecified ? TimeZoneInfo.ConvertTimeToUtc((DateTime)touchTime, timeZone) : (DateTime)touchTime;
                                                if (prev.TimeStamp <= time && time < curr.TimeStamp)
                                                {
                                                    canvas.FontColor = signal.Color;
                                                    if (prev.RawValue != signal.UndefValue && curr.RawValue != signal.UndefValue)
                                                    {
                                                        // Linear interpolation in time: prev 10 at tick 0,
                                                        // curr 20 at tick 100 and a touch at tick 25 give
                                                        // (20*25 + 10*75)/100 = 12.5, shown with the unit.
                                                        double val = (curr.Value * (time.Ticks - prev.TimeStamp.Ticks) + prev.Value * (curr.TimeStamp.Ticks - time.Ticks)) / (curr.TimeStamp.Ticks - prev.TimeStamp.Ticks);
                                                        canvas.DrawString(Math.Round(val, 1, MidpointRounding.AwayFromZero) + " " + signal.UnitMetric, dirtyRect.Width - ValueWidth + 5, currentNumAnalog * LegendHeight - fontSize / 2, ValueWidth - 10, fontSize * 1.5f, HorizontalAlignment.Left, VerticalAlignment.Top, textFlow: TextFlow.ClipBounds, 30);
                                                    }
                                                    else if (prev.RawValue != signal.UndefValue)
                                                    {
                                                        canvas.DrawString(Math.Round(prev.Value, 1, MidpointRounding.AwayFromZero) + " " + signal.UnitMetric, dirtyRect.Width - ValueWidth + 5, currentNumAnalog * LegendHeight - fontSize / 2, ValueWidth - 10, fontSize * 1.5f, HorizontalAlignment.Left, VerticalAlignment.Top, textFlow: TextFlow.ClipBounds, 30);
                                                    }
                                                    else
                                                    {
                                                        // An undefined prev means the touch lies in a gap.
                                                        canvas.DrawString("undef", dirtyRect.Width - ValueWidth + 5, currentNumAnalog * LegendHeight - fontSize / 2, ValueWidth - 10, fontSize * 1.5f, HorizontalAlignment.Left, VerticalAlignment.Top, textFlow: TextFlow.ClipBounds, 30);
                                                    }
                                                }
                                            }
                                            prev = curr;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws the click and hover cursors and the time axis with its gridlines and labels, and
        /// computes TouchTime from the hover x.
        /// </summary>
        private void DrawAxis(ICanvas canvas, RectF dirtyRect)
        {
            int currentNumDigital = 0;
            lock (data)
            {
                // numDigital is read under the data lock because SetData writes it there.
                currentNumDigital = numDigital;
            }
            if (clickPoint != null)
            {
                PointF point = (PointF)clickPoint;
                // Cursors are drawn only while the point lies over the plot, not over the legend
                // panel.
                if (point.X <= dirtyRect.Width - LegendWidth - ValueWidth)
                {
                    if (hoverPoint != null)
                    {
                        canvas.FillColor = Colors.LightGray;
                        canvas.StrokeColor = Colors.LightGray;
                        // Shades from the hover x to the click x to show the span between them.
                        canvas.FillRectangle(((PointF)hoverPoint).X, 0, point.X - ((PointF)hoverPoint).X, dirtyRect.Height);
                    }
                    canvas.StrokeColor = Colors.Black;
                    canvas.StrokeSize = 1;
                    // The vertical line stops 27 pixels above the row area and resumes 7 above it,
                    // leaving a gap around the time labels at yAxis + 5.
                    canvas.DrawLine(point.X, 0, point.X, dirtyRect.Height - 20 * currentNumDigital - 27);
                    canvas.DrawLine(point.X, dirtyRect.Height - 20 * currentNumDigital - 7, point.X, dirtyRect.Height);
                }
            }
            canvas.FontSize = fontSize;
            canvas.Font = font;
            // Same pixels per tick as Draw, kept here as a float.
            float pixelPerTick = (dirtyRect.Width - LegendWidth - ValueWidth) / (maxTime.Ticks - minTime.Ticks);
            canvas.StrokeColor = Colors.Black;
            canvas.StrokeSize = 1;
            float yAxis = dirtyRect.Height - 20 * currentNumDigital - 30;
            canvas.DrawLine(0, yAxis, dirtyRect.Width - LegendWidth - ValueWidth, yAxis);
            TimeSpan range = maxTime - minTime;
            // Default for spans under one minute: 5-second steps with the long time pattern.
            TimeSpan steps = new TimeSpan(0, 0, 5);
            string stepFormat = "T";
            // The first threshold that the span reaches picks the step and a standard .NET format:
            // d is the short date, g the short date and time, t the short time and T the long
            // time. A 45-minute span reaches the 30-minute threshold and gets 5-minute steps
            // labelled as short time.
            if (range >= new TimeSpan(100, 0, 0, 0))//100days
            {
                steps = new TimeSpan(14, 0, 0, 0);
                stepFormat = "d";
            }
            else if (range >= new TimeSpan(30, 0, 0, 0))//1month
            {
                steps = new TimeSpan(7, 0, 0, 0);
                stepFormat = "d";
            }
            else if (range >= new TimeSpan(10, 0, 0, 0))//10days
            {
                steps = new TimeSpan(1, 0, 0, 0);
                stepFormat = "d";
            }
            else if (range >= new TimeSpan(1, 0, 0, 0))//1day
            {
                steps = new TimeSpan(0, 12, 0, 0);
                stepFormat = "g";
            }
            else if (range >= new TimeSpan(12, 0, 0))//12h
            {
                steps = new TimeSpan(0, 2, 0, 0);
                stepFormat = "g";
            }
            else if (range >= new TimeSpan(2, 0, 0))//2h
            {
                steps = new TimeSpan(0, 0, 30, 0);
                stepFormat = "t";
            }
            else if (range >= new TimeSpan(1, 0, 0))//1h
            {
                steps = new TimeSpan(0, 0, 10, 0);
                stepFormat = "t";
            }
            else if (range >= new TimeSpan(0, 30, 0))//30min
            {
                steps = new TimeSpan(0, 0, 5, 0);
                stepFormat = "t";
            }
            else if (range >= new TimeSpan(0, 10, 0))//10min
            {
                steps = new TimeSpan(0, 0, 2, 0);
                stepFormat = "T";
            }
            else if (range >= new TimeSpan(0, 1, 0))//1min
            {
                steps = new TimeSpan(0, 0, 0, 30);
                stepFormat = "T";
            }
            
            // The first gridline is minTime rounded down to a multiple of the step in UTC ticks,
            // then shown in the display zone: 10:03:20 UTC with 2-minute steps gives 10:02:00.
            // Alignment is done in UTC, so day steps fall on UTC midnights shown in local time.
            DateTime currTime = TimeZoneInfo.ConvertTimeFromUtc(new DateTime(minTime.Ticks - (minTime.Ticks % steps.Ticks)), timeZone);

            canvas.StrokeSize = 1;
            canvas.FontColor = Colors.Black;
            canvas.FontSize = fontSize;
            canvas.Font = Microsoft.Maui.Graphics.Font.Default;
            while (currTime < TimeZoneInfo.ConvertTimeFromUtc(maxTime, timeZone))
            {
                // x is the gridline time minus minTime, both in the display zone, times
                // pixelPerTick. The first line may lie left of x 0 and is drawn there too.
                canvas.DrawLine((currTime.Ticks - TimeZoneInfo.ConvertTimeFromUtc(minTime, timeZone).Ticks) * pixelPerTick, 0, (currTime.Ticks - TimeZoneInfo.ConvertTimeFromUtc(minTime, timeZone).Ticks) * pixelPerTick, dirtyRect.Height - 20 * currentNumDigital - 27);
                // Each label box is 400 wide and centred on its line.
                canvas.DrawString(currTime.ToString(stepFormat), (currTime.Ticks - TimeZoneInfo.ConvertTimeFromUtc(minTime, timeZone).Ticks) * pixelPerTick - 200, yAxis + 5, 400, 20, HorizontalAlignment.Center, VerticalAlignment.Top);
                canvas.DrawLine((currTime.Ticks - TimeZoneInfo.ConvertTimeFromUtc(minTime, timeZone).Ticks) * pixelPerTick, dirtyRect.Height - 20 * currentNumDigital - 7, (currTime.Ticks - TimeZoneInfo.ConvertTimeFromUtc(minTime, timeZone).Ticks) * pixelPerTick, dirtyRect.Height);
                currTime += steps;
            }

            if (hoverPoint != null)
            {
                PointF point = (PointF)hoverPoint;
                if (point.X <= dirtyRect.Width - LegendWidth - ValueWidth)
                {
                    canvas.StrokeColor = Colors.Red;
                    canvas.StrokeSize = 3;
                    // The touch time is minTime plus the point's share of the plot width times the
                    // span: 600 pixels for one hour at x 150 gives minTime + 15 minutes, which is
                    // then converted into the display zone.
                    touchTime = TimeZoneInfo.ConvertTimeFromUtc(new DateTime((long)(minTime.Ticks + (double)(maxTime.Ticks - minTime.Ticks) / (dirtyRect.Width - LegendWidth - ValueWidth) * point.X), DateTimeKind.Utc), timeZone);
                    // The machine's own zone gives Kind Local; that wall-clock time is kept
                    // Unspecified, as any other zone's, so that it is turned back into UTC.
                    if (touchTime.Value.Kind == DateTimeKind.Local)
                        touchTime = DateTime.SpecifyKind(touchTime.Value, DateTimeKind.Unspecified);

                    canvas.FontColor = Colors.Red;
                    canvas.FontSize = fontSize;
                    canvas.StrokeColor = Colors.White;
                    canvas.FillColor = Colors.White;
                    // A white box 150 wide clears the axis labels behind the red touch-time text
                    // centred on the cursor.
                    canvas.FillRectangle((((DateTime)touchTime).Ticks - TimeZoneInfo.ConvertTimeFromUtc(minTime, timeZone).Ticks) * pixelPerTick - 75, yAxis + 5, 150, 20);
                    canvas.StrokeColor = Colors.Red;
                    canvas.DrawString(touchTime.ToString(), (((DateTime)touchTime).Ticks - TimeZoneInfo.ConvertTimeFromUtc(minTime, timeZone).Ticks) * pixelPerTick - 75, yAxis + 5, 150, 20, HorizontalAlignment.Center, VerticalAlignment.Top);

                    canvas.DrawLine(point.X, 0, point.X, dirtyRect.Height - 20 * currentNumDigital - 27);
                    canvas.DrawLine(point.X, dirtyRect.Height - 20 * currentNumDigital - 7, point.X, dirtyRect.Height);
                }
            }
        }

        /// <summary>
        /// Paints the whole control and records the size HitTest uses. The order matters: the grid
        /// goes first so it lies under everything, then the axis and cursors, then the traces. A
        /// white panel then covers anything drawn past the plot's right edge, and the legend and
        /// borders go on top.
        /// </summary>
        public void Draw(ICanvas canvas, RectF dirtyRect)
        {
            height = dirtyRect.Height;
            width = dirtyRect.Width;
            canvas.FontSize = fontSize;
            canvas.Font = font;
            // Plot width divided by the time span in ticks; a sample at time t is drawn at x = (t
            // - minTime) * pixelPerTick.
            double pixelPerTick = (dirtyRect.Width - LegendWidth - ValueWidth) / (maxTime.Ticks - minTime.Ticks); // number of pixel per tick

            //Clear white background
            canvas.FillColor = Colors.White;
            canvas.FillRectangle(dirtyRect);

            lock (data)
            {
                // The grid follows only the foreground signal, so none is drawn until one is
                // chosen.
                if (foregroundSignal != null)
                {
                    if (graphScale == SCALES.global)
                    {
                        double maxValue = double.MinValue;
                        double minValue = double.MaxValue;
                        foreach (UISignal signal in signals) //Calculate min and max value
                        {
                            maxValue = Math.Max(maxValue, signal.MaxRawValue);
                            minValue = Math.Min(minValue, signal.MinRawValue);
                        }
                        // With the global scale the grid spans the union of all ranges, the same
                        // min and max that DrawGraph passes to each trace.
                        DrawScale(canvas, dirtyRect, pixelPerTick, foregroundSignal, minValue, maxValue);
                    }
                    else
                    {
                        DrawScale(canvas, dirtyRect, pixelPerTick, foregroundSignal, foregroundSignal.MinRawValue, foregroundSignal.MaxRawValue);
                    }
                }
            }

            DrawAxis(canvas, dirtyRect);
            DrawGraph(canvas, dirtyRect, pixelPerTick);

            //Draw the lengend over the visual graph, so nothing goes accidentially over it
            canvas.FillColor = Colors.White;
            canvas.FillRectangle(dirtyRect.X + dirtyRect.Width - LegendWidth - ValueWidth, dirtyRect.Y, LegendWidth + ValueWidth, dirtyRect.Height);
            DrawLegend(canvas, dirtyRect);
            canvas.StrokeSize = 1;
            canvas.StrokeColor = Colors.DarkGray;
            canvas.DrawRectangle(dirtyRect.X + dirtyRect.Width - LegendWidth - ValueWidth, dirtyRect.Y, LegendWidth + ValueWidth, dirtyRect.Height);

            //Draw the rectangle at the end, so line can be sharper
            canvas.StrokeColor = Colors.Black;
            canvas.DrawRectangle(dirtyRect);
        }
        
    }
}
