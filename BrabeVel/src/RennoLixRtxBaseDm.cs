/*
 * A debug launch provider for VisualC projects. CanLaunchAsync decides whether it takes the
 * launch: a native license check for the SDK component must pass, a debugger command must be set,
 * and the target extension must be ".rtss". QueryDebugTargetsAsync then builds a single
 * DebugLaunchSettings. It resolves the executable to an absolute path, wraps it in Rtssrun.exe
 * when starting without debugging, and assembles an options string of processor, affinity, trace
 * and memory-space switches for a custom debug engine. Both methods read project properties
 * through the imported DebuggerProperties.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.ProjectSystem.Debuggers;
using Microsoft.VisualStudio.ProjectSystem.Utilities;
using Microsoft.VisualStudio.ProjectSystem.Utilities.DebuggerProviders;
using Microsoft.VisualStudio.ProjectSystem.VS.Debuggers;
using System.ComponentModel.Composition;
using Microsoft.VisualStudio.ProjectSystem;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using BrabeVel.Rules;
using ConfigurationGeneral = LandeNia.Rules.ConfigurationGeneral;
using System.Linq;

namespace BrabeVel
{
    [ExportDebugger("RtxBaseDm")]
    [AppliesTo("VisualC")]
    public class RennoLixRtxBaseDm : DebugLaunchProviderBase
    {
        #region static string classes

        /// <summary>
        /// Set as LaunchDebugEngineGuid at the end of QueryDebugTargetsAsync, so the launch is
        /// routed to this engine.
        /// </summary>
        public static readonly Guid RtEngineIdGuid = new Guid("0A95E1CE-6DCE-4199-BE94-EBEDF480E1F2");

        /// <summary>
        /// Passed by value to the native IsComponentLicensed, so the numbers here must line up with
        /// the native side.
        /// </summary>
        internal enum RT_COMPONENT
        {
            RTCO_NONE = 0,        //< NONE license
            RTCO_RUNTIME = 1,     //< Run-Time system
            RTCO_SDK = 2,         //< Software Development Toolkit
            RTCO_TCPIP = 3,       //< TCP/IP component
            RTCO_KS_ISAGRAF = 4,  //< ISaGRAF integration component
            RTCO_KS_AXEL = 5,     //< AXEL integration component
            RTCO_VIS = 6,         //< VIS system
            RTCO_MAX
        }

        /// <summary>
        /// The return value is marshalled as a one-byte bool. As used in CanLaunchAsync, it reports
        /// whether the check itself ran, while pIsLicensed carries the license result.
        /// </summary>
        [DllImport("RtUtility4.0.dll", EntryPoint = "IsComponentLicensed", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool IsComponentLicensed(RT_COMPONENT component, uint majorVersion, ref bool pIsLicensed);

        #endregion

        /// <summary>
        /// MEF supplies the ConfiguredProject, which the base class keeps.
        /// </summary>
        [ImportingConstructor]
        public RennoLixRtxBaseDm(ConfiguredProject configuredProject) : base(configuredProject)
        {
        }

        [Import]
        private RuleProperties DebuggerProperties { get; set; }

        public override async Task<bool> CanLaunchAsync(DebugLaunchOptions launchOptions)
        {
            RtxBaseDm rtx64DebugProperties = await DebuggerProperties.GetRtxBaseDmPropertiesAsync();
            ConfigurationGeneral generalProperties = await DebuggerProperties.GetConfigurationGeneralPropertiesAsync();

            bool isLicensed = false;

            // The check is for the SDK component at major version 4. A failed call and a missing
            // license each show a message box and decline the launch.
            if (!IsComponentLicensed(RT_COMPONENT.RTCO_SDK, 4, ref isLicensed))
            {
                System.Windows.MessageBox.Show("Unexpected license check error.", "RTSS Debugger", MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }

            if (isLicensed == false)
            {
                System.Windows.MessageBox.Show("This feature requires RTX64 SDK version " + 4.ToString() + " license.", "RTSS Debugger", MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }


            string targetExt = await generalProperties.TargetExt.GetEvaluatedValueAtEndAsync();

            // The evaluated command is tried first and the raw unevaluated text second. The
            // provider declines only when both are empty, matching the fallback in
            // QueryDebugTargetsAsync.
            if (String.IsNullOrEmpty(await rtx64DebugProperties.Rtx64LocalDebuggerCommand.GetEvaluatedValueAtEndAsync()))
                if (String.IsNullOrEmpty(await rtx64DebugProperties.Rtx64LocalDebuggerCommand.GetUnevaluatedValueAtEndAsync()))
                    return false;
            // The comparison ignores case, so ".RTSS" is accepted as well.
            if (String.Compare(targetExt, ".rtss", StringComparison.CurrentCultureIgnoreCase) != 0)
            {
                return false;
            }

            return true;
        }


        public override async Task<IReadOnlyList<IDebugLaunchSettings>> QueryDebugTargetsAsync(DebugLaunchOptions launchOptions)
        {
            DebugLaunchSettings DebugTarget = new DebugLaunchSettings(launchOptions);
            RtxBaseDm rtx64DebugProperties = await DebuggerProperties.GetRtxBaseDmPropertiesAsync();


            DebugTarget.Executable = await rtx64DebugProperties.Rtx64LocalDebuggerCommand.GetEvaluatedValueAtEndAsync();
            if (String.IsNullOrEmpty(DebugTarget.Executable))
            {
                // With an empty evaluated command, the raw text is used. Only the exact text
                // "$(TargetPath)" is resolved through the TargetPath property. Any other raw text
                // is kept as written.
                DebugTarget.Executable = await rtx64DebugProperties.Rtx64LocalDebuggerCommand.GetUnevaluatedValueAtEndAsync();
                if (String.Compare(DebugTarget.Executable, "$(TargetPath)", StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    ConfigurationGeneral generalProperties = await DebuggerProperties.GetConfigurationGeneralPropertiesAsync();
                    DebugTarget.Executable = await generalProperties.TargetPath.GetEvaluatedValueAtEndAsync();
                }

            }
            try
            {
                // GetFullPath resolves a relative path against the current directory of the Visual
                // Studio process. A failure is rethrown with the path and the inner message, not
                // the inner exception.
                DebugTarget.Executable = System.IO.Path.GetFullPath(DebugTarget.Executable);
            }
            catch (Exception ex)
            {
                throw new Exception(String.Format("Failed to parse an absolute path to the executing \r\n  Path: '{0}'\r\n  Exception Error: {1}", DebugTarget.Executable, ex.Message));
            }

            DebugTarget.Arguments = await rtx64DebugProperties.Rtx64LocalDebuggerCommandArguments.GetEvaluatedValueAtEndAsync();

            // A launch without debugging runs the target through Rtssrun.exe, with the target path
            // quoted and the original arguments after it. For example, target C:\out\app.rtss with
            // arguments "-x" gives arguments "\"C:\out\app.rtss\" -x".
            if ((launchOptions & DebugLaunchOptions.NoDebug) > 0)
            {
                StringBuilder sbCommand = new StringBuilder();
                StringBuilder sbArgs = new StringBuilder();

                string rtssrunLocation = System.Environment.GetEnvironmentVariable("Rtx64Dir")
                    ?? throw new Exception("The Rtx64Dir environment variable is not set, so Rtssrun.exe cannot be found.");
                // The directory from the environment is joined directly to "bin\\Rtssrun.exe", so
                // it must end with a path separator.
                sbCommand.AppendFormat("{0}bin\\Rtssrun.exe", rtssrunLocation);
                sbArgs.AppendFormat("\"{0}\" {1}", DebugTarget.Executable, DebugTarget.Arguments);
                DebugTarget.Arguments = sbArgs.ToString();
                DebugTarget.Executable = sbCommand.ToString();
            }

            // Each switch is appended with a trailing space, so the switches stay separated and
            // the finished string ends in a space.
            StringBuilder OptionsString = new StringBuilder("");

            //  Processor
            if (!String.IsNullOrWhiteSpace(await rtx64DebugProperties.Rtx64LocalDebuggerProcessor.GetEvaluatedValueAtEndAsync()))
            {
                OptionsString.Append(string.Format("/p {0} ", await rtx64DebugProperties.Rtx64LocalDebuggerProcessor.GetEvaluatedValueAtEndAsync()));
            }


            //  Affinity
            if (!String.IsNullOrWhiteSpace(await rtx64DebugProperties.Rtx64LocalDebuggerAffinity.GetEvaluatedValueAtEndAsync()))
            {
                try
                {
                    String[] asParams;
                    ulong affinityMask = 0;
                    // The setting is a comma-separated list of processor numbers, and each number
                    // sets one bit. For example, "1,3" gives (1<<1)|(1<<3) = 2+8 = 10 and appends
                    // "/a 10 ". Blank entries are skipped, and any non-numeric entry throws.
                    asParams = (await rtx64DebugProperties.Rtx64LocalDebuggerAffinity.GetEvaluatedValueAtEndAsync()).Split(new char[] { ',' });
                    foreach (string sProcessor in asParams.Where(x => !String.IsNullOrWhiteSpace(x)))
                    {
                        int processor = 1;
                        if (int.TryParse(sProcessor, out processor) == true)
                        {
                            affinityMask |= (((ulong)1) << processor);
                        }
                        else
                        {
                            throw new System.IO.InvalidDataException("Cannot parse affinity mask string, Please check the TeldaLix Local Debugger Settings");
                        }
                    }
                    OptionsString.Append(string.Format("/a {0} ", affinityMask));
                }
                catch (System.Exception ex)
                {
                    // The catch wraps every failure in this block, parse errors included, keeping
                    // the original as the inner exception.
                    throw new System.Exception("An exception occured while attempting to validate the Affinty Mask.", ex);
                }
            }

            //  Trace data
            OptionsString.Append(string.Format("/l "));


            //  MSpace Commit
            try
            {
                // A number appends "/c", and a blank value leaves the switch out. Any other text
                // throws and is wrapped by the catch below.
                string MSpaceCommit_String = await rtx64DebugProperties.Rtx64LocalDebuggerMSpaceCommit.GetEvaluatedValueAtEndAsync();
                int mSpaceSize;
                if (int.TryParse(MSpaceCommit_String, out mSpaceSize) == true)
                {
                    OptionsString.Append(string.Format("/c {0} ", mSpaceSize));
                }
                else
                {
                    if (!String.IsNullOrWhiteSpace(MSpaceCommit_String))
                        throw new System.IO.InvalidDataException("Cannot parse MSpace Commit , Please check the TeldaLix MSpace Commit Size Settings");
                }

                //  MSpace Expand
                string MSpaceExpand_String = await rtx64DebugProperties.Rtx64LocalDebuggerMSpaceExpand.GetEvaluatedValueAtEndAsync();
                // The same rules apply to the expand size with the "/e" switch.
                mSpaceSize = 0;
                if (int.TryParse(MSpaceExpand_String, out mSpaceSize) == true)
                {
                    OptionsString.Append(string.Format("/e {0} ", mSpaceSize));
                }
                else
                {
                    if (!String.IsNullOrWhiteSpace(MSpaceExpand_String))
                        throw new System.IO.InvalidDataException("Cannot parse MSpace Expand , Please check the TeldaLix MSpace Expand Size Settings");
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("An exception occured while attempting to validate the Process MSpace Parameters.", ex);
            }

            // For example, processor "2", affinity "1,3", blank commit and expand "64" give "/p 2
            // /a 10 /l /e 64 ".
            DebugTarget.Options = OptionsString.ToString();


            // The process is created under the custom engine named by RtEngineIdGuid instead of
            // the default one.
            DebugTarget.LaunchOperation = DebugLaunchOperation.CreateProcess;
            DebugTarget.LaunchDebugEngineGuid = RtEngineIdGuid;

            return new IDebugLaunchSettings[] { DebugTarget };
        }

    }
}
