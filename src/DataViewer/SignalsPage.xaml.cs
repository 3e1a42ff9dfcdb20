/*
 * Lets a user search one vehicle's signals, pick some for a graph, and follow mission routes on a
 * map. Search input is debounced through a one-shot timer, which loads the signal list once from
 * DataService and filters it on the UI thread. Picks go into the page model, and its
 * PropertyChanged events push signals, samples and positions into the graph and map. Routes are
 * built once per mission id and cached, and the marker time highlights one route and pins its
 * latest position. Data can be exported as semicolon CSV, and selections are saved and loaded
 * through the model's stream methods.
 */
using CommunityToolkit.Maui.Storage;

namespace DataViewer;

public partial class SignalsPage : ContentPage
{
    /// <summary>
    /// Fetched once and kept; later searches only refilter it, and it is refetched only while null
    /// or empty.
    /// </summary>
    List<SignalMinMax> signals;
    Mission selectedMission;
    System.Threading.Timer timer;

    public SignalsPageModel PageModel { get; set; } = new SignalsPageModel();
    string searchText = "";
    /// <summary>
    /// Starts true so the first timer tick fills the list before anything is typed.
    /// </summary>
    bool textChanged = true;
    bool mapShown = true;

    Mapsui.UI.Maui.MapView mapView = new Mapsui.UI.Maui.MapView();
    Mapsui.UI.Maui.MapControl map = new Mapsui.UI.Maui.MapControl();
	/// <summary>
	/// One polyline per mission id, built the first time that id appears in the model's locations
	/// and never rebuilt afterwards.
	/// </summary>
	Dictionary<long, Mapsui.UI.Maui.Polyline> routes = new Dictionary<long, Mapsui.UI.Maui.Polyline>();

	/// <summary>
	/// -1 means no route is highlighted; DrawMapElements colours the route with this id bright red.
	/// </summary>
	long CurrMissionId = -1;

	public SignalsPage(SignalsPageModel spm)
	{
		InitializeComponent();
		this.PageModel = spm;

		// The tile layer goes onto the control's map, which is then shared with the visible view.
		map.Map?.Layers.Add(Mapsui.Tiling.OpenStreetMap.CreateTileLayer());
		cvMap.Content = mapView;
		mapView.Map = map.Map;

		gcGraph.BindingContext = this;

		this.dtpFrom.BindingContext = this.PageModel;
		this.dtpTo.BindingContext = this.PageModel;

        this.aiFetchData.BindingContext = this.PageModel;

		this.tzpTimeZone.ItemsSource = TimeZoneInfo.GetSystemTimeZones();
        pLanguage.SelectedIndex = 0;
        pScale.SelectedIndex = 0;
		tzpTimeZone.SelectedItem = spm.TimeZone;

        this.PageModel.PropertyChanged += PageModel_PropertyChanged;
		// The model fetches from its start, so what it holds before this page listens is handed
		// on here: the selected signals and their samples to the graph, the positions to the map.
		gcGraph.Signals = this.PageModel.SelectedSignals;
		gcGraph.Data = this.PageModel.Data;
		if (this.PageModel.Locations.Count > 0)
			PageModel_PropertyChanged(this.PageModel, new System.ComponentModel.PropertyChangedEventArgs("Locations"));
		gcGraph.SignalClicked += GcGraph_SignalClicked;

		// Created without a due time; the Change call makes it fire once after 10 ms to load the
		// initial list, and typing reschedules it.
		this.timer = new System.Threading.Timer(RefreshSignalsList);
        this.timer.Change(10, Timeout.Infinite);
        gcGraph.Invalidate();

		this.Title = "Signal Selection - " + spm.SelectedVehicle.VehicleName;
	}

	/// <summary>
	/// Builds a fresh model that covers exactly the mission's start and end.
	/// </summary>
	public SignalsPage(Vehicle vehicle, Mission mission, TimeZoneInfo timezone) : this(new SignalsPageModel()
	{ SelectedVehicle = vehicle, From = mission.StartDate, To = mission.EndDate, TimeZone = timezone })
    {
	}

