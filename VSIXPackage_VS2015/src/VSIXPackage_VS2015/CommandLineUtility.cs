/*
 * Runs the activation command-line utility from the directory named by the RTX64Common environment
 * variable, waits up to a minute for it, and returns a filtered, lowercased copy of its output
 * along with its exit code. ActivationUtilityPath builds the executable path and caches it,
 * ExecuteCommandLineUtilityInternal starts the process hidden with both streams redirected, and
 * the public synchronous method only forwards to it. A failed launch or a timeout comes back as
 * message text rather than as an exception, and the exit code is then left at -1.
 */
using System;
using System.Diagnostics;
using System.Text;

namespace VSIXPackage_VS2015
{
    sealed class CommandLineUtility
    {
        private const string ActivationCommandLineUtilityName = "RTX64ActivationUtil.exe";
        /// <summary>
        /// Milliseconds handed to WaitForExit, so 60000 is one minute.
        /// </summary>
        private const int ActivationUtilTimeOut = 60000;
        private static string _activationUtilityPath;

        private static string ActivationUtilityPath
        {
            get
            {
                // Once built, the path always contains "bin" and is never empty, so it is computed
                // on the first call and later changes to the environment variable are not seen.
                if (string.IsNullOrEmpty(_activationUtilityPath))
                {
                    // No separator goes between the common directory and "bin", so the variable's
                    // value has to end with one; a null value formats as empty text and leaves a
                    // relative path.
                    _activationUtilityPath = string.Format("{0}{1}{2}{3}",
                                             Rtx64CommonDir,
                                             "bin",
                                             System.IO.Path.DirectorySeparatorChar,
                                             ActivationCommandLineUtilityName);
                }
                return _activationUtilityPath;
            }
        }

        public static void ExecuteCommandLineUtilitySynchronous(string args, out int exitCode, out string message)
        {
            message = ExecuteCommandLineUtilityInternal(args, out exitCode);
        }

        private static string ExecuteCommandLineUtilityInternal(string args, out int exitCode)
        {
            // Stays -1 when the process cannot be started or does not exit within the timeout.
            exitCode = -1;
            using (Process exeProcess = new Process
            {
                EnableRaisingEvents = true,
                StartInfo =
                    {
                        FileName = ActivationUtilityPath,
                        RedirectStandardOutput = true,
                        RedirectStandardError = true,
                        UseShellExecute = false,
                        ErrorDialog = false,
                        Arguments = args,
                        CreateNoWindow = true,
                        WindowStyle = ProcessWindowStyle.Hidden
                    }
            })
            {
                try
                {
                    exeProcess.Start();
                }
                catch (Exception )
                {
                    return string.Format("Error launching command line utility {0}", ActivationCommandLineUtilityName);
                }

                if (exeProcess.WaitForExit(ActivationUtilTimeOut))
                {
                    StringBuilder output = new StringBuilder();

                    exitCode = exeProcess.ExitCode;
                    if (exitCode != 0)
                    {
                        // Error text is collected only for a nonzero exit code, and it comes
                        // before the standard output.
                        output.Append(exeProcess.StandardError.ReadToEnd());
                    }
                    output.Append(exeProcess.StandardOutput.ReadToEnd());

                    // Splitting on both characters and dropping empty entries turns CRLF, CR and
                    // LF endings alike into plain lines, all already lowercased.
                    string[] lines = output.ToString().ToLower().Split(new string[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                    output.Clear();

                    foreach (String line in lines)
                    {
                        bool found = false;
                        foreach (String s in line.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            // Only tokens of the form key:value give two parts; "feature:izsdk64"
                            // splits into feature and izsdk64 and keeps its whole line, while
                            // "a:b:c" or "key:" does not give two parts and is skipped.
                            String[] column = s.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
                            if (column.Length == 2)
                            {
                                String key = column[0];
                                String value = column[1];
                                if (key == "Feature" || value == "izsdk64")
                                {
                                    found = true;
                                    break;
                                }
                            }
                        }
                        if (found)
                        {
                            output.AppendLine(line);
                        }
                    }

                    exeProcess.Close();
                    // Holds only the kept lines, each ending in a newline, so it is empty when no
                    // line matched.
                    return output.ToString();
                }
                exeProcess.Close();
                return string.Format("{0} timed out.", ActivationCommandLineUtilityName);
            }
        }
        public static string Rtx64CommonDir
        {
            get
            {
                return Environment.GetEnvironmentVariable("RTX64Common");
            }
        }
    }
}
