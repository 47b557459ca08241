/*
 * Stores a point as signed decimal degrees. The DMS constructor folds the hemisphere flags into
 * the sign. GetDMS and Format go back through ToDMS, which works on the absolute value, so the
 * sign survives only as a hemisphere flag or letter. The parameterless ToString prints plain
 * decimal degrees with six decimals.
 */
using System;

namespace DalleTro.RadioNetworkEngine
{
    /// <summary>A geographic point in decimal degrees, convertible to and from degrees/minutes/seconds.</summary>
    public class PointEx
    {
        public PointEx(double lat, double lng)
        {
            Lat = lat;
            Lng = lng;
        }

        public PointEx(int latDeg, int latMin, double latSec, bool north, int lngDeg, int lngMin, double lngSec, bool east)
        {
            // Example: 51° 30' 36" north gives 51 + 30/60 + 36/3600 = 51.51, and south gives
            // -51.51.
            Lat = (north ? 1 : -1) * (latDeg + latMin / 60.0 + latSec / 3600.0);
            Lng = (east ? 1 : -1) * (lngDeg + lngMin / 60.0 + lngSec / 3600.0);
        }

        public double Lat { get; set; }
        public double Lng { get; set; }

        public void GetDMS(out int latDeg, out int latMin, out double latSec, out bool north,
            out int lngDeg, out int lngMin, out double lngSec, out bool east)
        {
            // Zero counts as north or east.
            north = Lat >= 0;
            east = Lng >= 0;
            ToDMS(Lat, out latDeg, out latMin, out latSec);
            ToDMS(Lng, out lngDeg, out lngMin, out lngSec);
        }

        private static void ToDMS(double value, out int deg, out int min, out double sec)
        {
            // Working on the absolute value keeps deg, min and sec non-negative for southern and
            // western points.
            double v = Math.Abs(value);
            deg = (int)v;
            double minutes = (v - deg) * 60;
            min = (int)minutes;
            sec = (minutes - min) * 60;
            // Rounding carry: a second that would print as 60.00 becomes 0 and adds a minute,
            // which may carry into degrees. Example: 10.9999999 gives deg 10, min 59 and sec about
            // 59.9996, which rounds to 60.00; then min becomes 60, so the result is 11° 0' 0".
            if (Math.Round(sec, 2) >= 60) { sec = 0; min++; }
            if (min == 60) { min = 0; deg++; }
        }

        private static string Format(double value, COORDINATE_FORMAT format, char positive, char negative)
        {
            int deg, min;
            double sec;
            ToDMS(value, out deg, out min, out sec);
            char hemisphere = value >= 0 ? positive : negative;
            switch (format)
            {
                case COORDINATE_FORMAT.DMS:
                    return string.Format("{0}° {1}' {2:0.00}\" {3}", deg, min, sec, hemisphere);
                case COORDINATE_FORMAT.DM:
                    // The DM form prints minutes with their fraction. Example: 30' 36" prints as
                    // 30.6000'.
                    return string.Format("{0}° {1:0.0000}' {2}", deg, min + sec / 60, hemisphere);
                default:
                    // The D form, and any other value, prints the signed number with no hemisphere
                    // letter.
                    return value.ToString("0.000000");
            }
        }

        public string ToLatString(COORDINATE_FORMAT format)
        {
            return Format(Lat, format, 'N', 'S');
        }

        public string ToLngString(COORDINATE_FORMAT format)
        {
            return Format(Lng, format, 'E', 'W');
        }

        public string ToString(COORDINATE_FORMAT format)
        {
            return string.Format("{0}, {1}", ToLatString(format), ToLngString(format));
        }

        public override string ToString()
        {
            return ToString(COORDINATE_FORMAT.D);
        }
    }
}
