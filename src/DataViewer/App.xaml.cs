using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Storage;
using Microsoft.Maui.ApplicationModel;

namespace DataViewer
{
    /// <summary>
    /// Code for the application entry. Initializes the application's main page and resource dictionary.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        /// <summary>
        /// InitializeComponent must come first, because it merges Colors.xaml and Styles.xaml,
        /// which page lookups such as GrayF6 need.
        /// </summary>
        public App()
        {
            // Initialize InitializeComponent
            InitializeComponent();
            // Initialize the starting page by instantiate the AppShell
            MainPage = new AppShell();
        }
    }
}
