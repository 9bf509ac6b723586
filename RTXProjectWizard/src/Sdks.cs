using System;
using System.Collections.Generic;
using System.IO;

namespace RTXProjectWizard
{
    /// <summary>
    /// The RTX64 SDK versions the wizard knows, and which of them are installed.
    /// </summary>
    public static class Sdks
    {
        /// <summary>
        /// The number is the one the wizard writes into the SDK's environment variable:
        /// "RTX64SDKDir" for 2013, "RTX64SDKDir" followed by the number for the others.
        /// </summary>
        public enum SDKVersion
        {
            None = 0,
            TwentyThirteen = 1,
            TwentyFourteen = 2,
            ThreeDotZero = 3,
            FourDotZero = 4,
        }

        /// <summary>
        /// Each version's online help. The 3.0 help is opened through the help library instead.
        /// </summary>
        public static readonly Dictionary<SDKVersion, string> SdkHelpUrlDict = new Dictionary<SDKVersion, string>
        {
            { SDKVersion.TwentyThirteen, "http://www.rtx-help.example/library/RTX64/HTML5/RTX64_Help.htm" },
            { SDKVersion.TwentyFourteen, "http://www.rtx-help.example/library/RTX64/HTML5/RTX64_Help.htm" },
            { SDKVersion.FourDotZero, "http://www.rtx-help.example/library/RTX64/HTML5/RTX64_Help.htm" },
        };

        /// <summary>
        /// The versions whose environment variable names an existing folder, in ascending order.
        /// </summary>
        public static List<SDKVersion> DetermineInstalledSdks()
        {
            var installed = new List<SDKVersion>();
            foreach (SDKVersion version in Enum.GetValues(typeof(SDKVersion)))
            {
                if (version == SDKVersion.None)
                {
                    continue;
                }
                string variable = version == SDKVersion.TwentyThirteen ? "RTX64SDKDir" : "RTX64SDKDir" + (int)version;
                string folder = Environment.GetEnvironmentVariable(variable);
                if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
                {
                    installed.Add(version);
                }
            }
            return installed;
        }
    }
}
