// Stand-in for Microsoft.Maui.Controls.Foldable (not served): a TwoPaneView that lays its two panes
// side by side; a pane length of 0 hides that pane.
namespace Microsoft.Maui.Controls.Foldable
{
    public enum TwoPaneViewPriority
    {
        Pane1,
        Pane2
    }

    public class TwoPaneView : Grid
    {
        View pane1;
        View pane2;

        public TwoPaneView()
        {
            ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
            ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
        }

        /// <summary>
        /// These three are stored but never read, so the panes always sit side by side, whereas
        /// MAUI's TwoPaneView shows one pane or stacks them according to these settings.
        /// </summary>
        public TwoPaneViewPriority PanePriority { get; set; }
        public double MinWideModeWidth { get; set; }
        public double MinTallModeHeight { get; set; }

        public GridLength Pane1Length { get => ColumnDefinitions[0].Width; set => ColumnDefinitions[0].Width = value; }
        public GridLength Pane2Length { get => ColumnDefinitions[1].Width; set => ColumnDefinitions[1].Width = value; }

        public View Pane1 { get => pane1; set => SetPane(ref pane1, value, 0); }
        public View Pane2 { get => pane2; set => SetPane(ref pane2, value, 1); }

        void SetPane(ref View pane, View value, int column)
        {
            if (pane != null)
                Children.Remove(pane);
            pane = value;
            if (pane != null)
                this.Add(pane, column);
        }
    }
}
