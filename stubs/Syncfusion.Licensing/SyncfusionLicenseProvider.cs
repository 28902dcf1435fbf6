// Stand-in for the Syncfusion.Licensing package: keeps the registered key and checks nothing.
namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        public static string RegisteredKey { get; private set; }

        public static void RegisterLicense(string key)
        {
            RegisteredKey = key;
        }
    }
}
