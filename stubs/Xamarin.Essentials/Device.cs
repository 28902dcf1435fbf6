// Stand-in for the Xamarin.Essentials package (device side): describes a stand-in Android
// phone and its screen, and lets the host set the network state.
using System;

namespace Xamarin.Essentials
{
    public struct DevicePlatform : IEquatable<DevicePlatform>
    {
        private readonly string name;

        private DevicePlatform(string name)
        {
            this.name = name;
        }

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");
        public static DevicePlatform Unknown { get; } = new DevicePlatform("Unknown");

        public bool Equals(DevicePlatform other)
        {
            return string.Equals(name ?? "Unknown", other.name ?? "Unknown");
        }

        public override bool Equals(object obj)
        {
            return obj is DevicePlatform && Equals((DevicePlatform)obj);
        }

        public override int GetHashCode()
        {
            return (name ?? "Unknown").GetHashCode();
        }

        public override string ToString()
        {
            return name ?? "Unknown";
        }

        public static bool operator ==(DevicePlatform left, DevicePlatform right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(DevicePlatform left, DevicePlatform right)
        {
            return !left.Equals(right);
        }
    }

    public struct DeviceIdiom : IEquatable<DeviceIdiom>
    {
        private readonly string name;

        private DeviceIdiom(string name)
        {
            this.name = name;
        }

        public static DeviceIdiom Phone { get; } = new DeviceIdiom("Phone");
        public static DeviceIdiom Tablet { get; } = new DeviceIdiom("Tablet");
        public static DeviceIdiom Desktop { get; } = new DeviceIdiom("Desktop");
        public static DeviceIdiom TV { get; } = new DeviceIdiom("TV");
        public static DeviceIdiom Watch { get; } = new DeviceIdiom("Watch");
        public static DeviceIdiom Unknown { get; } = new DeviceIdiom("Unknown");

        public bool Equals(DeviceIdiom other)
        {
            return string.Equals(name ?? "Unknown", other.name ?? "Unknown");
        }

        public override bool Equals(object obj)
        {
            return obj is DeviceIdiom && Equals((DeviceIdiom)obj);
        }

        public override int GetHashCode()
        {
            return (name ?? "Unknown").GetHashCode();
        }

        public override string ToString()
        {
            return name ?? "Unknown";
        }

        public static bool operator ==(DeviceIdiom left, DeviceIdiom right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(DeviceIdiom left, DeviceIdiom right)
        {
            return !left.Equals(right);
        }
    }

    public enum DeviceType
    {
        Unknown,
        Physical,
        Virtual
    }

    /// <summary>
    /// Every property returns a fixed value in this stub. Xamarin.Essentials reads the model,
    /// maker, name, version, platform, idiom and device type from the device it runs on.
    /// </summary>
    public static class DeviceInfo
    {
        public static string Model
        {
            get { return "StandIn Phone"; }
        }

        public static string Manufacturer
        {
            get { return "StandIn"; }
        }

        public static string Name
        {
            get { return "PellaTor stand-in device"; }
        }

        public static string VersionString
        {
            get { return "10"; }
        }

        public static DevicePlatform Platform
        {
            get { return DevicePlatform.Android; }
        }

        public static DeviceIdiom Idiom
        {
            get { return DeviceIdiom.Phone; }
        }

        public static DeviceType DeviceType
        {
            get { return DeviceType.Virtual; }
        }
    }

    public struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density)
        {
            Width = width;
            Height = height;
            Density = density;
        }

        // Pixels, not device-independent units.
        public double Width { get; }
        public double Height { get; }
        public double Density { get; }
    }

    public static class DeviceDisplay
    {
        /// <summary>
        /// This stub always reports the same 1080 by 2220 pixel screen at density 2.75.
        /// Xamarin.Essentials queries the actual main display each time.
        /// </summary>
        public static DisplayInfo MainDisplayInfo
        {
            get { return new DisplayInfo(1080, 2220, 2.75); }
        }
    }

    public enum NetworkAccess
    {
        Unknown,
        None,
        Local,
        ConstrainedInternet,
        Internet
    }

    /// <summary>
    /// Xamarin.Essentials works out NetworkAccess from the platform's connection and gives it no
    /// setter. Here it is only what the host last stored, and changing it raises no event.
    /// </summary>
    public static class Connectivity
    {
        // Host member: the setter; Internet by default.
        public static NetworkAccess NetworkAccess { get; set; } = NetworkAccess.Internet;
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException()
        {
        }

        public FeatureNotSupportedException(string message)
            : base(message)
        {
        }
    }

    public class FeatureNotEnabledException : InvalidOperationException
    {
        public FeatureNotEnabledException()
        {
        }

        public FeatureNotEnabledException(string message)
            : base(message)
        {
        }
    }

    public class PermissionException : UnauthorizedAccessException
    {
        public PermissionException()
        {
        }

        public PermissionException(string message)
            : base(message)
        {
        }
    }
}
