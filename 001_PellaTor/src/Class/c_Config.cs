/*
 * Holds app-wide settings: device and display facts read once when the class is first used, the
 * starting map position, API endpoints and keys, and timing values for the panic feature.
 */
using System;
using Xamarin.Essentials;

namespace PellaTor.Class
{
    public static class c_Config
    {
        public static string Device = DeviceInfo.Model;
        public static string Manufacturer = DeviceInfo.Manufacturer;
        public static string DeviceName = DeviceInfo.Name;
        public static string Version = DeviceInfo.VersionString;
        public static DevicePlatform Platform = DeviceInfo.Platform;
        public static DeviceIdiom Idiom = DeviceInfo.Idiom;
        public static DeviceType DeviceType = DeviceInfo.DeviceType;

        /// <summary>
        /// Static initializers run in textual order, so this snapshot must stay above the three
        /// fields read from it; moved below, they would read a default DisplayInfo and get zeros.
        /// </summary>
        public static DisplayInfo MainDisplayInfo = DeviceDisplay.MainDisplayInfo;
        public static double DisplayWidth = MainDisplayInfo.Width;
        public static double DisplayHeight = MainDisplayInfo.Height;
        public static double Density = MainDisplayInfo.Density;

        public static Xamarin.Forms.GoogleMaps.Position FirstMapPosition = new Xamarin.Forms.GoogleMaps.Position(-13.5325249, -71.9673157); //Cuzco

        public static double DistanceFactor = 1500;

        public static string AppVersion = "2.1.0.2";
        public static string ApiUrl = "https://api.travelguide.example/v1/client/";
        public static string PurchaseUrl = "https://payment.travelguide.example/";
        public static string ApiKey = "Token";
        public static double PanicAlertDurationSeconds = 5;

        /// <summary>
        /// 30000 milliseconds is 30 seconds, while the alert duration above is given in seconds.
        /// </summary>
        public static double PanicSendLocationMiliSeconds = 30000;

        public static string MapsApiKey = "YOUR_GOOGLE_MAPS_API_KEY";
        public static string FacebookApiKey = "YOUR_FACEBOOK_APP_ID";

        public static string Api360Url = "https://api.viewer.travelguide.example/";
        public static string ApiGoogleDirections = "https://maps.googleapis.com/maps/api/directions/";
        

    }
}
