// Stand-in for Mapsui (a map renderer, not served): the map, its layers and navigator, and the
// rectangles of map extents. Nothing is drawn and no tiles are fetched; extents are real.
namespace Mapsui
{
    /// <summary>
    /// A rectangle in map coordinates (spherical mercator metres).
    /// </summary>
    public class MRect
    {
        public MRect(double minX, double minY, double maxX, double maxY)
        {
            MinX = minX; MinY = minY; MaxX = maxX; MaxY = maxY;
        }

        /// <summary>
        /// The smallest rectangle holding all the given ones.
        /// </summary>
        public MRect(IEnumerable<MRect> rects)
            : this(rects.Min(r => r.MinX), rects.Min(r => r.MinY), rects.Max(r => r.MaxX), rects.Max(r => r.MaxY))
        {
        }

        public double MinX { get; }
        public double MinY { get; }
        public double MaxX { get; }
        public double MaxY { get; }

        /// <summary>
        /// The rectangle grown (or shrunk) by the factor about its centre.
        /// </summary>
        public MRect Multiply(double factor)
        {
            double cx = (MinX + MaxX) / 2, cy = (MinY + MaxY) / 2;
            double w = (MaxX - MinX) * factor / 2, h = (MaxY - MinY) * factor / 2;
            return new MRect(cx - w, cy - h, cx + w, cy + h);
        }
    }

    public interface ILayer
    {
        string Name { get; }
    }

    public class Navigator
    {
        /// <summary>
        /// The part of the map in view.
        /// </summary>
        public MRect Extent { get; private set; }

        public void ZoomToBox(MRect box) => Extent = box;
    }

    public class Map
    {
        public List<ILayer> Layers { get; } = new List<ILayer>();
        public Navigator Navigator { get; } = new Navigator();
    }
}

namespace Mapsui.Tiling
{
    public static class OpenStreetMap
    {
        class TileLayer : ILayer
        {
            public string Name => "OpenStreetMap";
        }

        /// <summary>
        /// The background map layer; its tiles are not downloaded here.
        /// </summary>
        public static ILayer CreateTileLayer() => new TileLayer();
    }
}
