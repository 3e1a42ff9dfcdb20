/*
 * Tests the DataFile formats: each test reads a sample file or its own text and checks what was
 * parsed and derived from it. Read<T> writes the text to a temporary file and reads it into a new
 * T, so each call begins with empty data. The tests cover spotting a format by its first line,
 * distance and SCoF counted from the first record under load, exponential smoothing, and a project
 * that is serialized and read back.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using CyvaRex.Data.Format;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace CyvaRex.Tests
{
    [TestClass]
    public class DataFileTest
    {
        /// <summary>
        /// The fixed name "read.txt" is safe to reuse because Temp deletes any earlier file of that
        /// name. ReadFile throws FormatException when a record does not hold five numbers.
        /// </summary>
        private static T Read<T>(string text) where T : DataFile, new()
        {
            string file = DataViewerTest.Temp("read.txt");
            File.WriteAllText(file, text);
            T data = new T();
            data.ReadFile(file);
            return data;
        }

        [TestMethod]
        public void EachFormatRecognisesItsOwnFilesOnly()
        {
            DataFile[] formats = { new Kato(), new Scratch3(), new Scratch4(), new Scratch5() };
            string[] samples = { "kato.txt", "scratch3.csv", "scratch4.xls", "scratch5.sdf" };
            for (int sample = 0; sample < samples.Length; sample++)
            {
                for (int format = 0; format < formats.Length; format++)
                {
                    // Samples and formats are listed in the same order, so only the pair on the
                    // diagonal should match. CheckFormat compares the trimmed first line with the
                    // format's name and ignores case.
                    Assert.AreEqual(sample == format, formats[format].CheckFormat(DataViewerTest.Sample(samples[sample])), samples[sample] + " as " + formats[format]);
                }
                // A plain DataFile has a null FormatName, so it should match no file at all.
                Assert.IsFalse(new DataFile().CheckFormat(DataViewerTest.Sample(samples[sample])));
            }
            // Records must use the format's own delimiter.
            Assert.ThrowsException<FormatException>(() => Read<Kato>("Kato\n1,2,3,4,5\n"));
        }

        [TestMethod]
        public void ScofAndDistanceCountFromTheFirstRecordUnderLoad()
        {
            // SCoF 0.2, 0.4 and 0.6 under load; the first record carries none.
            const string records = "0,0,0,0,0\n10,2,0,0,0\n10,4,0,0,0\n20,12,0,0,0\n";
            // 500 Hz over 100 mm/s gives 5 records a mm. Record 1 is the first with a positive
            // normal load, so distances run (0-1)/5 = -0.2 up to (3-1)/5 = 0.4. SCoF is 2/10, 4/10
            // and 12/20, and record 0 gets 0 because it carries no load.
            Scratch3 data = Read<Scratch3>("Scratch3\nVelocityMmPerS=100\nSampleRateHz=500\n" + records);
            Assert.IsTrue(data.ScratchFound);
            Assert.AreEqual(5, data.Parameters.PointsPerMm);
            CollectionAssert.AreEqual(new[] { -0.2, 0, 0.2, 0.4 }, data.Data.Select(s => Math.Round(s.Raw.Virtual.LateralPositionMm, 9)).ToArray());
            CollectionAssert.AreEqual(new[] { 0, 0.2, 0.4, 0.6 }, data.Data.Select(s => Math.Round(s.Raw.Virtual.SCoF, 9)).ToArray());
            // Only the loaded records count: the mean is (0.2+0.4+0.6)/3 = 0.4, and the deviation
            // is sqrt((0.04+0+0.04)/2) = 0.2.
            Assert.AreEqual(0.4, data.CalculateScofMean(), 1e-9);
            Assert.AreEqual(0.2, data.CalculateScofStdDev(0.4), 1e-9);

            // Without a velocity, 10 records a mm, as the viewer reads them.
            Scratch3 stationary = Read<Scratch3>("Scratch3\nSampleRateHz=500\n" + records);
            // With no velocity, DefaultPointsPerMm of 10 applies, so record 3 lies at (3-1)/10 =
            // 0.2 mm.
            Assert.AreEqual(10, stationary.Parameters.PointsPerMm);
            Assert.AreEqual(0.2, stationary.Data[3].Raw.Virtual.LateralPositionMm, 1e-9);

            // No normal load is positive here, so ScratchFound is false and both statistics fall
            // back to 0.
            Scratch3 unloaded = Read<Scratch3>("Scratch3\nVelocityMmPerS=100\nSampleRateHz=500\n0,1,0,0,0\n0,2,0,0,0\n");
            Assert.IsFalse(unloaded.ScratchFound);
            Assert.AreEqual(0, unloaded.CalculateScofMean());
            Assert.AreEqual(0, unloaded.CalculateScofStdDev(0));
        }

        [TestMethod]
        public void SmoothingAveragesEachValueWithTheSmoothedOneBefore()
        {
            Scratch3 data = Read<Scratch3>("Scratch3\nVelocityMmPerS=100\nSampleRateHz=500\n0,0,0,0,0\n10,2,1,4,1\n10,4,1,4,1\n20,12,3,8,3\n");
            // With a = 0.5, record 0 stays as it is and each later value is half itself plus half
            // the smoothed value before it. For normal load that gives 10→5, then 10→7.5, then
            // 20→13.75.
            data.Smooth(DataSmoothing.ExponentialMovingAverage, 0.5);
            CollectionAssert.AreEqual(new[] { 0, 5, 7.5, 13.75 }, data.Data.Select(s => s.Scaled.NormalLoad).ToArray());
            CollectionAssert.AreEqual(new[] { 0, 1, 2.5, 7.25 }, data.Data.Select(s => s.Scaled.TangentionalLoad).ToArray());
            CollectionAssert.AreEqual(new[] { 0, 2, 3, 5.5 }, data.Data.Select(s => s.Scaled.Depth).ToArray());
            CollectionAssert.AreEqual(new[] { 0, 0.5, 0.75, 1.875 }, data.Data.Select(s => s.Raw.Virtual.Contrast).ToArray());
            // SCoF is not smoothed directly; Derive works it out again from the smoothed loads.
            Assert.AreEqual(7.25 / 13.75, data.Data[3].Raw.Virtual.SCoF, 1e-12);
        }

        [TestMethod]
        public void AProjectKeepsItsSamplesAndWhichMarksShareAnImage()
        {
            Scratch5 sample = new Scratch5();
            sample.ReadFile(DataViewerTest.Sample("scratch5.sdf"));
            // A region size that is easy to spot, so the check after reading back shows the mark
            // geometry survived.
            sample.Parameters.Mark.AnalysisRegion = new Bitmap(6, 3);
            Bitmap scan = new Bitmap(8, 8);
            scan.SetPixel(2, 3, Color.Blue);
            TestProject project = new TestProject()
            {
                Samples = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, DataFile>>() { { "_ANON", new System.Collections.Generic.Dictionary<string, DataFile>() { { "a", sample } } } },
                MarkSampleImages = new MarkSampleImage() { { "a", scan }, { "b", scan }, { "c", new Bitmap(8, 8) } },
                TestSystems = new System.Collections.Generic.List<string>() { "_ANON" }
            };
            string file = DataViewerTest.Temp("project.sp5");
            project.Serialize(file);
            TestProject copy = TestProject.Deserialize(file);

            DataFile read = copy.Samples["_ANON"]["a"];
            Assert.IsInstanceOfType(read, typeof(Scratch5));
            Assert.IsTrue(read.DataLoaded && read.ScratchFound);
            CollectionAssert.AreEqual(sample.Data.Select(s => s.Raw.Virtual.SCoF).ToList(), read.Data.Select(s => s.Raw.Virtual.SCoF).ToList());
            Assert.AreEqual(new Size(6, 3), read.Parameters.Mark.AnalysisRegion.Size);
            Assert.AreEqual(Color.Blue.ToArgb(), ((Bitmap)copy.MarkSampleImages["b"]).GetPixel(2, 3).ToArgb());
            // "a" and "b" hold the same Bitmap object, while "c" holds a separate blank one of the
            // same size. The sharing is expected to survive the round trip, and a null name is
            // expected to give false.
            Assert.IsTrue(copy.MarkSampleImages.IsSameValue("a", "b"));
            Assert.IsFalse(copy.MarkSampleImages.IsSameValue("a", "c"));
            Assert.IsFalse(copy.MarkSampleImages.IsSameValue(null, "a"));
        }
    }
}
