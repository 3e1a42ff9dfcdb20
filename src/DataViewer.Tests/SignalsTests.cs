/*
 * Exercises the signal page's search, graph and selection through the running host, and also the
 * graph control and its drawable on their own. Open reaches a mission's page with the chosen
 * signals selected, and Graph lays the graph out at 1000 x 400, so a pixel maps to a time across
 * the 660 px plot. Hover, Click and Draw feed pointer input to the graph and collect the texts it
 * draws. The pinch and wheel handlers are private, so they are invoked by reflection with
 * hand-made event args. The CANGraph tests set range, signals and data directly and draw to the
 * text-recording canvas.
 */
using System.Reflection;
using DataViewer.Host;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using static DataViewer.Tests.SignalsPages;

namespace DataViewer.Tests
{
    [TestClass]
    public class SignalsTests
    {
        static FleetHost Host => Fleet.Host;

        [TestMethod]
        public void SelectingAMissionListsTheVehiclesSignalsAndTheSearchAddsThem()
        {
            var page = Open("HLF 20 Nord", 1002);
            Assert.AreEqual("Signal Selection - HLF 20 Nord", page.Title);
            Assert.AreEqual("03/02/2026 10:30:00", Text(page, "dtpFrom"));
            Assert.AreEqual("03/02/2026 10:34:00", Text(page, "dtpTo"));
            // 301 has no samples, so no range.
            CollectionAssert.AreEqual(new[] { 101, 102, 103, 201, 202, 203, 204 }, Results(page).Select(s => s.SignalId).ToArray());

            // The words come in a different order and case than the name, and still match only
            // 101.
            var found = Search(page, "SPEED vehicle");
            CollectionAssert.AreEqual(new[] { 101 }, found.Select(s => s.SignalId).ToArray());
            Host.Run(() => Fleet.Find<CollectionView>(page, "cvSignalsResults").SelectedItem = found[0]);
            CollectionAssert.AreEqual(new[] { 101 }, Selected(page.PageModel));
        }

        [TestMethod]
        public void ASearchOfOnlySpacesListsEverySignalWithARange()
        {
            var page = Open("DLK 23-12", 3002);
            // A search of only spaces counts as no search at all, so every signal with a range is
            // listed.
            CollectionAssert.AreEqual(new[] { 101, 203, 204 }, Search(page, "  ").Select(s => s.SignalId).ToArray());
        }

        [TestMethod]
        public void TheGraphDrawsTheSamplesInTheChosenLanguageScaleAndTimeZone()
        {
            var page = Open("HLF 20 Nord", 1002, "vehicle speed", "engine speed", "pump", "blue");
            var graph = Graph(page);

            // 55 px: 20 s into the mission.
            var drawn = Hover(graph, 55);
            // The drawn texts include the legend names, each signal's value at the pointer as a
            // number with its unit or as a state text, and the time labels.
            CollectionAssert.IsSubsetOf(new[] { "Vehicle speed", "Engine speed", "Pump engaged", "Blue light", "20 km/h", "1400 rpm", "off", "err", "E", "10:30:30" }, drawn);

            // Index 1 of the language picker shows the German names in the legend.
            Host.Run(() => Fleet.Find<Picker>(page, "pLanguage").SelectedIndex = 1);
            drawn = Draw(graph);
            CollectionAssert.IsSubsetOf(new[] { "Fahrzeuggeschwindigkeit", "Motordrehzahl", "Pumpe eingeschaltet", "Blaulicht" }, drawn);
            CollectionAssert.DoesNotContain(drawn, "Vehicle speed");

            // Picking Berlin moves the time labels one hour later.
            Host.Run(() => Fleet.Find<Picker>(page, "tzpTimeZone").SelectedItem = TimeZoneInfo.FindSystemTimeZoneById("Europe/Berlin"));
            drawn = Draw(graph);
            CollectionAssert.Contains(drawn, "11:30:30");
            CollectionAssert.DoesNotContain(drawn, "10:30:30");

            // Over the first legend entry: the vehicle speed (0..60 km/h) is in front, with its scale.
            drawn = Hover(graph, 800, 15);
            CollectionAssert.Contains(drawn, "50");
            CollectionAssert.DoesNotContain(drawn, "2300");
            // Index 1 of the scale picker puts all signals on one shared scale.
            Host.Run(() => Fleet.Find<Picker>(page, "pScale").SelectedIndex = 1);
            // The shared scale spans the engine speed's 2400 rpm too.
            CollectionAssert.Contains(Draw(graph), "2300");

            // The engine speed (800..2400 rpm) in front on its own scale: no grid lines below 800.
            Host.Run(() => Fleet.Find<Picker>(page, "pScale").SelectedIndex = 0);
            drawn = Hover(graph, 800, 30);
            CollectionAssert.Contains(drawn, "800");
            CollectionAssert.DoesNotContain(drawn, "700");
        }

