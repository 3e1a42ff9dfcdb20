/*
 * Drives the TestData viewer control the way a user does: each test writes DTS files, loads them
 * through the control, then clicks buttons, sets grid cells or calls its private mouse and key
 * handlers, and checks the plotted series, labels, grid rows and bytes on disk. ViewerFixture
 * gives every test a fresh temp folder and a shown form, reaches private fields and methods by
 * name through PrivateObject, and fails any step that pops up a message box. The tests read back
 * the channel files the control rewrites, and cleanup deletes each test's folder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using C1.Win.C1Chart;
using DataViewer;
using DataViewer.Classes;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace UnitTestProject1
{
    /// <summary>
    /// Hosts a TestData control in a shown form over a fresh folder for DTS files.
    /// </summary>
    public abstract class ViewerFixture
    {
        /// <summary>
        /// Kept only so the form, and the control it holds, can be disposed after each test.
        /// </summary>
        private Form _form;
        protected TestData _viewer;
        protected PrivateObject _control;
        protected string _folder;

        /// <summary>
        /// Runs before each test, so no test sees the files or control state of another.
        /// </summary>
        [TestInitialize]
        public void Open()
        {
            _folder = DtsFiles.NewFolder();
            _viewer = DtsFiles.Show(out _form);
            _control = new PrivateObject(_viewer);
        }

        [TestCleanup]
        public void Close()
        {
            // Disposing the form also disposes the control on it; the folder and every DTS file
            // written into it are then removed.
            _form.Dispose();
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Reads a private field by its exact name, misspellings included, and casts it; a wrong
        /// name or type fails the test.
        /// </summary>
        protected T Field<T>(string name)
        {
            return (T)_control.GetField(name);
        }

        protected ChartDataSeries Series
        {
            // Single throws unless exactly one series is plotted, so any use of Series or Y also
            // checks that only one channel is on the chart.
            get { return Field<Dictionary<int, ChartDataSeries>>("_dataSeiriesDictionary").Values.Single(); }
        }

        protected double[] Y
        {
            // A copy of the plotted values, in engineering units or in ADC counts depending on the
            // current mode.
            get { return (double[])Series.Y.CopyDataOut(); }
        }

        /// <summary>
        /// Runs a user action that must show no message.
        /// </summary>
        protected void Act(Action action)
        {
            // The message pump runs inside Answering, so any box the action raises is recorded;
            // the list must stay empty.
            CollectionAssert.AreEqual(new string[0], DtsFiles.Answering(() => { action(); Application.DoEvents(); }));
        }

        protected void Load(string dts)
        {
            // Calls the private loader directly, with no file dialog.
            Act(() => _control.Invoke("LoadTest", dts));
        }

        protected Point PixelOf(int point)
        {
            int x = 0, y = 0;
            // Converts a data index of series 0 in chart group 0 to pixel coordinates, so mouse
            // events land on a chosen sample.
            Field<C1Chart>("chartData").ChartGroups[0].DataIndexToCoord(0, point, ref x, ref y);
            return new Point(x, y);
        }

        protected void Mouse(string handler, Point at, MouseButtons button = MouseButtons.None)
        {
            // Calls the private handler with the chart as sender and a click count of one, without
            // real mouse input.
            Act(() => _control.Invoke(handler, Field<C1Chart>("chartData"), new MouseEventArgs(button, 1, at.X, at.Y, 0)));
        }

        protected void Click(string button)
        {
            Act(() => Field<Button>(button).PerformClick());
        }
    }

    /// <summary>
    /// The viewer's jobs, driven through the TestData control as a user would.
    /// </summary>
    [TestClass]
    public class TestDataJobsTest : ViewerFixture
    {
        /// <summary>
        /// Runs once for each header version the reader supports.
        /// </summary>
        [DataTestMethod]
        [DataRow(4)]
        [DataRow(1)]
        public void BrowseOpensTestListsChannelsAndPlotsEngineeringUnits(int version)
        {
            // Two modules of 2 and 9 channels: run.10.chn and run.11.chn sort after run.2.chn.
            string dts = DtsFiles.WriteTest(_folder, version, new[] { 2, 9 }, ch => DtsFiles.Ramp(200, ch * 1000),
                ch => ch == 0 ? "ProportionalToExcitation=\"True\" FactoryExcitationVoltage=\"2\" IsInverted=\"True\" InitialEu=\"3\"" : "");
            // A period of 8 samples at 10 kHz is 1250 Hz.
            short[] sine = Enumerable.Range(0, 200).Select(i => (short)(1000 * Math.Sin(2 * Math.PI * i / 8))).ToArray();
            // Replaces channel 0's file with the sine at zero level 100, mV scale 2 and EU scale
            // 4, keeping its extra attributes from the .dts.
            DtsFiles.WriteChn(Path.Combine(_folder, "run.1.chn"), version, sine, zero: 100, scaleMv: 2, scaleEu: 4);

            // Choose fills in the dialog's file name and presses Open; any message box shown on
            // the way is recorded.
            List<string> shown = DtsFiles.Answering(() => Click("btn_Browse"), DtsFiles.Choose(dts));

            Assert.AreEqual(0, shown.Count);
            Assert.AreEqual(dts, Field<TextBox>("txt_Path").Text);
            DataGridView channels = Field<DataGridView>("dgv_Channels");
            // Rows follow document order, Ch0 to Ch10, though as text run.10.chn would sort before
            // run.2.chn.
            CollectionAssert.AreEqual(Enumerable.Range(0, 11).Select(i => "Ch" + i).ToArray(),
                channels.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[2].Value).ToArray());
            // Columns 5 and 6 of the last row hold the channel ISO code without its punctuation
            // and the module serial number.
            Assert.AreEqual("ISOCODE01|DM2", channels.Rows[10].Cells[5].Value + "|" + channels.Rows[10].Cells[6].Value);
            StringAssert.EndsWith(_viewer.CurrentTest.GetChannel(10).FileName, "run.11.chn");
            DataGridViewRowCollection attributes = Field<DataGridView>("dgv_Attributes").Rows;
            // The attribute grid shows the 26 header fields of the current channel followed by its
            // 38 channel attributes.
            Assert.AreEqual(26 + 38, attributes.Count);
            Assert.AreEqual("Version=" + version, attributes[1].Cells[0].Value + "=" + attributes[1].Cells[1].Value);
            // Row 20 shows the zero level of the rewritten run.1.chn, so the first channel is the
            // one shown after loading.
            Assert.AreEqual("DataZeroLevelADC=100", attributes[20].Cells[0].Value + "=" + attributes[20].Cells[1].Value);
            Assert.AreEqual("ParentModuleSerialNumber=DM1", attributes[26].Cells[0].Value + "=" + attributes[26].Cells[1].Value);
            // EU = -((count - zero) * mV / EU / excitation) + initial EU; time from trigger 100 at 10 kHz.
            CollectionAssert.AreEqual(sine.Select(c => -((c - 100) * 2d / 4d / 2d) + 3d).ToArray(), Y);
            // Sample 0 lies 100 samples before the trigger, -100 / 10000 s = -10 ms; sample 199
            // lies 99 after it, 9.9 ms.
            Assert.AreEqual(-10d, (double)Series.X[0], 1e-9);
            Assert.AreEqual(9.9d, (double)Series.X[199], 1e-9);
            // The spectrum beneath peaks at the sine's 1250 Hz.
            ChartDataSeries spectrum = Field<ChartDataSeries>("_ffTdata");
            double[] magnitudes = (double[])spectrum.Y.CopyDataOut();
            Assert.AreEqual(1250d, (double)spectrum.X[Array.IndexOf(magnitudes, magnitudes.Max())], 1e-9);
        }

        [TestMethod]
        public void LoadErrorsAreShown()
        {
            // A .dts holding only its first document, with no Test, must fail to load and leave
            // CurrentTest null.
            string dts = Path.Combine(_folder, "none.dts");
            File.WriteAllText(dts, "<?xml version=\"1.0\"?>\r\n<DataInfo Version=\"1\" />\r\n");
            // A recorded message box reads as caption, colon, text.
            CollectionAssert.AreEqual(new[] { "Error: Error Loading .DTS file" }, DtsFiles.Answering(() => _control.Invoke("LoadTest", dts)));
            Assert.IsNull(_viewer.CurrentTest);

            dts = DtsFiles.WriteTest(_folder, 4, new[] { 2 }, ch => DtsFiles.Ramp(10));
            // With one of the two channel files gone, loading names the module by serial number;
            // carriage returns are removed so only \n separates lines.
            File.Delete(Path.Combine(_folder, "run.2.chn"));
            CollectionAssert.AreEqual(new[] { "Read Error(s): DM1 - DTS file references CHN files that are not present.\n" },
                DtsFiles.Answering(() => _control.Invoke("LoadTest", dts)).Select(m => m.Replace("\r", "")).ToArray());
        }

        [TestMethod]
        public void EnteringRowPlotsChannelAndHoverShowsTimeAndValue()
        {
            // Channel 3: a 500 Hz sine of 6000 samples, more than the plot's 2500 points.
            Load(DtsFiles.WriteTest(_folder, 4, new[] { 2, 1, 1 }, ch => ch < 3 ? DtsFiles.Ramp(200, ch * 1000)
                : Enumerable.Range(0, 6000).Select(i => (short)(1000 * Math.Sin(2 * Math.PI * i / 20))).ToArray()));
            DataGridView channels = Field<DataGridView>("dgv_Channels");

            // Moving the current cell to row 2 plots that channel in place of channel 0.
            Act(() => channels.CurrentCell = channels.Rows[2].Cells[0]);

            // 2000 counts at the default scale plot as 400 g, the same one-to-five ratio the
            // ADC/EU test shows.
            Assert.AreEqual(2000 / 5d, Y[0]);
            // Point 150 is 50 samples after trigger 100, so 5 ms, where the ramp reads 2150
            // counts, or 430 g.
            Mouse("chart_MouseMove", PixelOf(150));
            Assert.AreEqual("Time(ms): 5", Field<Label>("lbl_X").Text);
            Assert.AreEqual("g: 430", Field<Label>("lbl_Y").Text);

            // Channel 3 has a period of 20 samples at 10 kHz, so its spectrum must peak at 500 Hz
            // within 5 Hz.
            Act(() => channels.CurrentCell = channels.Rows[3].Cells[0]);
            ChartDataSeries spectrum = Field<ChartDataSeries>("_ffTdata");
            double[] magnitudes = (double[])spectrum.Y.CopyDataOut();
            Assert.AreEqual(500d, (double)spectrum.X[Array.IndexOf(magnitudes, magnitudes.Max())], 5d);
        }

        [TestMethod]
        public void DraggedBoxZoomsAtFullDetailAndAnyKeyFitsTheRecord()
        {
            // 60000 samples rising by one every two samples, far more than the 2500 plot points.
            Load(DtsFiles.WriteTest(_folder, 4, new[] { 1 }, ch => Enumerable.Range(0, 60000).Select(i => (short)(i / 2)).ToArray()));
            double[] full = (double[])Series.X.CopyDataOut();
            Assert.AreEqual(2500, full.Length);
            Point left = PixelOf(500), right = PixelOf(1500);
            // The time one chart pixel spans, used as the tolerance when mapping pixels back to
            // times.
            double onePixel = (full[2499] - full[0]) / Field<C1Chart>("chartData").Width;

            // A plain click starts no box: the pointer then reads out again.
            Mouse("chart_MouseDown", left, MouseButtons.Left);
            Mouse("chart_MouseUp", left, MouseButtons.Left);
            Mouse("chart_MouseMove", right);
            // The readout time is parsed from the label after its fixed prefix.
            Assert.AreEqual(full[1500], double.Parse(Field<Label>("lbl_X").Text.Substring("Time(ms): ".Length)), onePixel);

            // Press, move with the left button held, and release draw a box from point 500 to
            // point 1500.
            Mouse("chart_MouseDown", left, MouseButtons.Left);
            Mouse("chart_MouseMove", right, MouseButtons.Left);
            Mouse("chart_MouseUp", right, MouseButtons.Left);

            Assert.AreEqual(full[500], Field<double>("_startTime"), onePixel);
            Assert.AreEqual(full[1500], Field<double>("_endTime"), onePixel);
            // After the zoom the samples are read again at full detail: consecutive times are 0.1
            // ms apart, one sample at 10 kHz, and the range spans the box.
            List<Tuple<double, short>> read = Field<List<Tuple<double, short>>>("_rawData");
            Assert.AreEqual(Field<double>("_startTime"), read[0].Item1, 0.1);
            Assert.AreEqual(Field<double>("_endTime"), read[read.Count - 1].Item1, 0.1);
            Assert.AreEqual(0.1, read[1].Item1 - read[0].Item1, 1e-9);
            Assert.AreEqual(read[0].Item1, (double)Series.X[0]);

            // Space is sent to the key handler; the X values must then be the 2500 full-view
            // points again.
            Act(() => _control.Invoke("c1Chart_KeyUp", Field<C1Chart>("chartData"), new KeyEventArgs(Keys.Space)));

            CollectionAssert.AreEqual(full, (double[])Series.X.CopyDataOut());
        }

        [TestMethod]
        public void AdcEuButtonTogglesRawCountsAndEngineeringUnits()
        {
            // A ramp from 50, so the first sample is 50 counts, or 10 g at the default scale.
            Load(DtsFiles.WriteTest(_folder, 4, new[] { 1 }, ch => DtsFiles.Ramp(200, 50)));

            // The first click shows raw counts and titles the axis ADC; the second click returns
            // to engineering units.
            Click("btn_ADC_EU");
            Assert.AreEqual(50d, Y[0]);
            Assert.AreEqual("ADC", Field<C1Chart>("chartData").ChartArea.AxisY.Text);

            Click("btn_ADC_EU");
            Assert.AreEqual(10d, Y[0]);
            Assert.AreEqual("g", Field<C1Chart>("chartData").ChartArea.AxisY.Text);
        }

        [TestMethod]
        public void ChannelEuScalerReplacesHeaderScaleFactors()
        {
            // The channel's own scale factor and initial EU apply, and the header's mV scale of 3
            // does not.
            string dts = DtsFiles.WriteTest(_folder, 4, new[] { 1 }, ch => DtsFiles.Ramp(200, 50),
                ch => "UseEUScaler=\"True\" ScaleFactorEU=\"0.5\" ProportionalToExcitation=\"False\" InitialEu=\"0.25\"");
            DtsFiles.WriteChn(Path.Combine(_folder, "run.1.chn"), 4, DtsFiles.Ramp(200, 50), zero: 10, scaleMv: 3);

            Load(dts);

            // (50 - 10) * 0.5 + 0.25 = 20.25: the header's zero level is still subtracted.
            Assert.AreEqual((50 - 10) * 0.5 + 0.25, Y[0]);

            // The same file where the decimal separator is a comma.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                // Both the current thread and the default for newly started threads take the
                // German culture, where the decimal separator is a comma.
                Thread.CurrentThread.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("de-DE");
                Load(dts);
            }
            finally
            {
                // Restored in finally so a failed load cannot leave later tests under the German
                // culture.
                Thread.CurrentThread.CurrentCulture = culture;
                CultureInfo.DefaultThreadCurrentCulture = null;
            }
            // The attribute text 0.5 must still read as one half.
            Assert.AreEqual((50 - 10) * 0.5 + 0.25, Y[0]);
        }

        /// <summary>
        /// Presses SetT0, moves the pointer onto the point, then presses there; no step may show a
        /// message.
        /// </summary>
        private void SetT0At(int point)
        {
            Click("btn_SetT0");
            Mouse("chart_MouseMove", PixelOf(point));
            Mouse("chart_MouseDown", PixelOf(point), MouseButtons.Left);
        }

        [TestMethod]
        public void SetT0WritesTriggerIntoEachChannelAndRestorePutsItBack()
        {
            // Two modules with one channel each, 200 samples, trigger 100 at 10 kHz.
            string dts = DtsFiles.WriteTest(_folder, 4, new[] { 1, 1 }, ch => DtsFiles.Ramp(200));
            Load(dts);
            byte[] original = File.ReadAllBytes(Path.Combine(_folder, "run.2.chn"));

            // T0 is set twice, first at 150 and then at 20; the backup must still hold the
            // original header.
            SetT0At(150);
            SetT0At(20);

            foreach (Channel channel in _viewer.CurrentTest.Modules.SelectMany(m => m.Channels))
            {
                // With 200 samples every sample is plotted, so point 20 is sample 20 and becomes
                // the trigger in both channel files.
                Assert.AreEqual(20UL, channel.ChannelHeader.TriggerSampleNumbers[0]);
                Assert.AreEqual(channel.ChannelHeader.GetCRCV4(), channel.ChannelHeader.CRC32);
            }
            Assert.AreEqual(0d, (double)Series.X[20]);
            // run.2.cbk holds the first 145 bytes, the whole version 4 header for EU g (144 + 1),
            // as they were before the first change.
            CollectionAssert.AreEqual(original.Take(145).ToArray(), File.ReadAllBytes(Path.Combine(_folder, "run.2.cbk")));

            // Restore must bring the channel file back byte for byte with trigger 100, so sample 0
            // is again at -10 ms.
            Click("btn_Restore");

            CollectionAssert.AreEqual(original, File.ReadAllBytes(Path.Combine(_folder, "run.2.chn")));
            Assert.AreEqual(100UL, _viewer.CurrentTest.GetChannel(0).ChannelHeader.TriggerSampleNumbers[0]);
            Assert.AreEqual(-10d, (double)Series.X[0], 1e-9);
        }

        /// <summary>
        /// Types a value into the value column of an attribute row, commits it and returns any
        /// messages shown.
        /// </summary>
        private List<string> Edit(int row, string value)
        {
            DataGridView attributes = Field<DataGridView>("dgv_Attributes");
            return DtsFiles.Answering(() =>
            {
                attributes.CurrentCell = attributes.Rows[row].Cells[1];
                attributes.BeginEdit(true);
                attributes.EditingControl.Text = value;
                attributes.EndEdit();
                Application.DoEvents();
            });
        }

        [TestMethod]
        public void EditedAttributesAreWrittenAndBadNumbersReported()
        {
            Load(DtsFiles.WriteTest(_folder, 4, new[] { 1 }, ch => DtsFiles.Ramp(200, 100)));
            string chn = Path.Combine(_folder, "run.1.chn");
            byte[] original = File.ReadAllBytes(chn);

            // Rows 0 to 25 are header fields and channel attributes start at row 26, so the second
            // edit is channel attribute 30.
            Assert.AreEqual(0, Edit(20, "60").Count); // DataZeroLevelADC
            Assert.AreEqual(0, Edit(26 + 30, "3").Count); // InitialEu

            // (100 - 60) / 5 + 3 = 11: the new zero level and the new initial EU both take effect.
            Assert.AreEqual((100 - 60) / 5d + 3d, Y[0]);
            Assert.AreEqual("3", _viewer.CurrentTest.GetChannel(0).InitialEu);
            byte[] written = File.ReadAllBytes(chn);
            // In WriteChn's version 4 layout the trigger ends at byte 50, five ints and one double
            // follow, and the zero level starts at 78.
            Assert.AreEqual(60, BitConverter.ToInt32(written, 78));
            using (FileStream stream = File.OpenRead(chn))
            {
                ChannelHeader header = new ChannelHeader(stream, new BinaryReader(stream));
                Assert.AreEqual(header.GetCRCV4(), header.CRC32);
            }
            // Unlike the trigger write, a header edit saves the whole original file as .bak.
            CollectionAssert.AreEqual(original, File.ReadAllBytes(chn + ".bak"));

            string log = Path.Combine(Path.GetTempPath(), "DTSViewer.log");
            // Only log text added after this point is searched, so entries from earlier runs
            // cannot satisfy the check.
            long logged = File.Exists(log) ? new FileInfo(log).Length : 0;
            List<string> shown = Edit(9, "ten"); // PreTestZeroLevelADC

            // The expected text comes from int.Parse itself, so it matches the wording of the
            // running culture.
            string error = Assert.ThrowsException<FormatException>(() => int.Parse("ten")).Message;
            // The box has an empty caption, the file stays unchanged, and the same error is
            // written to the log.
            CollectionAssert.AreEqual(new[] { ": " + error }, shown);
            CollectionAssert.AreEqual(written, File.ReadAllBytes(chn));
            StringAssert.Contains(File.ReadAllText(log).Substring((int)logged), error);
        }
    }
}