	async void GcGraph_SignalClicked(object sender, SignalClickedEventArgs e)
	{
		// The sheet returns the tapped button text; Close or dismissing matches no case, so
		// nothing happens.
		string action = await this.DisplayActionSheet(this.PageModel.Language.Equals(LANGUAGES.deutsch.ToString()) ? e.Signal.NameDE : e.Signal.NameEN, "Close", "Delete", "Up", "Edit", "Down");

		switch(action)
		{
			case "Delete":
				this.PageModel.RemoveSelectedSignal(e.Signal);
				break;
            case "Edit":
                this.Navigation.PushAsync(new SignalDetailPage(e.Signal));
                break;
			case "Up":
				this.PageModel.SignalToFront(e.Signal);
				break;
            case "Down":
				this.PageModel.SignalToBottom(e.Signal);
				break;
        }
	}

	private void PageModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
	{
		if (e.PropertyName == "From" || e.PropertyName == "To")
		{
            gcGraph.Invalidate();
        }

		if(e.PropertyName == "SelectedSignals")
		{
			gcGraph.Signals = this.PageModel.SelectedSignals;
			gcGraph.Invalidate();
        }

        if (e.PropertyName == "Data")
        {
            gcGraph.Data = PageModel.Data;
            gcGraph.Invalidate();
        }

        // Only mission ids without a cached route get a polyline; the dictionary is locked while
        // enumerated, and the model's code that takes the same lock is held off.
        if (e.PropertyName == "Locations")
		{
			var allLocations = PageModel.Locations;
			lock (allLocations)
			{
				foreach (long key in allLocations.Keys)
                {
					if (!routes.ContainsKey(key))
					{
						var route = new Mapsui.UI.Maui.Polyline
						{
							StrokeWidth = 4,
							StrokeColor = Colors.DarkRed,
							IsClickable = false
						};
						foreach (Location loc in allLocations[key])
						{
							route.Positions.Add(new Mapsui.UI.Maui.Position(loc.Lat, loc.Lng));
						}
						routes[key] = route;
					}
                }
            }
			DrawMapElements();
        }

        // Picks the latest position at or before the marker across all missions, e.g. positions at
        // 10:00, 10:05 and 10:10 with marker 10:07: 10:00 is taken, then 10:05, and 10:10 is
        // skipped as later than the marker.
        if (e.PropertyName == "MarkerTime")
		{
			var locations = PageModel.Locations;
			Location loc = null;
            long missionId = 0;
			lock (locations)
			{
				foreach (long key in locations.Keys) {
					foreach (Location location in locations[key])
					{
						if (loc == null || (loc.Time < location.Time))
						{
							if (location.Time <= PageModel.MarkerTime)
							{
								loc = location;
								missionId = key;
							}
						}
					}
                }
			}
			if(loc != null)
			{
				this.CurrMissionId = missionId;
				this.mapView.Pins.Clear();
				this.mapView.Pins.Add(new Mapsui.UI.Maui.Pin { Position = new Mapsui.UI.Maui.Position(loc.Lat, loc.Lng), Label = PageModel.MarkerTime.ToLongTimeString() });
				DrawMapElements();
			} else
			{
                // With no position before the marker, the pin and highlight are cleared, but
                // routes stay on the map.
                this.CurrMissionId = -1;
                this.mapView.Pins.Clear();
                foreach (var route in routes.Values)
                    route.StrokeColor = Colors.DarkRed;
            }
		}
    }

