/*
 * Loads scratch test data files, or a serialized project, into a TestProject whose "_ANON"
 * dictionary holds every open mark keyed by file name without extension. Opening a file tries each
 * format reader in turn, stores the accepted one, reads it, builds six point series in
 * ChartLineData and rebuilds the mark list, whose selection runs SelectMark to draw the curves,
 * set the axes and fill the statistics. Mouse moves over the chart pass an X value to
 * SetLineElement, which turns it into a record index, updates the readouts, raises
 * ChartPositionChanged and redraws a vertical comparator line. Repainting the mark image then
 * draws a matching yellow line at the same X. Project is replaced on every close and project load,
 * and it also serves as the lock object for mark state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ZedGraph;
using CyvaRex.Data.Format;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using CyvaRex.Data.Sensors;


namespace CyvaRex.DataViewer
{
    public partial class DataViewer : Form
    {
        /// <summary>
        /// Raised by SetLineElement with the record index under the pointer. The empty delegate
        /// lets it be raised when nothing has subscribed.
        /// </summary>
        public event ChartPositionChangedHandler ChartPositionChanged = delegate { };
        /// <summary>
        /// Raised by SelectMark with the new mark's image and data, and by CloseProject with false,
        /// false, null and an empty DataFile. The empty delegate lets it be raised when nothing has
        /// subscribed.
        /// </summary>
        public event MarkChosenHandler MarkChosen = delegate { };
        /// <summary>
        /// When false, SetLineElement removes the comparator line from the chart instead of
        /// redrawing it. The readouts and ChartPositionChanged still update either way.
        /// </summary>
        private bool ShowComparator = true;

        /* When created from the CalibrationMachine */
        public CloseViewerFormDelegate CloseViewerForm;
        /// <summary>
        /// Called by OpenScratchProject. Its return value replaces the "_ANON" dictionary, and
        /// OpenScratchProject does nothing while this is null.
        /// </summary>
        public OpenScratchProjectDelegate ScratchProjectOpened;
        /// <summary>
        /// Called by OpenVisualAnalysisProject in the same way, replacing the "_ANON" dictionary
        /// with its result.
        /// </summary>
        public OpenVisualAnalysisProjectDelegate VisualAnalysisProjectOpened;

        private Image ActiveScratchImage;
        private int ScratchEndPixel;
        private int ScratchStartPixel;

        /* Line object on the chart */
        private LineObj ComparatorLine;

        /* Collection of datafiles found in macro context */
        private TestProject Project;

        /* Macro state.  Read-only .. once loaded, we don't go back from it...
         * At some point in the future, maybe we'll allow "we are dirty?" check. */
        private bool FromProjectFile;
        /// <summary>
        /// Shown in the title by SetMarkContextualInformation while FromProjectFile is true. Set on
        /// project load and on save, and cleared by CloseProject.
        /// </summary>
        private string ProjectFileName;

        /* Current context */
        private Kato KatoFile;
        /// <summary>
        /// OpenScratchDataFile makes a new set of readers on every call, and the first one whose
        /// CheckFormat accepts the file becomes the stored DataFile. Because of this, marks opened
        /// earlier never share a reader object with a later file.
        /// </summary>
        private Scratch3 Scratch3File;
        private Scratch4 Scratch4File;
        private Scratch5 Scratch5File;


        /* Data Range Data */
        public Dictionary<string, LineItem> ChartLines;
        /// <summary>
        /// Outer key is the mark name and inner key is one of the six series names. SelectMark
        /// indexes this by mark, so SetChartLineData must have run for a mark before it can be
        /// shown.
        /// </summary>
        public Dictionary<string, Dictionary<string, PointPairList>> ChartLineData;

        /// <summary>
        /// Backing field for CurrentMark. _OpenScratchDataFile writes it directly so that
        /// SetMarkList reselects the new mark; that write leaves _MarkSelected unchanged.
        /// </summary>
        string _CurrentMark;
        /// <summary>
        /// Set true by the CurrentMark setter for any non-null name. SelectMark sets it to whether
        /// the requested name exists in "_ANON".
        /// </summary>
        bool _MarkSelected;
        /// <summary>
        /// Last X axis value passed to SetLineElement. DrawMarkComparator converts it to a pixel
        /// column on the mark image at every paint.
        /// </summary>
        double ComparatorXPosition;

        /// <summary>
        /// FileName, when given, is opened as a project file, not as a data file. IsEmbedded only
        /// controls whether the About menu item is visible.
        /// </summary>
        public DataViewer(string FileName = null, bool IsEmbedded = true)
        {
            // Must run first, because InitializeChart attaches to the chart control that this
            // creates.
            InitializeComponent();

            // InitializeChart locks on Project, so an instance must exist before it runs;
            // InitializeChart then replaces it with the anonymous project.
            Project = new TestProject();
            InitializeChart();
            ConfigureGraph();

            /* Initial Configuration */
            checkBoxDepth.Checked = false;
            checkBoxLateralPosition.Checked = false;
            // Changing Checked raises CheckedChanged and so ConfigureVisibleLines. That call does
            // nothing while ChartLines is still empty, so these values only set the state applied
            // once the first mark is shown.
            checkBoxNormalLoad.Checked = true;
            checkBoxTangentialLoad.Checked = true;
            checkBoxSCoF.Checked = false;
            checkBoxContrast.Checked = false;

            // The comparator line is drawn on top of the mark image at each paint, so it follows
            // every Refresh of the picture box.
            pictureBoxMarkImage.Paint += PictureBoxMarkImage_Paint;


            if (FileName != null)
            {
                // The project's marks replace the anonymous project created above.
                OpenScratchProjectFile(FileName);
            }

            /* DIsable the over-controls when embedded */
            aboutToolStripMenuItem.Visible = !IsEmbedded;


            // Files dropped on the form are opened as scratch data files through
            // DataViewer_DragDrop.
            this.AllowDrop = true;
            this.DragEnter += DataViewer_DragEnter;
            this.DragDrop += DataViewer_DragDrop;

            // Backspace or Esc in the mark list closes the selected mark.
            listViewMarks.KeyPress += ListViewMarks_KeyPress;
        }

        private void ListViewMarks_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Char codes 8 and 27 are Backspace and Esc. The selection check also meets
            // CloseFile's own requirement that something be selected.
            if(e.KeyChar == 8 /* BackSpace */ || e.KeyChar == 27 /* Esc */)
            {
                if(listViewMarks.SelectedItems.Count > 0)
                {
                    CloseFile(listViewMarks.SelectedItems[0].Text);
                }
            }
        }

        private void DataViewer_DragDrop(object sender, DragEventArgs e)
        {
            // For FileDrop the data is the array of dropped paths. Each one is opened in turn, and
            // the last one that opens ends up selected.
            foreach(string file in (string[])e.Data.GetData(DataFormats.FileDrop))
            {
                OpenScratchDataFile(file);
            }
        }

        private void DataViewer_DragEnter(object sender, DragEventArgs e)
        {
            if(e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // Only drags carrying files get the Copy effect, which allows the drop to reach
                // DataViewer_DragDrop.
                e.Effect = DragDropEffects.Copy;
            }
        }

        private void PictureBoxMarkImage_Paint(object sender, PaintEventArgs e)
        {
            // PictureBox raises Paint after drawing its image, so the line appears over the image.
            DrawMarkComparator(e.Graphics);
        }

        private void Viewer_Load(object sender, EventArgs e)
        {

        }

        /* Project Methods
         * 
         * */
        private void scratchProjectFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Only .sp5 project files are offered here; data files are opened through the Scratch
            // Data File item instead.
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "Test Project Files (*.sp5)|*.sp5";
            dialog.Title = "Open a Test Project";

            if (DialogResult.OK == dialog.ShowDialog())
            {
                // The open marks are cleared first, because OpenScratchProjectFile replaces
                // Project without closing the marks it held.
                CloseProject();
                OpenScratchProjectFile(dialog.FileName);
            }
        }



        /* Handlers
         * 
         * */
        private void closeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // A project loaded or saved through the viewer is closed as a whole. Otherwise only
            // CurrentMark is closed, and only when the list has a selection.
            if (FromProjectFile)
            {
                CloseProject();
            }
            else
            {
                CloseFile(CurrentMark);
            }

        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Starts true, so with no CloseViewerForm callback the whole application exits.
            bool SafeToClose = true;

            if (CloseViewerForm != null)
            {
                // The host's answer decides the outcome: true exits the application, while false
                // closes only this form.
                SafeToClose &= CloseViewerForm();
            }

            if (SafeToClose)
            {
                Application.Exit();
            }
            else
            {
                Close();
            }
        }

        private void scratchDataFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            // Several files can be chosen at once. Each OpenScratchDataFile call rebuilds the mark
            // list and selects the file it just opened, so the last file chosen ends up shown.
            dialog.Filter = "Scratch Files (*.txt, *.csv, *.xls, *.sdf)|*.txt;*.csv;*.xls;*.sdf;";
            dialog.Title = "Open a Scratch Data File";
            dialog.Multiselect = true;

            if (DialogResult.OK == dialog.ShowDialog())
            {
                foreach (string fileName in dialog.FileNames)
                {
                    OpenScratchDataFile(fileName);
                }
            }
        }
        private void listViewMarks_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The event also fires when the selection is cleared, for example by Items.Clear in
            // SetMarkList. In that case there is nothing to show.
            if (listViewMarks.SelectedItems.Count > 0)
            {
                SelectMark(listViewMarks.SelectedItems[0].Text);
            }
        }


        /* Check Boxes
         * 
         * 
         * */
        private void checkBoxNormalLoad_CheckedChanged(object sender, EventArgs e)
        {
            // Each check box handler reapplies all six visibilities, not only the one for its own
            // line.
            ConfigureVisibleLines();
        }
        private void checkBoxTangentialLoad_CheckedChanged(object sender, EventArgs e)
        {
            ConfigureVisibleLines();
        }

        private void checkBoxDepth_CheckedChanged(object sender, EventArgs e)
        {
            ConfigureVisibleLines();
        }

        private void checkBoxLateralPosition_CheckedChanged(object sender, EventArgs e)
        {
            ConfigureVisibleLines();
        }

        private void checkBoxSCoF_CheckedChanged(object sender, EventArgs e)
        {
            ConfigureVisibleLines();
        }

        private void checkBoxContrast_CheckedChanged(object sender, EventArgs e)
        {
            ConfigureVisibleLines();
        }

        private void cSVToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Exports only the current mark, and only when one is selected.
            SaveCurrentScratchAsCsv();
        }
        private void testInformationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Enabled only by EnableMarkActions(true), which SelectMark calls once a mark is
            // shown.
            var ti = new TestInformation(Project.Samples["_ANON"][CurrentMark], CurrentMark);
            ti.Show();
        }

        private void smoothingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // A new control with its own subscription is made on each click, so several can be
            // open at once.
            var sc = new SmoothingControl();
            sc.Smoothing += Sc_Smoothing;
            sc.Show();
        }

        private void Sc_Smoothing(DataSmoothing SmoothingOperation, params double[] Smoothing)
        {
            // SmoothingOperation is not passed on; SmoothData always uses the exponential moving
            // average with these parameters.
            SmoothData(Smoothing);
        }

        private void lookupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var lm = new LookupMean(Project.Samples["_ANON"][CurrentMark], CurrentMark);
            lm.Show();
        }

        private void addImageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The mark's stored source image is passed in when it has one, so the acquisition
            // window can start from it.
            var ci = Project.MarkSampleImages.ContainsKey(CurrentMark) ? Project.MarkSampleImages[CurrentMark] : null;


            // Data and image belong to the mark current at the time of the click. Later callbacks
            // name their mark, and a mismatch with CurrentMark is only logged.
            var ai = new AcquireImage(Project.Samples["_ANON"][CurrentMark], ci);
            ai.MarkRegionSelected += Ai_MarkRegionSelected;
            ai.SourceImageAcquired += Ai_SourceImageAcquired;
            // The acquisition window is told of later mark changes through MarkChosen while open.
            MarkChosen += ai.MarkChosen;
            // Unsubscribing when the window closes stops MarkChosen from calling into it after it
            // is gone.
            ai.FormClosed += (s, a) => MarkChosen -= ai.MarkChosen;
            ai.Show();
        }

        void Ai_SourceImageAcquired(string MarkName, Image Img)
        {
            // STATUS: Because we now pass the mark name to the SourceImageAcquired, we can now do a complete check on
            // the incoming commands as being for the right mark.
            if (MarkName != CurrentMark)
            {
                // Only a log line; the image is still stored under MarkName, even when another
                // mark is current.
                Console.WriteLine("sai: " + MarkName + " != " + CurrentMark);
            }
            // The image is kept for the mark it was acquired for, and not at all once that mark
            // is closed.
            if (MarkName == null || !Project.Samples["_ANON"].ContainsKey(MarkName))
            {
                return;
            }
            Project.MarkSampleImages[MarkName] = Img;
            // A new source image resets the mark's dots per mm to the fixed default also used by
            // SetMarkImage and OpenScratchProjectFile. It stays so until SetMarkImage supplies a
            // value.
            Project.Samples["_ANON"][MarkName].Parameters.Mark.SourceImageDpmm = 11.8110236;
        }

        void Ai_MarkRegionSelected(string MarkName, Image Img, float Dpmm, Point start, Point end)
        {
            if (MarkName != CurrentMark)
            {
                Console.WriteLine("mrs: " + MarkName + " != " + CurrentMark);
            }
            // SetMarkImage stores the region under MarkName, but only shows it when that mark is
            // the current one.
            SetMarkImage(MarkName, Img, Dpmm, start, end);
        }

        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Nothing happens without a selected mark. When a mark is selected, the whole project
            // is written with every open mark, not just the selected one.
            if (MarkSelected)
            {
                SaveFileDialog dialog = new SaveFileDialog();
                dialog.Title = "Save Marks As Project";
                dialog.Filter = "Test Project File (*.sp5)|*.sp5";

                if (DialogResult.OK == dialog.ShowDialog())
                {
                    SaveCurrentScratchAs(dialog.FileName);
                }
            }
        }


        private void visualAnalysisProfileToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Reached only when the viewer is not embedded, since only then is the About item
            // visible.
            AboutDataViewer about = new AboutDataViewer();
            about.Show();
        }

        private void imageToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void closeAllToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // Both Close All menu items run this handler.
            CloseProject();
        }

        private StatusStrip statusStrip;
        private MenuStrip menuStrip;
        private System.Windows.Forms.Panel dataValuesPanel;
        private System.Windows.Forms.GroupBox groupBoxDataValues;
        private ZedGraph.ZedGraphControl graphPanel;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private ZedGraph.ZedGraphControl zedGraphDataChart;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem scratchDataFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem scratchProjectFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem visualAnalysisProfileToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem closeToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.GroupBox groupBoxMarks;
        private System.Windows.Forms.ListView listViewMarks;
        private System.Windows.Forms.CheckBox checkBoxSCoF;
        private System.Windows.Forms.CheckBox checkBoxLateralPosition;
        private System.Windows.Forms.CheckBox checkBoxDepth;
        private System.Windows.Forms.CheckBox checkBoxTangentialLoad;
        private System.Windows.Forms.CheckBox checkBoxNormalLoad;
        private System.Windows.Forms.Label contrastRead;
        private System.Windows.Forms.CheckBox checkBoxContrast;
        private System.Windows.Forms.Label scofRead;
        private System.Windows.Forms.Label lateralPositionRead;
        private System.Windows.Forms.Label depthRead;
        private System.Windows.Forms.Label tangentialLoadRead;
        private System.Windows.Forms.Label normalLoadRead;
        private System.Windows.Forms.ToolStripMenuItem exportAsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cSVToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem smoothingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem lookupToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem testInformationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addImageToolStripMenuItem;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label dataPoint;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label distanceMm;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label scofStdDev;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label scofMean;
        private System.Windows.Forms.PictureBox pictureBoxMarkImage;
        private System.Windows.Forms.ToolStripMenuItem saveAsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelCurrentMark;
        private System.Windows.Forms.ToolStripMenuItem imageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem closeAllToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem closeAllToolStripMenuItem;

        /* Encapsulation exercise.  Indirectly manage project['_ANON'] 
         * and provide state-management for current context. */
        public string CurrentMark
        {
            get
            {
                // Locks on the current Project instance, the same object used by InitializeChart,
                // _CloseFile, DrawMarkComparator and OpenScratchDataFile. C# locks are reentrant,
                // so calls from inside those blocks do not deadlock.
                lock (Project)
                {
                    return _CurrentMark;
                }
            }
            set
            {
                lock (Project)
                {
                    _CurrentMark = value;
                    // Any non-null name counts as selected, even one missing from "_ANON".
                    // SelectMark checks that a name exists before assigning it.
                    _MarkSelected = value != null;
                }
            }
        }
        public bool MarkSelected
        {
            get
            {
                // Read without the lock, unlike CurrentMark.
                return _MarkSelected;
            }
        }

        /// <summary>
        /// Every Samples lookup in this class indexes "_ANON" directly, so a Project without that
        /// key would throw KeyNotFoundException. This makes a fresh Project and drops all marks and
        /// images held before.
        /// </summary>
        private void InitAnonymousProject()
        {
            /* TEMPORARY FOR BACKWARD COMPATIBILITY...
             * Create the $_ANON Project to manage samples that are not in projects. */
            Project = new TestProject()
            {
                MarkSampleImages = new MarkSampleImage(),
                Samples = new Dictionary<string, Dictionary<string, CyvaRex.Data.Format.DataFile>>() { { "_ANON", new Dictionary<string, DataFile>() } },
                TestSystems = new List<string> { "_ANON" }
            };
        }

        public void InitializeChart()
        {
            /* This method clears the state for the graph.  The ChartLines and ChartLineData hash maps will contain all the data in the graph for scale operations. */
            lock (Project)
            {
                // Runs under the lock of the old Project and then swaps in a new one; later lock
                // statements use the new instance.
                InitAnonymousProject();

                // Both maps are emptied. SelectMark then has nothing to draw until
                // SetChartLineData rebuilds an entry.
                ChartLineData = new Dictionary<string, Dictionary<string, PointPairList>>();
                ChartLines = new Dictionary<string, LineItem>();

                // Removed first, so a chart set up again handles each mouse move once.
                (zedGraphDataChart as Control).MouseMove -= new MouseEventHandler(ZedGraphDataChart_MouseMove);
                (zedGraphDataChart as Control).MouseMove += new MouseEventHandler(ZedGraphDataChart_MouseMove);
            }
        }

        private void ZedGraphDataChart_MouseMove(object sender, MouseEventArgs e)
        {
            if (CurrentMark != null)
            {
                if (Project.Samples["_ANON"] != null)
                {
                    if (Project.Samples["_ANON"].Count > 0)
                    {
                        PointF pt = new PointF();
                        pt.X = e.Location.X;
                        pt.Y = e.Location.Y;

                        // Turns the pointer's pixel X into an X axis value. That value is in mm
                        // when the mark's scratch was found and a record number otherwise,
                        // matching the X values built by SetChartLineData.
                        double XPosition = zedGraphDataChart.GraphPane.XAxis.Scale.ReverseTransform(pt.X);

                        SetLineElement(XPosition);

                        // SetLineElement already refreshes the chart when ShowComparator is on;
                        // this repeats the repaint for the pointer move.
                        zedGraphDataChart.Refresh();
                    }
                }
            }

        }
        public void SetLineElement(double XPosition)
        {
            ComparatorXPosition = XPosition;

            // Offset of X from the first record's lateral position. It needs a current mark with
            // at least one record, or the indexer throws.
            double mmFromBeginning = (XPosition - Project.Samples["_ANON"][CurrentMark].Data[0].Raw.Virtual.LateralPositionMm);

            double pointsPerMm = 0;

            // PointsPerMm is used only when the recorded velocity is positive. Otherwise a fixed
            // 10 points per mm is assumed. Without a found scratch the X axis counts records
            // already, one a unit.
            if (!Project.Samples["_ANON"][CurrentMark].ScratchFound)
            {
                pointsPerMm = 1;
            }
            else if (Project.Samples["_ANON"][CurrentMark].Parameters.VelocityMmPerS > 0)
            {
                pointsPerMm = Project.Samples["_ANON"][CurrentMark].Parameters.PointsPerMm;
            }
            else
            {
                pointsPerMm = DataFile.DefaultPointsPerMm;
            }

            // Adding 0.5 before the cast rounds to the nearest record for positive values. For
            // example, a first record at 2.0 mm, X = 5.3 and 10 points per mm give (int)(33 + 0.5)
            // = 33. The cast truncates toward zero, so an offset of −0.9 points gives (int)(−0.4)
            // = 0, while −7 gives −6.
            int  point = (int)(mmFromBeginning * pointsPerMm + 0.5);

            // Raised before the range check, so handlers can receive indexes that are negative or
            // past the last record.
            ChartPositionChanged(point);

            /* Set the position of the line */
            distanceMm.Text = String.Format("{0:0.00}", XPosition);
            dataPoint.Text = String.Format("{0:0}", point);

            // Out-of-range indexes leave the readouts showing the last in-range record.
            if(point >= 0  && point < Project.Samples["_ANON"][CurrentMark].Data.Count)
            {
                normalLoadRead.Text = String.Format("{0:0.00}", Project.Samples["_ANON"][CurrentMark].Data[point].Scaled.NormalLoad);
                tangentialLoadRead.Text = String.Format("{0:0.00}", Project.Samples["_ANON"][CurrentMark].Data[point].Scaled.TangentionalLoad);
                lateralPositionRead.Text = String.Format("{0:0.00}", Project.Samples["_ANON"][CurrentMark].Data[point].Scaled.LateralPosition);
                // Depth is shown with no decimals; the other readouts have two.
                depthRead.Text = String.Format("{0:0}", Project.Samples["_ANON"][CurrentMark].Data[point].Scaled.Depth);
                scofRead.Text = String.Format("{0:0.00}", Project.Samples["_ANON"][CurrentMark].Data[point].Raw.Virtual.SCoF);
                contrastRead.Text = String.Format("{0:0.00}", Project.Samples["_ANON"][CurrentMark].Data[point].Raw.Virtual.Contrast);
            }
            if (ShowComparator)
            {
                if (zedGraphDataChart != null)
                {

                    if (zedGraphDataChart.GraphPane != null)
                    {
                        // The previous line is removed first, so the pane holds a single
                        // comparator line at any time.
                        if (ComparatorLine != null)
                        {
                            zedGraphDataChart.GraphPane.GraphObjList.Remove(ComparatorLine);
                            ComparatorLine = null;
                        }
                        // The line spans the Y axis range as it is now. After the axis rescales,
                        // it keeps the old height until the next mouse move.
                        ComparatorLine = new LineObj(XPosition, zedGraphDataChart.GraphPane.YAxis.Scale.Min, XPosition, zedGraphDataChart.GraphPane.YAxis.Scale.Max);
                        zedGraphDataChart.GraphPane.GraphObjList.Add(ComparatorLine);


                        zedGraphDataChart.Refresh();
                        // Repaints the mark image, and its Paint handler draws the yellow line for
                        // the ComparatorXPosition set above.
                        pictureBoxMarkImage.Refresh();
                    }
                }
            }
            else
            {
                // With the comparator switched off, a line left from earlier is taken off the pane
                // and the chart redrawn.
                if(zedGraphDataChart.GraphPane != null)
                {
                    if(ComparatorLine != null)
                    {
                        if(zedGraphDataChart.GraphPane.GraphObjList.Contains(ComparatorLine))
                        {
                            zedGraphDataChart.GraphPane.GraphObjList.Remove(ComparatorLine);
                            zedGraphDataChart.Refresh();
                        }
                    }
                }
            }
        }
        public void SetMarkImage(string MarkName, Image img, float Dpmm, Point start, Point end)
        {
            if (MarkName != CurrentMark)
            {
                // A mismatch is only logged. MarkName must be an open mark, though, or the
                // indexers below throw.
                Console.WriteLine("smi: " + MarkName + " != " + CurrentMark);
            }
            // A zero Dpmm is replaced by the same fixed default used elsewhere, so later
            // comparator drawing never divides by zero.
            Project.Samples["_ANON"][MarkName].Parameters.Mark.SourceImageDpmm = (Dpmm == 0) ? 11.8110236 : Dpmm;
            Project.Samples["_ANON"][MarkName].Parameters.Mark.AnalysisRegion = img;
            Project.Samples["_ANON"][MarkName].Parameters.Mark.Start = start;
            Project.Samples["_ANON"][MarkName].Parameters.Mark.End = end;
            // RotateFlip changes this Image object in place, and it is the same object stored as
            // AnalysisRegion above. The stored region is therefore rotated as well, not only the
            // displayed one, which shows the current mark's region alone.
            img.RotateFlip(RotateFlipType.Rotate180FlipNone);
            // Any other mark keeps the region stored, and SelectMark shows it when that mark is
            // chosen.
            if (MarkName == CurrentMark)
            {
                pictureBoxMarkImage.Image = img;
                pictureBoxMarkImage.Refresh();
            }
        }
        public void DrawMarkComparator(Graphics markImage)
        {
            try
            {
                int pixelComparator = 0;
                lock (Project)
                {
                    if (Project.Samples["_ANON"] != null)
                    {
                        if (CurrentMark != null)
                        {
                            if (Project.Samples["_ANON"].Count > 0)
                            {

                                // The dpmm factors cancel, leaving pixel = (4 + X) × width / (8 +
                                // LengthMm). So X = −4 maps to pixel 0 and X = LengthMm + 4 maps
                                // to the full width. For example, a width of 855, LengthMm 20 and
                                // X = 10 give 14 × 855 / 28 = 427.5, which becomes 427.
                                pixelComparator = (int)(
                                                       ((4.0 + ComparatorXPosition) * Project.Samples["_ANON"][CurrentMark].Parameters.Mark.SourceImageDpmm)
                                                       *
                                                       (pictureBoxMarkImage.Size.Width / (Project.Samples["_ANON"][CurrentMark].Parameters.Mark.SourceImageDpmm * (8 + Project.Samples["_ANON"][CurrentMark].Parameters.Mark.LengthMm)))
                                    );
                                // Lines falling left of or past the client area are skipped rather
                                // than clipped.
                                if (pixelComparator >= 0)
                                {
                                    if (pixelComparator <= pictureBoxMarkImage.ClientSize.Width)
                                    {

                                        using (Pen pen = new Pen(Color.Yellow, 1.5F))
                                        {
                                            markImage.DrawLine(pen, new Point(pixelComparator, 0), new Point(pixelComparator, pictureBoxMarkImage.ClientSize.Height));
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception from the lookups or drawing is caught here, so the image paints
                // without a line.
                Console.WriteLine();
            }
        }
        public void SetChartLineData(string fname)
        {
            // Dictionary.Add throws on a duplicate key, so an older entry is removed before the
            // rebuilt one is added.
            if (ChartLineData.ContainsKey(fname))
            {
                ChartLineData.Remove(fname);
            }

            // These names must match the keys used by SelectMark and ConfigureVisibleLines, which
            // index ChartLines by them.
            Dictionary<string, PointPairList> dataset = new Dictionary<string, PointPairList>();

            dataset.Add("Tangential Load", new PointPairList());
            dataset.Add("Normal Load", new PointPairList());
            dataset.Add("Lateral Position", new PointPairList());
            dataset.Add("Depth", new PointPairList());
            dataset.Add("SCoF", new PointPairList());
            dataset.Add("Contrast", new PointPairList());

            foreach (SensorSet sd in Project.Samples["_ANON"][fname].Data)
            {
                // X is the lateral position in mm when the scratch was found, and the record
                // number otherwise. Loads, lateral position and depth come from the scaled values,
                // while SCoF and contrast come from the raw virtual values.
                dataset["Tangential Load"].Add(new PointPair(((Project.Samples["_ANON"][fname].ScratchFound) ? sd.Raw.Virtual.LateralPositionMm : sd.Raw.Virtual.Record), sd.Scaled.TangentionalLoad));
                dataset["Normal Load"].Add(new PointPair(((Project.Samples["_ANON"][fname].ScratchFound) ? sd.Raw.Virtual.LateralPositionMm : sd.Raw.Virtual.Record), sd.Scaled.NormalLoad));
                dataset["Lateral Position"].Add(new PointPair(((Project.Samples["_ANON"][fname].ScratchFound) ? sd.Raw.Virtual.LateralPositionMm : sd.Raw.Virtual.Record), sd.Scaled.LateralPosition));
                dataset["Depth"].Add(new PointPair(((Project.Samples["_ANON"][fname].ScratchFound) ? sd.Raw.Virtual.LateralPositionMm : sd.Raw.Virtual.Record), sd.Scaled.Depth));
                dataset["SCoF"].Add(new PointPair(((Project.Samples["_ANON"][fname].ScratchFound) ? sd.Raw.Virtual.LateralPositionMm : sd.Raw.Virtual.Record), sd.Raw.Virtual.SCoF));
                dataset["Contrast"].Add(new PointPair(((Project.Samples["_ANON"][fname].ScratchFound) ? sd.Raw.Virtual.LateralPositionMm : sd.Raw.Virtual.Record), sd.Raw.Virtual.Contrast));
            }

            ChartLineData.Add(fname, dataset);
        }

        private void _CloseFile(string FileName)
        {
            lock (Project)
            {
                // Closing a name that is not open is harmless, which lets the open methods call
                // this first unconditionally.
                if (Project.Samples["_ANON"].ContainsKey(FileName))
                {
                    Project.Samples["_ANON"].Remove(FileName);
                }
                // FindItemWithText matches the first item whose text begins with FileName, in the
                // list's ascending order.
                if (listViewMarks.FindItemWithText(FileName) != null)
                {
                    listViewMarks.Items.RemoveAt(listViewMarks.FindItemWithText(FileName).Index);
                }


                // Shows the first remaining mark. When none remain, SelectMark clears the chart
                // and disables the mark actions.
                SelectMark(null);   // null selects the first ... if there is one.

                listViewMarks.Refresh();

                SetMarkContextualInformation();
            }
        }
        /* Closes all files in the anonymous project, and resets
         * the anonymous project to clear "project associations" */
        private void CloseProject()
        {
            // ToList snapshots the keys, because _CloseFile removes entries from the dictionary
            // being enumerated.
            foreach(string fileName in Project.Samples["_ANON"].Select(d => d.Key).ToList())
            {
                _CloseFile(fileName);
            }

            pictureBoxMarkImage.Image = null;

            // InitAnonymousProject replaces this instance straight away with one that has an empty
            // "_ANON" dictionary.
            Project = new TestProject();
            InitAnonymousProject();

            FromProjectFile = false;
            ProjectFileName = null;

            // CurrentMark is cleared only after all marks are closed, since each _CloseFile
            // reselects the first remaining mark.
            CurrentMark = null;

            // Tells listeners there is no mark and no image, using an empty DataFile in place of a
            // null one.
            MarkChosen(false, false, null, new DataFile());
        }
        private void CloseFile(string FileName)
        {
            // Requires a selection in the list, although FileName itself need not be the selected
            // item.
            if (listViewMarks.SelectedItems.Count > 0)
            {
                _CloseFile(FileName);
            }
        }
        public void _OpenScratchDataFile(string FileName, string SampleName = "")
        {
            // The mark name is SampleName followed by the file name without extension; for
            // example, "A_" and "run1.csv" give "A_run1".
            string markName = SampleName + Path.GetFileNameWithoutExtension(FileName);

            /* LEGACY IN-PLACE APP */
            if (Project.Samples["_ANON"] != null && Project.Samples["_ANON"].ContainsKey(markName))
            {
                // The caller must already have stored the DataFile under this name. It is read
                // from disk only if no data is loaded yet.
                if (!Project.Samples["_ANON"][markName].DataLoaded)
                {
                    Project.Samples["_ANON"][markName].ReadFile(FileName);
                }
                Project.Samples["_ANON"][markName].Parameters.Name = markName;

                SetChartLineData(markName);
                // Set without the setter, so the following SetMarkList(null) finds this name and
                // selects it.
                _CurrentMark = markName;
                SetMarkContextualInformation();
            }
            else
            {
                // Reached when no format reader accepted the file, so nothing was stored under the
                // name.
                MessageBox.Show("The file format could not be recognized.  The file was not opened",
                    "Error opening file",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
            }
        }
        public void OpenScratchDataFile(DataFile sdf, string SampleName = "")
        {
            // The mark name comes from the DataFile's own disk path, which is also the path read
            // if the data is not loaded yet.
            string fn = sdf.DiskPath;

            string markName = SampleName + Path.GetFileNameWithoutExtension(fn);


            // _CloseFile runs whatever the list's selection, so the Add below never meets an
            // existing key.
            _CloseFile(markName);
            Project.Samples["_ANON"].Add(markName, sdf);
            _OpenScratchDataFile(fn, SampleName);

            // Rebuilds the list and selects the mark just opened, which runs SelectMark through
            // the list's selection event.
            SetMarkList(null);
        }
        public void OpenScratchProjectFile(string FileName)
        {
            // Replaces Project outright. Marks open before are not closed here, which is why the
            // menu handler calls CloseProject first.
            Project = TestProject.Deserialize(FileName);

            listViewMarks.Items.Clear();

            foreach (KeyValuePair<string, DataFile> markItem in Project.Samples["_ANON"])
            {
                listViewMarks.Items.Add(markItem.Key);
                // Chart data is built for every mark up front, so each can be selected later
                // without rereading.
                SetChartLineData(markItem.Key);

                // Projects with a zero dpmm get the fixed default, because DrawMarkComparator
                // divides by this value.
                if (Project.Samples["_ANON"][markItem.Key].Parameters.Mark.SourceImageDpmm == 0)
                {
                    Project.Samples["_ANON"][markItem.Key].Parameters.Mark.SourceImageDpmm = 11.8110236;
                }
            }
            FromProjectFile = true;
            ProjectFileName = FileName;

            SetMarkContextualInformation();

            // With no argument, this shows the first mark in the sorted list.
            SelectMark();
        }
        public void SetMarkContextualInformation()
        {
            // For example, a mark "run1" opened directly gives "Data Viewer - [None]: run1".
            this.Text = "Data Viewer - " + (FromProjectFile ? ProjectFileName : "[None]") + ": " + CurrentMark;
            toolStripStatusLabelCurrentMark.Text = this.Text;
        }

        public void OpenScratchDataFile(string FileName)
        {
            /* Open an instance of the selected scratch file */
            lock (Project)
            {
                try
                {
                    KatoFile = new Kato();
                    Scratch3File = new Scratch3();
                    Scratch4File = new Scratch4();
                    Scratch5File = new Scratch5();

                    string markName = Path.GetFileNameWithoutExtension(FileName);

                    // Closing any mark of the same name first lets a file be reopened, and keeps
                    // the Add calls below from meeting an existing key.
                    _CloseFile(markName);

                    // Readers are tried in a fixed order, and the first whose CheckFormat accepts
                    // the file is stored. If none match, nothing is added and _OpenScratchDataFile
                    // shows a format warning.
                    if (KatoFile.CheckFormat(FileName))
                    {
                        Project.Samples["_ANON"].Add(markName, KatoFile);
                    }
                    else if (Scratch3File.CheckFormat(FileName))
                    {
                        Project.Samples["_ANON"].Add(markName, Scratch3File);
                    }
                    else if (Scratch4File.CheckFormat(FileName))
                    {
                        Project.Samples["_ANON"].Add(markName, Scratch4File);
                    }
                    else if (Scratch5File.CheckFormat(FileName))
                    {
                        Project.Samples["_ANON"].Add(markName, Scratch5File);
                    }

                    _OpenScratchDataFile(FileName);
                }
                catch (Exception)
                {
                    // Removes the mark again when any step, including reading the data, throws.
                    // Remove does nothing if it was never added.
                    Project.Samples["_ANON"].Remove(Path.GetFileNameWithoutExtension(FileName));
                    MessageBox.Show("There was an error opening the file.",
                        "Error opening file",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }
            }

            // Runs on success and on failure, so the list always matches "_ANON" afterwards.
            SetMarkList(null);
        }

        private void SmoothData(double[] parameters)
        {
            // Smooths the current mark's data in place. The chart data is then rebuilt and the
            // mark reselected so the curves show the new values.
            Project.Samples["_ANON"][CurrentMark].Smooth(DataSmoothing.ExponentialMovingAverage, parameters);
            SetChartLineData(CurrentMark);
            SelectMark(CurrentMark);
        }
        private void SetMarkList(string MarkName = null)
        {
            if(MarkName == null)
            {
                MarkName = CurrentMark;
            }
            // Locks the "_ANON" dictionary itself, a different object from the Project used by the
            // other locks.
            lock (Project.Samples["_ANON"])
            {
                listViewMarks.Items.Clear();

                if (Project.Samples["_ANON"] != null)
                {
                    if (Project.Samples["_ANON"].Count > 0)
                    {
                        foreach (KeyValuePair<string, DataFile> markItem in Project.Samples["_ANON"])
                        {
                            listViewMarks.Items.Add(markItem.Key);
                        }

                        // Falls back to the first item, in ascending order, when no name is given
                        // or the name is not listed. Selecting an item raises
                        // SelectedIndexChanged, which calls SelectMark.
                        if (MarkName == null || listViewMarks.FindItemWithText(MarkName) == null)
                        {
                            listViewMarks.Focus();
                            listViewMarks.Items[0].Selected = true;
                        }
                        else
                        {
                            listViewMarks.Focus();
                            listViewMarks.Items[listViewMarks.FindItemWithText(MarkName).Index].Selected = true;
                        }

                    }
                }
            }
        }


        /* show / hide the lines from the multi-curve chart */
        private void ConfigureVisibleLines()
        {
            // ChartLines holds all six curves only after SelectMark has shown a mark; before that
            // it is empty and nothing is changed.
            if (ChartLines.Count > 4)
            {
                ChartLines["Tangential Load"].IsVisible = checkBoxTangentialLoad.Checked;
                ChartLines["Normal Load"].IsVisible = checkBoxNormalLoad.Checked;
                ChartLines["Lateral Position"].IsVisible = checkBoxLateralPosition.Checked;
                ChartLines["Depth"].IsVisible = checkBoxDepth.Checked;
                ChartLines["SCoF"].IsVisible = checkBoxSCoF.Checked;
                ChartLines["Contrast"].IsVisible = checkBoxContrast.Checked;
                zedGraphDataChart.GraphPane.AxisChange(); // Just in case the mins and maxes changed
                zedGraphDataChart.Refresh();
            }
        }

        private void SaveCurrentScratchAsCsv()
        {
            if (MarkSelected)
            {
                SaveFileDialog markChooser = new SaveFileDialog();
                markChooser.Title = "Save Raw Data as CSV";
                markChooser.Filter = "Scratch Files (*.csv)|*.csv";

                if (DialogResult.OK == markChooser.ShowDialog())
                {
                    // Writes only the current mark's data, through the DataFile's DumpCsv.
                    Project.Samples["_ANON"][CurrentMark].DumpCsv(markChooser.FileName);
                }
            }
        }

        private void SaveCurrentScratchAs(string FileName)
        {
            // After saving, the viewer counts as project-backed, so Close closes every mark and
            // the title shows this path.
            Project.Serialize(FileName);
            ProjectFileName = FileName;
            FromProjectFile = true;
        }

        private void EnableMarkActions(bool Enabled)
        {
            // One chained assignment turns all four mark-dependent Tools items on or off together.
            smoothingToolStripMenuItem.Enabled = 
            lookupToolStripMenuItem.Enabled =
            testInformationToolStripMenuItem.Enabled =
            addImageToolStripMenuItem.Enabled = Enabled;
        }
        private void SelectMark(string Mark = null)
        {
            // A null name means the first list item. The call recurses with that item's text, and
            // falls through only when the list is empty.
            if (Mark == null)
            {
                if (Project.Samples["_ANON"].Count > 0)
                {
                    if (listViewMarks.Items.Count > 0)
                    {
                        SelectMark(listViewMarks.Items[0].Text);
                        return;
                    }
                }
            }

            // With no samples at all, the else branch clears the chart and disables the mark
            // actions.
            if (Project.Samples["_ANON"].Count > 0)
            {
                _MarkSelected = false;
                lock (Project.Samples["_ANON"])
                {
                    if (Mark != null)
                    {
                        // A name missing from "_ANON" only hides the chart title; CurrentMark and
                        // the curves on the chart stay as they were.
                        _MarkSelected = Project.Samples["_ANON"].ContainsKey(Mark);
                    }
                }

                if (MarkSelected)
                {
                    string PreviousSelectedMark = CurrentMark;
                    CurrentMark = Mark;

                    zedGraphDataChart.GraphPane.Title.IsVisible = true;
                    zedGraphDataChart.GraphPane.Title.Text = CurrentMark;
                    // Curves are rebuilt from ChartLineData[Mark], which throws if
                    // SetChartLineData never ran for this mark.
                    zedGraphDataChart.GraphPane.CurveList.Clear();

                    ChartLines.Clear();

                    ChartLines.Add("Tangential Load", zedGraphDataChart.GraphPane.AddCurve("Tangential Load", ChartLineData[Mark]["Tangential Load"], Color.DarkRed, SymbolType.Square));
                    ChartLines.Add("Normal Load", zedGraphDataChart.GraphPane.AddCurve("Normal Load", ChartLineData[Mark]["Normal Load"], Color.DarkSlateBlue, SymbolType.Square));
                    ChartLines.Add("Lateral Position", zedGraphDataChart.GraphPane.AddCurve("Lateral Position", ChartLineData[Mark]["Lateral Position"], Color.FromArgb(100, 100, 100), SymbolType.Square));
                    ChartLines.Add("Depth", zedGraphDataChart.GraphPane.AddCurve("Depth", ChartLineData[Mark]["Depth"], Color.ForestGreen, SymbolType.Square));
                    ChartLines.Add("SCoF", zedGraphDataChart.GraphPane.AddCurve("SCoF", ChartLineData[Mark]["SCoF"], Color.Purple, SymbolType.Square));
                    ChartLines.Add("Contrast", zedGraphDataChart.GraphPane.AddCurve("Contrast", ChartLineData[Mark]["Contrast"], Color.Teal, SymbolType.Square));

                    // With the scratch found, X runs from −10 to 1.1 × LengthMm in steps of 10;
                    // for example, LengthMm 20 gives −10 to 22. Otherwise it spans the record
                    // count in 20 steps, so 500 records give steps of 25.
                    if (Project.Samples["_ANON"][Mark].ScratchFound)
                    {
                        zedGraphDataChart.GraphPane.XAxis.Scale.Min = -10;
                        zedGraphDataChart.GraphPane.XAxis.Scale.Max = (Project.Samples["_ANON"][Mark].Parameters.Mark.LengthMm * 1.1);
                        zedGraphDataChart.GraphPane.XAxis.Scale.MajorStep = 10;
                    }
                    else
                    {
                        zedGraphDataChart.GraphPane.XAxis.Scale.Min = 0;
                        zedGraphDataChart.GraphPane.XAxis.Scale.Max = Project.Samples["_ANON"][Mark].Data.Count;
                        zedGraphDataChart.GraphPane.XAxis.Scale.MajorStep = (Project.Samples["_ANON"][Mark].Data.Count) / 20.0;
                    }

                    // Applies the check boxes to the freshly created curves, which are otherwise
                    // all visible.
                    ConfigureVisibleLines();

                    // Passes whether the mark has a stored source image, the result of IsSameValue
                    // for the previous and new mark names, that image or null, and the mark's
                    // DataFile.
                    MarkChosen(Project.MarkSampleImages.ContainsKey(CurrentMark), Project.MarkSampleImages.IsSameValue(PreviousSelectedMark, CurrentMark),
                        (Project.MarkSampleImages.ContainsKey(CurrentMark)) ? Project.MarkSampleImages[CurrentMark] : null,
                        Project.Samples["_ANON"][Mark]);


                    SetMarkContextualInformation();
                    // A mark with no analysis region sets null here and clears the picture box.
                    pictureBoxMarkImage.Image = Project.Samples["_ANON"][Mark].Parameters.Mark.AnalysisRegion;

                    // Recalculates the remaining axis ranges. The X limits set above are kept,
                    // because assigning Min and Max switches off ZedGraph's automatic range for
                    // them.
                    zedGraphDataChart.GraphPane.AxisChange();
                    zedGraphDataChart.GraphPane.Legend.FontSpec.Size = 10;
                    zedGraphDataChart.GraphPane.XAxis.Scale.FontSpec.Size = 10;
                    zedGraphDataChart.GraphPane.YAxis.Scale.FontSpec.Size = 10;
                    zedGraphDataChart.GraphPane.XAxis.Title.FontSpec.Size = 11;
                    zedGraphDataChart.Refresh();

                    scofMean.Text = String.Format("{0:0.000}", Project.Samples["_ANON"][Mark].CalculateScofMean());
                    // The mean is computed again here and passed as the centre for the standard
                    // deviation.
                    scofStdDev.Text = String.Format("{0:0.000}", Project.Samples["_ANON"][Mark].CalculateScofStdDev(Project.Samples["_ANON"][Mark].CalculateScofMean()));

                    EnableMarkActions(true);


                }
                else
                {
                    zedGraphDataChart.GraphPane.Title.IsVisible = false;
                    zedGraphDataChart.GraphPane.Title.Text = "";
                }
            }
            else
            {
                // No marks are open, so CurrentMark is cleared and the chart is emptied.
                CurrentMark = null;
                EnableMarkActions(false);

                ChartLines.Clear();
                zedGraphDataChart.GraphPane.Title.Text = "";
                zedGraphDataChart.GraphPane.CurveList.Clear();
                zedGraphDataChart.GraphPane.AxisChange();
                zedGraphDataChart.Refresh();
            }

        }
        private void SaveMarksAs()
        {

        }
        private void ConfigureGraph()
        {
            // NearestTol is set on ZedGraph's shared GraphPane defaults, not on this chart's pane
            // alone.
            ZedGraph.GraphPane.Default.NearestTol = 5;

            // Shows a tooltip with the value of the point nearest the pointer.
            zedGraphDataChart.IsShowPointValues = true;

            zedGraphDataChart.GraphPane.YAxis.Title.IsVisible = false;
            zedGraphDataChart.GraphPane.YAxis.Title.Text = "";

            zedGraphDataChart.GraphPane.YAxis.MajorGrid.Color = Color.FromArgb(220, 220, 220);
            zedGraphDataChart.GraphPane.XAxis.MajorGrid.Color = Color.FromArgb(220, 220, 220);
            zedGraphDataChart.GraphPane.XAxis.MajorTic.Color = Color.FromArgb(220, 220, 220);
            zedGraphDataChart.GraphPane.YAxis.MajorTic.Color = Color.FromArgb(220, 220, 220);
            zedGraphDataChart.GraphPane.XAxis.MinorTic.Size = 0;
            zedGraphDataChart.GraphPane.YAxis.MinorTic.Size = 0;

            zedGraphDataChart.GraphPane.YAxis.MajorGrid.IsVisible = true;
            zedGraphDataChart.GraphPane.XAxis.MajorGrid.IsVisible = true;

            zedGraphDataChart.GraphPane.YAxis.MajorGrid.DashOff = 0;
            zedGraphDataChart.GraphPane.XAxis.MajorGrid.DashOff = 0;

            zedGraphDataChart.GraphPane.XAxis.Scale.MajorStep = 10.0;

            zedGraphDataChart.GraphPane.XAxis.Title.Text = "Distance (mm)";


            zedGraphDataChart.GraphPane.Chart.Fill.Brush = new System.Drawing.SolidBrush(Color.White);
            zedGraphDataChart.GraphPane.Chart.Border.Color = Color.FromArgb(80, 80, 80);
            zedGraphDataChart.GraphPane.Chart.Border.Width = 1.0F;

            // The chart starts with no curves; SelectMark adds them when a mark is shown.
            zedGraphDataChart.GraphPane.CurveList.Clear();
        }

        public void OpenScratchProject(string FileName)
        {
            if (ScratchProjectOpened != null)
            {
                // Clears Project and the chart maps first. The delegate's result then becomes
                // "_ANON", but the mark list and chart data are not rebuilt here.
                InitializeChart();
                Project.Samples["_ANON"] = ScratchProjectOpened(FileName);
            }
        }

        public void OpenVisualAnalysisProject(string FileName)
        {
            if (VisualAnalysisProjectOpened != null)
            {
                // As in OpenScratchProject, the returned dictionary needs SetChartLineData for a
                // mark before SelectMark can show that mark.
                InitializeChart();
                Project.Samples["_ANON"] = VisualAnalysisProjectOpened(FileName);
            }
        }
    }
}
