using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace DataViewer
{
    /// <summary>
    /// Application shell, initializes shell components via xaml. 
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppShell : Shell
    {
        // Default constructor. Only reason for explicit definition is make the default behaviour of the shell clean so the login page is top most.
        public AppShell()
        {
            // Builds the single Login ShellContent, so LoginPage is the first page shown.
            InitializeComponent();
        }
    }
}
