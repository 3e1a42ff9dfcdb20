// Stands in for the fleet data service (https://connected.fleet.example/api/fleet/v1/firehub/interface/data/):
// vehicles, missions, CAN signal definitions, samples and positions are read from data/*.csv and
// every answer is computed from them and the request.
using System.Globalization;
using System.IO.Compression;
using System.Text.Json.Serialization;

record Vehicle(string Imei, string VehicleName, string OrganisationName, string VehicleNumber, string Brand, string Type,
    string LicensePlate, string ModuleNumber, string Imsi, string ModuleType, string ImageUrl);

record Mission(long DataSetId, [property: JsonIgnore] string Imei, DateTime StartDate, int Duration, string Reference);

/// <summary>A signal definition; the raw range is filled in for each answer.</summary>
record SignalMinMax(int SignalId, int CanInterface, string SwPartNumber, string UnitMetric, string NameDE, string NameEN, string NameFR,
    int SignalLength, bool Signed, double Offset, double Factor, ulong? UndefValue)
{
    public double MinRawValue { get; init; }
    public double MaxRawValue { get; init; }
}

/// <summary>Ticks are microseconds from the mission start.</summary>
record Sample(Mission Mission, int SignalId, long Ticks, long RawValue)
{
    public DateTime Time => Mission.StartDate.AddTicks(Ticks * 10);
}

record Position(Mission Mission, long Ticks, double Lat, double Lng, double Course, double Speed)
{
    public DateTime Time => Mission.StartDate.AddTicks(Ticks * 10);
}

class FleetData
{
    public const string BasePath = "/api/fleet/v1/firehub/interface/data";

    readonly List<Vehicle> vehicles;
    readonly List<Mission> missions;
    readonly List<SignalMinMax> signals;
    readonly List<Sample> samples;
    readonly List<Position> positions;

    public FleetData(string folder)
    {
        // Semicolon-separated, one header line.
        IEnumerable<string[]> Rows(string file) =>
            File.ReadLines(Path.Combine(folder, file)).Skip(1).Where(l => l.Trim() != "").Select(l => l.Split(';'));
        CultureInfo ci = CultureInfo.InvariantCulture;
        DateTime Utc(string s) => DateTime.Parse(s, ci, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);

        vehicles = Rows("vehicles.csv").Select(f => new Vehicle(f[0], f[1], f[2], f[3], f[4], f[5], f[6], f[7], f[8], f[9], f[10])).ToList();
        missions = Rows("missions.csv").Select(f => new Mission(long.Parse(f[0]), f[1], Utc(f[2]), int.Parse(f[3]), f[4])).ToList();
        signals = Rows("signals.csv").Select(f => new SignalMinMax(int.Parse(f[0]), int.Parse(f[1]), f[2], f[3], f[4], f[5], f[6],
            int.Parse(f[7]), bool.Parse(f[8]), double.Parse(f[9], ci), double.Parse(f[10], ci), f[11] == "" ? null : ulong.Parse(f[11]))).ToList();
        // One row a signal and mission: a sample every StepMicros from the start, one per raw value.
        samples = Rows("samples.csv").SelectMany(f => f[3].Split(' ', StringSplitOptions.RemoveEmptyEntries).Select((raw, i) =>
            new Sample(MissionOf(long.Parse(f[0])), int.Parse(f[1]), i * long.Parse(f[2]), long.Parse(raw)))).ToList();
        positions = Rows("positions.csv").Select(f => new Position(MissionOf(long.Parse(f[0])), long.Parse(f[1]),
            double.Parse(f[2], ci), double.Parse(f[3], ci), double.Parse(f[4], ci), double.Parse(f[5], ci))).ToList();
    }

    Mission MissionOf(long id) => missions.Single(m => m.DataSetId == id);