        [TestMethod]
        public void HoverClicksAndADragWorkTheGraphAndALegendClickNamesTheSignal()
        {
            var page = Open("HLF 20 Nord", 1002, "vehicle speed");
            var graph = Graph(page);
            // 275 of the 660 px over 240 s is 100 s, so the marker sits at 10:31:40.
            Hover(graph, 275);
            AreNear(start.AddSeconds(100), page.PageModel.MarkerTime);

            // The two clicks set the range: 165 px is 60 s and 495 px is 180 s, which gives 10:31
            // to 10:33.
            Click(graph, 165);
            Click(graph, 495);
            Assert.AreEqual("03/02/2026 10:31:00", Text(page, "dtpFrom"));
            Assert.AreEqual("03/02/2026 10:33:00", Text(page, "dtpTo"));

            // 111 px to the left: the 120 s range moves 20.18 s later.
            var view = View(graph);
            Host.Run(() =>
            {
                // Only the start at 440 and the end at 329 make up the shift, 111 px; the drag
                // steps in between add nothing to it.
                view.StartInteraction([new PointF(440, 100)]);
                view.DragInteraction([new PointF(440, 100)]);
                view.DragInteraction([new PointF(400, 100)]);
                view.EndInteraction([new PointF(329, 100)], true);
            });
            // The entries show whole seconds, 10:31:20, while From keeps the full 20.18 s.
            Assert.AreEqual("03/02/2026 10:31:20", Text(page, "dtpFrom"));
            Assert.AreEqual("03/02/2026 10:33:20", Text(page, "dtpTo"));
            AreNear(start.AddSeconds(60 + 120 * 111 / 660.0), page.PageModel.From);

            UISignal clicked = null;
            // The first legend row raises SignalClicked with its signal, and a second click on the
            // same row raises it again.
            graph.SignalClicked += (sender, e) => clicked = e.Signal;
            Click(graph, 800, 15);
            Assert.AreEqual("Vehicle speed", clicked?.NameEN);
            clicked = null;
            Click(graph, 800, 15);
            Assert.AreEqual("Vehicle speed", clicked?.NameEN);
        }

        [TestMethod]
        public void TheActionSheetsChoicesDeleteOrMoveTheSignal()
        {
            var page = Open("HLF 20 Nord", 1002, "vehicle speed", "engine speed", "water");
            var graph = Graph(page);
            var model = page.PageModel;
            var water = Host.Run(() => model.SelectedSignals.Last.Value);
            string[] Legend() => Draw(graph).Where(t => t.EndsWith("speed") || t.EndsWith("level")).ToArray();

            // Water goes from last to first. Then the first signal, now water, goes to the bottom,
            // which restores the order the signals were selected in.
            Host.Run(() => model.SignalToFront(water));
            CollectionAssert.AreEqual(new[] { "Water tank level", "Vehicle speed", "Engine speed" }, Legend());
            Host.Run(() => model.SignalToBottom(model.SelectedSignals.First.Value));
            CollectionAssert.AreEqual(new[] { "Vehicle speed", "Engine speed", "Water tank level" }, Legend());

            Host.Run(() => model.RemoveSelectedSignal(water));
            CollectionAssert.AreEqual(new[] { "Vehicle speed", "Engine speed" }, Legend());
            // Removing a signal also drops its samples from Data in the background, hence the
            // wait.
            Assert.IsTrue(Host.WaitFor(() => { lock (model.Data) return !model.Data.ContainsKey(water); }));
        }

