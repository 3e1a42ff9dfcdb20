/*
 * Drives the signal page through the running app host to check the map beside the graph and the
 * two files the page writes and reads. MapTests opens a mission, then follows the map's drawn
 * routes, its pin and its camera extent while the range entry and the pointer over the graph
 * change. It also checks the CSV export that lands in the save directory. SelectionFileTests saves
 * a selection, loads selection files through Load on the vehicle, mission and signal pages, and
 * wraps the host's file picker to record the file types each page asked for. Every UI touch runs
 * through Host.Run, and every result the app builds in the background is awaited with Host.WaitFor
 * before it is asserted.
 */
using System.Reflection;
using System.Text;
using DataViewer.Host;
using Mapsui;
using Mapsui.UI.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Foldable;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using static DataViewer.Tests.SignalsPages;

namespace DataViewer.Tests
{
    [TestClass]
    public class MapTests
    {
        static FleetHost Host => Fleet.Host;

        /// <summary>
        /// The four bounds are compared as one tuple, so a failure reports all of them together
        /// instead of stopping at the first that differs.
        /// </summary>
        static void AreSame(MRect expected, MRect actual) =>
            Assert.AreEqual((expected.MinX, expected.MinY, expected.MaxX, expected.MaxY), (actual.MinX, actual.MinY, actual.MaxX, actual.MaxY));

        [TestMethod]
        public void TheMapShowsTheRoutesInRangeTheMarkersMissionInRedAndHides()
        {
            var page = Open("HLF 20 Nord", 1001);
            var map = (MapView)Host.Run(() => Fleet.Find<ContentView>(page, "cvMap").Content);
            // With only mission 1001 in range there is one route, and the camera is expected at
            // its extent grown by 1.2, a margin around the route.
            Assert.IsTrue(Host.WaitFor(() => map.Drawables.Count == 1));
            var first = Host.Run(() => map.Drawables[0].Feature.Extent);
            Assert.AreEqual(4, Host.Run(() => ((Polyline)map.Drawables[0]).Positions.Count));
            AreSame(first.Multiply(1.2), map.Map.Navigator.Extent);

            // Up to the end of mission 1002, typed key by key.
            var to = Fleet.Find<Entry>(page, "dtpTo");
            // The entry is cleared and then typed one character per Run, so the page gets every
            // partial, unparsable text in between; the checks below want the full text kept and
            // the wider range applied.
            Host.Run(() => to.Text = "");
            foreach (char key in "03/02/2026 10:34:00")
                Host.Run(() => to.Text += key);
            Assert.AreEqual("03/02/2026 10:34:00", Text(page, "dtpTo"));
            Assert.IsTrue(Host.WaitFor(() => map.Drawables.Count == 2));
            var routes = Host.Run(() => map.Drawables.ToArray());
            // With mission 1002 also in range, the camera covers the union of both route extents,
            // again grown by 1.2.
            AreSame(new MRect([first, routes[1].Feature.Extent]).Multiply(1.2), map.Map.Navigator.Extent);

            // 650 px of 08:00..10:34: 10:31:40, in mission 1002, 100 s after its start.
            Hover(Graph(page), 650);
            // Single() fails the test if the hover left no pin or more than one.
            var pin = Host.Run(() => map.Pins.Single());
            Assert.AreEqual((51.9550, 7.6180), (pin.Position.Latitude, pin.Position.Longitude));
            // The route of the mission under the pointer turns Red, and the other stays DarkRed.
            Assert.AreEqual(Colors.DarkRed, routes[0].StrokeColor);
            Assert.AreEqual(Colors.Red, routes[1].StrokeColor);
            // From 07:00, 10 px is before the first position: no pin, no route in red.
            Host.Run(() => Fleet.Find<Entry>(page, "dtpFrom").Text = "03/02/2026 07:00:00");
            Hover(Graph(page), 10);
            Assert.IsFalse(Host.Run(() => map.Pins.Any()));
            Assert.AreEqual(Colors.DarkRed, routes[1].StrokeColor);

            // Tapping the Map toolbar item collapses the second pane to a length of zero, and
            // tapping it again gives that pane a star length back.
            var panes = Fleet.Find<TwoPaneView>(page, "tpvView");
            Tap(page, "Map");
            Assert.AreEqual(0, Host.Run(() => panes.Pane2Length.Value));
            Tap(page, "Map");
            Assert.AreEqual(GridLength.Star, Host.Run(() => panes.Pane2Length));
        }