    public void Map(WebApplication app)
    {
        var api = app.MapGroup(BasePath + "/vehicle");
        api.MapGet("", (string q) => vehicles.Where(v => Matches(v, q ?? "")).ToList());
        api.MapGet("{imei}/missions", (string imei) =>
            Answer(imei, () => missions.Where(m => m.Imei == imei).OrderBy(m => m.StartDate).ToList()));
        api.MapGet("{imei}/missions/{datasetId}", (string imei, long datasetId) =>
        {
            Mission mission = missions.Find(m => m.Imei == imei && m.DataSetId == datasetId);
            return mission == null ? Results.NotFound() : Results.File(Zip(mission), "application/zip", imei + "_" + datasetId + ".zip");
        });
        api.MapGet("{imei}/canbus", (string imei) => Answer(imei, () => Ranges(imei, DateTime.MinValue, DateTime.MaxValue)));
        api.MapGet("{imei}/signals/{signalId}/{from}/{to}", (string imei, int signalId, DateTime from, DateTime to) => Answer(imei, () =>
        {
            SignalMinMax signal = signals.Find(s => s.SignalId == signalId);
            return Between(samples, imei, from, to).Where(s => s.SignalId == signalId).OrderBy(s => s.Time).Select(s => new
            {
                DatasetId = s.Mission.DataSetId, Start = s.Mission.StartDate, s.Ticks,
                Value = s.RawValue * signal.Factor + signal.Offset, RawValue = (double)s.RawValue
            }).ToList();
        }));
        api.MapGet("{imei}/location/{from}/{to}", (string imei, DateTime from, DateTime to) => Answer(imei, () =>
            Between(positions, imei, from, to).OrderBy(p => p.Time).Select(p => new
            {
                DatasetId = p.Mission.DataSetId, Start = p.Mission.StartDate, p.Ticks, p.Time, p.Lat, p.Lng, p.Course, p.Speed
            }).ToList()));
    }

    static bool Matches(Vehicle v, string q) =>
        new[] { v.Imei, v.VehicleName, v.OrganisationName, v.VehicleNumber, v.Brand, v.Type, v.LicensePlate, v.ModuleNumber, v.Imsi, v.ModuleType, v.ImageUrl }
            .Any(field => field.Contains(q, StringComparison.OrdinalIgnoreCase));

    IResult Answer(string imei, Func<object> answer) =>
        vehicles.Any(v => v.Imei == imei) ? Results.Ok(answer()) : Results.NotFound();

    static IEnumerable<Sample> Between(IEnumerable<Sample> list, string imei, DateTime from, DateTime to) =>
        list.Where(s => s.Mission.Imei == imei && from <= s.Time && s.Time <= to);

    static IEnumerable<Position> Between(IEnumerable<Position> list, string imei, DateTime from, DateTime to) =>
        list.Where(p => p.Mission.Imei == imei && from <= p.Time && p.Time <= to);

    /// <summary>Every signal with the raw range of its samples in the time range; no samples gives 0 to 0.</summary>
    List<SignalMinMax> Ranges(string imei, DateTime from, DateTime to)
    {
        var inRange = Between(samples, imei, from, to).ToList();
        return signals.Select(s =>
        {
            var raws = inRange.Where(x => x.SignalId == s.SignalId).Select(x => (double)x.RawValue).DefaultIfEmpty(0).ToList();
            return s with { MinRawValue = raws.Min(), MaxRawValue = raws.Max() };
        }).ToList();
    }

    /// <summary>The mission's raw data: samples.csv and positions.csv.</summary>
    byte[] Zip(Mission mission)
    {
        var stream = new MemoryStream();
        using (var zip = new ZipArchive(stream, ZipArchiveMode.Create))
        {
            void Write(string name, string header, IEnumerable<string> lines)
            {
                using var writer = new StreamWriter(zip.CreateEntry(name).Open());
                writer.WriteLine(header);
                foreach (string line in lines)
                    writer.WriteLine(line);
            }
            Write("samples.csv", "Time;Ticks;SignalId;RawValue;Value", samples.Where(s => s.Mission == mission).OrderBy(s => s.Ticks).Select(s =>
            {
                SignalMinMax signal = signals.Find(x => x.SignalId == s.SignalId);
                return string.Join(';', s.Time.ToString("o"), s.Ticks, s.SignalId, s.RawValue, s.RawValue * signal.Factor + signal.Offset);
            }));
            Write("positions.csv", "Time;Ticks;Lat;Lng;Course;Speed", positions.Where(p => p.Mission == mission).OrderBy(p => p.Ticks)
                .Select(p => string.Join(';', p.Time.ToString("o"), p.Ticks, p.Lat, p.Lng, p.Course, p.Speed)));
        }
        return stream.ToArray();
    }
}
