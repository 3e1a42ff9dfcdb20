using System.Reflection;
using DataViewer.Host;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DataViewer.Tests
{
    /// <summary>
    /// A canvas that keeps the texts drawn on it: what a platform's canvas would show as text.
    /// </summary>
    public class TextCanvas : DispatchProxy
    {
        public List<string> Texts { get; } = [];

        /// <summary>
        /// The top of each text, in the order of Texts.
        /// </summary>
        public List<float> Tops { get; } = [];

        protected override object Invoke(MethodInfo method, object[] args)
        {
            if (method.Name == nameof(ICanvas.DrawString))
            {
                Texts.Add((string)args[0]);
                Tops.Add((float)args[2]);
            }
            return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
        }
    }

    /// <summary>
    /// The signal page as a user reaches and works it: from the mission page, its search, its graph
    /// laid out 1000 x 400 as a platform would (a 660 px plot left of the 340 px legend), its toolbar.
    /// </summary>
    static class SignalsPages
    {
        static FleetHost Host => Fleet.Host;

        /// <summary>
        /// The vehicle's mission opened from the mission page, the signal each search finds selected
        /// and their samples loaded.
        /// </summary>
        public static SignalsPage Open(string vehicle, long mission, params string[] searches)
        {
            var missions = Fleet.Find<CollectionView>(VehicleTests.OpenVehicle(vehicle), "cvMissionResults");
            Assert.IsTrue(Host.WaitFor(() => (missions.ItemsSource as IEnumerable<Mission>)?.Any() == true));
            Host.Run(() => missions.SelectedItem = ((IEnumerable<Mission>)missions.ItemsSource).Single(m => m.DataSetId == mission));
            Assert.IsTrue(Host.WaitFor(() => Host.CurrentPage is SignalsPage));
            var page = (SignalsPage)Host.CurrentPage;
            Assert.IsTrue(Host.WaitFor(() => Results(page) != null));
            foreach (string text in searches)
            {
                var found = Search(page, text).Single();
                Host.Run(() => Fleet.Find<CollectionView>(page, "cvSignalsResults").SelectedItem = found);
            }
            WaitForSamples(page.PageModel);
            return page;
        }

        public static void WaitForSamples(SignalsPageModel model) =>
            Assert.IsTrue(Host.WaitFor(() => { lock (model.Data) return model.Data.Count == model.SelectedSignals.Count; }));

        public static IList<SignalMinMax> Results(SignalsPage page) =>
            Host.Run(() => (Fleet.Find<CollectionView>(page, "cvSignalsResults").ItemsSource as IEnumerable<SignalMinMax>)?.ToList());

        public static IList<SignalMinMax> Search(SignalsPage page, string text)
        {
            var list = Fleet.Find<CollectionView>(page, "cvSignalsResults");
            Host.Run(() =>
            {
                list.ItemsSource = null;
                Fleet.Find<SearchBar>(page, "sbSignal").Text = text;
            });
            Assert.IsTrue(Host.WaitFor(() => list.ItemsSource != null), "no list for '" + text + "'");
            return Results(page);
        }

        public static int[] Selected(SignalsPageModel model) => Host.Run(() => model.SelectedSignals.Select(s => s.SignalId).ToArray());

        public static void Tap(Page page, string toolbarItem) =>
            Host.Run(() => ((IMenuItemController)page.ToolbarItems.Single(t => t.Text == toolbarItem)).Activate());

        public static GraphControl Graph(SignalsPage page) => Laid(Fleet.Find<GraphControl>(page, "gcGraph"));

        public static GraphControl Laid(GraphControl graph)
        {
            Host.Run(() => ((IView)graph).Arrange(new Rect(0, 0, 1000, 400)));
            return graph;
        }

        public static IGraphicsView View(GraphControl graph) => Host.Run(() => graph.FindByName<GraphicsView>("gv"));

        /// <summary>
        /// The texts of the graph as the platform draws it after an invalidate.
        /// </summary>
        public static List<string> Draw(GraphControl graph) => Host.Run(() => Draw(View(graph).Drawable, (float)graph.Width, (float)graph.Height));

        public static List<string> Draw(IDrawable drawable, float width, float height)
        {
            var canvas = DispatchProxy.Create<ICanvas, TextCanvas>();
            drawable.Draw(canvas, new RectF(0, 0, width, height));
            return ((TextCanvas)(object)canvas).Texts;
        }

        /// <summary>
        /// The pointer moved to the point; the graph is drawn, and the pointer moves on the spot, as a
        /// platform's next hover event after the redraw.
        /// </summary>
        public static List<string> Hover(GraphControl graph, float x, float y = 100)
        {
            var view = View(graph);
            Host.Run(() => view.MoveHoverInteraction([new PointF(x, y)]));
            var drawn = Draw(graph);
            Host.Run(() => view.MoveHoverInteraction([new PointF(x, y)]));
            return drawn;
        }

        public static void Click(GraphControl graph, float x, float y = 100)
        {
            var view = View(graph);
            Host.Run(() =>
            {
                view.StartInteraction([new PointF(x, y)]);
                view.EndInteraction([new PointF(x, y)], true);
            });
        }

        /// <summary>
        /// The time at x in the plot: the range From..To spans the 660 px plot.
        /// </summary>
        public static DateTime TimeAt(GraphControl graph, double x) => Host.Run(() => graph.From + (graph.To - graph.From) * (x / 660));

        public static void AreNear(DateTime expected, DateTime actual) =>
            Assert.IsTrue(Math.Abs((expected - actual).TotalMilliseconds) < 1, "expected " + expected.ToString("O") + ", was " + actual.ToString("O"));

        public static string Text(Page page, string entry) => Host.Run(() => Fleet.Find<Entry>(page, entry).Text);
    }
}