	/// <summary>
	/// Shows cached routes only for missions in the model's time range and never removes drawables
	/// here; the view re-zooms only when a route was newly added.
	/// </summary>
	void DrawMapElements()
	{
        bool changed = false;
        foreach (Mission m in this.PageModel.MissionsInTimerange)
        {
			if(routes.ContainsKey(m.DataSetId))
			{
				if (m.DataSetId == CurrMissionId)
					routes[m.DataSetId].StrokeColor = Colors.Red;
				else
					routes[m.DataSetId].StrokeColor = Colors.DarkRed;

				if (!this.mapView.Drawables.Contains(routes[m.DataSetId]))
                {
                    this.mapView.Drawables.Add(routes[m.DataSetId]);
                    changed = true;
                }
            }
        }
		if(changed)
		{
			Mapsui.MRect extent = null;
			foreach (var drawable in mapView.Drawables)
			{
				// Polylines without coordinates are skipped; the rest are merged into one box,
				// grown by a factor of 1.2 so routes keep a margin.
				if (drawable.Feature.Geometry.Coordinates.Length > 0)
				{
					if (extent == null)
						extent = drawable.Feature.Extent;
					else
						extent = new Mapsui.MRect(new List<Mapsui.MRect> { extent, drawable.Feature.Extent });
				}
			}
			if(extent != null)
			{
				extent = extent.Multiply(1.2);
                this.mapView.Map.Navigator.ZoomToBox(extent);
            }
		}
    }

	/// <summary>
	/// Runs on a timer thread, so the list is only touched through the Dispatcher.
	/// </summary>
	async void RefreshSignalsList(object state)
	{
		if (this.textChanged)
		{
			// Cleared before the await, so text typed during the fetch sets it again and the
			// rescheduled tick refilters.
			this.textChanged = false;
			try
			{
				if (this.signals == null || this.signals.Count == 0)
					this.signals = await DataService.GetSignals(this.PageModel.SelectedVehicle.Imei);
				if (this.signals != null && this.signals.Count > 0)
				{
                    this.Dispatcher.Dispatch(() =>
                    {
                        // Drops signals whose minimum is not below their maximum; the search text
                        // is split into lowercase words, and every word must occur in Searchable,
                        // e.g. "oil temp" matches "Engine Oil Temp".
                        this.cvSignalsResults.ItemsSource = this.signals.FindAll(s => s.MinRawValue < s.MaxRawValue && (String.IsNullOrEmpty(this.searchText) || this.searchText.ToLower().Split(' ', StringSplitOptions.RemoveEmptyEntries).All(st => s.Searchable.ToLower().Contains(st))));
                    });
                } else
				{
                    this.Dispatcher.Dispatch(() =>
					{
						this.cvSignalsResults.ItemsSource = new Signal[] { };
                    });
                }
			} catch(Exception e)
			{
                // Errors are only logged; a failed fetch leaves the cache empty, so the next
                // search tries again.
                Console.WriteLine(e.Message);
            }
		}
	}

    /// <summary>
    /// Writes one column per signal with its English name and one row per distinct sample time
    /// within From to To; the SortedSet sorts the times and drops duplicates.
    /// </summary>
    async void SaveAsCSV(bool fillGaps)
    {
        MemoryStream memoryStream = new MemoryStream();
		StreamWriter sw = new StreamWriter(memoryStream);
		SortedSet<DateTime> timestamps = new SortedSet<DateTime>();
        lock (PageModel.Data)
        {
			sw.Write("TIME;");
			foreach(Signal s in PageModel.Data.Keys)
			{
				sw.Write(s.NameEN);
				sw.Write(";");
				foreach (var samplesByMission in PageModel.Data.Values)
					foreach (var list in samplesByMission.Values) 
						foreach(Data d in list)
						{
							if(d.TimeStamp >= this.PageModel.From && d.TimeStamp <= this.PageModel.To)
								timestamps.Add(d.TimeStamp);
						}
			}
			sw.WriteLine();
			Dictionary<Signal, double> fill = new Dictionary<Signal, double>();
			foreach (var timestamp in timestamps)
			{
				sw.Write(timestamp.ToShortDateString() + " " + timestamp.ToLongTimeString());
                sw.Write(";");
                foreach (Signal s in PageModel.Data.Keys)
                {
					bool found = false;
                    // Needs an exact timestamp match and stops at the first one, so a signal
                    // without a sample at that time leaves its cell empty unless gaps are filled.
                    foreach (var list in PageModel.Data[s].Values)
                    {
                        foreach (Data d in list)
                        {
                            if (timestamp == d.TimeStamp)
							{
								sw.Write(d.Value);
								if(fillGaps)
									fill[s] = d.Value;
                                found = true;
                                break;
							}
							else if (found)
								break;
                        }
                        if (found)
                            break;
                    }
					// Gap filling repeats the last value written for that signal, e.g. samples at
					// 1s and 3s give the 1s value again in the 2s row; cells before a signal's
					// first value stay empty.
					if (fillGaps && !found && fill.ContainsKey(s))
						sw.Write(fill[s]);
                    sw.Write(";");
                }
				sw.WriteLine();
			}
        }
		// Flushing moves the writer's buffer into the stream, and rewinding lets the saver read it
		// from the start.
		sw.Flush();
		memoryStream.Position = 0;
        await CommunityToolkit.Maui.Storage.FileSaver.Default.SaveAsync("data.csv", memoryStream);
	}

