// Stand-in for GMap.NET written for this project (the real library is not served by any
// registry here). Only the members RadioNetworkEditor uses: geographic value types, the
// Web Mercator projection with great-circle distance, events, and the (tile-less) manager.
using System;
using GMap.NET.MapProviders;

namespace GMap.NET
{
    public delegate void PositionChanged(PointLatLng point);
    public delegate void MapZoomChanged();
    public delegate void MapDrag();
    public delegate void MapTypeChanged(GMapProvider type);

    /// <summary>
    /// Only ServerAndCache exists here, whereas GMap.NET also offers ServerOnly and CacheOnly.
    /// </summary>
    public enum AccessMode { ServerAndCache }

    /// <summary>Latitude/longitude in degrees. default(PointLatLng) is Empty.</summary>
    public struct PointLatLng
    {
        public static readonly PointLatLng Empty = new PointLatLng();
        double lat, lng;
        bool set;

        public PointLatLng(double lat, double lng) { this.lat = lat; this.lng = lng; set = true; }

        public double Lat { get { return lat; } set { lat = value; set = true; } }
        public double Lng { get { return lng; } set { lng = value; set = true; } }
        public bool IsEmpty { get { return !set; } }

        public static bool operator ==(PointLatLng a, PointLatLng b) { return a.set == b.set && a.lat == b.lat && a.lng == b.lng; }
        public static bool operator !=(PointLatLng a, PointLatLng b) { return !(a == b); }
        public override bool Equals(object obj) { return obj is PointLatLng && this == (PointLatLng)obj; }
        public override int GetHashCode() { return lat.GetHashCode() ^ (lng.GetHashCode() * 31); }
        public override string ToString() { return string.Format("{{Lat={0}, Lng={1}}}", lat, lng); }
    }

    /// <summary>Geographic rectangle: (Lat, Lng) is the top-left corner.</summary>
    public struct RectLatLng
    {
        public static readonly RectLatLng Empty = new RectLatLng();
        double lat, lng, widthLng, heightLat;
        bool set;

        public RectLatLng(double lat, double lng, double widthLng, double heightLat)
        {
            this.lat = lat; this.lng = lng; this.widthLng = widthLng; this.heightLat = heightLat; set = true;
        }

        public static RectLatLng FromLTRB(double leftLng, double topLat, double rightLng, double bottomLat)
        {
            return new RectLatLng(topLat, leftLng, rightLng - leftLng, topLat - bottomLat);
        }

        public double Top { get { return lat; } }
        public double Left { get { return lng; } }
        public double Bottom { get { return lat - heightLat; } }
        public double Right { get { return lng + widthLng; } }
        public bool IsEmpty { get { return !set; } }

        public bool Contains(PointLatLng p)
        {
            return set && !p.IsEmpty && p.Lng >= Left && p.Lng <= Right && p.Lat >= Bottom && p.Lat <= Top;
        }

        public override string ToString() { return string.Format("{{Lat={0}, Lng={1}, WidthLng={2}, HeightLat={3}}}", lat, lng, widthLng, heightLat); }
    }

    /// <summary>Integer pixel position (local control coordinates).</summary>
    public struct GPoint
    {
        public GPoint(long x, long y) { X = x; Y = y; }
        public long X { get; set; }
        public long Y { get; set; }
        public override string ToString() { return string.Format("{{X={0}, Y={1}}}", X, Y); }
    }

    /// <summary>Spherical Web Mercator (256 px tiles, map width 256*2^zoom px) and great-circle distance.</summary>
    public class MercatorProjection
    {
        public const double EarthRadiusKm = 6378.137;
        const double MaxLat = 85.05112878;

        internal static double MapSize(double zoom) { return 256.0 * Math.Pow(2.0, zoom); }

        internal static void ToPixel(PointLatLng p, double zoom, out double x, out double y)
        {
            double size = MapSize(zoom);
            double s = Math.Sin(Math.Max(-MaxLat, Math.Min(MaxLat, p.Lat)) * Math.PI / 180.0);
            x = (p.Lng + 180.0) / 360.0 * size;
            y = (0.5 - Math.Log((1 + s) / (1 - s)) / (4 * Math.PI)) * size;
        }

        internal static PointLatLng FromPixel(double x, double y, double zoom)
        {
            double size = MapSize(zoom);
            double lat = 90.0 - 360.0 * Math.Atan(Math.Exp((y / size - 0.5) * 2 * Math.PI)) / Math.PI;
            return new PointLatLng(lat, x / size * 360.0 - 180.0);
        }

        /// <summary>Great-circle (haversine) distance in kilometres.</summary>
        public double GetDistance(PointLatLng p1, PointLatLng p2)
        {
            double rad = Math.PI / 180.0;
            double dLat = (p2.Lat - p1.Lat) * rad, dLng = (p2.Lng - p1.Lng) * rad;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                     + Math.Cos(p1.Lat * rad) * Math.Cos(p2.Lat * rad) * Math.Sin(dLng / 2) * Math.Sin(dLng / 2);
            return EarthRadiusKm * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }
    }

    /// <summary>No tiles are fetched, so the cache is always empty.</summary>
    public class TileCache
    {
        /// <summary>
        /// This stub always returns 0 and deletes nothing, whereas GMap.NET removes cached tiles
        /// older than the date and returns how many it removed.
        /// </summary>
        public int DeleteOlderThan(DateTime date, int? type) { return 0; }
    }

    public class GMaps
    {
        public AccessMode Mode { get; set; } = AccessMode.ServerAndCache;
        public TileCache PrimaryCache { get; } = new TileCache();
        /// <summary>
        /// The body is empty here, whereas GMap.NET stops its background tile caching.
        /// </summary>
        public void CancelTileCaching() { }
    }
}

namespace GMap.NET.Internals
{
    public static class Singleton<T> where T : new()
    {
        static readonly T instance = new T();
        public static T Instance { get { return instance; } }
    }
}

namespace GMap.NET.MapProviders
{
    /// <summary>A map type, known by name only (no tiles are drawn).</summary>
    public abstract class GMapProvider
    {
        static readonly MercatorProjection projection = new MercatorProjection();
        public abstract string Name { get; }
        public MercatorProjection Projection { get { return projection; } }
        public override string ToString() { return Name; }
    }

    public sealed class OpenStreetMapProvider : GMapProvider
    {
        public static readonly OpenStreetMapProvider Instance = new OpenStreetMapProvider();
        OpenStreetMapProvider() { }
        public override string Name { get { return "OpenStreetMap"; } }
    }

    public sealed class GoogleMapProvider : GMapProvider
    {
        public static readonly GoogleMapProvider Instance = new GoogleMapProvider();
        GoogleMapProvider() { }
        public override string Name { get { return "GoogleMap"; } }
    }

    public sealed class GoogleTerrainMapProvider : GMapProvider
    {
        public static readonly GoogleTerrainMapProvider Instance = new GoogleTerrainMapProvider();
        GoogleTerrainMapProvider() { }
        public override string Name { get { return "GoogleTerrainMap"; } }
    }

    public sealed class GoogleHybridMapProvider : GMapProvider
    {
        public static readonly GoogleHybridMapProvider Instance = new GoogleHybridMapProvider();
        GoogleHybridMapProvider() { }
        public override string Name { get { return "GoogleHybridMap"; } }
    }

    public sealed class EmptyProvider : GMapProvider
    {
        public static readonly EmptyProvider Instance = new EmptyProvider();
        EmptyProvider() { }
        public override string Name { get { return "None"; } }
    }
}
