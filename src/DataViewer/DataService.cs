/*
 * Fetches fleet vehicles, missions, CAN signal definitions, signal samples and GPS locations from
 * a REST service and turns the JSON replies into the plain data types declared here. Every request
 * goes through one shared HttpClient. Its base address, bearer token and timeout are fixed when
 * DataService is first used. Time ranges are sent in the URL path as UTC round-trip strings. Each
 * sample time is kept as a start moment plus a microsecond offset, which TimeStamp turns back into
 * a DateTime.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace DataViewer
{
    /// <summary>
    /// Describes one CAN signal. Two instances count as equal when their SignalId matches, whatever
    /// their other fields hold, so lists and hash sets compare signals by id alone.
    /// </summary>
    public class Signal
    {
        int signalId;
        int canInterface;
        string swPartNumber;
        string unitMetric;
        string nameDE;
        string nameEN;
        string nameFR;
        int signalLength;
        bool signed;
        float offset;
        float factor;
        ulong? undefValue;


        public int SignalId { get => signalId; set => signalId = value; }
        public int CanInterface { get => canInterface; set => canInterface = value; }
        public string SwPartNumber { get => swPartNumber; set => swPartNumber = value; }
        public string UnitMetric { get => unitMetric; set => unitMetric = value; }
        public string NameDE { get => nameDE; set => nameDE = value; }
        public string NameEN { get => nameEN; set => nameEN = value; }
        public string NameFR { get => nameFR; set => nameFR = value; }
        public int SignalLength { get => signalLength; set => signalLength = value; }
        public bool Signed { get => signed; set => signed = value; }
        public float Offset { get => offset; set => offset = value; }
        public float Factor { get => factor; set => factor = value; }
        public ulong? UndefValue { get => undefValue; set => undefValue = value; }

        /// <summary>
        /// Joins id, interface, part number, unit and the three names with pipes so one text search
        /// can hit any of them, and null text becomes empty; e.g. id 5, interface 1, part "A" and
        /// no unit or names give "5|1|A||||".
        /// </summary>
        public string Searchable 
        {
            get => SignalId + "|" + CanInterface + "|" + SwPartNumber + "|" + (UnitMetric == null ? "" : UnitMetric) + "|" + (NameDE == null ? "" : NameDE)
                 + "|" + (NameEN == null ? "" : NameEN) + "|" + (NameFR == null ? "" : NameFR); 
        }

        public override bool Equals(object? obj)
        {
            if (!(obj is Signal))
                return false;

            return (obj as Signal).SignalId == SignalId;
        }

        /// <summary>
        /// Returns the id itself so hashing agrees with Equals, which also compares ids only.
        /// </summary>
        public override int GetHashCode()
        {
            return SignalId;
        }
    }

    public class SignalMinMax: Signal
    {
        double minRawValue;
        /// <summary>
        /// Defaults to 1, so when the JSON leaves both bounds out the raw range is 0 to 1.
        /// </summary>
        double maxRawValue = 1.0f;

        public double MinRawValue { get => minRawValue; set => minRawValue = value; }
        public double MaxRawValue { get => maxRawValue; set => maxRawValue = value; }
    }

    public class Data
    {
        int datasetId;
        DateTime start;
        long ticks;
        double value;
        double rawValue;

        public int DatasetId { get => datasetId; set => datasetId = value; }
        public DateTime Start { get => start; set => start = value; }
        public long Ticks { get => ticks; set => ticks = value; }
        public double Value { get => value; set => this.value = value; }
        public double RawValue { get => rawValue; set => rawValue = value; }

        /// <summary>
        /// Ticks holds microseconds after Start, and dividing by 1000 gives milliseconds; e.g.
        /// Ticks 2,500,000 puts the sample 2.5 s after Start.
        /// </summary>
        public DateTime TimeStamp { get => Start.AddMilliseconds((double)Ticks/1000); }

    }

    /// <summary>
    /// One GPS fix. Time comes from the reply, while TimeStamp is rebuilt from Start and the
    /// microsecond Ticks in the same way as for Data.
    /// </summary>
    public class Location
    {
        int datasetId;
        DateTime start;
        long ticks;
        DateTime time;
        double lat;
        double lng;
        double course;
        double speed;

        public int DatasetId { get => datasetId; set => datasetId = value; }
        public DateTime Start { get => start; set => start = value; }
        public long Ticks { get => ticks; set => ticks = value; }
        public DateTime Time { get => time; set => time = value; }
        public double Lat { get => lat; set => lat = value; }
        public double Lng { get => lng; set => lng = value; }
        public double Course { get => course; set => course = value; }
        public double Speed { get => speed; set => speed = value; }
        public DateTime TimeStamp { get => Start.AddMilliseconds(Ticks/1000d); }
    }

    class DataService
    {
        static HttpClientHandler handler = new HttpClientHandler();

        /// <summary>
        /// Built once by the static initializer, so the token read here is the one present when
        /// DataService is first used, and every later request keeps it. Requests time out only
        /// after 30 minutes.
        /// </summary>
        static HttpClient client = new HttpClient(handler)
        {
            BaseAddress = new Uri(Environment.GetEnvironmentVariable("CONNECTED_FLEET_DATA_URL") ?? "https://connected.fleet.example/api/fleet/v1/firehub/interface/data/"),
            DefaultRequestHeaders =
                    {
                        Authorization = new AuthenticationHeaderValue("Bearer", LoginPage.auth.LoginData.authToken)
                    },
            Timeout = TimeSpan.FromMinutes(30)
        };

        /// <summary>
        /// Searches vehicles by free text. The query is escaped for the URL, and a null query is
        /// sent as empty.
        /// </summary>
        public async static Task<List<Vehicle>> GetVehicles(string query)
        {
            var content = (await client.GetAsync("vehicle?q=" + Uri.EscapeDataString(query ?? ""))).Content;
            var json = await content.ReadAsStringAsync();
            return JsonConvert.DeserializeObject<List<Vehicle>>(json);
        }

        public async static Task<List<Mission>> GetMissions(string imei)
        {
            var content = (await client.GetAsync("vehicle/" + imei + "/missions")).Content;
            var json = await content.ReadAsStringAsync();
            var missions = JsonConvert.DeserializeObject<List<Mission>>(json);

            foreach (var mission in missions)
            {
                // Relabels each start date as UTC without shifting its clock value, so later
                // conversions to local time treat it as UTC.
                mission.StartDate = new DateTime(mission.StartDate.Ticks, DateTimeKind.Utc);
            }
            return missions;
        }
        /// <summary>
        /// Returns the response body as an unread stream, which the caller must read and dispose.
        /// </summary>
        public async static Task<Stream> GetRawData(string imei, long datasetId)
        {
            return await (await client.GetAsync("vehicle/" + imei + "/missions/" + datasetId)).Content.ReadAsStreamAsync();
        }
        /// <summary>
        /// The path here carries no times, while the overload below appends both ends of a range as
        /// UTC round-trip strings.
        /// </summary>
        public async static Task<List<SignalMinMax>> GetSignals(string imei)
        {
            var content = (await client.GetAsync("vehicle/" + imei + "/canbus")).Content;
            var json = await content.ReadAsStringAsync();
            return JsonConvert.DeserializeObject<List<SignalMinMax>>(json);
        }

        public async static Task<List<SignalMinMax>> GetSignals(string imei, DateTime from, DateTime to)
        {
            var content = (await client.GetAsync("vehicle/" + imei + "/canbus/" + from.ToUniversalTime().ToString("o") + "/" + to.ToUniversalTime().ToString("o"))).Content;
            var json = await content.ReadAsStringAsync();
            return JsonConvert.DeserializeObject<List<SignalMinMax>>(json);
        }

        /// <summary>
        /// Fetches the samples of one signal between from and to, then repeats the last sample at
        /// time to so the returned series reaches the end of the requested range.
        /// </summary>
        public async static Task<List<Data>> GetData(string imei, int signal, DateTime from, DateTime to)
        {
            string url = "vehicle/" + imei + "/signals/" + signal + "/" + from.ToUniversalTime().ToString("o") + "/" + to.ToUniversalTime().ToString("o");
            List<Data> values = JsonConvert.DeserializeObject<List<Data>>(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            // At least one sample is needed here, because Last throws on an empty list.
            Data last = values.Last();
            // DateTime ticks are 100 ns, so dividing by 10 gives microseconds after the last
            // sample's Start, the unit TimeStamp expects; e.g. to one second after Start gives
            // 10,000,000 / 10 = 1,000,000 µs, so TimeStamp equals to.
            Data data = new Data() { DatasetId = last.DatasetId, RawValue = last.RawValue, Start = last.Start, Value = last.Value, Ticks = (to.Ticks-last.Start.Ticks) / 10 };
            values.Add(data);
            return values;
        }

        /// <summary>
        /// Fetches the GPS fixes between from and to, sending both ends as UTC round-trip strings.
        /// The list is returned as the service sent it.
        /// </summary>
        public async static Task<List<Location>> GetLocations(string imei, DateTime from, DateTime to)
        {
            string url = "vehicle/" + imei + "/location/" + from.ToUniversalTime().ToString("o") + "/" + to.ToUniversalTime().ToString("o");
            List<Location> locations = JsonConvert.DeserializeObject<List<Location>>(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            return locations;
        }
    }
}
