/*
 * Drives the data viewer form through its menus and its private controls and handlers, reached
 * with PrivateObject, and checks what it shows. Each test gets a newly shown viewer from Start,
 * and Stop disposes every open form afterwards. A modal dialog blocks the test's thread, so Answer
 * runs a WinForms timer whose ticks fire inside the dialog's own message loop and answer it there.
 * Sample and Temp are shared with DataFileTest: samples are read from a "samples" folder beside
 * the test assembly, and scratch files go to one folder under the system temp path.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CyvaRex.Data.Format;
using CyvaRex.DataViewer;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using ZedGraph;
using Label = System.Windows.Forms.Label;
using Viewer = CyvaRex.DataViewer.DataViewer;

namespace CyvaRex.Tests
{
    /// <summary>
    /// Drives the viewer as a user would, under Xvfb. File dialogs and message boxes are Mono's own
    /// forms: they are answered by typing a file name and pressing Open or Save, or by closing them.
    /// </summary>
    [TestClass]
    public class DataViewerTest
    {
        /// <summary>
        /// The path is taken from the test assembly's location, so the samples must be copied
        /// beside the built assembly.
        /// </summary>
        internal static string Sample(string name) => Path.Combine(Path.GetDirectoryName(typeof(DataViewerTest).Assembly.Location), "samples", name);

        /// <summary>
        /// Returns a fresh path in the shared folder, creating the folder when needed and removing
        /// any file of that name.
        /// </summary>
        internal static string Temp(string name)
        {
            string folder = Path.Combine(Path.GetTempPath(), "cyvarex-tests");
            Directory.CreateDirectory(folder);
            // A file left from an earlier run would make a save dialog ask before overwriting it.
            File.Delete(Path.Combine(folder, name));
            return Path.Combine(folder, name);
        }

        private Viewer viewer;
        /// <summary>
        /// Wraps the current viewer so tests can read its private fields and call its private
        /// handlers by name.
        /// </summary>
        private PrivateObject accessor;

        [TestInitialize]
        public void Start()
        {
            viewer = new Viewer(null, false);
            // A shown viewer is listed in Application.OpenForms, which is where Stop finds it.
            viewer.Show();
            accessor = new PrivateObject(viewer);
        }

        [TestCleanup]
        public void Stop()
        {
            // The form list is copied first, because disposing a form removes it from OpenForms
            // during the loop.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                form.Dispose();
            }
        }

        /// <summary>
        /// Reads a private field of the viewer by name and casts it; a wrong name or type makes the
        /// test fail.
        /// </summary>
        private T Get<T>(string field) => (T)accessor.GetField(field);
        private void Click(string menuItem) => Get<ToolStripMenuItem>(menuItem).PerformClick();
        private ListView Marks => Get<ListView>("listViewMarks");
        private string[] MarkNames => Marks.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
        private GraphPane Pane => Get<ZedGraphControl>("zedGraphDataChart").GraphPane;
        /// <summary>
        /// Every mark is kept in the project under the "_ANON" key.
        /// </summary>
        private DataFile Mark(string name) => Get<TestProject>("Project").Samples["_ANON"][name];
        private string Read(string label) => Get<Label>(label).Text;
        /// <summary>
        /// Selects the first item with that text; First throws if no mark has the name.
        /// </summary>
        private void Select(string mark) => Marks.Items.Cast<ListViewItem>().First(i => i.Text == mark).Selected = true;

        /// <summary>
        /// Lists every descendant depth first, each parent before its children, so controls nested
        /// inside a dialog can be found.
        /// </summary>
        private static IEnumerable<Control> All(Control parent) => parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        /// <summary>
        /// Returns the last form of type T in OpenForms and throws if none is open.
        /// </summary>
        private static T Shown<T>() where T : Form => Application.OpenForms.OfType<T>().Last();

        /// <summary>
        /// Runs action and answers the modal dialogs it shows, in turn. Returns what each said: a
        /// message box's text, another dialog's title.
        /// </summary>
        private static List<string> Answer(Action action, params Action<Form>[] answers)
        {
            List<string> said = new List<string>();
            HashSet<Form> answered = new HashSet<Form>();
            // System.Windows.Forms.Timer ticks on the UI thread, including inside a dialog's modal
            // loop, so it can act while action() is still blocked.
            Timer timer = new Timer() { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // Takes the first modal form not yet answered. The answered set stops a dialog
                // that is still listed after closing from being answered twice.
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && !answered.Contains(f));
                if (dialog != null)
                {
                    answered.Add(dialog);
                    // A message box keeps its text in a non-public field named msgbox_text. Other
                    // forms lack the field, so GetField gives null and the form's title is
                    // recorded.
                    said.Add(dialog.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(dialog) as string ?? dialog.Text);
                    // A dialog past those expected is closed, so the test fails rather than waits.
                    (answered.Count <= answers.Length ? answers[answered.Count - 1] : Dismiss)(dialog);
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                // Disposed in finally, so the timer cannot fire into later code even when action
                // throws.
                timer.Dispose();
            }
            // Fails when fewer dialogs appeared than were answered, or when extra ones had to be
            // dismissed. The message lists what each dialog said.
            Assert.AreEqual(answers.Length, answered.Count, "dialogs shown: " + string.Join(" | ", said));
            return said;
        }

        /// <summary>
        /// Types the names into the dialog's editable combo box, one name as it is or several
        /// quoted and joined by spaces, as in "\"a\" \"b\"". It then presses whichever of Open or
        /// Save the dialog has.
        /// </summary>
        private static Action<Form> Choose(params string[] files) => dialog =>
        {
            All(dialog).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text =
                (files.Length == 1) ? files[0] : string.Join(" ", files.Select(f => "\"" + f + "\""));
            All(dialog).OfType<Button>().First(b => b.Text == "Open" || b.Text == "Save").PerformClick();
        };

        private static readonly Action<Form> Dismiss = dialog => dialog.Close();

        /// <summary>
        /// Expects exactly one dialog, so any error box that follows makes the test fail.
        /// </summary>
        private void OpenFiles(params string[] files) => Answer(() => Click("scratchDataFileToolStripMenuItem"), Choose(files));

        [TestMethod]
        public void StartsOnItsOwnAndWithAProject()
        {
            OpenFiles(Sample("kato.txt"), Sample("scratch3.csv"));
            string project = Temp("start.sp5");
            Answer(() => Click("saveAsToolStripMenuItem"), Choose(project));
            // Main runs twice: first with no arguments, then with the saved project's path.
            foreach (string[] args in new[] { new string[0], new[] { project } })
            {
                string[] marks = null;
                string title = null;
                bool aboutShown = false, exited = false;
                // Fires once Main's message loop is running. It stops itself so the checks run
                // only once.
                Timer timer = new Timer() { Interval = 200 };
                timer.Tick += (s, e) =>
                {
                    timer.Stop();
                    // The viewer started by Main is the last Viewer in OpenForms, after the one
                    // created by Start.
                    Viewer started = Application.OpenForms.OfType<Viewer>().Last();
                    PrivateObject form = new PrivateObject(started);
                    marks = ((ListView)form.GetField("listViewMarks")).Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
                    GraphPane pane = ((ZedGraphControl)form.GetField("zedGraphDataChart")).GraphPane;
                    // A hidden title is recorded as null, which makes the no-argument run visibly
                    // different.
                    title = pane.Title.IsVisible ? pane.Title.Text : null;
                    aboutShown = ((ToolStripMenuItem)form.GetField("aboutToolStripMenuItem")).Available;
                    ((ToolStripMenuItem)form.GetField("exitToolStripMenuItem")).PerformClick();
                    exited = !started.Visible;
                    started.Close();
                };
                timer.Start();
                // Main is static and non-public, so it is found by reflection. The args array is
                // wrapped in object[] so it binds as Main's single string[] parameter.
                typeof(Viewer).Assembly.GetType("CyvaRex.DataViewer.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { args });
                timer.Dispose();

                Assert.IsTrue(aboutShown);
                Assert.IsTrue(exited);
                if (args.Length == 0)
                {
                    Assert.AreEqual(0, marks.Length);
                }
                else
                {
                    // The project brings back both marks in the order saved, and the first of
                    // them, kato, titles the chart.
                    CollectionAssert.AreEqual(new[] { "kato", "scratch3" }, marks);
                    Assert.AreEqual("kato", title);
                }
            }
        }

        [TestMethod]
        public void OpensDataFilesFromTheMenuAndByDropping()
        {
            OpenFiles(Sample("kato.txt"), Sample("scratch3.csv"));
            string unloaded = Temp("unloaded.txt");
            // A tab-delimited Kato file with three records, none under load.
            File.WriteAllText(unloaded, "Kato\nVelocityMmPerS=100\nSampleRateHz=500\n0\t0\t0\t0\t0\n0\t0.1\t0\t0\t0\n0\t0\t0\t0\t0\n");
            // Calls the drop handler directly with FileDrop data that holds two paths, standing in
            // for a real drag.
            accessor.Invoke("DataViewer_DragDrop", viewer, new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { Sample("scratch5.sdf"), unloaded }),
                0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));

            CollectionAssert.AreEqual(new[] { "kato", "scratch3", "scratch5", "unloaded" }, MarkNames);
            // No record is under load: the chart runs over record numbers.
            Assert.AreEqual("unloaded", Pane.Title.Text);
            Assert.AreEqual(0, Pane.XAxis.Scale.Min);
            Assert.AreEqual(3, Pane.XAxis.Scale.Max);
            // Transform turns 1.0 on the axis into a pixel, so the mouse sits over record 1. Its
            // tangential load of 0.1 then shows as "0.10".
            accessor.Invoke("ZedGraphDataChart_MouseMove", Get<ZedGraphControl>("zedGraphDataChart"), new MouseEventArgs(MouseButtons.None, 0, (int)Math.Round(Pane.XAxis.Scale.Transform(1.0)), 100, 0));
            Assert.AreEqual("1", Read("dataPoint"));
            Assert.AreEqual("0.10", Read("tangentialLoadRead"));

            Select("scratch5");
            DataFile mark = Mark("scratch5");
            // Every series gets a curve in this order, and the Depth curve holds one point for
            // each record.
            CollectionAssert.AreEqual(new[] { "Tangential Load", "Normal Load", "Lateral Position", "Depth", "SCoF", "Contrast" }, Pane.CurveList.Select(c => c.Label.Text).ToArray());
            Assert.AreEqual(-10, Pane.XAxis.Scale.Min);
            Assert.AreEqual(11, Pane.XAxis.Scale.Max, 1e-9);
            Assert.AreEqual(mark.Data.Count, Pane.CurveList["Depth"].Points.Count);
            Assert.AreEqual(5.0, Pane.CurveList["Depth"].Points[35].X, 1e-9);
            Assert.AreEqual(mark.Data[35].Scaled.Depth, Pane.CurveList["Depth"].Points[35].Y);
            // The labels show the mark's own mean and deviation to three decimals.
            Assert.AreEqual(string.Format("{0:0.000}", mark.CalculateScofMean()), Read("scofMean"));
            Assert.AreEqual(string.Format("{0:0.000}", mark.CalculateScofStdDev(mark.CalculateScofMean())), Read("scofStdDev"));

            string unknown = Temp("unknown.txt");
            // The first line names no known format.
            File.WriteAllText(unknown, "Scratch9\n1,2,3,4,5\n");
            string bad = Temp("bad.csv");
            // "x.5" does not parse as a number, so ReadFile throws.
            File.WriteAllText(bad, "Scratch3\n1,2,3,4,5\nx.5,1,0,0,0\n");
            // Both files are chosen in one dialog, and each then brings a message box. said[0] is
            // the file dialog's title, said[1] the format error and said[2] the read error.
            List<string> said = Answer(() => Click("scratchDataFileToolStripMenuItem"), Choose(unknown, bad), Dismiss, Dismiss);
            StringAssert.StartsWith(said[1], "The file format could not be recognized.");
            Assert.AreEqual("There was an error opening the file.", said[2]);
            // Neither failed file adds a mark.
            Assert.AreEqual(4, Marks.Items.Count);

            // A sample handed over replaces the open mark of its name, selected or not, and one
            // not yet read is read from where it lies.
            Kato kato = new Kato();
            kato.ReadFile(Sample("kato.txt"));
            // With nothing selected, the replacement can be seen not to depend on the selection.
            Marks.SelectedItems.Clear();
            viewer.OpenScratchDataFile(kato);
            // AreSame shows the viewer keeps the very object it was handed.
            Assert.AreSame(kato, Mark("kato"));
            string handed = Temp("handed.csv");
            File.Copy(Sample("scratch3.csv"), handed);
            // Only DiskPath is set, so the viewer has to read the file itself.
            viewer.OpenScratchDataFile(new Scratch3() { DiskPath = handed });
            Assert.AreEqual(66, Mark("handed").Data.Count);
            // AreEquivalent: the order the new mark takes is not checked.
            CollectionAssert.AreEquivalent(new[] { "kato", "scratch3", "scratch5", "unloaded", "handed" }, MarkNames);
        }

        [TestMethod]
        public void ShowsSeriesAndReadsTheRecordUnderTheMouse()
        {
            OpenFiles(Sample("kato.txt"), Sample("scratch4.xls"));
            Select("kato");
            Assert.AreEqual("kato", Pane.Title.Text);
            Dictionary<string, LineItem> lines = viewer.ChartLines;
            // By default only the two load lines are visible.
            Assert.IsTrue(lines["Normal Load"].IsVisible && lines["Tangential Load"].IsVisible);
            Assert.IsFalse(lines["Depth"].IsVisible || lines["Lateral Position"].IsVisible || lines["SCoF"].IsVisible || lines["Contrast"].IsVisible);

            // Changing a checkbox updates its line's visibility straight away.
            Get<CheckBox>("checkBoxNormalLoad").Checked = false;
            Get<CheckBox>("checkBoxDepth").Checked = true;
            Get<CheckBox>("checkBoxContrast").Checked = true;
            Assert.IsFalse(lines["Normal Load"].IsVisible);
            Assert.IsTrue(lines["Depth"].IsVisible);
            Assert.IsTrue(lines["Contrast"].IsVisible);
            Assert.IsFalse(lines["SCoF"].IsVisible);

            // 5 mm into the scratch: 10 records before it, then 5 a mm.
            ZedGraphControl chart = Get<ZedGraphControl>("zedGraphDataChart");
            int x = (int)Math.Round(Pane.XAxis.Scale.Transform(5.0));
            accessor.Invoke("ZedGraphDataChart_MouseMove", chart, new MouseEventArgs(MouseButtons.None, 0, x, 100, 0));
            DataFile mark = Mark("kato");
            // Record 35 is 10 + 5 × 5.
            Assert.AreEqual("35", Read("dataPoint"));
            // Loads and SCoF are shown to two decimals and depth to none.
            Assert.AreEqual(string.Format("{0:0.00}", mark.Data[35].Scaled.NormalLoad), Read("normalLoadRead"));
            Assert.AreEqual(string.Format("{0:0.00}", mark.Data[35].Scaled.TangentionalLoad), Read("tangentialLoadRead"));
            Assert.AreEqual(string.Format("{0:0}", mark.Data[35].Scaled.Depth), Read("depthRead"));
            Assert.AreEqual(string.Format("{0:0.00}", mark.Data[35].Raw.Virtual.SCoF), Read("scofRead"));
            // The cursor is one vertical LineObj at the mouse's x, within 0.05 mm.
            Assert.AreEqual(5.0, Pane.GraphObjList.OfType<LineObj>().Single().Location.X, 0.05);
        }

        [TestMethod]
        public void SavesTheMarksAsAProjectAndOpensItAgain()
        {
            OpenFiles(Sample("scratch3.csv"), Sample("scratch5.sdf"));
            Bitmap region = new Bitmap(40, 10);
            region.SetPixel(1, 2, Color.Red);
            viewer.SetMarkImage("scratch5", region, 11.8f, new Point(5, 6), new Point(100, 6));
            // Calls the private handler as an acquired source image for scratch5 would.
            accessor.Invoke("Ai_SourceImageAcquired", "scratch5", new Bitmap(300, 200));
            // scratch5 is current: these go to scratch3 all the same.
            viewer.SetMarkImage("scratch3", new Bitmap(40, 10), 11.8f, new Point(7, 8), new Point(90, 8));
            accessor.Invoke("Ai_SourceImageAcquired", "scratch3", new Bitmap(30, 20));
            string project = Temp("marks.sp5");
            Answer(() => Click("saveAsToolStripMenuItem"), Choose(project));
            // Closes every mark, so the reopened project has to supply them all again.
            Click("closeAllToolStripMenuItem1");
            Assert.AreEqual(0, Marks.Items.Count);

            Answer(() => Click("scratchProjectFileToolStripMenuItem"), Choose(project));
            CollectionAssert.AreEqual(new[] { "scratch3", "scratch5" }, MarkNames);
            Select("scratch5");
            Scratch5 expected = new Scratch5();
            expected.ReadFile(Sample("scratch5.sdf"));
            // Data read back from the project matches a fresh read of the sample file.
            CollectionAssert.AreEqual(expected.Data.Select(s => s.Scaled.Depth).ToList(), Mark("scratch5").Data.Select(s => s.Scaled.Depth).ToList());
            // Turned half round, the pixel at (1, 2) of the 40 by 10 region lands at (40-1-1,
            // 10-1-2) = (38, 7).
            Bitmap shown = (Bitmap)Get<PictureBox>("pictureBoxMarkImage").Image;
            // The region was turned half round when it was set.
            Assert.AreEqual(Color.Red.ToArgb(), shown.GetPixel(38, 7).ToArgb());
            // Each mark keeps its own end point and source image, with no mix-up between the two.
            Assert.AreEqual(new Point(100, 6), Mark("scratch5").Parameters.Mark.End);
            Assert.AreEqual(new Size(300, 200), Get<TestProject>("Project").MarkSampleImages["scratch5"].Size);
            Assert.AreEqual(new Point(90, 8), Mark("scratch3").Parameters.Mark.End);
            Assert.AreEqual(new Size(30, 20), Get<TestProject>("Project").MarkSampleImages["scratch3"].Size);

            string asked = null;
            // The callback is handed the project's path, and its empty result is returned.
            viewer.VisualAnalysisProjectOpened = f => { asked = f; return new Dictionary<string, DataFile>(); };
            viewer.OpenVisualAnalysisProject(project);
            Assert.AreEqual(project, asked);
        }

        [TestMethod]
        public void ExportsTheMarkAsCsv()
        {
            OpenFiles(Sample("scratch4.xls"));
            string csv = Temp("scratch4.csv");
            Answer(() => Click("cSVToolStripMenuItem"), Choose(csv));
            string[] lines = File.ReadAllLines(csv);
            // A header line plus one line for each record.
            Assert.AreEqual(Mark("scratch4").Data.Count + 1, lines.Length);
            string[] sample = File.ReadAllLines(Sample("scratch4.xls"))[5 + 35].Split('\t');
            string[] record = lines[1 + 35].Split(',');
            // The record number comes first, then the distance, 5 mm.
            CollectionAssert.AreEqual(new[] { "35", "5" }, record.Take(2).ToArray());
            // The third field, normal load, matches the sample's first column.
            Assert.AreEqual(double.Parse(sample[0]), double.Parse(record[2]));

            // With no mark left there is nothing to export: no dialog.
            Click("closeAllToolStripMenuItem1");
            // An Answer with no answers checks that no dialog opens.
            Answer(() => Click("cSVToolStripMenuItem"));
        }

        [TestMethod]
        public void ToolsAndAboutOpenTheirForms()
        {
            OpenFiles(Sample("scratch3.csv"));
            DataFile mark = Mark("scratch3");
            // Normal load at point 20 before smoothing, kept to show that smoothing changes the
            // chart.
            double raw = viewer.ChartLineData["scratch3"]["Normal Load"][20].Y;
            Click("smoothingToolStripMenuItem");
            // The smoothing form's single button applies the smoothing.
            All(Shown<SmoothingControl>()).OfType<Button>().Single().PerformClick();
            Assert.AreNotEqual(raw, viewer.ChartLineData["scratch3"]["Normal Load"][20].Y);
            // The chart is redrawn from the mark's smoothed data.
            Assert.AreEqual(mark.Data[20].Scaled.NormalLoad, viewer.ChartLineData["scratch3"]["Normal Load"][20].Y);

            // The whole mark: 10 mm from the start of the scratch.
            Click("lookupToolStripMenuItem");
            // Maps each row's first column to its second.
            Dictionary<string, string> means = All(Shown<LookupMean>()).OfType<ListView>().Single().Items.Cast<ListViewItem>().ToDictionary(i => i.Text, i => i.SubItems[1].Text);
            Assert.AreEqual("51", means["Records"]);
            // At 5 records a mm, 10 mm is 50 records after the start at record 10, so 51 records
            // from 10 to 60.
            Assert.AreEqual(string.Format("{0:0.000}", mark.Data.Skip(10).Take(51).Average(s => s.Scaled.NormalLoad)), means["Normal Load"]);

            Click("testInformationToolStripMenuItem");
            // Reads the information list in the same way as the means above.
            Dictionary<string, string> information = All(Shown<TestInformation>()).OfType<ListView>().Single().Items.Cast<ListViewItem>().ToDictionary(i => i.Text, i => i.SubItems[1].Text);
            Assert.AreEqual("Scratch3", information["Format"]);
            Assert.AreEqual("66", information["Records"]);
            Assert.AreEqual("5", information["Points per mm"]);

            Click("aboutToolStripMenuItem");
            StringAssert.StartsWith(All(Shown<AboutDataViewer>()).OfType<Label>().Single().Text, "CyvaRex Data Viewer");
        }

        [TestMethod]
        public void AddsAnImageAndCutsOutTheMark()
        {
            OpenFiles(Sample("kato.txt"));
            string png = Temp("mark.png");
            using (Bitmap source = new Bitmap(400, 200))
            {
                using (Graphics g = Graphics.FromImage(source))
                {
                    // A red band fills rows 150 to 199 of a 400 by 200 image.
                    g.FillRectangle(Brushes.Red, 0, 150, 400, 50);
                }
                source.Save(png, ImageFormat.Png);
            }
            Click("addImageToolStripMenuItem");
            PrivateObject acquire = new PrivateObject(Shown<AcquireImage>());
            ToolStripMenuItem scan = (ToolStripMenuItem)acquire.GetField("scanImageToolStripMenuItem");
            Environment.SetEnvironmentVariable("WIA_SCAN_FILE", null);
            // With the variable unset, scanning reports that no device is available, and the box
            // is dismissed.
            StringAssert.StartsWith(Answer(() => scan.PerformClick(), Dismiss)[0], "No devices available: ");
            Environment.SetEnvironmentVariable("WIA_SCAN_FILE", png);
            scan.PerformClick();
            // Cleared again so no later scan picks up the file.
            Environment.SetEnvironmentVariable("WIA_SCAN_FILE", null);
            Assert.AreEqual(new Size(400, 200), Get<TestProject>("Project").MarkSampleImages["kato"].Size);

            ToolStripMenuItem open = (ToolStripMenuItem)acquire.GetField("openImageToolStripMenuItem");
            string text = Temp("mark.txt");
            File.WriteAllText(text, "no image\n");
            // The file dialog is answered and then the error box; said[1] is that box's text.
            StringAssert.StartsWith(Answer(() => open.PerformClick(), Choose(text), Dismiss)[1], "The file could not be opened as an image");
            Answer(() => open.PerformClick(), Choose(png));
            TextBox width = (TextBox)acquire.GetField("textBoxMarkWidth");
            width.Text = "1";
            // The handler is called directly, because focus never moves in the test.
            acquire.Invoke("TextBoxMarkWidth_LostFocus", width, EventArgs.Empty);
            PictureBox picture = (PictureBox)acquire.GetField("pictureBoxMarkImage");
            // A left-button drag from (50, 100) to (250, 100) marks the scratch.
            acquire.Invoke("PictureBoxMarkImage_MouseDown", picture, new MouseEventArgs(MouseButtons.Left, 1, 50, 100, 0));
            acquire.Invoke("PictureBoxMarkImage_MouseMove", picture, new MouseEventArgs(MouseButtons.Left, 0, 250, 100, 0));
            acquire.Invoke("PictureBoxMarkImage_MouseUp", picture, new MouseEventArgs(MouseButtons.Left, 1, 250, 100, 0));
            // Lets queued messages run before the checks.
            Application.DoEvents();

            // 300 dpi: (10 mm + 8) by (1 mm + 4).
            PictureBox shown = Get<PictureBox>("pictureBoxMarkImage");
            // 300 dpi is about 11.8 pixels a mm: 18 × 11.8 ≈ 212 and 5 × 11.8 = 59.
            Assert.AreEqual(new Size(212, 59), shown.Image.Size);
            // The mark's end is where the mouse was released.
            Assert.AreEqual(new Point(250, 100), Mark("kato").Parameters.Mark.End);

            ZedGraphControl chart = Get<ZedGraphControl>("zedGraphDataChart");
            foreach (double mm in new[] { 2.0, 8.0 })
            {
                accessor.Invoke("ZedGraphDataChart_MouseMove", chart, new MouseEventArgs(MouseButtons.None, 0, (int)Math.Round(Pane.XAxis.Scale.Transform(mm)), 100, 0));
                using (Bitmap drawn = new Bitmap(shown.Width, shown.Height))
                {
                    using (Graphics g = Graphics.FromImage(drawn))
                    {
                        viewer.DrawMarkComparator(g);
                    }
                    // The first yellow pixel in row 1 is the comparator's cursor; First throws if
                    // none is drawn.
                    int column = Enumerable.Range(0, drawn.Width).First(c => drawn.GetPixel(c, 1).ToArgb() == Color.Yellow.ToArgb());
                    // The cursor sits (4 + mm) / 18 of the way across, which for 2 mm is 6/18 of
                    // 212 ≈ 71, within 2 pixels.
                    Assert.AreEqual((4 + mm) * shown.Width / 18, column, 2);
                }
            }

            // Drawn straight down, the frame runs down the line: the red band lies ahead of the end.
            acquire.Invoke("PictureBoxMarkImage_MouseDown", picture, new MouseEventArgs(MouseButtons.Left, 1, 300, 20, 0));
            acquire.Invoke("PictureBoxMarkImage_MouseMove", picture, new MouseEventArgs(MouseButtons.Left, 0, 300, 120, 0));
            acquire.Invoke("PictureBoxMarkImage_MouseUp", picture, new MouseEventArgs(MouseButtons.Left, 1, 300, 120, 0));
            Application.DoEvents();
            // The red band shows up at (16, 29) in the cut-out image.
            Assert.AreEqual(Color.Red.ToArgb(), ((Bitmap)shown.Image).GetPixel(16, 29).ToArgb());

            // A closed window offers its image to no other mark.
            Shown<AcquireImage>().Close();
            // Switching from kato to scratch3 after the window closed must not give scratch3 an
            // image.
            OpenFiles(Sample("scratch3.csv"));
            Select("kato");
            Select("scratch3");
            Assert.IsFalse(Get<TestProject>("Project").MarkSampleImages.ContainsKey("scratch3"));

            // Nor does a window whose mark was closed.
            Click("addImageToolStripMenuItem");
            acquire = new PrivateObject(Shown<AcquireImage>());
            // The window stays open while every mark closes beneath it.
            Click("closeAllToolStripMenuItem1");
            Answer(() => ((ToolStripMenuItem)acquire.GetField("openImageToolStripMenuItem")).PerformClick(), Choose(png));
            // Choosing an image then stores nothing for any mark.
            Assert.AreEqual(0, Get<TestProject>("Project").MarkSampleImages.Count);
        }

        [TestMethod]
        public void ClosesMarks()
        {
            OpenFiles(Sample("kato.txt"), Sample("scratch3.csv"), Sample("scratch4.xls"), Sample("scratch5.sdf"));
            Select("kato");
            // Backspace (8) closes the selected mark.
            accessor.Invoke("ListViewMarks_KeyPress", Marks, new KeyPressEventArgs((char)8));
            CollectionAssert.AreEqual(new[] { "scratch3", "scratch4", "scratch5" }, MarkNames);
            Select("scratch4");
            // Escape (27) also closes the selected mark.
            accessor.Invoke("ListViewMarks_KeyPress", Marks, new KeyPressEventArgs((char)27));
            CollectionAssert.AreEqual(new[] { "scratch3", "scratch5" }, MarkNames);
            Select("scratch5");
            Click("closeToolStripMenuItem");
            CollectionAssert.AreEqual(new[] { "scratch3" }, MarkNames);
            // The last mark closed on its own leaves nothing to export: no dialog.
            Select("scratch3");
            Click("closeToolStripMenuItem");
            Assert.AreEqual(0, Marks.Items.Count);
            Answer(() => Click("cSVToolStripMenuItem"));

            OpenFiles(Sample("scratch3.csv"));
            // Closing everything clears the chart and disables smoothing.
            Click("closeAllToolStripMenuItem");
            Assert.AreEqual(0, Marks.Items.Count);
            Assert.AreEqual(0, Pane.CurveList.Count);
            Assert.IsFalse(Get<ToolStripMenuItem>("smoothingToolStripMenuItem").Enabled);
        }
    }
}
