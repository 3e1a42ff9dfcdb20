/*
 * Loads a .dts test file and plots one channel's recorded samples as a time trace above a
 * magnitude spectrum, with grids of channels and editable attributes beside the charts. LoadTest
 * hands the file to LoadDTSFile, which extracts the embedded Test XML, builds modules and channels
 * in parallel, pairs each channel with a .chn file from the same folder, and fills the channel
 * grid. LoadCurrentChannels then calls LoadChannelSamples, which reads evenly stepped 16-bit
 * samples into _rawData; Graph and LoadGraphData thin them with LargestTriangleThreeBuckets, scale
 * them, plot them, and hand the plotted series to GraphFFT. _channelObject must be set before each
 * LoadChannelSamples call, because that method and PopulateAttributeList read it. Mouse handlers
 * share _zoomRect, _bSettingT0 and the drag fields with chart_Paint, which draws the zoom box and
 * the T0 marker over the chart.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using DataViewer.Classes;
using Exocortex.DSP;

namespace DataViewer
{
    /// <summary>
    /// User control that owns both charts and both grids, and keeps the loaded test, the selected
    /// channel and its parsed scaling settings as fields shared by the load, plot and mouse
    /// handlers.
    /// </summary>
    public class TestData : UserControl
    {
        /// <summary>
        /// Maps a channel index to its series on the time chart. The chart Load handler creates it
        /// with key 0, and LoadGraphData replaces it with a one-entry map whenever a different
        /// index is plotted, so it holds a single series.
        /// </summary>
        private Dictionary<int, C1.Win.C1Chart.ChartDataSeries> _dataSeiriesDictionary;
        /// <summary>
        /// Scaling flags and excitation voltage are parsed per channel in LoadChannelSamples and
        /// applied to every point in LoadGraphData.
        /// </summary>
        private bool _bProportional;
        private bool _bInvert;
        private double _excitation;
        /// <summary>
        /// (time in ms relative to trigger, raw ADC count) pairs read from the .chn file before
        /// decimation; with the step used in LoadChannelSamples this is about ten times
        /// _graphPoints for long records.
        /// </summary>
        private List<Tuple<double, short>> _rawData;
        /// <summary>
        /// Series on the FFT chart; GraphFFT clears the chart and creates it again on every plot.
        /// </summary>
        private C1.Win.C1Chart.ChartDataSeries _ffTdata;
        /// <summary>
        /// Pixel distance a drag must exceed before a zoom rectangle appears or is acted upon.
        /// </summary>
        private const int _drawThreshold = 25;

        private DataGridView dgv_Attributes;
        private Label lbl_Path;
        private Button btn_Browse;
        private TextBox txt_Path;
        private TableLayoutPanel tableLayoutPanel2;
        private DataGridView dgv_Channels;
        private DataGridViewTextBoxColumn AttributeKey;
        private DataGridViewTextBoxColumn AttributeValue;
        private C1.Win.C1Chart.C1Chart chartData;
        private DataGridViewTextBoxColumn Column1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private DataGridViewTextBoxColumn Column2;
        private DataGridViewTextBoxColumn Column3;
        private Button btn_Restore;
        private Button btn_SetT0;
        private SplitContainer splitContainer1;
        private SplitContainer splitContainer2;
        private TableLayoutPanel tableLayoutPanel1;
        private Label lbl_X;
        private Label lbl_Y;
        private FlowLayoutPanel flowLayoutPanel1;
        private Button btn_ADC_EU;
        private SplitContainer splitContainer3;
        private C1.Win.C1Chart.C1Chart chartFFT;
        private ProgressBar progBar;
        private Button btn_DiagnosticsRecovery;
        private DataGridViewTextBoxColumn colDAS;

        private double _initialEU = 0d;
        /// <summary>
        /// Target number of plotted points after decimation, and the basis for the read step in
        /// LoadChannelSamples.
        /// </summary>
        private int _graphPoints = 2500;
        /// <summary>
        /// Restarted when samples start loading and stopped after the chart refresh, so the traced
        /// value covers the read, decimation, scaling and both plots.
        /// </summary>
        private Stopwatch _sw = new Stopwatch();
        /// <summary>
        /// Header of the .chn file last read. LoadChannelSamples reuses it when the caller passes a
        /// header, which zoom, fit and attribute edits do, so edits made in memory survive a
        /// replot.
        /// </summary>
        private ChannelHeader _currentChannelHeader = null;
        private Test _test = null;
        private volatile bool _inMouseDrag = false;
        private Point _mouseDownLocation = Point.Empty;
        private Point _currentMouseLocation = Point.Empty;
        private Rectangle _zoomRect = Rectangle.Empty;
        /// <summary>
        /// Zoom window in ms relative to the trigger; NaN on either end means that end of the
        /// record is used.
        /// </summary>
        private double _startTime = double.NaN;
        private double _endTime = double.NaN;
        /// <summary>
        /// Channel currently displayed; callers set it before LoadChannelSamples because that
        /// method reads its parent module and PopulateAttributeList reads its attributes.
        /// </summary>
        private Channel _channelObject = null;
        private GraphMouseHandler _mouseHandler = new GraphMouseHandler();
        /// <summary>
        /// Selected channel indices; the mouse readout and T0 use only the first entry.
        /// </summary>
        private List<int> _currentChannels = new List<int>() { 0 };
        /// <summary>
        /// Armed by the Set T0 button; while true the mouse tracks the nearest point and the next
        /// left click commits it.
        /// </summary>
        private volatile bool _bSettingT0 = false;
        /// <summary>
        /// Point index under the cursor while T0 is armed, taken by SetT0 on the committing click.
        /// </summary>
        private int _pointIndex = int.MinValue;
        /// <summary>
        /// Pixel position of that point, where chart_Paint draws the red marker.
        /// </summary>
        private Point _t0Point = Point.Empty;
        private IContainer components = null;

        /// <summary>
        /// When advancedView is false the lower panel holding the attribute grid is collapsed.
        /// </summary>
        public TestData(bool displayRawADC, bool advancedView)
        {
            InitializeComponent();
            DisplayRawADC = displayRawADC;
            AdvancedView = advancedView;
            splitContainer2.Panel2Collapsed = !advancedView;
        }

        public bool AdvancedView { get; private set; }

        /// <summary>
        /// Chooses between raw ADC counts and scaled engineering units; the ADC/EU button toggles
        /// it after construction.
        /// </summary>
        public bool DisplayRawADC { get; private set; }

        private void btn_Browse_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                // Only .dts files are offered here, though LoadTest also dispatches on .csv.
                dialog.Filter = "DTS Test File (*.dts)|*.dts";
                dialog.FilterIndex = 0;
                dialog.RestoreDirectory = true;
                dialog.CheckFileExists = true;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    LoadTest(dialog.FileName);
                }
            }
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Reads a decimated slice of one channel's binary samples into _rawData and plots it. A
        /// null header, or no cached one, makes it reread the header from the file and rebuild the
        /// attribute grid; otherwise the cached header is used as it stands.
        /// </summary>
        private void LoadChannelSamples(Channel channel, ChannelHeader channelHeader, int channelIndex)
        {
            if (channel == null)
                return;

            _sw.Restart();
            chartData.ChartArea.AxisX.Text = "Time (ms)";
            chartData.ChartArea.AxisY.Text = DisplayRawADC ? "ADC" : channel.Eu;
            string fileName = channel.FileName;
            Cursor = Cursors.WaitCursor;
            using (Stream stream = File.OpenRead(fileName))
            using (BinaryReader reader = new BinaryReader(stream))
            {
                // The header is parsed from the start of the stream; its read position does not
                // matter because the stream is sought explicitly before the sample data is read.
                if (_currentChannelHeader == null || channelHeader == null)
                {
                    _currentChannelHeader = new ChannelHeader(stream, reader);
                    PopulateAttributeList();
                }

                _rawData = new List<Tuple<double, short>>(_graphPoints);
                long firstSample = 0L;
                // lastSample is an inclusive index, so a record of N samples spans 0 to N-1.
                long lastSample = Convert.ToInt64(_currentChannelHeader.NumberOfSamples) - 1L;
                double startRecordSample = double.Parse(_channelObject.ParentModule.StartRecordSampleNumber);
                // Only the first trigger sample number is used as the time origin.
                double triggerSample = Convert.ToInt64(_currentChannelHeader.TriggerSampleNumbers[0]);

                if (!double.IsNaN(_startTime))
                {
                    // Converts a time in ms to a file sample index. Example: rate 10000 Hz,
                    // trigger 2000, start record 0 and _startTime 5 ms give 0.005 * 10000 + 2000 =
                    // 2050. Results at or below zero leave the start at 0.
                    double startSample = _startTime / 1000d * _currentChannelHeader.SampleRate + triggerSample - startRecordSample;
                    if (startSample > 0d)
                        firstSample = Convert.ToInt64(startSample);
                }
                if (!double.IsNaN(_endTime))
                {
                    // The end is only pulled in, never pushed past the last recorded sample.
                    double endSample = _endTime / 1000d * _currentChannelHeader.SampleRate + triggerSample - startRecordSample;
                    if (Convert.ToDouble(lastSample) > endSample)
                        lastSample = Convert.ToInt64(endSample);
                }

                // Missing or unparsable channel settings fall back to defaults: proportional to
                // excitation, not inverted, initial EU 0, excitation 5 V. Numbers are dotted
                // decimals whatever the machine's culture.
                if (!bool.TryParse(channel.ProportionalToExcitation, out _bProportional))
                    _bProportional = true;
                if (!bool.TryParse(channel.IsInverted, out _bInvert))
                    _bInvert = false;
                if (!double.TryParse(channel.InitialEu, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out _initialEU))
                    _initialEU = 0d;
                if (!double.TryParse(channel.FactoryExcitationVoltage, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out _excitation))
                    _excitation = 5d;

                // Samples are 2-byte values stored contiguously after the header Offset, so sample
                // k starts at Offset + 2k.
                stream.Seek(Convert.ToInt64(_currentChannelHeader.Offset) + firstSample * 2L, SeekOrigin.Begin);

                // Reads about ten points per plotted point. Example: 1,000,000 samples / 2500 / 10
                // = 40, giving about 25,000 raw points; a range shorter than 25,000 samples has
                // step 0, which is raised to 1 so every sample is read.
                long step = (lastSample - firstSample) / _graphPoints / 10L;
                if (step < 1L)
                    step = 1L;

                long currentSample = 0L;
                try
                {
                    for (long sample = firstSample; sample <= lastSample; sample += step)
                    {
                        currentSample = sample;
                        // Inverse of the conversion above: sample 2050 with trigger 2000, start
                        // record 0 and rate 10000 gives 50 / 10000 * 1000 = 5 ms.
                        double timeMs = (startRecordSample - triggerSample + sample) / _currentChannelHeader.SampleRate * 1000d;
                        // ReadInt16 advances two bytes, so the seek below skips the remaining step
                        // - 1 samples to land on the next one to read.
                        _rawData.Add(new Tuple<double, short>(timeMs, reader.ReadInt16()));
                        if (step > 1L)
                            stream.Seek((step - 1L) * 2L, SeekOrigin.Current);
                    }
                    // Graph runs inside the open file scope, but it uses only _rawData and does
                    // not read the stream.
                    Graph(channelIndex);
                }
                catch (Exception ex)
                {
                    // A failure at sample 0, including one on the first read, gets the shorter
                    // message without a sample number.
                    if (currentSample > 0L)
                        MessageBox.Show(string.Format("Failed to load graph, problem accessing data starting at sample {0} - {1}", currentSample, ex.Message));
                    else
                        MessageBox.Show("Failed to load graph " + ex.Message);
                }
                finally
                {
                    reader.Close();
                    stream.Close();
                }
            }
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Decimates _rawData, scales each point, and writes the result into the channel's series.
        /// Scaling example without the EU scaler: ADC 1200, zero level 1000 and a factor of 0.01
        /// give 2.0; proportional to 5 V excitation gives 0.4; inverted gives -0.4; an initial EU
        /// of 1 gives 0.6.
        /// </summary>
        private void LoadGraphData(int chIndex)
        {
            IEnumerable<Tuple<double, short>> points = LargestTriangleThreeBuckets(_rawData, _graphPoints);
            List<double> times = new List<double>(_graphPoints);
            List<double> values = new List<double>(_graphPoints);
            foreach (Tuple<double, short> point in points)
            {
                times.Add(point.Item1);
                // In raw mode the ADC count is plotted unchanged, and zero level, excitation,
                // inversion and initial EU are all ignored.
                if (DisplayRawADC)
                {
                    values.Add(point.Item2);
                    continue;
                }

                double value;
                // A channel-level EU scaler takes precedence over the header's mV and EU scale
                // factors.
                if (_channelObject.UseEUScaler)
                    value = (point.Item2 - _currentChannelHeader.DataZeroLevelADC) * _channelObject.ScaleFactorEU;
                else
                    value = (point.Item2 - _currentChannelHeader.DataZeroLevelADC) * _currentChannelHeader.ScaleFactorMv / _currentChannelHeader.ScaleFactorEU;

                if (_bProportional)
                    value /= _excitation;
                if (_bInvert)
                    value *= -1d;
                value += _initialEU;
                values.Add(value);
            }

            // Plotting a different channel clears every series on the time chart and starts a
            // single new one for this index.
            if (!_dataSeiriesDictionary.ContainsKey(chIndex))
            {
                C1.Win.C1Chart.ChartDataSeriesCollection seriesList = chartData.ChartGroups[0].ChartData.SeriesList;
                seriesList.Clear();
                _dataSeiriesDictionary.Clear();
                _dataSeiriesDictionary = new Dictionary<int, C1.Win.C1Chart.ChartDataSeries>() { { chIndex, seriesList.AddNewSeries() } };
                StyleDataSeries(_dataSeiriesDictionary[chIndex]);
            }

            _dataSeiriesDictionary[chIndex].X.CopyDataIn(times.ToArray());
            _dataSeiriesDictionary[chIndex].Y.CopyDataIn(values.ToArray());
            // The FFT reads back the Y values just written, so it reflects the decimated, scaled
            // and zoomed data rather than the raw file.
            GraphFFT(chIndex);
            // Autoscale is restored here because the chart Load handler turns it off for the Y
            // axis.
            chartData.ChartArea.AxisY.AutoMax = true;
            chartData.ChartArea.AxisY.AutoMin = true;
            chartData.ChartArea.AxisX.AutoMax = true;
            chartData.ChartArea.AxisX.AutoMin = true;
            chartData.Refresh();
            _sw.Stop();
            Trace.WriteLine(_sw.ElapsedMilliseconds);
        }

        /// <summary>
        /// Computes and plots the magnitude spectrum of the series just shown on the time chart,
        /// mirror-padding it to a power of two first.
        /// </summary>
        private void GraphFFT(int chartIndex)
        {
            C1.Win.C1Chart.ChartDataSeries series = _dataSeiriesDictionary[chartIndex];
            double[] samples = (double[])series.Y.CopyDataOut();
            // Frequency bins use the rate of the points transformed: after decimation they are
            // spaced more widely than the module's samples, so it is their spacing over the time
            // they span (X, in ms).
            double[] times = (double[])series.X.CopyDataOut();
            // Example: 2500 points spanning 0 to 1000 ms give 2499 / 1.0 = 2499 Hz. Decimated
            // points are unevenly spaced, so this is their average rate.
            double sampleRate = (times.Length - 1) / ((times[times.Length - 1] - times[0]) / 1000d);

            // Pad to a power of two by mirroring the signal at both ends.
            double[] padded = new double[GetEnclosingPower2(samples.Length)];
            // Example: 2500 samples pad to 4096, padding 1596 and halfPadding 798. The head holds
            // samples 798 down to 1; the tail holds samples 2499 down to 1702. When padding is
            // odd, the tail gets the extra element.
            int padding = padded.Length - samples.Length;
            int halfPadding = padding / 2;
            for (int i = 0; i < halfPadding; i++)
                padded[i] = samples[halfPadding - i];
            for (int i = 0; i < samples.Length; i++)
                padded[i + halfPadding] = samples[i];
            for (int i = samples.Length + halfPadding; i < padded.Length; i++)
                padded[i] = samples[samples.Length - 1 - (i - (samples.Length + halfPadding))];

            // The returned array drops the DC bin, so it holds padded.Length - 1 values and bin i
            // is frequency i + 1.
            Complex[] spectrum = FFT(padded, padded.Length);
            // For real input the upper half of the spectrum mirrors the lower half, so only the
            // first half is kept: 4095 / 2 = 2047 bins for a 4096-point transform.
            int binCount = spectrum.Length / 2;
            double[] frequencies = new double[binCount];
            double[] magnitudes = new double[binCount];
            for (int i = 0; i < frequencies.Length; i++)
            {
                // Bin i is frequency (i + 1) times rate over transform length, because the DC bin
                // was dropped; with 2499 Hz and 4096 points, i = 0 is about 0.61 Hz.
                frequencies[i] = (i + 1) * sampleRate / padded.Length;
                // Magnitudes are normalised by the returned length, which is one less than the
                // transform length.
                magnitudes[i] = Math.Sqrt(spectrum[i].Re * spectrum[i].Re + spectrum[i].Im * spectrum[i].Im) / spectrum.Length;
            }

            C1.Win.C1Chart.ChartDataSeriesCollection seriesList = chartFFT.ChartGroups[0].ChartData.SeriesList;
            seriesList.Clear();
            _ffTdata = seriesList.AddNewSeries();
            _ffTdata.LineStyle.Thickness = 1;
            _ffTdata.SymbolStyle.Shape = C1.Win.C1Chart.SymbolShapeEnum.None;
            _ffTdata.LineStyle.Color = Color.Black;
            _ffTdata.LineStyle.Pattern = C1.Win.C1Chart.LinePatternEnum.Solid;
            chartFFT.ChartArea.AxisY.AutoMax = true;
            chartFFT.ChartArea.AxisY.AutoMin = true;
            chartFFT.ChartArea.Style.Border.Rounding.All = 0;
            _ffTdata.PointData.Length = frequencies.Length;
            for (int i = 0; i < frequencies.Length; i++)
            {
                _ffTdata.X[i] = frequencies[i];
                // Converts magnitude to dB and shifts the result down by 80 dB before plotting.
                _ffTdata.Y[i] = 20d * Math.Log10(magnitudes[i]) - 80d;
            }
            // The Y range is fixed at -180 to 0 dB, and the X axis ends at the highest bin
            // frequency.
            chartFFT.ChartArea.AxisY.Max = 0d;
            chartFFT.ChartArea.AxisY.Min = -180d;
            chartFFT.ChartArea.AxisX.Max = frequencies.Max();
            chartFFT.ChartArea.AxisY.Text = "Magnitude (dB)";
            chartFFT.ChartArea.AxisX.Text = "Freq (Hz)";
        }

        /// <summary>
        /// Smallest power of two not below numSamples, via the ceiling of log2; 2500 gives log2 of
        /// about 11.29, so 2^12 = 4096.
        /// </summary>
        public static int GetEnclosingPower2(int numSamples)
        {
            return Convert.ToInt32(Math.Pow(2d, Math.Ceiling(Math.Log(Convert.ToDouble(numSamples)) / Math.Log(2d))));
        }

        /// <summary>
        /// Converts real samples to complex values, transforms the first length entries in place
        /// with the library's forward FFT, and returns every bin but the first.
        /// </summary>
        private static Complex[] FFT(double[] timeDomainData, int length)
        {
            Complex[] data = new Complex[timeDomainData.Length];
            for (int i = 0; i < timeDomainData.Length; i++)
                data[i] = (Complex)timeDomainData[i];

            Fourier.FFT(data, length, FourierDirection.Forward);

            // Drop the DC component.
            Complex[] result = new Complex[data.Length - 1];
            Array.Copy(data, 1, result, 0, result.Length);
            return result;
        }

        public Test CurrentTest
        {
            get { return _test; }
            set { _test = value; }
        }

        /// <summary>
        /// Dispatches on the file extension, in any case. Other extensions load nothing but still
        /// appear in the path box.
        /// </summary>
        private void LoadTest(string fileName)
        {
            Cursor = Cursors.WaitCursor;
            try
            {
                // A path with no parent directory is rejected before anything is shown or loaded.
                FileInfo fileInfo = new FileInfo(fileName);
                if (fileInfo.Directory == null)
                {
                    ShowUnableToLoadError();
                    return;
                }
                // The path is shown before dispatch, so it appears even when the extension matches
                // neither branch.
                txt_Path.Text = fileName;
                if (fileName.EndsWith(".dts", StringComparison.OrdinalIgnoreCase))
                    LoadDTSFile(fileName);
                else if (fileName.EndsWith(".csv", StringComparison.OrdinalIgnoreCase))
                    LoadTSRCSV(fileName);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void LoadTSRCSV(string fileName)
        {
        }

        /// <summary>
        /// Key that links an XML channel entry to its .chn file, made by joining the module serial
        /// number, module number and channel number with no separator.
        /// </summary>
        private string GetUniqueChannelId(XmlElement moduleNode, XmlElement channelNode)
        {
            return moduleNode.GetAttribute("SerialNumber") + moduleNode.GetAttribute("Number") + channelNode.GetAttribute("Number");
        }

        /// <summary>
        /// Builds CurrentTest from the Test XML inside the .dts file and pairs each channel with a
        /// .chn file from the same folder, in order. Any structural problem shows the load error
        /// and leaves the previous channel list in place.
        /// </summary>
        private void LoadDTSFile(string fileName)
        {
            // A new file always opens unzoomed.
            _startTime = double.NaN;
            _endTime = double.NaN;
            FileInfo fileInfo = new FileInfo(fileName);
            List<string> files = new List<string>(Directory.GetFiles(fileInfo.Directory.FullName, "*.chn"));
            // Sorts by the number just before the extension, so "run.10.chn" sorts after
            // "run.9.chn"; a plain string sort would put it first.
            files.Sort((x, y) =>
            {
                string[] xParts = x.Split('.');
                string[] yParts = y.Split('.');
                int xId = int.Parse(xParts[xParts.Length - 2]);
                int yId = int.Parse(yParts[yParts.Length - 2]);
                return xId.CompareTo(yId);
            });

            XmlDocument document = new XmlDocument();
            // With no resolver, external DTDs and entities named in the XML are not fetched.
            document.XmlResolver = null;
            // An empty result means either no document in the file has a Test root or the file
            // could not be read.
            if (string.Empty == DTStoXML(fileName))
            {
                ShowUnableToLoadError();
                return;
            }
            document.LoadXml(DTStoXML(fileName));

            XmlNode testNode = document.SelectSingleNode("Test");
            if (testNode == null)
            {
                ShowUnableToLoadError();
                return;
            }
            CurrentTest = new Test(testNode as XmlElement, fileName);

            XmlNode modulesNode = testNode.SelectSingleNode("Modules");
            if (modulesNode == null)
            {
                ShowUnableToLoadError();
                return;
            }

            List<Module> modules = new List<Module>();
            try
            {
                // Channels are numbered in document order across all modules, and that number
                // indexes the sorted .chn list, so the nth channel listed is paired with the nth
                // file by number.
                int currentChannel = 0;
                progBar.Value = 0;
                progBar.Maximum = modulesNode.ChildNodes.Count;

                List<XmlElement> moduleNodes = new List<XmlElement>();
                foreach (XmlElement moduleNode in modulesNode.ChildNodes)
                    moduleNodes.Add(moduleNode);

                Dictionary<string, int> channelIdToFileId = new Dictionary<string, int>();
                foreach (XmlElement moduleNode in moduleNodes)
                {
                    if (moduleNode == null)
                    {
                        ShowUnableToLoadError();
                        return;
                    }
                    XmlNode channelsNode = moduleNode.SelectSingleNode("Channels");
                    if (channelsNode == null)
                    {
                        ShowUnableToLoadError();
                        return;
                    }
                    foreach (XmlElement channelNode in channelsNode.ChildNodes.Cast<object>().Select(node => node as XmlElement))
                    {
                        channelIdToFileId[GetUniqueChannelId(moduleNode, channelNode)] = currentChannel++;
                    }
                }

                // Modules are built concurrently, so the shared module list and error map are only
                // touched under moduleLock, and the finished list order is arbitrary until the
                // sort below.
                object moduleLock = new object();
                Dictionary<string, string> moduleErrors = new Dictionary<string, string>();
                Parallel.ForEach(moduleNodes, moduleNode =>
                {
                    if (moduleNode == null)
                    {
                        ShowUnableToLoadError();
                        return;
                    }
                    XmlNode channelsNode = moduleNode.SelectSingleNode("Channels");
                    if (channelsNode == null)
                    {
                        ShowUnableToLoadError();
                        return;
                    }
                    Module module = new Module(moduleNode);
                    try
                    {
                        // A channel with no matching file, either a missing key or an index past
                        // the end of the file list, throws here; the module is still added, and
                        // the error is recorded.
                        module.Channels = channelsNode.ChildNodes.Cast<object>()
                            .Select(node => node as XmlElement)
                            .Select(channelNode => new Channel(channelNode, files[channelIdToFileId[GetUniqueChannelId(moduleNode, channelNode)]], module))
                            .ToArray();
                    }
                    catch
                    {
                        lock (moduleLock)
                        {
                            // Errors are keyed by module serial number, so modules that share a
                            // serial number produce one message.
                            moduleErrors[module.SerialNumber] = "DTS file references CHN files that are not present.";
                        }
                    }
                    lock (moduleLock)
                    {
                        modules.Add(module);
                    }
                });

                if (moduleErrors.Count > 0)
                {
                    StringBuilder message = new StringBuilder();
                    foreach (KeyValuePair<string, string> error in moduleErrors)
                        message.AppendLine(error.Key + " - " + error.Value);
                    MessageBox.Show(message.ToString(), "Read Error(s)", MessageBoxButtons.OK);
                }

                // Restores a stable module order after the parallel build, which the running
                // channel index in the grid depends on.
                modules.Sort((x, y) => x.Number.CompareTo(y.Number));
                CurrentTest.Modules = modules.ToArray();
                PopulateChannelList();
                // After a load the first channel is selected and plotted, and its header is reread
                // because LoadCurrentChannels passes no header.
                _currentChannels = new List<int>() { 0 };
                LoadCurrentChannels();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Fills the channel grid with one row per channel across all modules, numbering the rows
        /// with a running index. The row Tag holds that index, and row selection later passes it to
        /// CurrentTest.GetChannel.
        /// </summary>
        private void PopulateChannelList()
        {
            int index = 0;
            dgv_Channels.Rows.Clear();
            foreach (Module module in CurrentTest.Modules)
            {
                if (module == null)
                    continue;
                foreach (Channel channel in module.Channels)
                {
                    int displayOrder;
                    // When the stored display order is missing or not an integer, the running
                    // index is shown in its place.
                    if (!int.TryParse(channel.AbsoluteDisplayOrder, out displayOrder))
                        displayOrder = index;
                    dgv_Channels.Rows.Add(index, displayOrder, channel.ChannelDescriptionString, channel.ChannelName2, channel.Description, channel.ISOCode, module.SerialNumber);
                    dgv_Channels.Rows[index].Tag = index;
                    index++;
                }
            }
            for (int i = 0; i < dgv_Channels.Columns.Count; i++)
                dgv_Channels.Columns[i].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            dgv_Channels.AutoResizeColumns();
        }

        /// <summary>
        /// Lists the header's attributes and then the channel's attributes, naming each row by
        /// casting its position to the matching Fields enum. Each row's Tag records the owning
        /// object and field number for dgv_Attributes_CellEndEdit.
        /// </summary>
        private void PopulateAttributeList()
        {
            int row = 0;
            dgv_Attributes.Rows.Clear();
            foreach (string value in _currentChannelHeader.GetAllAttributes())
            {
                dgv_Attributes.Rows.Add((ChannelHeader.Fields)row, value);
                // Rows[row] is evaluated before row++, so the first header row gets {Header, 0}
                // and row then becomes 1; the channel rows continue from that row count while
                // their field numbers restart at 0.
                dgv_Attributes.Rows[row].Tag = new object[] { AttributeFile.Header, row++ };
            }
            int field = 0;
            foreach (string value in _channelObject.GetAllAttributes())
            {
                dgv_Attributes.Rows.Add((Channel.Fields)field, value);
                dgv_Attributes.Rows[row++].Tag = new object[] { AttributeFile.DTS, field++ };
            }
            dgv_Attributes.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            dgv_Attributes.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dgv_Attributes.AutoResizeColumns();
        }

        private static void ShowUnableToLoadError()
        {
            MessageBox.Show("Error Loading .DTS file", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        /// <summary>
        /// The .dts file can hold several XML documents back to back. It is split on the
        /// declaration text, the declaration is restored to each part, and the first part whose
        /// root element is Test is returned; an empty string means no match or a read error.
        /// </summary>
        private static string DTStoXML(string fileName)
        {
            try
            {
                using (StreamReader reader = new StreamReader(fileName))
                {
                    string content = reader.ReadToEnd();
                    string declaration = "<?xml version=";
                    string[] documents = content.Split(new[] { declaration }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string part in documents)
                    {
                        string xml = declaration + part;
                        // The root name is the first tag after the declaration, up to the first
                        // character that cannot be part of a name.
                        int rootStart = xml.IndexOf('<', xml.IndexOf('>')) + 1;
                        string rootName = new string(xml.Skip(rootStart).TakeWhile(char.IsLetterOrDigit).ToArray());
                        if (rootName == "Test")
                            return xml;
                    }
                    return string.Empty;
                }
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Turns two plotted point indices into times in ms and reloads samples for that window
        /// using the cached header, so the window is read at full density again instead of being
        /// cut from the decimated plot.
        /// </summary>
        private void ZoomToIndices(int left, int right)
        {
            try
            {
                foreach (int channelIndex in _currentChannels)
                {
                    _startTime = Convert.ToDouble(_dataSeiriesDictionary[channelIndex].X[left]);
                    _endTime = Convert.ToDouble(_dataSeiriesDictionary[channelIndex].X[right]);
                    Channel channel = CurrentTest.GetChannel(channelIndex);
                    if (channel == null)
                        return;
                    _channelObject = channel;
                    LoadChannelSamples(_channelObject, _currentChannelHeader, channelIndex);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Any exception from plotting is discarded, and the wait cursor is still reset.
        /// </summary>
        private void Graph(int channelIndex)
        {
            Cursor = Cursors.WaitCursor;
            try
            {
                LoadGraphData(channelIndex);
            }
            catch
            {
            }
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Plots each selected channel, passing no header so each channel's own header and
        /// attribute list are read from its file.
        /// </summary>
        private void LoadCurrentChannels()
        {
            try
            {
                foreach (int channelIndex in _currentChannels)
                {
                    Channel channel = CurrentTest.GetChannel(channelIndex);
                    if (channel == null)
                        return;
                    _channelObject = channel;
                    LoadChannelSamples(channel, null, channelIndex);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        public GraphMouseHandler MouseHandler
        {
            get { return _mouseHandler; }
            set { _mouseHandler = value; }
        }

        protected int MininumMouseMoveThreshold
        {
            get { return _drawThreshold; }
        }

        /// <summary>
        /// True when either axis moves past the threshold. Example: from (100, 50) to (120, 80), dx
        /// is 20 and dy is 30, and 30 exceeds 25.
        /// </summary>
        protected bool MouseMoveExceedesMinimumThreshold(Point beginLocation, Point endLocation, int threshold)
        {
            try
            {
                return Math.Abs(beginLocation.X - endLocation.X) > threshold || Math.Abs(beginLocation.Y - endLocation.Y) > threshold;
            }
            catch (Exception ex)
            {
                throw new Exception("encountered problem determining whether or not mouse move exceedes minimum threshold (" + MininumMouseMoveThreshold.ToString() + ")", ex);
            }
        }

        /// <summary>
        /// Largest-triangle-three-buckets decimation. The first and last points are kept, and the
        /// rest is split into threshold - 2 buckets. From each bucket it keeps the point that forms
        /// the largest triangle with the previously kept point and the average of the next bucket.
        /// The input is returned unchanged when threshold is 0 or at least the point count.
        /// </summary>
        public static IEnumerable<Tuple<double, short>> LargestTriangleThreeBuckets(List<Tuple<double, short>> data, int threshold)
        {
            int dataLength = data.Count;
            if (threshold >= dataLength || threshold == 0)
                return data;

            List<Tuple<double, short>> sampled = new List<Tuple<double, short>>(threshold);
            // Bucket width in points. Example: 25,000 points and a threshold of 2500 give 24,998 /
            // 2498, about 10.007.
            double every = (double)(dataLength - 2) / (threshold - 2);
            int a = 0;
            Tuple<double, short> maxAreaPoint = new Tuple<double, short>(0d, 0);
            int nextA = 0;

            sampled.Add(data[a]);
            for (int i = 0; i < threshold - 2; i++)
            {
                double avgX = 0d;
                double avgY = 0d;
                // The averaging range is the next bucket. With a width of 10.007 and i = 0, it
                // covers indices 11 to 20, because floor(20.01) + 1 = 21 is exclusive; the last
                // range is clamped to the data length.
                int avgRangeStart = (int)(Math.Floor((i + 1) * every) + 1d);
                int avgRangeEnd = (int)(Math.Floor((i + 2) * every) + 1d);
                avgRangeEnd = avgRangeEnd < dataLength ? avgRangeEnd : dataLength;
                int avgRangeLength = avgRangeEnd - avgRangeStart;
                for (; avgRangeStart < avgRangeEnd; avgRangeStart++)
                {
                    avgX += data[avgRangeStart].Item1;
                    avgY += data[avgRangeStart].Item2;
                }
                avgX /= avgRangeLength;
                avgY /= avgRangeLength;

                // The current bucket: with i = 0 it covers indices 1 to 10, so index 0, already
                // kept, is never reconsidered.
                int rangeOffs = (int)(Math.Floor(i * every) + 1d);
                int rangeTo = (int)(Math.Floor((i + 1) * every) + 1d);
                double pointAX = data[a].Item1;
                double pointAY = data[a].Item2;
                double maxArea = -1d;
                for (; rangeOffs < rangeTo; rangeOffs++)
                {
                    // Half the absolute cross product of the vectors from point A to the candidate
                    // point and to the next bucket's average, which is the triangle's area.
                    double area = Math.Abs((pointAX - avgX) * (data[rangeOffs].Item2 - pointAY) - (pointAX - data[rangeOffs].Item1) * (avgY - pointAY)) * 0.5;
                    if (area > maxArea)
                    {
                        maxArea = area;
                        maxAreaPoint = data[rangeOffs];
                        nextA = rangeOffs;
                    }
                }
                sampled.Add(maxAreaPoint);
                // The chosen point becomes the fixed vertex for the next bucket.
                a = nextA;
            }
            sampled.Add(data[dataLength - 1]);
            return sampled;
        }

        /// <summary>
        /// Plots the series as a one-pixel black line with no point markers.
        /// </summary>
        private void StyleDataSeries(C1.Win.C1Chart.ChartDataSeries cds)
        {
            cds.FillStyle.FillType = C1.Win.C1Chart.FillTypeEnum.Solid;
            cds.FitType = C1.Win.C1Chart.FitTypeEnum.Line;
            cds.PlotFilter = 10;
            cds.FillStyle.Color1 = Color.Black;
            cds.LineStyle.Thickness = 1;
            cds.SymbolStyle.Shape = C1.Win.C1Chart.SymbolShapeEnum.None;
        }

        /// <summary>
        /// Wired to the Load event of both charts, but it always resets the time chart to one
        /// series under key 0. It turns Y autoscale off, and LoadGraphData turns it on again.
        /// </summary>
        private void c1Chart1_Load(object sender, EventArgs e)
        {
            C1.Win.C1Chart.ChartDataSeriesCollection seriesList = chartData.ChartGroups[0].ChartData.SeriesList;
            seriesList.Clear();
            int index = 0;
            _dataSeiriesDictionary = new Dictionary<int, C1.Win.C1Chart.ChartDataSeries>() { { index, seriesList.AddNewSeries() } };
            StyleDataSeries(_dataSeiriesDictionary[index]);
            chartData.ChartArea.Style.BackColor = Color.White;
            chartData.ChartArea.PlotArea.BackColor = Color.White;
            chartData.ChartArea.AxisX.ForeColor = Color.Black;
            chartData.ChartArea.AxisX.GridMajor.Color = Color.DarkGray;
            chartData.ChartArea.AxisY.ForeColor = Color.Black;
            chartData.ChartArea.AxisY.GridMajor.Color = Color.DarkGray;
            chartData.ChartArea.AxisY.AutoMax = false;
            chartData.ChartArea.AxisY.AutoMin = false;
        }

        /// <summary>
        /// When T0 is armed, a left click commits the tracked point and any other button cancels
        /// the marker; either way the click disarms T0. Otherwise the click starts a possible zoom
        /// drag.
        /// </summary>
        private void chart_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (_bSettingT0)
                {
                    _bSettingT0 = false;
                    if (e.Button == MouseButtons.Left)
                        SetT0(_pointIndex);
                    else
                        chartData.Refresh();
                }
                else
                {
                    _currentMouseLocation = _mouseDownLocation = e.Location;
                    _inMouseDrag = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Reads the plotted time of the point in ms, passes it to the test in seconds, then
        /// reloads the whole file so every channel is rebuilt with the new T0.
        /// </summary>
        private void SetT0(int idx)
        {
            double time = Convert.ToDouble(_dataSeiriesDictionary[_currentChannels[0]].X[idx]);
            CurrentTest.SetT0AtTime(time / 1000d);
            LoadTest(CurrentTest.FileName);
        }

        private void chart_MouseMove(object sender, MouseEventArgs e)
        {
            // The rectangle appears only once the combined X and Y movement exceeds the threshold.
            // Example: 20 px right and 10 px down total 30, which exceeds 25. It always spans the
            // chart's full height, so only the horizontal extent is chosen.
            if (_inMouseDrag)
            {
                _currentMouseLocation = e.Location;
                if (_zoomRect.IsEmpty)
                {
                    int distance = Math.Abs(_currentMouseLocation.X - _mouseDownLocation.X);
                    distance += Math.Abs(_currentMouseLocation.Y - _mouseDownLocation.Y);
                    if (distance > _drawThreshold)
                    {
                        C1.Win.C1Chart.C1Chart chart = sender as C1.Win.C1Chart.C1Chart;
                        _zoomRect.X = Math.Min(_currentMouseLocation.X, _mouseDownLocation.X);
                        _zoomRect.Y = chart.Location.Y;
                        _zoomRect.Width = Math.Abs(_currentMouseLocation.X - _mouseDownLocation.X);
                        _zoomRect.Height = chart.Height;
                    }
                }
                else
                {
                    _zoomRect.X = Math.Min(_currentMouseLocation.X, _mouseDownLocation.X);
                    _zoomRect.Width = Math.Abs(_currentMouseLocation.X - _mouseDownLocation.X);
                }
                chartData.Refresh();
            }
            else
            {
                // The readout shows the nearest point of the first selected channel; errors, such
                // as a move before any data is plotted, are ignored and the labels keep their
                // text.
                try
                {
                    int distance = 0;
                    int pointIndex = 0;
                    int seriesIndex = 0;
                    chartData.ChartGroups[0].CoordToDataIndex(e.X, e.Y, C1.Win.C1Chart.CoordinateFocusEnum.XandYCoord, ref seriesIndex, ref pointIndex, ref distance);
                    if (_dataSeiriesDictionary[_currentChannels[0]].X.Length > 0)
                    {
                        double time = (double)_dataSeiriesDictionary[_currentChannels[0]].X[pointIndex];
                        double value = (double)_dataSeiriesDictionary[_currentChannels[0]].Y[pointIndex];
                        lbl_X.Text = string.Format("Time(ms): {0}", time);
                        string unit = DisplayRawADC ? "ADC" : _channelObject?.Eu;
                        lbl_Y.Text = string.Format("{0}: {1}", unit, value);
                    }
                }
                catch (Exception)
                {
                }
            }

            // While armed, the nearest point on series 0 and its pixel position are stored for the
            // click and the red marker.
            if (_bSettingT0)
            {
                int pointIndex = 0;
                int distance = 0;
                chartData.ChartGroups[0].CoordToPointIndex(e.Location.X, e.Location.Y, C1.Win.C1Chart.PlotElementEnum.Points, 0, ref pointIndex, ref distance);
                int x = 0;
                int y = 0;
                chartData.ChartGroups[0].DataIndexToCoord(0, pointIndex, ref x, ref y);
                _pointIndex = pointIndex;
                _t0Point = new Point(x, y);
                chartData.Refresh();
            }
        }

        /// <summary>
        /// Leaving the chart abandons any drag, and the rectangle is no longer drawn.
        /// </summary>
        private void chart_MouseLeave(object sender, EventArgs e)
        {
            _inMouseDrag = false;
            _zoomRect = Rectangle.Empty;
        }

        private void chart_MouseUp(object sender, MouseEventArgs e)
        {
            // Because the rectangle's height is the chart's full height, this holds for any
            // rectangle drawn on a chart taller than 25 pixels.
            if (_inMouseDrag && _zoomRect.Width + _zoomRect.Height > _drawThreshold)
            {
                int leftIndex = 0;
                int rightIndex = 0;
                int distance = 0;
                int seriesIndex = 0;
                // Both edges are mapped to point indices on the horizontal axis only, sampled at
                // the rectangle's mid-height.
                chartData.ChartGroups[0].CoordToDataIndex(_zoomRect.X, _zoomRect.Y + _zoomRect.Height / 2, C1.Win.C1Chart.CoordinateFocusEnum.XCoord, ref seriesIndex, ref leftIndex, ref distance);
                chartData.ChartGroups[0].CoordToDataIndex(_zoomRect.X + _zoomRect.Width, _zoomRect.Y + _zoomRect.Height / 2, C1.Win.C1Chart.CoordinateFocusEnum.XCoord, ref seriesIndex, ref rightIndex, ref distance);
                _zoomRect = Rectangle.Empty;
                ZoomToIndices(leftIndex, rightIndex);
            }
            _inMouseDrag = false;
            // A button release on the chart disarms T0 if it is still armed.
            if (_bSettingT0)
            {
                _bSettingT0 = false;
                chartData.Refresh();
            }
        }

        /// <summary>
        /// Draws the zoom box as a dashed outline with a translucent fill; the outline is black
        /// once either axis passes the threshold and light gray before that. While T0 is armed it
        /// also draws a red dashed vertical line and a 20-pixel cross at the tracked point.
        /// </summary>
        private void chart_Paint(object sender, PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;
            if (!_zoomRect.IsEmpty)
            {
                Rectangle rect = _zoomRect;
                Color penColor = MouseMoveExceedesMinimumThreshold(_mouseDownLocation, _currentMouseLocation, MininumMouseMoveThreshold) ? Color.Black : Color.LightGray;
                using (Pen pen = new Pen(penColor))
                {
                    pen.DashStyle = DashStyle.Dash;
                    graphics.DrawRectangle(pen, rect);
                    using (SolidBrush brush = new SolidBrush(Color.FromArgb(180, Color.AliceBlue)))
                    {
                        graphics.FillRectangle(brush, rect);
                    }
                }
            }
            if (_bSettingT0)
            {
                using (Pen linePen = new Pen(Color.Red))
                {
                    linePen.DashStyle = DashStyle.Dash;
                    graphics.DrawLine(linePen, new Point(_t0Point.X, 0), new Point(_t0Point.X, chartData.Height));
                }
                using (Pen crossPen = new Pen(Color.Red))
                {
                    crossPen.DashStyle = DashStyle.Solid;
                    crossPen.Width = 2f;
                    graphics.DrawLine(crossPen, new Point(_t0Point.X - 10, _t0Point.Y), new Point(_t0Point.X + 10, _t0Point.Y));
                    graphics.DrawLine(crossPen, new Point(_t0Point.X, _t0Point.Y - 10), new Point(_t0Point.X, _t0Point.Y + 10));
                }
            }
        }

        /// <summary>
        /// Stored pixel positions are stale after a size change, so any drag or rectangle in
        /// progress is dropped.
        /// </summary>
        private void chart_SizeChanged(object sender, EventArgs e)
        {
            _mouseDownLocation = Point.Empty;
            _zoomRect = Rectangle.Empty;
            _inMouseDrag = false;
            chartData.Refresh();
        }

        private void chart_Resize(object sender, EventArgs e)
        {
            try
            {
                _mouseDownLocation = Point.Empty;
                _zoomRect = Rectangle.Empty;
                _inMouseDrag = false;
                chartData.Refresh();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Clears the zoom window and replots each selected channel from the cached header; it runs
        /// on any key release over the time chart and after each attribute edit.
        /// </summary>
        private void FitToScreen()
        {
            _startTime = double.NaN;
            _endTime = double.NaN;
            foreach (int channelIndex in _currentChannels)
            {
                Channel channel = CurrentTest.GetChannel(channelIndex);
                if (channel == null)
                    return;
                _channelObject = channel;
                LoadChannelSamples(_channelObject, _currentChannelHeader, channelIndex);
            }
        }

        private void c1Chart_KeyUp(object sender, KeyEventArgs e)
        {
            FitToScreen();
        }

        /// <summary>
        /// Fires on row entry, before the selection moves; selects the entered row's channel by its
        /// Tag.
        /// </summary>
        private void dgv_Channels_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (dgv_Channels.Rows[e.RowIndex].Tag == null)
                return;
            // Selecting a row replaces the selection with that single channel.
            _currentChannels = new List<int>() { (int)dgv_Channels.Rows[e.RowIndex].Tag };
            LoadCurrentChannels();
        }

        /// <summary>
        /// Restores the test's original data and then reloads the file from disk.
        /// </summary>
        private void btn_Restore_Click(object sender, EventArgs e)
        {
            CurrentTest.RestoreOriginal();
            LoadTest(CurrentTest.FileName);
        }

        private void btn_SetT0_Click(object sender, EventArgs e)
        {
            // Arms T0 and gives the chart focus; the next mouse moves track the nearest point.
            _bSettingT0 = true;
            chartData.Focus();
            chartData.Refresh();
        }

        private void btn_ADC_EU_Click(object sender, EventArgs e)
        {
            // Reloading rereads the header and replots in the newly selected units.
            DisplayRawADC = !DisplayRawADC;
            LoadCurrentChannels();
        }

        /// <summary>
        /// Applies an edited value to the header or the channel, according to the row Tag set by
        /// PopulateAttributeList, then refits. The refit reuses the cached header, so a header edit
        /// takes effect without being reread from the file. Errors are shown and logged, and the
        /// refit still runs.
        /// </summary>
        private void dgv_Attributes_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                object[] tag = (object[])dgv_Attributes.Rows[e.RowIndex].Tag;
                object value = (string)dgv_Attributes.Rows[e.RowIndex].Cells[1].Value;
                switch ((AttributeFile)tag[0])
                {
                    case AttributeFile.Header:
                        _currentChannelHeader.SetAttribute((ChannelHeader.Fields)(int)tag[1], value);
                        break;
                    case AttributeFile.DTS:
                        _channelObject.SetAttribute((Channel.Fields)(int)tag[1], value);
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                DTS.Utilities.Logging.APILogger.Log(ex.Message, ex.StackTrace);
            }
            FitToScreen();
        }

        private void btn_DiagnosticsRecovery_Click(object sender, EventArgs e)
        {
            // The button is hidden in the designer; when it is clicked with a test loaded, it
            // opens a non-modal window for that test.
            if (CurrentTest == null)
                return;
            DiagnosticsRecovery recovery = new DiagnosticsRecovery(CurrentTest);
            recovery.Show();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the path row, a button row that flows right to left, and a split view with the
        /// channel and attribute grids on the left and the time chart over the FFT chart on the
        /// right. Channel selection is wired through RowEnter, and both charts share the Load,
        /// Paint and size handlers.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TestData));
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.splitContainer1 = new SplitContainer();
            this.splitContainer2 = new SplitContainer();
            this.dgv_Channels = new DataGridView();
            this.Column1 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new DataGridViewTextBoxColumn();
            this.Column2 = new DataGridViewTextBoxColumn();
            this.Column3 = new DataGridViewTextBoxColumn();
            this.dgv_Attributes = new DataGridView();
            this.AttributeKey = new DataGridViewTextBoxColumn();
            this.AttributeValue = new DataGridViewTextBoxColumn();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.lbl_X = new Label();
            this.lbl_Y = new Label();
            this.splitContainer3 = new SplitContainer();
            this.chartData = new C1.Win.C1Chart.C1Chart();
            this.chartFFT = new C1.Win.C1Chart.C1Chart();
            this.btn_Browse = new Button();
            this.txt_Path = new TextBox();
            this.lbl_Path = new Label();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.btn_Restore = new Button();
            this.btn_SetT0 = new Button();
            this.btn_ADC_EU = new Button();
            this.btn_DiagnosticsRecovery = new Button();
            this.progBar = new ProgressBar();
            this.colDAS = new DataGridViewTextBoxColumn();
            this.tableLayoutPanel2.SuspendLayout();
            ((ISupportInitialize)this.splitContainer1).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((ISupportInitialize)this.splitContainer2).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            ((ISupportInitialize)this.dgv_Channels).BeginInit();
            ((ISupportInitialize)this.dgv_Attributes).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            ((ISupportInitialize)this.splitContainer3).BeginInit();
            this.splitContainer3.Panel1.SuspendLayout();
            this.splitContainer3.Panel2.SuspendLayout();
            this.splitContainer3.SuspendLayout();
            ((ISupportInitialize)this.chartData).BeginInit();
            ((ISupportInitialize)this.chartFFT).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 3;
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel2.Controls.Add(this.splitContainer1, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.btn_Browse, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this.txt_Path, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.lbl_Path, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.flowLayoutPanel1, 0, 1);
            this.tableLayoutPanel2.Dock = DockStyle.Fill;
            this.tableLayoutPanel2.Location = new Point(0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 3;
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel2.Size = new Size(965, 474);
            this.tableLayoutPanel2.TabIndex = 6;
            // 
            // splitContainer1
            // 
            this.tableLayoutPanel2.SetColumnSpan(this.splitContainer1, 3);
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Location = new Point(3, 68);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.splitContainer2);
            this.splitContainer1.Panel2.Controls.Add(this.tableLayoutPanel1);
            this.splitContainer1.Size = new Size(959, 403);
            this.splitContainer1.SplitterDistance = 319;
            this.splitContainer1.TabIndex = 7;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = DockStyle.Fill;
            this.splitContainer2.Location = new Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = Orientation.Horizontal;
            this.splitContainer2.Panel1.Controls.Add(this.dgv_Channels);
            this.splitContainer2.Panel2.Controls.Add(this.dgv_Attributes);
            this.splitContainer2.Size = new Size(319, 403);
            this.splitContainer2.SplitterDistance = 137;
            this.splitContainer2.TabIndex = 0;
            // 
            // dgv_Channels
            // 
            this.dgv_Channels.AllowUserToAddRows = false;
            this.dgv_Channels.AllowUserToDeleteRows = false;
            this.dgv_Channels.AllowUserToResizeColumns = false;
            this.dgv_Channels.AllowUserToResizeRows = false;
            this.dgv_Channels.BackgroundColor = Color.WhiteSmoke;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = Color.Gainsboro;
            dataGridViewCellStyle1.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = Color.SteelBlue;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            this.dgv_Channels.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgv_Channels.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv_Channels.Columns.AddRange(new DataGridViewColumn[] {
            this.Column1,
            this.dataGridViewTextBoxColumn1,
            this.dataGridViewTextBoxColumn2,
            this.dataGridViewTextBoxColumn3,
            this.Column2,
            this.Column3,
            this.colDAS});
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = Color.WhiteSmoke;
            dataGridViewCellStyle2.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = Color.SteelBlue;
            dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
            this.dgv_Channels.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgv_Channels.Dock = DockStyle.Fill;
            this.dgv_Channels.GridColor = Color.Black;
            this.dgv_Channels.Location = new Point(0, 0);
            this.dgv_Channels.Name = "dgv_Channels";
            this.dgv_Channels.RowHeadersVisible = false;
            this.dgv_Channels.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgv_Channels.Size = new Size(319, 137);
            this.dgv_Channels.TabIndex = 2;
            this.dgv_Channels.RowEnter += new DataGridViewCellEventHandler(this.dgv_Channels_CellEnter);
            // 
            // Column1
            // 
            this.Column1.HeaderText = "Index";
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.HeaderText = "Display Order";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.HeaderText = "Channel Description";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.HeaderText = "Name";
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            // 
            // Column2
            // 
            this.Column2.HeaderText = "Description";
            this.Column2.Name = "Column2";
            this.Column2.ReadOnly = true;
            // 
            // Column3
            // 
            this.Column3.HeaderText = "ISO";
            this.Column3.Name = "Column3";
            this.Column3.ReadOnly = true;
            // 
            // dgv_Attributes
            // 
            this.dgv_Attributes.AllowUserToAddRows = false;
            this.dgv_Attributes.AllowUserToDeleteRows = false;
            this.dgv_Attributes.AllowUserToResizeColumns = false;
            this.dgv_Attributes.AllowUserToResizeRows = false;
            this.dgv_Attributes.BackgroundColor = Color.WhiteSmoke;
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = Color.Gainsboro;
            dataGridViewCellStyle3.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = Color.SteelBlue;
            dataGridViewCellStyle3.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = DataGridViewTriState.True;
            this.dgv_Attributes.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dgv_Attributes.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv_Attributes.Columns.AddRange(new DataGridViewColumn[] {
            this.AttributeKey,
            this.AttributeValue});
            dataGridViewCellStyle4.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = Color.WhiteSmoke;
            dataGridViewCellStyle4.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle4.SelectionBackColor = Color.SteelBlue;
            dataGridViewCellStyle4.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = DataGridViewTriState.False;
            this.dgv_Attributes.DefaultCellStyle = dataGridViewCellStyle4;
            this.dgv_Attributes.Dock = DockStyle.Fill;
            this.dgv_Attributes.GridColor = Color.Black;
            this.dgv_Attributes.Location = new Point(0, 0);
            this.dgv_Attributes.Name = "dgv_Attributes";
            this.dgv_Attributes.RowHeadersVisible = false;
            this.dgv_Attributes.Size = new Size(319, 262);
            this.dgv_Attributes.TabIndex = 2;
            this.dgv_Attributes.CellEndEdit += new DataGridViewCellEventHandler(this.dgv_Attributes_CellEndEdit);
            // 
            // AttributeKey
            // 
            this.AttributeKey.HeaderText = "Attribute Name";
            this.AttributeKey.Name = "AttributeKey";
            this.AttributeKey.ReadOnly = true;
            // 
            // AttributeValue
            // 
            this.AttributeValue.HeaderText = "Attribute Value";
            this.AttributeValue.Name = "AttributeValue";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.lbl_X, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.lbl_Y, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.splitContainer3, 0, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.Size = new Size(636, 403);
            this.tableLayoutPanel1.TabIndex = 3;
            // 
            // lbl_X
            // 
            this.lbl_X.AutoSize = true;
            this.lbl_X.Location = new Point(3, 390);
            this.lbl_X.Name = "lbl_X";
            this.lbl_X.Size = new Size(47, 13);
            this.lbl_X.TabIndex = 0;
            this.lbl_X.Text = "Time (s):";
            // 
            // lbl_Y
            // 
            this.lbl_Y.AutoSize = true;
            this.lbl_Y.Location = new Point(321, 390);
            this.lbl_Y.Name = "lbl_Y";
            this.lbl_Y.Size = new Size(35, 13);
            this.lbl_Y.TabIndex = 1;
            this.lbl_Y.Text = "ADC: ";
            // 
            // splitContainer3
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.splitContainer3, 2);
            this.splitContainer3.Dock = DockStyle.Fill;
            this.splitContainer3.Location = new Point(3, 3);
            this.splitContainer3.Name = "splitContainer3";
            this.splitContainer3.Orientation = Orientation.Horizontal;
            this.splitContainer3.Panel1.Controls.Add(this.chartData);
            this.splitContainer3.Panel2.Controls.Add(this.chartFFT);
            this.splitContainer3.Size = new Size(630, 384);
            this.splitContainer3.SplitterDistance = 205;
            this.splitContainer3.TabIndex = 3;
            // 
            // chartData
            // 
            this.chartData.Dock = DockStyle.Fill;
            this.chartData.Location = new Point(0, 0);
            this.chartData.Name = "chartData";
            this.chartData.PropBag = resources.GetString("chartData.PropBag");
            this.chartData.Size = new Size(630, 205);
            this.chartData.TabIndex = 2;
            this.chartData.Load += new EventHandler(this.c1Chart1_Load);
            this.chartData.SizeChanged += new EventHandler(this.chart_SizeChanged);
            this.chartData.Paint += new PaintEventHandler(this.chart_Paint);
            this.chartData.KeyUp += new KeyEventHandler(this.c1Chart_KeyUp);
            this.chartData.MouseDown += new MouseEventHandler(this.chart_MouseDown);
            this.chartData.MouseLeave += new EventHandler(this.chart_MouseLeave);
            this.chartData.MouseMove += new MouseEventHandler(this.chart_MouseMove);
            this.chartData.MouseUp += new MouseEventHandler(this.chart_MouseUp);
            this.chartData.Resize += new EventHandler(this.chart_Resize);
            // 
            // chartFFT
            // 
            this.chartFFT.Dock = DockStyle.Fill;
            this.chartFFT.Location = new Point(0, 0);
            this.chartFFT.Name = "chartFFT";
            this.chartFFT.PropBag = resources.GetString("chartFFT.PropBag");
            this.chartFFT.Size = new Size(630, 175);
            this.chartFFT.TabIndex = 2;
            this.chartFFT.Load += new EventHandler(this.c1Chart1_Load);
            this.chartFFT.SizeChanged += new EventHandler(this.chart_SizeChanged);
            this.chartFFT.Paint += new PaintEventHandler(this.chart_Paint);
            this.chartFFT.Resize += new EventHandler(this.chart_Resize);
            // 
            // btn_Browse
            // 
            this.btn_Browse.FlatStyle = FlatStyle.Flat;
            this.btn_Browse.Location = new Point(887, 3);
            this.btn_Browse.Name = "btn_Browse";
            this.btn_Browse.Size = new Size(75, 23);
            this.btn_Browse.TabIndex = 4;
            this.btn_Browse.Text = "Browse...";
            this.btn_Browse.UseVisualStyleBackColor = true;
            this.btn_Browse.Click += new EventHandler(this.btn_Browse_Click);
            // 
            // txt_Path
            // 
            this.txt_Path.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txt_Path.BackColor = SystemColors.ControlLightLight;
            this.txt_Path.Location = new Point(38, 3);
            this.txt_Path.Name = "txt_Path";
            this.txt_Path.ReadOnly = true;
            this.txt_Path.Size = new Size(843, 20);
            this.txt_Path.TabIndex = 5;
            // 
            // lbl_Path
            // 
            this.lbl_Path.AutoSize = true;
            this.lbl_Path.Location = new Point(3, 0);
            this.lbl_Path.Name = "lbl_Path";
            this.lbl_Path.Size = new Size(29, 13);
            this.lbl_Path.TabIndex = 3;
            this.lbl_Path.Text = "Path";
            // 
            // flowLayoutPanel1
            // 
            this.tableLayoutPanel2.SetColumnSpan(this.flowLayoutPanel1, 3);
            this.flowLayoutPanel1.Controls.Add(this.btn_Restore);
            this.flowLayoutPanel1.Controls.Add(this.btn_SetT0);
            this.flowLayoutPanel1.Controls.Add(this.btn_ADC_EU);
            this.flowLayoutPanel1.Controls.Add(this.btn_DiagnosticsRecovery);
            this.flowLayoutPanel1.Controls.Add(this.progBar);
            this.flowLayoutPanel1.Dock = DockStyle.Fill;
            this.flowLayoutPanel1.FlowDirection = FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new Point(3, 32);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new Size(959, 30);
            this.flowLayoutPanel1.TabIndex = 8;
            // 
            // btn_Restore
            // 
            this.btn_Restore.FlatStyle = FlatStyle.Flat;
            this.btn_Restore.Location = new Point(881, 3);
            this.btn_Restore.Name = "btn_Restore";
            this.btn_Restore.Size = new Size(75, 23);
            this.btn_Restore.TabIndex = 4;
            this.btn_Restore.Text = "Restore";
            this.btn_Restore.UseVisualStyleBackColor = true;
            this.btn_Restore.Click += new EventHandler(this.btn_Restore_Click);
            // 
            // btn_SetT0
            // 
            this.btn_SetT0.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btn_SetT0.FlatStyle = FlatStyle.Flat;
            this.btn_SetT0.Location = new Point(800, 3);
            this.btn_SetT0.Name = "btn_SetT0";
            this.btn_SetT0.Size = new Size(75, 23);
            this.btn_SetT0.TabIndex = 4;
            this.btn_SetT0.Text = "Set T0";
            this.btn_SetT0.UseVisualStyleBackColor = true;
            this.btn_SetT0.Click += new EventHandler(this.btn_SetT0_Click);
            // 
            // btn_ADC_EU
            // 
            this.btn_ADC_EU.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btn_ADC_EU.FlatStyle = FlatStyle.Flat;
            this.btn_ADC_EU.Location = new Point(719, 3);
            this.btn_ADC_EU.Name = "btn_ADC_EU";
            this.btn_ADC_EU.Size = new Size(75, 23);
            this.btn_ADC_EU.TabIndex = 4;
            this.btn_ADC_EU.Text = "ADC/EU";
            this.btn_ADC_EU.UseVisualStyleBackColor = true;
            this.btn_ADC_EU.Click += new EventHandler(this.btn_ADC_EU_Click);
            // 
            // btn_DiagnosticsRecovery
            // 
            this.btn_DiagnosticsRecovery.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btn_DiagnosticsRecovery.FlatStyle = FlatStyle.Flat;
            this.btn_DiagnosticsRecovery.Location = new Point(638, 3);
            this.btn_DiagnosticsRecovery.Name = "btn_DiagnosticsRecovery";
            this.btn_DiagnosticsRecovery.Size = new Size(75, 23);
            this.btn_DiagnosticsRecovery.TabIndex = 4;
            this.btn_DiagnosticsRecovery.Text = "Recovery...";
            this.btn_DiagnosticsRecovery.UseVisualStyleBackColor = true;
            this.btn_DiagnosticsRecovery.Visible = false;
            this.btn_DiagnosticsRecovery.Click += new EventHandler(this.btn_DiagnosticsRecovery_Click);
            // 
            // progBar
            // 
            this.progBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.progBar.Location = new Point(454, 3);
            this.progBar.Name = "progBar";
            this.progBar.Size = new Size(178, 23);
            this.progBar.TabIndex = 5;
            // 
            // colDAS
            // 
            this.colDAS.HeaderText = "DAS";
            this.colDAS.Name = "colDAS";
            // 
            // TestData
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Control;
            this.Controls.Add(this.tableLayoutPanel2);
            this.Name = "TestData";
            this.Size = new Size(965, 474);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)this.splitContainer1).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((ISupportInitialize)this.splitContainer2).EndInit();
            this.splitContainer2.ResumeLayout(false);
            ((ISupportInitialize)this.dgv_Channels).EndInit();
            ((ISupportInitialize)this.dgv_Attributes).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.splitContainer3.Panel1.ResumeLayout(false);
            this.splitContainer3.Panel2.ResumeLayout(false);
            ((ISupportInitialize)this.splitContainer3).EndInit();
            this.splitContainer3.ResumeLayout(false);
            ((ISupportInitialize)this.chartData).EndInit();
            ((ISupportInitialize)this.chartFFT).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Identifies which object an attribute row edits; it is stored in each row Tag alongside
        /// the field number.
        /// </summary>
        private enum AttributeFile
        {
            Header = 0,
            DTS = 1,
        }
    }
}
