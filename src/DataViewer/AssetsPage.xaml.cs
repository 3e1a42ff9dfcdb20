using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Storage;
using Microsoft.Maui.ApplicationModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace DataViewer
{
    /// <summary>
    /// Vehicle search and selection page. Search for vehicles,
    /// select one from the result.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetsPage : ContentPage
    {
        /// <summary>
        /// String holding the search input string to use for the vehicle search.
        /// </summary>
        string searchText = "";

        /// <summary>
        /// Bool flag to indicate text has been entered, updated by the SearchBar_TextChanged event.
        /// </summary>
        bool textChanged = false;

        /// <summary>
        /// Contains the vehicle objects to display.
        /// </summary>
        List<Vehicle> vehicles;

        /// <summary>
        /// Set from the result list on selection and passed to SelectionPage when navigating.
        /// </summary>
        Vehicle selectedVehicle;

        /// <summary>
        /// One-shot debounce timer. Its callback runs on a thread-pool thread, not the UI thread,
        /// so RefreshVehicleList routes every ItemsSource change through Dispatcher.
        /// </summary>
        Timer timer;

        /// <summary>
        /// BindingContext below gets whatever SelectedVehicle holds at construction, which is null
        /// because no selection exists yet.
        /// </summary>
        public AssetsPage()
        {
            // Must run first, as it creates sbVehicles and cvVehicleResults, which the handlers
            // and the timer callback use.
            InitializeComponent();

            // Initialize a timer to be used for fetching the search results. The timer is not started here;
            // it fires once, shortly after the user writes into the searchbar.
            timer = new Timer(RefreshVehicleList); 

            // Assign the current context to this page, facilitates binding in XAML.
            BindingContext = SelectedVehicle;
        }

        /// <summary>
        /// Retrieves the currently selected vehicle. 
        /// </summary>
        internal Vehicle SelectedVehicle { get { return selectedVehicle; } set { selectedVehicle = value; } }

        /// <summary>
        /// Reloads the vehicle list for the search result, called by the timer after the search text changed.
        /// </summary>
        /// <param name="state"></param>
        private async void RefreshVehicleList(object? state)
        {
            // Check if the search text has changed since last time. 
            if (textChanged == true)
            {
                // Reset the bool
                textChanged = false;

                // Use a try block as we may not have a Vehicle service or DB available
                // in these cases the app will simply show an empty list.
                try
                {
                    Console.WriteLine("text changed: " + searchText);
                    // Fetch vehicles using the current search string
                    vehicles = await DataService.GetVehicles(searchText);

                    // Check the response. 
                    if(vehicles != null && vehicles.Count > 0)
                    {
                        // Populate the search results with the vehicles returned.
                        Dispatcher.Dispatch(() => cvVehicleResults.ItemsSource = vehicles);
                    } 
                    else
                    {
                        // Set the list of vehicles to empty.
                        Dispatcher.Dispatch(() => cvVehicleResults.ItemsSource = new Vehicle[0]);
                    }
                }
                catch (Exception ex)
                {
                    Dispatcher.Dispatch(() => cvVehicleResults.ItemsSource = new Vehicle[0]);
                }
            }
        }

        /// <summary>
        /// Event handler for text change in the searchbar updates the searchText property with the new input.
        /// </summary>
        private async void sbVehicles_TextChanged(object sender, Microsoft.Maui.Controls.TextChangedEventArgs e)
        {
            // Update the search text
            searchText = e.NewTextValue;

            // Flag the text has changed
            textChanged = true;
            // Restarts the single 500 ms countdown on every keystroke, with no repeat period.
            // Typing "bus 12" quickly therefore sends one query, 500 ms after the last key, rather
            // than six.
            timer.Change(500, Timeout.Infinite);
        }

        /// <summary>
        /// Event handler for gallery selection change, when a new item is selected it
        /// brings the user over to the Selection page. We respond to this instead of the
        /// navigation event of the page since by the time that one is triggered the vehicle
        /// object is not yet assigned.
        /// </summary>
        private void cvVehicleResults_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Check if the user clicked on an item
            if (e.CurrentSelection.Count > 0)
            {
                // Holds null if the selected item is not a Vehicle.
                SelectedVehicle = e.CurrentSelection.First() as Vehicle;
                // Clearing the selection lets the same vehicle be picked again after returning
                // from SelectionPage. This raises SelectionChanged once more with an empty
                // selection, which the Count check above ignores.
                cvVehicleResults.SelectedItem = null;
                // Assigns a new list instance holding the current results, so the view rebinds to
                // them.
                cvVehicleResults.ItemsSource = new List<Vehicle>(vehicles);
                // Not awaited, so the handler returns while navigation to the vehicle's page goes
                // on.
                Navigation.PushAsync(new SelectionPage(SelectedVehicle));
            }
        }

        /// <summary>
        /// Event handler for Select-button (currently unused) incase we need it back at some point.
        /// </summary>
        private void btnSelectVehicle_Clicked(object sender, EventArgs e)
        {
            // Passes whatever SelectedVehicle holds, which stays null until a result has been
            // selected.
            Navigation.PushAsync(new SelectionPage(SelectedVehicle));
        }

        /// <summary>
        /// Event handler for the toolbar "load" button. Used to open a file explorer to choose
        /// and load a data or legacy .cfd data file.
        /// </summary>
        private async void load_Clicked(object sender, EventArgs e)
        {
            // Define what types of file to load, depending on platform. 
            var customFileType = new FilePickerFileType(
                new Dictionary<DevicePlatform, IEnumerable<string>>
                {
                    { DevicePlatform.iOS, new[] { "public.dataviewer.ralneren.extension"} }, // UTType values
                    { DevicePlatform.Android, new[] { "application/cfdataviewer" } }, // MIME type
                    { DevicePlatform.WinUI, new[] { ".cfd" } }, // file extension
                    { DevicePlatform.Tizen, new[] { "*/*" } },
                    { DevicePlatform.macOS, new[] { "cfd"  } }, // UTType values
                });

            // Result holding the chosen file.
            var result = await Microsoft.Maui.Storage.FilePicker.Default.PickAsync(new PickOptions
            {
                PickerTitle = "Please select a signalcollection",
                FileTypes = customFileType,
            });

            // PickAsync returns null when the user cancels the picker, and nothing is opened then.
            if (result != null)
            {
                // Read the source stream 
                var source = await result.OpenReadAsync();

                // A file that is no signal collection opens nothing.
                var model = await SignalsPageModel.FromStream(source);
                if (model == null)
                    return;

                // Create the entry point page instance with the loaded signal collection.
                var page = new SignalsPage(model);

                // Open the new page.
                Navigation.PushAsync(page);
            }
        }
    }
}
