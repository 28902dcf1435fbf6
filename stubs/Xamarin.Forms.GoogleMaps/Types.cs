// Stand-in for the Xamarin.Forms.GoogleMaps package: the value types around the map
// (positions, distances, spans, pins, polylines, styles and marker images).
using System;
using System.Collections.Generic;
using System.IO;

namespace Xamarin.Forms.GoogleMaps
{
    public enum PinType
    {
        Generic,
        Place,
        SavedPin,
        SearchResult
    }

    public struct Position : IEquatable<Position>
    {
        /// <summary>
        /// Both values are stored exactly as given. The library's Position clamps latitude to -90
        /// to 90 and longitude to -180 to 180.
        /// </summary>
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }

        public bool Equals(Position other)
        {
            return Latitude == other.Latitude && Longitude == other.Longitude;
        }

        public override bool Equals(object obj)
        {
            return obj is Position && Equals((Position)obj);
        }

        public override int GetHashCode()
        {
            return (Latitude.GetHashCode() * 397) ^ Longitude.GetHashCode();
        }

        public static bool operator ==(Position left, Position right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(Position left, Position right)
        {
            return !left.Equals(right);
        }

        public override string ToString()
        {
            return Latitude + ", " + Longitude;
        }
    }

    public struct Distance
    {
        private Distance(double meters)
        {
            Meters = meters;
        }

        public double Meters { get; }

        public double Kilometers
        {
            get { return Meters / 1000.0; }
        }

        public static Distance FromMeters(double meters)
        {
            return new Distance(meters);
        }

        public static Distance FromKilometers(double kilometers)
        {
            return new Distance(kilometers * 1000.0);
        }
    }

    public class MapSpan
    {
        // Kilometres per degree of latitude.
        private const double KmPerDegree = 111.32;

        public MapSpan(Position center, Distance radius)
        {
            Center = center;
            Radius = radius;
            // The caps here are 180 degrees of latitude and 360 of longitude. The library's
            // MapSpan caps them at 90 and 180.
            LatitudeDegrees = Math.Min(2 * radius.Kilometers / KmPerDegree, 180);
            double cos = Math.Cos(center.Latitude * Math.PI / 180);
            LongitudeDegrees = cos < 1e-6 ? 360 : Math.Min(LatitudeDegrees / cos, 360);
        }

        public Position Center { get; }
        public Distance Radius { get; }
        public double LatitudeDegrees { get; }
        public double LongitudeDegrees { get; }

        // Rough Google zoom level that shows this span.
        internal double Zoom
        {
            get
            {
                if (LongitudeDegrees <= 0)
                    return 21;
                return Math.Max(0, Math.Min(21, Math.Log(360.0 / LongitudeDegrees, 2)));
            }
        }

        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            return new MapSpan(center, radius);
        }
    }

    public class MapRegion
    {
        public MapRegion(Position nearLeft, Position nearRight, Position farLeft, Position farRight)
        {
            NearLeft = nearLeft;
            NearRight = nearRight;
            FarLeft = farLeft;
            FarRight = farRight;
        }

        // Near is the bottom (south) edge, far the top (north); the map is never rotated.
        public Position NearLeft { get; }
        public Position NearRight { get; }
        public Position FarLeft { get; }
        public Position FarRight { get; }

        internal static MapRegion FromSpan(MapSpan span)
        {
            double lat = span.LatitudeDegrees / 2;
            double lon = span.LongitudeDegrees / 2;
            Position c = span.Center;
            return new MapRegion(
                new Position(c.Latitude - lat, c.Longitude - lon),
                new Position(c.Latitude - lat, c.Longitude + lon),
                new Position(c.Latitude + lat, c.Longitude - lon),
                new Position(c.Latitude + lat, c.Longitude + lon));
        }
    }

    public class CameraPosition
    {
        public CameraPosition(Position target, double zoom)
        {
            Target = target;
            Zoom = zoom;
        }

        public Position Target { get; }
        public double Zoom { get; }
    }

    public class Pin
    {
        public string Label { get; set; }
        public string Address { get; set; }
        public Position Position { get; set; }
        public PinType Type { get; set; }
        public BitmapDescriptor Icon { get; set; }
        public float Transparency { get; set; }
        public object Tag { get; set; }

        // A pin equals another with the same label, address, position and type.
        public override bool Equals(object obj) => obj is Pin p && p.Label == Label && p.Address == Address && p.Position == Position && p.Type == Type;

        public override int GetHashCode() => (Label, Address, Position, Type).GetHashCode();
    }

    public class Polyline
    {
        public Color StrokeColor { get; set; } = Color.Blue;
        public float StrokeWidth { get; set; } = 1f;
        public IList<Position> Positions { get; } = new List<Position>();
    }

    public class MapStyle
    {
        private MapStyle(string json)
        {
            Json = json;
        }

        public string Json { get; }

        public static MapStyle FromJson(string json)
        {
            return new MapStyle(json);
        }
    }

    public class BitmapDescriptor
    {
        internal BitmapDescriptor(Stream stream)
        {
            Stream = stream;
        }

        // The image stream, or null when the caller had none.
        public Stream Stream { get; }
    }

    public static class BitmapDescriptorFactory
    {
        // A null stream is accepted (a missing marker image gives one).
        public static BitmapDescriptor FromStream(Stream stream)
        {
            return new BitmapDescriptor(stream);
        }
    }
}
