// Stand-in for the Xamarin.Essentials package (location and app links): the last known fix
// is whatever the host sets, and links the app opens are recorded, not opened.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum DistanceUnits
    {
        Kilometers,
        Miles
    }

    public class Location
    {
        private const double EarthRadiusKm = 6371.0;
        private const double KmPerMile = 1.609344;

        public Location()
        {
            Timestamp = DateTimeOffset.UtcNow;
        }

        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
            Timestamp = DateTimeOffset.UtcNow;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public DateTimeOffset Timestamp { get; set; }

        // Great-circle (haversine) distance on a sphere of radius 6371 km.
        public static double CalculateDistance(Location locationStart, Location locationEnd, DistanceUnits units)
        {
            if (locationStart == null)
                throw new ArgumentNullException(nameof(locationStart));
            if (locationEnd == null)
                throw new ArgumentNullException(nameof(locationEnd));

            double lat1 = ToRadians(locationStart.Latitude);
            double lat2 = ToRadians(locationEnd.Latitude);
            double dLat = lat2 - lat1;
            double dLon = ToRadians(locationEnd.Longitude - locationStart.Longitude);
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            double km = 2 * EarthRadiusKm * Math.Asin(Math.Min(1, Math.Sqrt(a)));
            return units == DistanceUnits.Miles ? km / KmPerMile : km;
        }

        public override string ToString()
        {
            return "Latitude: " + Latitude + ", Longitude: " + Longitude;
        }

        private static double ToRadians(double degrees)
        {
            return degrees * Math.PI / 180.0;
        }
    }

    public static class Geolocation
    {
        // Host member: the fix GetLastKnownLocationAsync returns; null means no fix.
        public static Location LastKnownLocation { get; set; }

        public static Task<Location> GetLastKnownLocationAsync()
        {
            return Task.FromResult(LastKnownLocation);
        }
    }

    public static class Launcher
    {
        // Host members: every URI the app asked to open, in order, and an event per request.
        public static List<string> Opened { get; } = new List<string>();
        public static event Action<string> Requested;

        public static Task OpenAsync(Uri uri)
        {
            Opened.Add(uri?.OriginalString);
            Requested?.Invoke(uri?.OriginalString);
            return Task.CompletedTask;
        }
    }

    public static class Browser
    {
        // Host members: every URI the app asked to open, in order, and an event per request.
        public static List<string> Opened { get; } = new List<string>();
        public static event Action<string> Requested;

        public static Task OpenAsync(string uri)
        {
            Opened.Add(uri);
            Requested?.Invoke(uri);
            return Task.CompletedTask;
        }
    }
}