        /// <summary>
        /// The start of mission 1002, which the standalone graph ranges here begin from.
        /// </summary>
        static readonly DateTime start = new DateTime(2026, 3, 2, 10, 30, 0);

        /// <summary>
        /// A standalone graph over four minutes, laid out like the page's graph, for tests that
        /// need no page.
        /// </summary>
        static GraphControl FourMinutes() => Laid(Host.Run(() => new GraphControl { From = start, To = start.AddMinutes(4) }));

        [TestMethod]
        public void APinchZoomsAboutTheTimeUnderTheFingersAndEndsAsShown()
        {
            var graph = FourMinutes();
            var pinch = typeof(GraphControl).GetMethod("PinchGestureRecognizer_PinchUpdated", BindingFlags.Instance | BindingFlags.NonPublic);
            // The fingers at 495 of the 1000 px: 180 s into the plot.
            void Pinch(PinchGestureUpdatedEventArgs e) => Host.Run(() => pinch.Invoke(graph, [null, e]));
            // Scale 2 halves the 240 s to 120 s. The time under the fingers, 180 s, stays at 0.75
            // of the plot, so From is 180 - 0.75 × 120 = 90 s and To is 210 s.
            Pinch(new PinchGestureUpdatedEventArgs(GestureStatus.Started, 1, new Point(0.495, 0.5)));
            Pinch(new PinchGestureUpdatedEventArgs(GestureStatus.Running, 2, new Point(0.495, 0.5)));
            // What was drawn while the pinch was running must equal the drawing after Completed,
            // so the range does not jump when the fingers lift.
            var shown = Draw(graph);
            Pinch(new PinchGestureUpdatedEventArgs(GestureStatus.Completed));

            AreNear(start.AddSeconds(90), graph.From);
            AreNear(start.AddSeconds(210), graph.To);
            CollectionAssert.AreEqual(shown, Draw(graph));

            // The fingers move 66 px to the right: the 120 s range moves 12 s earlier, as shown.
            Pinch(new PinchGestureUpdatedEventArgs(GestureStatus.Started, 1, new Point(0.495, 0.5)));
            Pinch(new PinchGestureUpdatedEventArgs(GestureStatus.Running, 1, new Point(0.561, 0.5)));
            shown = Draw(graph);
            Pinch(new PinchGestureUpdatedEventArgs(GestureStatus.Completed));
            // 90 - 12 = 78 and 210 - 12 = 198.
            AreNear(start.AddSeconds(78), graph.From);
            AreNear(start.AddSeconds(198), graph.To);
            CollectionAssert.AreEqual(shown, Draw(graph));
        }

        [TestMethod]
        public void ARangeBoundToTheModelIsDrawn()
        {
            // The graph is bound to the model's From and To, so changing the model redraws it:
            // 10:32 lies in the first four minutes and 10:42 only in the later window.
            var model = new SignalsPageModel { From = start, To = start.AddMinutes(4) };
            var graph = Laid(Host.Run(() =>
            {
                var control = new GraphControl { BindingContext = model };
                control.SetBinding(GraphControl.FromProperty, "From");
                control.SetBinding(GraphControl.ToProperty, "To");
                return control;
            }));
            CollectionAssert.Contains(Draw(graph), "10:32:00");
            Host.Run(() => model.From = start.AddMinutes(10));
            Host.Run(() => model.To = start.AddMinutes(14));
            CollectionAssert.Contains(Draw(graph), "10:42:00");
            CollectionAssert.DoesNotContain(Draw(graph), "10:32:00");
        }

