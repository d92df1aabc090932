// Plain stand-in for the vendor's licensing library (softworkz DNA), which NuGet does not serve.
// It stands for a licence server that always refuses: every validate call answers a positive code.
using System.Collections.Generic;

namespace softworkz
{
    public static class DNA
    {
        /// <summary>The positive code every check answers: the licence is refused.</summary>
        public const int Refused = 1;

        static readonly Dictionary<string, string> properties = new Dictionary<string, string>();

        public static void DNA_SetProperties(string name, string value) { properties[name] = value; }

        public static string DNA_Param(string name) { return properties.TryGetValue(name, out string value) ? value : ""; }

        public static int DNA_Validate(string productKey) { return Refused; }

        public static int DNA_Validate3(string productKey) { return Refused; }

        public static int DNA_ValidateCDM2(string productKey) { return Refused; }

        public static int DNA_ValidateCDM4(string productKey) { return Refused; }

        public static int DNA_ValidateCDM5(string productKey) { return Refused; }
    }
}
