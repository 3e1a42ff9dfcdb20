/*
 * Checks the page models and the graph drawable directly, mostly without the UI; one test signs in
 * through the host so the model can fetch samples from the server. Each test first sets the
 * invariant culture, so the month/day/year strings compared here do not depend on the machine.
 */
using System.Globalization;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DataViewer.Tests
{
    [TestClass]
    public class ModelTests
    {
        /// <summary>
        /// In July Berlin is two hours ahead of UTC, so 08:00 UTC shows as 10:00.
        /// </summary>
        static readonly TimeZoneInfo berlin = TimeZoneInfo.FindSystemTimeZoneById("Europe/Berlin");

        [TestInitialize]
        public void Culture() => CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

        [TestMethod]
        public void MissionShowsStartAndEndInItsTimeZone()
        {
            // Duration is in seconds: 5400 s is 1 h 30 min, so a 10:00 start in Berlin ends at
            // 11:30.
            var mission = new Mission { StartDate = new DateTime(2026, 7, 1, 8, 0, 0, DateTimeKind.Utc), Duration = 5400 };
            Assert.AreEqual("07/01/2026 08:00:00", mission.StartDateString);
            mission.TimeZone = berlin;
            Assert.AreEqual("07/01/2026 10:00:00", mission.StartDateString);
            Assert.AreEqual("07/01/2026 11:30:00", mission.EndDateString);
        }

        [TestMethod]
        public void SignalsAreSearchableAndEqualById()
        {
            var a = new Signal { SignalId = 12, CanInterface = 1, SwPartNumber = "X", NameEN = "Speed" };
            // Searchable joins the fields with '|' and writes nothing for the fields left unset.
            Assert.AreEqual("12|1|X|||Speed|", a.Searchable);
            var b = new SignalMinMax { SignalId = 12, NameEN = "other" };
            // Equality and the hash go by SignalId alone, across Signal and SignalMinMax and
            // whatever the names are, which is what lets a Signal find its UISignal wrapper in a
            // list.
            Assert.AreEqual(a, b);
            Assert.AreEqual(a.GetHashCode(), b.GetHashCode());
            Assert.AreNotEqual(a, new Signal { SignalId = 13 });
            Assert.IsTrue(new LinkedList<UISignal>([new UISignal(b)]).Contains(a));
        }

        [TestMethod]
        public void TimeStampsCountMicrosecondsFromStart()
        {
            var start = new DateTime(2026, 7, 1, 8, 0, 0, DateTimeKind.Utc);
            // Data ticks are microseconds, so 2,500,000 is 2.5 s; for Location, 1500 ticks is 1.5
            // ms.
            Assert.AreEqual(start.AddSeconds(2.5), new Data { Start = start, Ticks = 2500000 }.TimeStamp);
            Assert.AreEqual(start.AddMilliseconds(1.5), new Location { Start = start, Ticks = 1500 }.TimeStamp);
        }

        [TestMethod]
        public void DateStringsAreReadInTheTimeZone()
        {
            var model = new SignalsPageModel { TimeZone = berlin };
            model.FromDateString = "07/01/2026 10:00:00";
            // 10:00 in Berlin in July is 08:00 UTC, and From holds that value; an unparsable
            // string leaves From unchanged.
            Assert.AreEqual(new DateTime(2026, 7, 1, 8, 0, 0), model.From);
            Assert.AreEqual("07/01/2026 10:00:00", model.FromDateString);
            model.FromDateString = "not a date";
            Assert.AreEqual(new DateTime(2026, 7, 1, 8, 0, 0), model.From);
        }

        [TestMethod]
        public void SignalsMoveWhileTheModelWorksThroughThem()
        {
            var model = new SignalsPageModel();
            foreach (int id in new[] { 1, 2, 3 })
                model.AddSelectedSignal(new Signal { SignalId = id });
            // Up on the last signal, again and again, while the model's thread goes through them.
            for (int i = 0; i < 1000000; i++)
                model.SignalToFront(model.SelectedSignals.Last.Value);
            // Moving the last signal to the front cycles 1,2,3 through three orders. 1,000,000
            // moves are 333,333 full cycles plus one move, so the result is the order after a
            // single move: 3,1,2.
            CollectionAssert.AreEqual(new[] { 3, 1, 2 }, model.SelectedSignals.Select(s => s.SignalId).ToArray());
        }

        [TestMethod]
        public void AnotherVehicleGetsItsOwnMissionsAndSamples()
        {
            // Signing in first lets the model reach the server for its samples.
            Fleet.SignedIn();
            // HLF 20 Nord and its mission 1002.
            var model = new SignalsPageModel { SelectedVehicle = new Vehicle { Imei = "356938035643809" }, From = new DateTime(2026, 3, 2, 10, 30, 0), To = new DateTime(2026, 3, 2, 10, 34, 0) };
            model.AddSelectedSignal(new Signal { SignalId = 101 });
            // Data is read under its own lock because the model fills it from another thread; it
            // is keyed by signal, then by mission.
            Assert.IsTrue(Fleet.Host.WaitFor(() => { lock (model.Data) return model.Data.Values.SingleOrDefault()?.ContainsKey(1002) == true; }));

            // DLK 23-12 and its mission 3002.
            model.SelectedVehicle = new Vehicle { Imei = "490154203237518" };
            // Once the vehicle and the range change, mission 1002 must be gone and only 3002 left
            // for the same signal.
            model.From = new DateTime(2026, 3, 5, 18, 0, 0);
            model.To = model.From.AddMinutes(1);
            Assert.IsTrue(Fleet.Host.WaitFor(() => { lock (model.Data) return model.Data.Values.SingleOrDefault()?.Keys.SequenceEqual([3002L]) == true; }));
        }

        [TestMethod]
        public void GraphRangesLeaveOutUndefinedAndWidenFlatSignals()
        {
            var varying = new UISignal(new Signal { SignalId = 1, SignalLength = 16, UndefValue = 255 });
            var flat = new UISignal(new Signal { SignalId = 2, SignalLength = 16 });
            var empty = new UISignal(new Signal { SignalId = 3, SignalLength = 16 });
            var data = new Dictionary<Signal, Dictionary<long, List<Data>>>
            {
                [varying] = new() { [1] = [new Data { Value = 2, RawValue = 2 }, new Data { Value = 9, RawValue = 9 }, new Data { Value = 500, RawValue = 255 }] },
                [flat] = new() { [1] = [new Data { Value = 4, RawValue = 4 }, new Data { Value = 4, RawValue = 4 }] },
            };
            var graph = new CANGraph();
            graph.SetSignals(new LinkedList<UISignal>([varying, flat, empty]));
            graph.SetData(data);
            // The sample of 500 has raw value 255, the undefined value, so it is left out and the
            // range is 2..9. The flat signal's single value 4 is widened to 3..5, and the signal
            // without data gets -1..1.
            Assert.AreEqual((2.0, 9.0), (varying.MinRawValue, varying.MaxRawValue));
            Assert.AreEqual((3.0, 5.0), (flat.MinRawValue, flat.MaxRawValue));
            Assert.AreEqual((-1.0, 1.0), (empty.MinRawValue, empty.MaxRawValue));
        }
    }
}
