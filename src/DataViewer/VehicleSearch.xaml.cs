using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls.Xaml;

namespace DataViewer
{
    /// <summary>
    /// Partial class for the vehicle search view in the search and selection page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VehicleSearch : ContentView
    {
        /// <summary>
        /// Loads the matching XAML layout. This view adds no setup or behaviour of its own.
        /// </summary>
        public VehicleSearch()
        {
            InitializeComponent();
        }
    }
}