        [TestMethod]
        public void TheCsvHasARowPerSampleTimeWithGapsFilledByTheLastValue()
        {
            // With speed and coolant selected, the file gets a row for each sample time of either
            // signal; coolant has no sample at 08:00:30, so that row repeats its 70.
            var page = Open("HLF 20 Nord", 1001, "vehicle speed", "coolant");
            string file = Path.Combine(Fleet.SaveDir, "data.csv");
            // The file is deleted first, so the wait below can only succeed on this export and not
            // on an earlier one.
            File.Delete(file);
            Tap(page, "CSV");
            // The wait is for the final row, so the file is not compared while it is still being
            // written.
            Assert.IsTrue(Host.WaitFor(() => File.Exists(file) && File.ReadAllText(file).EndsWith("08:03:00;0;85;\n")));
            // Each row ends with the separator and the file ends with a newline, which is why an
            // empty last element is joined in.
            Assert.AreEqual(string.Join("\n",
                "TIME;Vehicle speed;Coolant temperature;",
                "03/02/2026 08:00:00;0;70;",
                "03/02/2026 08:00:30;20;70;",
                "03/02/2026 08:01:00;40;80;",
                "03/02/2026 08:01:30;50;80;",
                "03/02/2026 08:02:00;30;85;",
                "03/02/2026 08:02:30;0;85;",
                "03/02/2026 08:03:00;0;85;", ""), File.ReadAllText(file));
        }
    }

    [TestClass]
    public class SelectionFileTests
    {
        static FleetHost Host => Fleet.Host;

        /// <summary>
        /// Load tapped on the page, the user picking the file; on a Mac too the picker offers .cfd files.
        /// </summary>
        static void Load(Page page, string file)
        {
            // FilePicker.Default has no public setter, so the non-public static SetDefault is
            // invoked to put the recording wrapper around the current picker; the is-not check
            // keeps a later call from wrapping the wrapper again.
            if (FilePicker.Default is not AskedPicker)
                typeof(FilePicker).GetMethod("SetDefault", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, [new AskedPicker(FilePicker.Default)]);
            // The path is only set in DATAVIEWER_OPEN_FILE for the length of the tap; finally
            // clears it even when the tap throws, so no later load sees a stale path.
            Environment.SetEnvironmentVariable("DATAVIEWER_OPEN_FILE", file);
            try
            {
                Tap(page, "Load");
            }
            finally
            {
                Environment.SetEnvironmentVariable("DATAVIEWER_OPEN_FILE", null);
            }
            // The options the page passed are asked, through the non-public GetPlatformFileType,
            // for their macOS extensions, and these must include cfd.
            var types = typeof(FilePickerFileType).GetMethod("GetPlatformFileType", BindingFlags.Instance | BindingFlags.NonPublic);
            CollectionAssert.Contains(((IEnumerable<string>)types.Invoke(AskedPicker.Options.FileTypes, [DevicePlatform.macOS])).ToList(), "cfd");
        }

        /// <summary>
        /// The host's picker, keeping what the page last asked it for.
        /// </summary>
        class AskedPicker(IFilePicker picker) : IFilePicker
        {
            /// <summary>
            /// Static, so Load can read it after the tap without holding the wrapper instance; each
            /// PickAsync call overwrites it.
            /// </summary>
            public static PickOptions Options;

            public Task<FileResult> PickAsync(PickOptions options = null)
            {
                Options = options;
                return picker.PickAsync(options);
            }

            public Task<IEnumerable<FileResult>> PickMultipleAsync(PickOptions options = null) => picker.PickMultipleAsync(options);
        }

        /// <summary>
        /// Only a signal page other than the one Load started from counts, so a signal page already
        /// on screen is not taken for the newly opened one.
        /// </summary>
        static SignalsPage Opened(Page from)
        {
            Assert.IsTrue(Host.WaitFor(() => Host.CurrentPage is SignalsPage && Host.CurrentPage != from));
            return (SignalsPage)Host.CurrentPage;
        }

        /// <summary>
        /// The file follows the CFV1 layout: the header line, the vehicle id, the range bounds in
        /// round-trip form and a UTC zone line, then one SIGNAL line per argument.
        /// </summary>
        static string Write(string name, params string[] signals)
        {
            string file = Path.Combine(Fleet.SaveDir, name);
            File.WriteAllLines(file, new[] { "CFV1;", "IMEI=490154203237518", "FROM=2026-03-05T18:00:00.0000000", "TO=2026-03-05T18:01:00.0000000",
                "TIMEZONE=" + TimeZoneInfo.Utc.ToSerializedString() }.Concat(signals));
            return file;
        }