        [TestMethod]
        public void TheWheelZoomsInAndOutAboutThePointer()
        {
            var graph = FourMinutes();
            var wheel = typeof(GraphControl).GetMethod("gv_MoveWheelInteraction", BindingFlags.Instance | BindingFlags.NonPublic);
            // ScrollOrigin is relative like the pinch's point: 0.495 is 495 px, 180 s into the
            // plot.
            void Wheel(double delta) => Host.Run(() => wheel.Invoke(graph, [null, new PointerWheelEventArgs { ScrollDelta = delta, ScrollOrigin = new Point(0.495, 0.5) }]));

            // A delta of -0.1 divides the span by 1.11, and +0.1 divides it by 0.9. Both times the
            // 180 s mark stays under the pointer.
            Wheel(-0.1);
            AreNear(start.AddSeconds(180), TimeAt(graph, 495));
            AreNear(start.AddSeconds(240 / 1.11), start + (graph.To - graph.From));
            Wheel(0.1);
            AreNear(start.AddSeconds(180), TimeAt(graph, 495));
            AreNear(start.AddSeconds(240 / 1.11 / 0.9), start + (graph.To - graph.From));
        }

        [TestMethod]
        public void HoverShowsADigitalStateToTheEndOfItsLastRun()
        {
            var pump = new UISignal(new Signal { SignalId = 201, SignalLength = 1, NameEN = "Pump engaged" });
            // One sample a minute: off at 0 and 1 min, on from 2 min to the end of the range at 4
            // min.
            var samples = new[] { 0, 0, 1, 1, 1 }.Select((raw, i) => new Data { Start = start, Ticks = i * 60000000L, RawValue = raw, Value = raw }).ToList();
            var graph = new CANGraph();
            graph.SetTimeRange(start, start.AddMinutes(4));
            graph.SetSignals(new LinkedList<UISignal>([pump]));
            graph.SetData(new() { [pump] = new() { [1002] = samples } });
            string StateAt(float x)
            {
                graph.SetHoverPoint(new PointF(x, 100));
                // The state text is the last text drawn.
                return Draw(graph, 1000, 400).Last();
            }
            // 110 px is 40 s into the range, still off; 550 px is 200 s, during the run of on.
            Assert.AreEqual("off", StateAt(110));
            Assert.AreEqual("on", StateAt(550));

            // In the machine's own time zone the pointer's time is read in that zone as well.
            string zone = Environment.GetEnvironmentVariable("TZ");
            // TZ is set and the cached data cleared so that TimeZoneInfo.Local becomes Berlin;
            // finally restores both, so the other tests keep the machine's zone.
            Environment.SetEnvironmentVariable("TZ", "Europe/Berlin");
            TimeZoneInfo.ClearCachedData();
            try
            {
                graph.SetTimeZone(TimeZoneInfo.Local);
                Assert.AreEqual("off", StateAt(110));
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
        }

        [TestMethod]
        public void ADigitalSignalWithoutSamplesKeepsItsRow()
        {
            var pump = new UISignal(new Signal { SignalId = 201, SignalLength = 1, NameEN = "Pump engaged" });
            var blue = new UISignal(new Signal { SignalId = 203, SignalLength = 2, NameEN = "Blue light" });
            // The blue light's raw values are 2,2,0,0. The pump has no data at all, yet keeps its
            // row above the blue light.
            var samples = new[] { 2, 2, 0, 0 }.Select((raw, i) => new Data { Start = start, Ticks = i * 60000000L, RawValue = raw, Value = raw }).ToList();
            var graph = new CANGraph();
            graph.SetTimeRange(start, start.AddMinutes(4));
            graph.SetSignals(new LinkedList<UISignal>([pump, blue]));
            graph.SetData(new() { [blue] = new() { [1002] = samples } });
            var canvas = DispatchProxy.Create<ICanvas, TextCanvas>();
            // The graph is drawn straight onto a recording canvas, so each text's top can be
            // compared with the others.
            graph.Draw(canvas, new RectF(0, 0, 1000, 400));
            var drawn = (TextCanvas)(object)canvas;
            // The blue light's error mark is in the blue light's row: its box starts 10 px above the
            // row, the name's 7 px.
            Assert.AreEqual(drawn.Tops[drawn.Texts.IndexOf("Blue light")] - 3, drawn.Tops[drawn.Texts.IndexOf("E")]);
        }
    }
}
