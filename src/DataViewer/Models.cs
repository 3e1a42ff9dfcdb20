/*
 * Holds the state behind a signal-viewing page and keeps fetched data in step with it. UISignal
 * copies a signal's fields and gives each signal a fixed chart colour. SignalsPageModel holds the
 * chosen vehicle, time range, time zone, language, scale and ordered signal list, and its setters
 * raise change notices and set a dirty flag. A background thread started in the constructor polls
 * that flag, loads the vehicle's missions, then fetches and caches data and locations per mission
 * in the range, abandoning a pass once the flag is set again. ToStream and FromStream write and
 * read the selection as key=value lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;



using Microsoft.Maui.Graphics;
using System.ComponentModel;
using System.Collections.Concurrent;

namespace DataViewer
{
    /// <summary>
    /// Adds a display colour to a signal's fields. The copying constructors take over each field
    /// one by one, so a field added to the signal types is carried over only once it is copied here
    /// too.
    /// </summary>
    public class UISignal : SignalMinMax
    {
        public UISignal() : base()
        {
            // Seeding with SignalId gives a signal the same colour in every instance. Each channel
            // is drawn from 0 to 199, so no colour reaches full brightness.
            Random r = new Random(SignalId);
            Color = Color.FromRgb((byte)r.Next(200), (byte)r.Next(200), (byte)r.Next(200));
        }

        public UISignal(Signal s)
        {
            this.SignalId = s.SignalId;
            this.CanInterface = s.CanInterface;
            this.Factor = s.Factor;
            this.NameDE = s.NameDE;
            this.NameEN = s.NameEN;
            this.NameFR = s.NameFR;
            this.Offset = s.Offset;
            this.SignalLength = s.SignalLength;
            this.Signed = s.Signed;
            this.SwPartNumber = s.SwPartNumber;
            this.UndefValue = s.UndefValue;
            this.UnitMetric = s.UnitMetric;

            Random r = new Random(SignalId);
            Color = Color.FromRgb((byte)r.Next(200), (byte)r.Next(200), (byte)r.Next(200));
        }

        public UISignal(SignalMinMax s)
        {
            this.SignalId = s.SignalId;
            this.CanInterface = s.CanInterface;
            this.Factor = s.Factor;
            this.NameDE = s.NameDE;
            this.NameEN = s.NameEN;
            this.NameFR = s.NameFR;
            this.Offset = s.Offset;
            this.SignalLength = s.SignalLength;
            this.Signed = s.Signed;
            this.SwPartNumber = s.SwPartNumber;
            this.UndefValue = s.UndefValue;
            this.UnitMetric = s.UnitMetric;
            // Unlike the Signal overload, this one also keeps the raw value range.
            this.MinRawValue = s.MinRawValue;
            this.MaxRawValue = s.MaxRawValue;

            Random r = new Random(SignalId);
            Color = Color.FromRgb((byte)r.Next(200), (byte)r.Next(200), (byte)r.Next(200));
        }

        public Color Color { get; set; }
    }

    /// <summary>
    /// Page state shared between UI bindings and the FetchData worker thread. The two sides
    /// coordinate through the validateData flag and through locks on the signal list and the cache
    /// dictionaries.
    /// </summary>
    public class SignalsPageModel : INotifyPropertyChanged
    {
        private DateTime fromDate = DateTime.UtcNow;
        private DateTime toDate = DateTime.UtcNow;

        private TimeSpan fromTime = TimeSpan.Zero;
        private TimeSpan toTime = TimeSpan.Zero;

        private DateTime markerTime = DateTime.UtcNow;

        private TimeZoneInfo timeZone = TimeZoneInfo.Utc;

        private string language = "english";

        /// <summary>
        /// Order matters here: signals are fetched in this order, and SignalToFront and
        /// SignalToBottom reorder it. The list is locked whenever it is added to, removed from or
        /// copied.
        /// </summary>
        private LinkedList<UISignal> selectedSignals = new LinkedList<UISignal>();

        private Vehicle selectedVehicle;

        private SCALES scale;

        /// <summary>
        /// Null until fetched. missionsImei records which vehicle the list belongs to, so a vehicle
        /// change can be noticed.
        /// </summary>
        private List<Mission> missions;
        private string missionsImei;

        /// <summary>
        /// Cache keyed by signal, then by mission DataSetId, holding that mission's data points.
        /// Locations uses the same DataSetId key.
        /// </summary>
        private Dictionary<Signal, Dictionary<long, List<Data>>> data = new Dictionary<Signal, Dictionary<long, List<Data>>>();
        private Dictionary<long, List<Location>> locations = new Dictionary<long, List<Location>>();

        /// <summary>
        /// Dirty flag: every setting change sets it, and FetchData clears it at the start of a pass
        /// and checks it between fetches to abandon a stale pass.
        /// </summary>
        private bool validateData = false;
        private bool isBusy = false;

        /// <summary>
        /// Writes a CFV1; header, then IMEI, FROM, TO and TIMEZONE, then one SIGNAL line per
        /// selected signal in list order. A vehicle must be selected. The stream is rewound so the
        /// caller reads from the start.
        /// </summary>
        public System.IO.Stream ToStream()
        {
            System.IO.Stream stream = new System.IO.MemoryStream();
            System.IO.StreamWriter sw = new System.IO.StreamWriter(stream);
            sw.WriteLine("CFV1;");
            sw.WriteLine("IMEI=" + selectedVehicle.Imei);
            // "O" is the round-trip format, which DateTime.Parse in FromStream reads back.
            sw.WriteLine("FROM=" + From.ToString("O"));
            sw.WriteLine("TO=" + To.ToString("O"));
            sw.WriteLine("TIMEZONE=" + TimeZone.ToSerializedString());
            foreach (var signal in selectedSignals)
            {
                // For signal 12 the line is SIGNAL=12; EN=name; DE=name. FromStream takes the id
                // back by splitting on '=' and then ';', so the names are not read.
                sw.WriteLine("SIGNAL=" + signal.SignalId.ToString() + "; EN=" + signal.NameEN + "; DE=" + signal.NameDE);
            }
            sw.Flush();
            stream.Position = 0;
            return stream;
        }

        private Thread dataThread;

        /// <summary>
        /// The worker starts at construction and loops for the object's lifetime. As a background
        /// thread, it does not keep the process alive.
        /// </summary>
        public SignalsPageModel()
        {
            dataThread = new Thread(FetchData);
            dataThread.IsBackground = true;
            dataThread.Start();
        }

        /// <summary>
        /// Reads what ToStream writes and returns null when the first line is not exactly CFV1;.
        /// Lines without '=' and unknown keys are skipped. The IMEI line loads the vehicle's signal
        /// list, so SIGNAL lines resolve only when they come after it, as ToStream writes them. An
        /// IMEI with no matching vehicle leaves SelectedVehicle unset.
        /// </summary>
        public static async Task<SignalsPageModel> FromStream(System.IO.Stream source)
        {
            SignalsPageModel spm = new SignalsPageModel();
            System.IO.StreamReader sr = new System.IO.StreamReader(source);
            string line = null;
            line = sr.ReadLine();
            if (line != "CFV1;")
            {
                return null;
            }

            List<SignalMinMax> signals = new List<SignalMinMax>();

            while ((line = sr.ReadLine()) != null)
            {
                string[] parts = line.Split('=');
                if (parts.Length > 1) {
                    switch (parts[0])
                    {
                        case "IMEI":
                            signals = await DataService.GetSignals(parts[1]);
                            Vehicle v = (await DataService.GetVehicles(parts[1])).Find((Vehicle v) => v.Imei.Equals(parts[1]));
                            if(v == null)
                            {
                                continue;
                            }
                            spm.SelectedVehicle = v;
                            break;
                        case "FROM":
                            spm.From = DateTime.Parse(parts[1]);
                            break;
                        case "TO":
                            spm.To = DateTime.Parse(parts[1]);
                            break;
                        case "TIMEZONE":
                            spm.TimeZone = TimeZoneInfo.FromSerializedString(parts[1]);
                            break;
                        case "SIGNAL":
                            // In "12; EN", the text before ';' is the id, here 12.
                            int signalId = int.Parse(parts[1].Split(';')[0]);
                            SignalMinMax s = signals.Find((SignalMinMax s) => s.SignalId == signalId);
                            if(s != null)
                            {
                                // The SignalMinMax is passed as a Signal, so the wrapper made in
                                // AddSelectedSignal uses the Signal constructor and does not keep
                                // the raw min and max.
                                spm.AddSelectedSignal(s);
                            }
                            break;
                    }
                }
            } 
            
            return spm;
        }

        /// <summary>
        /// A mission counts when it starts no later than To and ends no earlier than From. A
        /// mission from 07:00 to 09:00 is therefore included for a range of 08:00 to 12:00.
        /// </summary>
        public List<Mission> MissionsInTimerange
        {
            get => missions.FindAll((Mission m) => m.StartDate <= To && m.EndDate >= From);
        }

        /// <summary>
        /// Set by FetchData: true from the start of a pass until the worker finds no pending
        /// change. This setter raises no notice.
        /// </summary>
        public bool IsBusy
        {
            get => isBusy;

            set => isBusy = value;
        }

        /// <summary>
        /// Filled by the worker, which writes under a lock on this dictionary and on each inner
        /// one.
        /// </summary>
        public Dictionary<Signal, Dictionary<long, List<Data>>> Data
        {
            get => data;

            set => data = value;
        }

        /// <summary>
        /// Shown in the chosen time zone while From itself stays in UTC. Only text in the form
        /// shown is read; other text, or the text already shown, leaves From as it is.
        /// </summary>
        public string FromDateString
        {
            get => TimeZoneInfo.ConvertTimeFromUtc(From, TimeZone).ToString("G");
            set
            {
                if (value == FromDateString)
                    return;
                try
                {
                    // ParseExact with a null provider reads "G" in the current culture, the same
                    // format the getter writes.
                    From = TimeZoneInfo.ConvertTimeToUtc(DateTime.ParseExact(value, "G", null), TimeZone);
                    validateData = true;
                }
                catch(Exception e)
                {
                    // ignore
                }
            }
        }

        /// <summary>
        /// Mirrors FromDateString for To: shown in TimeZone and stored in UTC, with unparseable
        /// text ignored.
        /// </summary>
        public string ToDateString
        {
            get => TimeZoneInfo.ConvertTimeFromUtc(To, TimeZone).ToString("G");
            set
            {
                if (value == ToDateString)
                    return;
                try
                {
                    To = TimeZoneInfo.ConvertTimeToUtc(DateTime.ParseExact(value, "G", null), TimeZone);
                    validateData = true;
                }
                catch (Exception e)
                {
                    // ignore
                }
            }
        }

        /// <summary>
        /// Built from the separate date and time-of-day fields, which pickers can set on their own.
        /// The result has Kind Unspecified, and the class treats it as UTC. Only the day of
        /// fromDate counts, and a fromTime of 25:00 gives 01:00 on the following day.
        /// </summary>
        public DateTime From
        {
            get => new DateTime(fromDate.Date.Ticks + fromTime.Ticks);
            set
            {
                // Splitting keeps FromDate and FromTime in step, so all four views are notified.
                fromDate = value.Date;
                fromTime = value.TimeOfDay;
                validateData = true;
                NotifyPropertyChanged("From");
                NotifyPropertyChanged("FromDate");
                NotifyPropertyChanged("FromTime");
                NotifyPropertyChanged("FromDateString");
            }   
        }
        public DateTime To
        {
            get => new DateTime(toDate.Date.Ticks + toTime.Ticks);
            set
            {
                toDate = value.Date;
                toTime = value.TimeOfDay;
                validateData = true;
                NotifyPropertyChanged("To");
                NotifyPropertyChanged("ToDate");
                NotifyPropertyChanged("ToTime");
                NotifyPropertyChanged("ToDateString");
            }
        }

        /// <summary>
        /// Changing the date or time part alone changes From, so From and FromDateString are
        /// notified as well.
        /// </summary>
        public DateTime FromDate
        {
            get => fromDate;
            set
            {
                fromDate = value;
                validateData = true;
                NotifyPropertyChanged("From"); NotifyPropertyChanged("FromDate");
                NotifyPropertyChanged("FromDateString");
            }
        }
        public DateTime ToDate
        {
            get => toDate;
            set
            {
                toDate = value;
                validateData = true;
                NotifyPropertyChanged("To");
                NotifyPropertyChanged("ToDate");
                NotifyPropertyChanged("ToDateString");
            }
        }

        public TimeSpan FromTime
        {
            get => fromTime;
            set
            {
                fromTime = value;
                validateData = true;
                NotifyPropertyChanged("From"); NotifyPropertyChanged("FromTime");
                NotifyPropertyChanged("FromDateString");
            }
        }
        public TimeSpan ToTime
        {
            get => toTime;
            set
            {
                toTime = value;
                validateData = true;
                NotifyPropertyChanged("To");
                NotifyPropertyChanged("ToTime");
                NotifyPropertyChanged("ToDateString");
            }
        }

        /// <summary>
        /// Display only: it does not set validateData, so moving it starts no fetch.
        /// </summary>
        public DateTime MarkerTime { get => markerTime; set { markerTime = value; NotifyPropertyChanged("MarkerTime"); } }

        /// <summary>
        /// A new zone changes only how From and To are shown, so the two string properties are
        /// notified again.
        /// </summary>
        public TimeZoneInfo TimeZone { get => timeZone; set { timeZone = value; validateData = true; NotifyPropertyChanged("TimeZone"); NotifyPropertyChanged("FromDateString"); NotifyPropertyChanged("ToDateString"); } }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Replacing the list marks data stale, and the next pass drops cached data for signals not
        /// in it.
        /// </summary>
        public LinkedList<UISignal> SelectedSignals { get => selectedSignals; set { selectedSignals = value; validateData = true; NotifyPropertyChanged("SelectedSignals"); } }

        /// <summary>
        /// No notice is raised here. FetchData acts on a vehicle change by dropping the old
        /// vehicle's missions and caches.
        /// </summary>
        public Vehicle SelectedVehicle { get => selectedVehicle; set { selectedVehicle = value; validateData = true; } }

        /// <summary>
        /// Appends a new wrapper unless an equal signal is already listed, so adding twice has no
        /// effect. The lock matches the one FetchData takes to copy the list.
        /// </summary>
        public void AddSelectedSignal(Signal signal)
        {
            if (!SelectedSignals.Contains(signal))
            {
                UISignal s = new UISignal(signal);
                lock (SelectedSignals) SelectedSignals.AddLast(s);
                validateData = true;
                NotifyPropertyChanged("SelectedSignals");
            }
        }

        /// <summary>
        /// Removal goes through a newly built wrapper, so it depends on the equality the signal
        /// types define.
        /// </summary>
        public void RemoveSelectedSignal(Signal signal)
        {
            if (SelectedSignals.Contains(signal))
            {
                lock (SelectedSignals) SelectedSignals.Remove(new UISignal(signal));
                validateData = true;
                NotifyPropertyChanged("SelectedSignals");
            }
        }

        /// <summary>
        /// A language change marks data stale and notifies both IsLanguage flags again.
        /// </summary>
        public string Language
        {
            get
            {
                return language;
            }
            set
            {
                language = value;
                validateData = true;
                NotifyPropertyChanged("Language");
                NotifyPropertyChanged("IsLanguageGerman");
                NotifyPropertyChanged("IsLanguageEnglish");
            }
        }

        /// <summary>
        /// A scale change also starts a new fetch pass.
        /// </summary>
        public SCALES Scale { get => scale; 
            set { 
                scale = value; 
                validateData = true; 
                NotifyPropertyChanged("Scale"); 
            } }

        /// <summary>
        /// Exact, case-sensitive comparisons, so any other language value makes both flags false.
        /// </summary>
        public bool IsLanguageGerman { get => language.Equals("deutsch"); }
        public bool IsLanguageEnglish { get => language.Equals("english"); }

        /// <summary>
        /// Handlers run on the thread that raises the change, so notices from FetchData arrive on
        /// the worker thread.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Removes any equal entry and inserts a fresh wrapper at the head. The colour stays the
        /// same because it comes from SignalId. A signal that was not listed is simply added.
        /// </summary>
        public void SignalToFront(Signal signal)
        {
            UISignal s = new UISignal(signal);
            lock (selectedSignals)
            {
                selectedSignals.Remove(new UISignal(signal));
                selectedSignals.AddFirst(s);
            }
            validateData = true;
            NotifyPropertyChanged("SelectedSignals");
        }

        /// <summary>
        /// Like SignalToFront, but moves the signal to the end, which makes it the last signal
        /// fetched in a pass.
        /// </summary>
        public void SignalToBottom(Signal signal)
        {
            UISignal s = new UISignal(signal);
            lock (selectedSignals)
            {
                selectedSignals.Remove(new UISignal(signal));
                selectedSignals.AddLast(s);
            }
            validateData = true;
            NotifyPropertyChanged("SelectedSignals");
        }

        public Dictionary<long, List<Location>> Locations { get => locations; set => locations = value; }

        /// <summary>
        /// With a pending change it runs one pass; otherwise it clears IsBusy and sleeps 10 ms. A
        /// pass loads missions, prunes and fills the data cache, then fills Locations, blocking on
        /// each DataService task with Wait. validateData is cleared before the work, so a change
        /// made mid-pass sets it again. The inner loops then break and the next iteration starts a
        /// fresh pass, keeping entries already stored.
        /// </summary>
        private void FetchData(object args)
        {
            while (true)
            {
                if (validateData)
                {
                    if (!isBusy)
                    {
                        isBusy = true;
                        NotifyPropertyChanged("IsBusy");
                    }

                    validateData = false;
                    // Missions are fetched once for the vehicle and kept until another vehicle is
                    // selected, which drops them and what was fetched for them.
                    if (SelectedVehicle?.Imei != missionsImei)
                    {
                        missions = null;
                        lock (this.Data) this.Data.Clear();
                        lock (Locations) Locations.Clear();
                        missionsImei = SelectedVehicle?.Imei;
                    }
                    // A failed mission fetch leaves missions null, so the next pass tries again.
                    // Without missions, no data or locations are fetched.
                    if (missions == null && SelectedVehicle != null)
                    {
                        try
                        {
                            var missionFetch = DataService.GetMissions(SelectedVehicle.Imei);
                            missionFetch.Wait();
                            missions = missionFetch.Result;
                        }
                        catch (Exception e) { }
                    }

                    // Drops cached series for signals that are no longer selected.
                    lock (this.Data)
                    {
                        try
                        {
                            foreach (var signal in this.Data.Keys)
                            {
                                if (!SelectedSignals.Contains(new UISignal(signal)))
                                {
                                    this.Data.Remove(new UISignal(signal));
                                    NotifyPropertyChanged("Data");
                                }
                            }
                        }
                        catch(Exception e)
                        {
                            // ignore
                        }
                    }

                    // The user may change the list meanwhile, so the worker goes through a copy.
                    UISignal[] signals;
                    lock (selectedSignals) signals = selectedSignals.ToArray();
                    foreach (var signal in signals)
                    {
                        if (missions != null)
                        {
                            foreach (Mission mission in missions.FindAll((Mission m) => m.StartDate <= To && m.EndDate >= From))
                            {
                                // Fetches only what is not cached. The fetch runs outside the lock
                                // so readers are not held during the wait, which is why the key is
                                // checked again under the lock before storing.
                                if (!Data.ContainsKey(signal) || !Data[signal].ContainsKey(mission.DataSetId))
                                {
                                    List<Data> data = new List<Data>();
                                    try
                                    {
                                        var dataFetch = DataService.GetData(SelectedVehicle.Imei, signal.SignalId, mission.StartDate, mission.EndDate);
                                        dataFetch.Wait();
                                        data = dataFetch.Result;
                                    }
                                    catch (Exception e) { continue; }

                                    lock (this.Data)
                                    {
                                        if (!this.Data.ContainsKey(signal))
                                        {
                                            this.Data[signal] = new Dictionary<long, List<Data>>();
                                        }
                                        lock (this.Data[signal])
                                        {
                                            if (!this.Data[signal].ContainsKey(mission.DataSetId))
                                            {
                                                // The request covers the mission's time span, so
                                                // only rows tagged with this mission's DataSetId are
                                                // kept.
                                                this.Data[signal][mission.DataSetId] = data.FindAll((Data d) => d.DatasetId == mission.DataSetId);
                                                NotifyPropertyChanged("Data");
                                            }
                                        }
                                    }
                                }
                                // A change made meanwhile ends this loop. The checks below end the
                                // signal and location loops too, and the next pass restarts with
                                // the new settings.
                                if (validateData)
                                {
                                    break;
                                }
                            }
                        }

                        if (validateData)
                        {
                            break;
                        }
                    }

                    // Locations depend only on vehicle and missions, so they are cached per
                    // mission whatever signals are selected.
                    if (missions != null)
                    {
                        foreach (Mission mission in missions.FindAll((Mission m) => m.StartDate <= To && m.EndDate >= From))
                        {
                            if (!Locations.ContainsKey(mission.DataSetId))
                            {
                                List<Location> data = new List<Location>();
                                try
                                {
                                    var dataFetch = DataService.GetLocations(SelectedVehicle.Imei, mission.StartDate, mission.EndDate);
                                    dataFetch.Wait();
                                    data = dataFetch.Result;
                                }
                                catch (Exception e) { continue; }

                                lock (Locations)
                                {
                                    if (!Locations.ContainsKey(mission.DataSetId))
                                    {
                                        // Filtered to this mission's DataSetId, as for signal
                                        // data.
                                        Locations[mission.DataSetId] = data.FindAll((Location d) => d.DatasetId == mission.DataSetId);
                                        NotifyPropertyChanged("Locations");
                                    }
                                }
                            }
                            if (validateData)
                            {
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // Reached only when no change is pending, so IsBusy turns false once a pass
                    // ends without a further change. The notice is sent only when the value flips.
                    if (isBusy)
                    {
                        isBusy = false;
                        NotifyPropertyChanged("IsBusy");
                    }
                    Thread.Sleep(10);
                }
            }
        }
    }
}
