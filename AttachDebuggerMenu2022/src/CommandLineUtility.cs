/*
 * Runs an activation command-line utility found under the directory named by the RTX64Common
 * environment variable and waits up to a minute for it. It then cuts the output down to the lines
 * that carry a matching key:value token. The public method forwards to the private runner, which
 * gets its path from a cached property, starts a hidden process with redirected streams and
 * filters the text. A failed start or a timeout comes back as a message string, with the exit code
 * left at -1.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace VSIXPackage_VS2015
{
    internal sealed class CommandLineUtility
    {
        #region Public Methods
        public static void ExecuteCommandLineUtilitySynchronous(string args, out int exitCode, out string message)
        {
            message = ExecuteCommandLineUtilityInternal(args, out exitCode);
        }

        public static string Rtx64CommonDir
        {
            // Returns null when the variable is not set, and the path below then starts directly
            // with "bin".
            get { return Environment.GetEnvironmentVariable("RTX64Common"); }
        }
        #endregion Public Methods

        #region Private Constants
        private const string ActivationCommandLineUtilityName = "RTX64ActivationUtil.exe";
        private const int ActivationUtilTimeOut = 60000;
        #endregion Private Constants

        #region Private Fields
        private static string _activationUtilityPath;
        #endregion Private Fields

        #region Private Properties
        private static string ActivationUtilityPath
        {
            get
            {
                // Caches the first computed path, which always contains "bin" and so is never
                // empty again, so later changes to RTX64Common are not picked up.
                if (string.IsNullOrEmpty(_activationUtilityPath))
                {
                    // No separator is inserted before "bin", so with RTX64Common set to C:\R\ the
                    // result is C:\R\bin\RTX64ActivationUtil.exe.
                    _activationUtilityPath = string.Format("{0}{1}{2}{3}", Rtx64CommonDir, "bin", Path.DirectorySeparatorChar, ActivationCommandLineUtilityName);
                }
                return _activationUtilityPath;
            }
        }
        #endregion Private Properties

        #region Private Methods
        private static string ExecuteCommandLineUtilityInternal(string args, out int exitCode)
        {
            // Stays -1 when the process cannot start or does not exit within the timeout.
            exitCode = -1;
            using (var process = new Process()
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
                    process.Start();
                }
                catch (Exception)
                {
                    //return some message 
                    return "Error launching command line utility RTX64ActivationUtil.exe";
                }
                bool exited = process.WaitForExit(ActivationUtilTimeOut);
                if (exited)
                {
                    var outputBuilder = new StringBuilder();
                    exitCode = process.ExitCode;
                    // Standard error is read only for a non-zero exit code and goes ahead of
                    // standard output in the combined text.
                    if (exitCode != 0)
                    {
                        outputBuilder.Append(process.StandardError.ReadToEnd());
                    }
                    outputBuilder.Append(process.StandardOutput.ReadToEnd());
                    // Lowercases everything and splits on CR and LF separately, dropping empty
                    // entries, so CRLF endings produce no blank lines.
                    var lines = outputBuilder.ToString().ToLower().Split(new[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                    outputBuilder.Clear();
                    foreach (var line in lines)
                    {
                        bool append = false;
                        // ASSUMPTION: Every line of interest contains pair where key is Feature or value is izsdk64
                        var pieces = line.Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                        // This loop checks for izsdk64 so disregard any lines that are not for this feature
                        foreach (var piece in pieces)
                        {
                            var parts = piece.Split(new[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
                            // Only tokens that split into exactly two non-empty pieces are
                            // checked. For example, in "feature:izsdk64 expired:false" the token
                            // "feature:izsdk64" has the value izsdk64, so the whole line is kept.
                            if (parts.Length == 2)
                            {
                                if (parts[0] == "Feature" || parts[1] == "izsdk64")
                                {
                                    append = true;
                                    break;
                                }
                            }
                        }
                        if (append)
                        {
                            // AppendLine ends each kept line with a newline, and output with no
                            // matching lines comes back as an empty string.
                            outputBuilder.AppendLine(line);
                        }
                    }
                    process.Close();
                    return outputBuilder.ToString();
                }
                process.Close();
                return "RTX64ActivationUtil.exe timed out.";
            }
        }
        #endregion Private Methods
    }
}