        [TestMethod]
        public void SaveWritesTheSelectionThatLoadOnTheVehiclePageOpens()
        {
            var page = Open("HLF 20 Nord", 1002, "vehicle speed", "pump");
            // The expected save file is literally named *.cfd in the save directory; it is deleted
            // first so the wait sees only this save.
            string file = Path.Combine(Fleet.SaveDir, "*.cfd");
            File.Delete(file);
            Tap(page, "Save");
            Assert.IsTrue(Host.WaitFor(() => File.Exists(file) && File.ReadAllText(file).EndsWith("DE=Pumpe eingeschaltet\n")));
            var lines = File.ReadAllLines(file);
            // The first four lines are fixed. The zone line is only checked by its prefix because
            // the serialized zone goes on after UTC;0;. The rest are the two signals in selection
            // order, with English and German names.
            CollectionAssert.AreEqual(new[] { "CFV1;", "IMEI=356938035643809", "FROM=2026-03-02T10:30:00.0000000", "TO=2026-03-02T10:34:00.0000000" }, lines[..4]);
            StringAssert.StartsWith(lines[4], "TIMEZONE=UTC;0;");
            CollectionAssert.AreEqual(new[] { "SIGNAL=101; EN=Vehicle speed; DE=Fahrzeuggeschwindigkeit", "SIGNAL=201; EN=Pump engaged; DE=Pumpe eingeschaltet" }, lines[5..]);

            // Loading from the vehicle page restores the file's vehicle, range, zone and signals
            // on a new signal page.
            var vehicles = Fleet.SignedIn();
            Load(vehicles, file);
            var loaded = Opened(vehicles);
            Assert.AreEqual("Signal Selection - HLF 20 Nord", loaded.Title);
            Assert.AreEqual("03/02/2026 10:30:00", Text(loaded, "dtpFrom"));
            Assert.AreEqual("03/02/2026 10:34:00", Text(loaded, "dtpTo"));
            Assert.AreEqual("UTC", Host.Run(() => loaded.PageModel.TimeZone.Id));
            CollectionAssert.AreEqual(new[] { 101, 201 }, Selected(loaded.PageModel));
            WaitForSamples(loaded.PageModel);
            CollectionAssert.IsSubsetOf(new[] { "Vehicle speed", "Pump engaged" }, Draw(Graph(loaded)));
        }

        [TestMethod]
        public void LoadOnTheMissionPageOpensTheFileAndOnTheSignalPageAddsItsSignals()
        {
            var missions = VehicleTests.OpenVehicle("DLK 23-12");
            // A file that is no signal collection opens nothing.
            string csv = Path.Combine(Fleet.SaveDir, "speed.csv");
            File.WriteAllText(csv, "TIME;Vehicle speed;\n");
            Load(missions, csv);
            Assert.AreSame(missions, Host.CurrentPage);
            // The file's vehicle id belongs to DLK 23-12, so the opened page is titled for it, and
            // its range starts at the file's 18:00.
            Load(missions, Write("blue.cfd", "SIGNAL=203; EN=Blue light"));
            var loaded = Opened(missions);
            Assert.AreEqual("Signal Selection - DLK 23-12", loaded.Title);
            Assert.AreEqual("03/05/2026 18:00:00", Text(loaded, "dtpFrom"));
            CollectionAssert.AreEqual(new[] { 203 }, Selected(loaded.PageModel));

            // On a signal page a load adds the file's signals: 203 is already selected, so only
            // 101 joins behind it, and a later CSV load changes neither the selection nor the
            // page.
            Load(loaded, Write("both.cfd", "SIGNAL=101; EN=Vehicle speed", "SIGNAL=203; EN=Blue light"));
            Assert.IsTrue(Host.WaitFor(() => Selected(loaded.PageModel).Length == 2));
            Load(loaded, csv);
            CollectionAssert.AreEqual(new[] { 203, 101 }, Selected(loaded.PageModel));
            Assert.AreSame(loaded, Host.CurrentPage);
        }

        [TestMethod]
        public async Task AFileNotStartingWithTheHeaderIsRefused()
        {
            // The layout is right but the header is CFV2, so FromStream gives null instead of a
            // model.
            var file = new MemoryStream(Encoding.UTF8.GetBytes("CFV2;\nIMEI=356938035643809\n"));
            Assert.IsNull(await SignalsPageModel.FromStream(file));
        }
    }
}
