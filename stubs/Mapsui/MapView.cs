// Stand-in for Mapsui.UI.Maui (a map view, not served): the view holding the map, its pins and
// drawables, with routes turned into real map geometry.
using System.Collections.ObjectModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Mapsui.UI.Maui
{
    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }

        /// <summary>
        /// The position in spherical mercator metres, the map's coordinates.
        /// </summary>
        public Coordinate ToMercator() => new Coordinate(
            Longitude * 20037508.34 / 180,
            Math.Log(Math.Tan((90 + Latitude) * Math.PI / 360)) * 6378137);
    }

    public record Coordinate(double X, double Y);

    public class Geometry
    {
        public Coordinate[] Coordinates { get; init; } = [];
    }

    public class Feature
    {
        public Geometry Geometry { get; init; } = new Geometry();

        public MRect Extent => Geometry.Coordinates.Length == 0 ? null
            : new MRect(Geometry.Coordinates.Min(c => c.X), Geometry.Coordinates.Min(c => c.Y), Geometry.Coordinates.Max(c => c.X), Geometry.Coordinates.Max(c => c.Y));
    }

    public abstract class Drawable
    {
        public float StrokeWidth { get; set; }
        public Color StrokeColor { get; set; }
        public bool IsClickable { get; set; }
        public abstract Feature Feature { get; }
    }

    public class Polyline : Drawable
    {
        public IList<Position> Positions { get; } = new List<Position>();

        public override Feature Feature => new Feature { Geometry = new Geometry { Coordinates = Positions.Select(p => p.ToMercator()).ToArray() } };
    }

    public class Pin
    {
        public Position Position { get; set; }
        public string Label { get; set; }
    }

    public class MapControl : ContentView
    {
        public Map Map { get; set; } = new Map();
    }

    /// <summary>
    /// Pins and drawables added here are only held in the collections and nothing is drawn, unlike
    /// the Mapsui view, which shows them on its map.
    /// </summary>
    public class MapView : ContentView
    {
        public Map Map { get; set; } = new Map();
        public ObservableCollection<Pin> Pins { get; } = new ObservableCollection<Pin>();
        public ObservableCollection<Drawable> Drawables { get; } = new ObservableCollection<Drawable>();
    }
}
