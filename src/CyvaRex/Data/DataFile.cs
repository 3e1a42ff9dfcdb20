using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using CyvaRex.Data.Sensors;

namespace CyvaRex.Data.Format
{
    public enum DataSmoothing
    {
        ExponentialMovingAverage
    }

    [Serializable]
    public class TestParameters
    {
        /// <summary>The mark's name.</summary>
        public string Name { get; set; }
        public double VelocityMmPerS { get; set; }
        /// <summary>Records per mm of scratch: the sample rate over the velocity, 10 where the velocity is not positive.</summary>
        public double PointsPerMm { get; set; }
        public MarkGeometry Mark { get; set; } = new MarkGeometry();
    }

    /// <summary>
    /// A scratch test read from a file. Every format lays its file out the same way:
    /// <list type="bullet">
    /// <item>the first line is the format's name;</item>
    /// <item>parameter lines, Name=Value: VelocityMmPerS, SampleRateHz, LengthMm (of the mark),
    /// NominalWidth (of the mark, mm);</item>
    /// <item>then one record a line, five numbers between the format's delimiter: normal load (N),
    /// tangential load (N), lateral position (mm), depth (µm), contrast.</item>
    /// </list>
    /// Numbers use a point for decimals. The scratch starts at the first record with a positive
    /// normal load.
    /// </summary>
    [Serializable]
    public class DataFile
    {
        /// <summary>
        /// Records per mm when the velocity is not positive.
        /// </summary>
        public const double DefaultPointsPerMm = 10;

        /// <summary>
        /// The first line of the format's files; a plain DataFile has no format.
        /// </summary>
        protected virtual string FormatName => null;
        protected virtual char Delimiter => ',';

        public string DiskPath { get; set; }
        public bool DataLoaded { get; set; }
        public bool ScratchFound { get; set; }
        public TestParameters Parameters { get; set; } = new TestParameters();
        public List<SensorSet> Data { get; set; } = new List<SensorSet>();

        public bool CheckFormat(string FileName)
        {
            using (StreamReader reader = new StreamReader(FileName))
            {
                return FormatName != null && string.Equals(reader.ReadLine()?.Trim(), FormatName, StringComparison.OrdinalIgnoreCase);
            }
        }

        public void ReadFile(string FileName)
        {
            double sampleRateHz = 0;
            Data = new List<SensorSet>();
            foreach (string line in File.ReadLines(FileName).Skip(1).Where(l => l.Trim().Length > 0))
            {
                int equals = line.IndexOf('=');
                if (equals >= 0)
                {
                    double value = double.Parse(line.Substring(equals + 1), NumberStyles.Float, CultureInfo.InvariantCulture);
                    switch (line.Substring(0, equals).Trim())
                    {
                        case "VelocityMmPerS": Parameters.VelocityMmPerS = value; break;
                        case "SampleRateHz": sampleRateHz = value; break;
                        case "LengthMm": Parameters.Mark.LengthMm = value; break;
                        case "NominalWidth": Parameters.Mark.NominalWidth = (float)value; break;
                    }
                    continue;
                }
                double[] values = line.Split(Delimiter).Select(v => double.Parse(v, NumberStyles.Float, CultureInfo.InvariantCulture)).ToArray();
                if (values.Length != 5)
                {
                    throw new FormatException("A record holds five numbers: " + line);
                }
                SensorSet record = new SensorSet();
                record.Raw.Virtual.Record = Data.Count;
                record.Scaled.NormalLoad = values[0];
                record.Scaled.TangentionalLoad = values[1];
                record.Scaled.LateralPosition = values[2];
                record.Scaled.Depth = values[3];
                record.Raw.Virtual.Contrast = values[4];
                Data.Add(record);
            }
            Parameters.PointsPerMm = (Parameters.VelocityMmPerS > 0) ? sampleRateHz / Parameters.VelocityMmPerS : DefaultPointsPerMm;
            Derive();
            DiskPath = FileName;
            DataLoaded = true;
        }

