// Stand-in for the maker's help library RennoLix.RTX64.Utility, which cannot be had here.
// It opens a topic of the installed compiled help, as the wizard's own help code does.
using System;
using System.IO;
using System.Windows.Forms;

namespace RennoLix.RTX64.Utility
{
    public static class Utility
    {
        public const string OpenHelpTopicFailureMessage = "Unable to open the RTX64 help topic. Check that the RTX64 help is installed.";

        /// <summary>
        /// Opens the topic of the RTX64 SDK help (RTX64SDKDir4\help\RTX64SDK.chm). False when that
        /// help is not installed.
        /// </summary>
        public static bool OpenSDKHelpTopic(string topic)
        {
            return OpenTopic("RTX64SDKDir4", "RTX64SDK.chm", topic);
        }

        /// <summary>
        /// Opens the topic of the RTX64 runtime help (RTX64Common\help\RTX64.chm). False when that
        /// help is not installed.
        /// </summary>
        public static bool OpenHelpTopic(string topic)
        {
            return OpenTopic("RTX64Common", "RTX64.chm", topic);
        }

        private static bool OpenTopic(string rootVariable, string helpFile, string topic)
        {
            string root = Environment.GetEnvironmentVariable(rootVariable);
            if (string.IsNullOrEmpty(root))
            {
                return false;
            }
            string path = Path.Combine(root, "help", helpFile);
            if (!File.Exists(path))
            {
                return false;
            }
            Help.ShowHelp(null, path, HelpNavigator.TopicId, topic);
            return true;
        }
    }
}
