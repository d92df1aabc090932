// Plain stand-ins for the licence-key holders of the vendors' chart (Syncfusion) and report
// (Stimulsoft) libraries, which NuGet does not serve. They hold the key they are given.
namespace Stimulsoft.Base
{
    public static class StiLicense
    {
        public static string Key { get; set; }
    }
}

namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        public static string Key { get; private set; }

        public static void RegisterLicense(string key) { Key = key; }
    }
}
