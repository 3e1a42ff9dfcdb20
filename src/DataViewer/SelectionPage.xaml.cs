/*
 * Lets the user pick one vehicle's mission by searching its dates or reference, download a
 * mission's raw data as a zip, or open a saved signal collection from a file. A one-shot timer
 * loads the vehicle's missions from DataService. Each search keystroke restarts that timer, so
 * reloading waits for a pause in typing. The textChanged flag makes the timer callback skip the
 * fetch when the search has not changed. The chosen time zone is set on every loaded mission and
 * handed to SignalsPage when a mission or file is opened.
 */
using CommunityToolkit.Maui.Storage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
namespace DataViewer;

public partial class SelectionPage : ContentPage
{
    private string searchText = "";
    /// <summary>
    /// Starts true so that the first timer firing, 10 ms after construction, loads the list.
    /// </summary>
    private bool textChanged = true;
    List<Mission> missions;
    Mission selectedMission;
    Vehicle selectedVehicle;
    Timer timer;
    TimeZoneInfo timeZone = TimeZoneInfo.Utc;

    public SelectionPage(Vehicle vehicle)
    {
        InitializeComponent();
        this.SelectedVehicle = vehicle;
        // Created without a due time, so it does not fire until Change is called; the callback
        // runs off the UI thread, which is why list updates go through Dispatcher.Dispatch.
        this.timer = new Timer(new TimerCallback(RefreshMissionList));
        this.BindingContext = this.SelectedVehicle;
        // Fires once after 10 ms; an infinite period means no repeat.
        timer.Change(10, Timeout.Infinite);
        this.Title = "Date Selection - " + vehicle.VehicleName;

        tzpTimeZone.ItemsSource = TimeZoneInfo.GetSystemTimeZones();
        // Starts at UTC, matching the initial value of the timeZone field.
        tzpTimeZone.SelectedItem = TimeZoneInfo.Utc;
    }

    public Vehicle SelectedVehicle { get => selectedVehicle; set => selectedVehicle = value; }
    public Mission SelectedMission { get => selectedMission; set => selectedMission = value; }
    

    private async void RefreshMissionList(object state)
    {
        if (textChanged == true)
        {

            // Cleared before the await, so a keystroke during the fetch sets it again and the next
            // firing fetches anew.
            textChanged = false;
            try
            {
                missions = await DataService.GetMissions(SelectedVehicle.Imei);
                if (missions != null && missions.Count > 0)
                {
                    foreach (Mission m in missions)
                    {
                        m.TimeZone = timeZone;
                    }
                    // The filter runs over the full cached list each time, so clearing the search
                    // shows every mission again.
                    Dispatcher.Dispatch(() => cvMissionResults.ItemsSource = missions.FindAll(MatchesSearch));
                }
                else
                {
                    // A null or empty result clears the shown list.
                    Dispatcher.Dispatch(() => cvMissionResults.ItemsSource = new Mission[] { });
                }
            }
            catch (Exception)
            {

            }
        }
    }
        

    private void tzpTimeZone_SelectedItemChanged(object sender, EventArgs e)
    {
        // Stored so that later fetches and opened missions use the new zone; cached missions are
        // updated in place without fetching again.
        timeZone = (TimeZoneInfo)tzpTimeZone.SelectedItem;
        if (missions != null)
        {
            foreach (Mission m in missions)
            {
                m.TimeZone = timeZone;
            }
            Dispatcher.Dispatch(() => cvMissionResults.ItemsSource = missions.FindAll(MatchesSearch));
        }
    }

    private bool MatchesSearch(Mission m)
    {
        if (!string.IsNullOrEmpty(searchText))
        {
            // Matching is case-sensitive, on the default ToString of the dates rather than the
            // displayed strings; a mission without a Reference matches on its dates alone.
            if (!m.StartDate.ToString().Contains(searchText) && !m.EndDate.ToString().Contains(searchText) && m.Reference?.Contains(searchText) != true)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Each keystroke pushes the due time back to 500 ms. For example, keys typed 200 ms apart
    /// trigger one load, 500 ms after the last key.
    /// </summary>
    private async void sbMissions_TextChanged(object sender, TextChangedEventArgs e)
    {
        searchText = e.NewTextValue;
        textChanged = true;
        timer.Change(500, Timeout.Infinite);
    }

    private async void cvMissionResults_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (e.CurrentSelection.Count > 0)
        {
            try
            {
                SelectedMission = e.CurrentSelection.First() as Mission;
                // Clearing the selection lets the same mission be tapped again. The selection
                // event it raises has no items and is ignored by the count check.
                cvMissionResults.SelectedItem = null;
                await Navigation.PushAsync(new SignalsPage(SelectedVehicle, SelectedMission, timeZone));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
    }

    private async void Button_Clicked(object sender, EventArgs e)
    {
        Console.WriteLine(sender);
        Button button = sender as Button;
        if (button != null && button.BindingContext is Mission)
        {
            Mission mission = button.BindingContext as Mission;
            // The spinner covers only the download, not the save dialog that follows.
            aiDownloading.IsRunning = true;
            // The stream is disposed when the method ends, after SaveAsync has written it.
            using var stream = await DataService.GetRawData(SelectedVehicle.Imei, mission.DataSetId);
            aiDownloading.IsRunning = false;
            // The "s" format gives a sortable timestamp; its colons, which no file name on Windows
            // may hold, become dashes in the suggested file name.
            var result = await FileSaver.Default.SaveAsync(SelectedVehicle.Imei + "_" + mission.StartDate.ToString("s").Replace(':', '-') + ".zip", stream);
            _ = result.IsSuccessful;
        }
    }

    private async void load_Clicked(object sender, EventArgs e)
    {
        // Per-platform file type filters for the picker: uniform type identifiers, MIME types or
        // file extensions.
        var customFileType =
            new FilePickerFileType
            (new Dictionary<DevicePlatform, IEnumerable<string>>
                {
                { DevicePlatform.iOS, new[] { "public.dataviewer.ralneren.extension" } },
                { DevicePlatform.Android, new[] { "application/cfdataviewer" } },
                { DevicePlatform.WinUI, new[] { ".cfd" } },
                { DevicePlatform.Tizen, new[] { "*/*" } },
                { DevicePlatform.macOS, new[] { "cfd"} },
            });

        var options = new PickOptions
        {
            PickerTitle = "Please select a signalcollection",
            FileTypes = customFileType
        };
        var result = await FilePicker.Default.PickAsync(options);
        if (result != null)
        {
            SignalsPageModel model = await SignalsPageModel.FromStream(await result.OpenReadAsync());
            // A null model leaves the user on this page.
            if (model == null)
                return;
            // The loaded model is given this page's vehicle before SignalsPage opens it.
            model.SelectedVehicle = SelectedVehicle;
            Navigation.PushAsync(new SignalsPage(model));
        }
    }
}