	async void map_Clicked(object sender, EventArgs e)
	{
        // A zero length collapses the map pane; Star gives it its share of space again.
        mapShown = !mapShown;
        if (mapShown)
			tpvView.Pane2Length = GridLength.Star;
		else
			tpvView.Pane2Length = 0;
    }

	async void csv_Clicked(object sender, EventArgs e)
	{
		// The export button always fills gaps.
		SaveAsCSV(true);
    }

	async void save_Clicked(object sender, EventArgs e)
	{
		var stream = this.PageModel.ToStream();
        await CommunityToolkit.Maui.Storage.FileSaver.Default.SaveAsync("*.cfd", stream);
    }

    async void load_Clicked(object sender, EventArgs e)
    {
		FilePickerFileType customFileType = new FilePickerFileType(
			new Dictionary<DevicePlatform, IEnumerable<string>>
			{
				{ DevicePlatform.iOS, new[] { "public.dataviewer.ralneren.extension" } },
				{ DevicePlatform.Android, new[] { "application/cfdataviewer" } },
				{ DevicePlatform.WinUI, new[] { ".cfd" } },
				{ DevicePlatform.Tizen, new[] { "*/*" } },
				{ DevicePlatform.macOS, new[] { "cfd" } },
			});
		PickOptions options = new PickOptions
		{
			PickerTitle = "Please select a signalcollection",
			FileTypes = customFileType,
		};
		var res = await FilePicker.Default.PickAsync(options);
		if(res != null)
		{
			// Loaded signals are added to the current selection rather than replacing it; an
			// unreadable file yields null and is ignored.
			var loaded = await SignalsPageModel.FromStream(await res.OpenReadAsync());
			if (loaded == null)
				return;
			foreach (var signal in loaded.SelectedSignals)
				this.PageModel.AddSelectedSignal(signal);
		}
    }

	private async void sbSignals_TextChanged(object sender, TextChangedEventArgs e)
	{
		this.searchText = e.NewTextValue;
		textChanged = true;
        // Each keystroke moves the single tick 500 ms further out, so the list is filtered only
        // after typing pauses.
        this.timer.Change(500, Timeout.Infinite);
    }

	private async void cvSignalsResults_SelectionChanged(object sender, SelectionChangedEventArgs e)
	{
		if (e.CurrentSelection.Count > 0)
		{
			var s = (Signal)e.CurrentSelection[0];
			// Clearing the selection lets the same signal be tapped again; the resulting event has
			// an empty selection and falls through the check.
			cvSignalsResults.SelectedItem = null;
            this.PageModel.AddSelectedSignal(s);
        }
	}

	private void pLanguage_SelectedIndexChanged(object sender, EventArgs e)
	{
		this.PageModel.Language = pLanguage.SelectedItem.ToString();
		gcGraph.Invalidate();
	}

	private void pScale_SelectedIndexChanged(object sender, EventArgs e)
	{
		// Any picker entry starting with "global" selects one shared scale; everything else scales
		// each signal on its own.
		this.PageModel.Scale = pScale.SelectedItem.ToString().StartsWith("global") ? SCALES.Global : SCALES.Individual;
		gcGraph.Invalidate();
	}

	void tzpTimeZone_SelectedItemChanged(object sender, EventArgs e)
	{
        this.PageModel.TimeZone = (TimeZoneInfo)tzpTimeZone.SelectedItem;
        gcGraph.Invalidate();
    }
}