        /// <summary>
        /// Works out each record's SCoF and its distance from the start of the scratch. Without a
        /// record under load, distances count from the first record.
        /// </summary>
        private void Derive()
        {
            int start = Data.FindIndex(s => s.Scaled.NormalLoad > 0);
            ScratchFound = start >= 0;
            double pointsPerMm = (Parameters.VelocityMmPerS > 0) ? Parameters.PointsPerMm : DefaultPointsPerMm;
            foreach (SensorSet s in Data)
            {
                s.Raw.Virtual.LateralPositionMm = (s.Raw.Virtual.Record - Math.Max(start, 0)) / pointsPerMm;
                s.Raw.Virtual.SCoF = (s.Scaled.NormalLoad > 0) ? s.Scaled.TangentionalLoad / s.Scaled.NormalLoad : 0;
            }
        }

        public void DumpCsv(string FileName)
        {
            using (StreamWriter writer = new StreamWriter(FileName))
            {
                writer.WriteLine("Record,Distance (mm),Normal Load (N),Tangential Load (N),Lateral Position (mm),Depth (um),SCoF,Contrast");
                foreach (SensorSet s in Data)
                {
                    writer.WriteLine(string.Join(",", new double[] { s.Raw.Virtual.Record, s.Raw.Virtual.LateralPositionMm,
                        s.Scaled.NormalLoad, s.Scaled.TangentionalLoad, s.Scaled.LateralPosition, s.Scaled.Depth,
                        s.Raw.Virtual.SCoF, s.Raw.Virtual.Contrast }.Select(v => v.ToString(CultureInfo.InvariantCulture))));
                }
            }
        }

        /// <summary>
        /// Exponential moving average, the only smoothing there is: each value becomes a times
        /// itself plus 1 - a times the smoothed value before it, with a = Smoothing[0] (0 &lt; a
        /// &lt;= 1; 1 leaves the data as it is). The loads, lateral position, depth and contrast
        /// are smoothed; SCoF is worked out again from the smoothed loads.
        /// </summary>
        public void Smooth(DataSmoothing SmoothingOperation, params double[] Smoothing)
        {
            double a = Smoothing[0];
            for (int i = 1; i < Data.Count; i++)
            {
                SensorSet previous = Data[i - 1], s = Data[i];
                s.Scaled.NormalLoad = a * s.Scaled.NormalLoad + (1 - a) * previous.Scaled.NormalLoad;
                s.Scaled.TangentionalLoad = a * s.Scaled.TangentionalLoad + (1 - a) * previous.Scaled.TangentionalLoad;
                s.Scaled.LateralPosition = a * s.Scaled.LateralPosition + (1 - a) * previous.Scaled.LateralPosition;
                s.Scaled.Depth = a * s.Scaled.Depth + (1 - a) * previous.Scaled.Depth;
                s.Raw.Virtual.Contrast = a * s.Raw.Virtual.Contrast + (1 - a) * previous.Raw.Virtual.Contrast;
            }
            Derive();
        }

        /// <summary>
        /// Mean SCoF over the records under load (0 without any).
        /// </summary>
        public double CalculateScofMean()
        {
            List<double> scof = ScofUnderLoad();
            return (scof.Count > 0) ? scof.Average() : 0;
        }

        /// <summary>
        /// Sample standard deviation (n - 1) of the SCoF over the records under load, about the
        /// given mean (0 with fewer than two records).
        /// </summary>
        public double CalculateScofStdDev(double Mean)
        {
            List<double> scof = ScofUnderLoad();
            return (scof.Count > 1) ? Math.Sqrt(scof.Sum(v => (v - Mean) * (v - Mean)) / (scof.Count - 1)) : 0;
        }

        private List<double> ScofUnderLoad()
        {
            return Data.Where(s => s.Scaled.NormalLoad > 0).Select(s => s.Raw.Virtual.SCoF).ToList();
        }
    }
}
