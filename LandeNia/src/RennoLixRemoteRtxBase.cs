/*
 * Exports a project debug launch provider for VisualC projects that starts a process on a remote
 * machine under a custom debug engine. CanLaunchAsync gates the launch: it calls a native license
 * check and shows an error dialog and refuses when the check fails or the component is unlicensed.
 * It then requires a debugger command and a remote server in the project's rule properties.
 * QueryDebugTargetsAsync reads the same properties, resolves the executable to an absolute path,
 * and builds an option string from the processor, affinity and memory space settings. Both methods
 * need the imported DebuggerProperties to be set before they run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.VisualStudio.ProjectSystem;
using Microsoft.VisualStudio.ProjectSystem.Debuggers;
using Microsoft.VisualStudio.ProjectSystem.Utilities;
using Microsoft.VisualStudio.ProjectSystem.Utilities.DebuggerProviders;
using Microsoft.VisualStudio.ProjectSystem.VS.Debuggers;
using LandeNia.Rules;

namespace LandeNia
{
    [ExportDebugger("RemoteRtxBaseDm")]
    [AppliesTo("VisualC")]
    public class RennoLixRemoteRtxBase : DebugLaunchProviderBase
    {
        /// <summary>
        /// Component identifiers passed by value to the native license check. The order of the
        /// members fixes their numeric values, so it has to match what the native library expects.
        /// </summary>
        internal enum RT_COMPONENT
        {
            RTCO_NONE,
            RTCO_RUNTIME,
            RTCO_SDK,
            RTCO_TCPIP,
            RTCO_KS_ISAGRAF,
            RTCO_KS_AXEL,
            RTCO_VIS,
            RTCO_MAX
        }

        /// <summary>
        /// The native return value reports whether the check itself ran, and the license answer
        /// comes back through pIsLicensed. U1 marshals the return as a one-byte boolean instead of
        /// the default four-byte one.
        /// </summary>
        [DllImport("RtUtility4.0.dll", SetLastError = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool IsComponentLicensed(RT_COMPONENT component, uint majorVersion, ref bool pIsLicensed);

        [ImportingConstructor]
        public RennoLixRemoteRtxBase(ConfiguredProject configuredProject)
            : base(configuredProject)
        {
        }

        /// <summary>
        /// Engine id set as LaunchDebugEngineGuid on the target that QueryDebugTargetsAsync builds.
        /// </summary>
        private static readonly Guid RtEngineIdGuid = new Guid("0A95E1CE-6DCE-4199-BE94-EBEDF480E1F2");

        /// <summary>
        /// Filled by MEF composition. Both async methods dereference it without a null check.
        /// </summary>
        [Import]
        private RuleProperties DebuggerProperties { get; set; }

        /// <summary>
        /// Evaluates whether the RTSS debug provider can launch the
        /// settings from the specified settings.
        /// </summary>
        /// <param name="launchOptions">The launch options.</param>
        /// <returns>True if it determines it can debug; otherwise false.</returns>
        public override async Task<bool> CanLaunchAsync(DebugLaunchOptions launchOptions)
        {
            var rtx64DebugProperties = await DebuggerProperties.GetRemoteRtxBaseDmPropertiesAsync();

            bool isComponentLicensed = false;
            // Checks the SDK component at major version 4. A false return means the call itself
            // failed, and that is reported separately from an unlicensed result.
            if (!IsComponentLicensed(RT_COMPONENT.RTCO_SDK, 4, ref isComponentLicensed))
            {
                MessageBox.Show("Unexpected license check error.", "RTSS Debugger", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            if (!isComponentLicensed)
            {
                MessageBox.Show("This feature requires RTX64 SDK version " + 4 + " license.", "RTSS Debugger", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            // Is a remote rttarg debug provider
            string commandValue = await rtx64DebugProperties.Rtx64RemoteDebuggerCommand.GetEvaluatedValueAtEndAsync();
            var remoteservervalue = await rtx64DebugProperties.Rtx64RemoteServer.GetEvaluatedValueAtEndAsync();

            // An empty evaluated command falls back to the unevaluated property text, so a command
            // whose evaluation yields nothing still counts as configured. Launch is refused only
            // when both are empty.
            if (string.IsNullOrEmpty(commandValue))
            {
                // Check the unevaluated value
                commandValue = await rtx64DebugProperties.Rtx64RemoteDebuggerCommand.GetUnevaluatedValueAtEndAsync();
                if (string.IsNullOrEmpty(commandValue))
                {
                    return false;
                }
            }

            // The remote server is checked only in evaluated form, with no unevaluated fallback.
            if (string.IsNullOrEmpty(remoteservervalue))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns all the necessary <see cref="IDebugLaunchSettings"/> objects to be launched, given the specified
        /// provider-specific settings.
        /// </summary>
        /// <param name="launchOptions">The launch options.</param>
        /// <returns>
        /// Returns a list of the settings to launch.  If empty, nothing will be launched.
        /// </returns>
        public override async Task<IReadOnlyList<IDebugLaunchSettings>> QueryDebugTargetsAsync(DebugLaunchOptions launchOptions)
        {
            // Start with default settings to avoid duplicating it here
            DebugLaunchSettings debugTarget = new DebugLaunchSettings(launchOptions);

            var rtx64DebugProperties = await DebuggerProperties.GetRemoteRtxBaseDmPropertiesAsync();
            debugTarget.Executable = await rtx64DebugProperties.Rtx64RemoteDebuggerCommand.GetEvaluatedValueAtEndAsync();
            // When the remote command evaluates empty, the project's TargetPath is used, so the
            // build output itself is launched.
            if (string.IsNullOrEmpty(debugTarget.Executable))
            {
                var configurationGeneral = await DebuggerProperties.GetConfigurationGeneralPropertiesAsync();
                debugTarget.Executable = await configurationGeneral.TargetPath.GetEvaluatedValueAtEndAsync();
            }

            try
            {
                // GetFullPath resolves a relative path against the current directory of this
                // process, not the project folder. An empty or malformed path throws and is
                // rethrown with the path in the message.
                debugTarget.Executable = Path.GetFullPath(debugTarget.Executable);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Failed to parse an absolute path to the executing \r\n  Path: '{0}'\r\n  Exception Error: {1}", debugTarget.Executable, ex.Message));
            }

            debugTarget.Arguments = await rtx64DebugProperties.Rtx64RemoteDebuggerCommandArguments.GetEvaluatedValueAtEndAsync();
            debugTarget.LaunchOperation = DebugLaunchOperation.CreateProcess;
            // Setting RemoteMachine makes the target launch on the configured server rather than
            // locally.
            debugTarget.RemoteMachine = await rtx64DebugProperties.Rtx64RemoteServer.GetEvaluatedValueAtEndAsync();

            // Setup the options for the remote rttarg
            StringBuilder OptionsString = new StringBuilder("");
            // Each appended option ends with a space, so the finished string has a trailing space.
            // For example, processor 2, affinity "0,2", commit 100 and expand 200 give "/p 2 /a 5
            // /l /c 100 /e 200 ".
            if (!string.IsNullOrWhiteSpace(await rtx64DebugProperties.Rtx64RemoteDebuggerProcessor.GetEvaluatedValueAtEndAsync()))
            {
                OptionsString.Append(string.Format("/p {0} ", await rtx64DebugProperties.Rtx64RemoteDebuggerProcessor.GetEvaluatedValueAtEndAsync()));
            }

            if (!string.IsNullOrWhiteSpace(await rtx64DebugProperties.Rtx64RemoteDebuggerAffinity.GetEvaluatedValueAtEndAsync()))
            {
                try
                {
                    var stringSplit = (await rtx64DebugProperties.Rtx64RemoteDebuggerAffinity.GetEvaluatedValueAtEndAsync()).Split(',');
                    ulong affinityMask = 0;
                    // Blank entries from stray commas are skipped, so "0,,2" gives the same mask
                    // as "0,2". Each index sets bit 1 << index, so 0 and 2 give 1 | 4 = 5.
                    foreach (var element in stringSplit.Where(x => !string.IsNullOrWhiteSpace(x)))
                    {
                        int cpuIndex;
                        if (int.TryParse(element, out cpuIndex))
                        {
                            // A ulong shift uses only the low six bits of its count, so index 64
                            // sets bit 0 again and negative indexes are masked the same way.
                            affinityMask = affinityMask | ((ulong)0x01 << cpuIndex);
                        }
                        else
                        {
                            // Thrown inside the try, so it reaches the caller as the inner
                            // exception of the wrapper below.
                            throw new System.IO.InvalidDataException("Cannot parse affinity mask string, Please check the TeldaLix Local Debugger Settings");
                        }
                    }

                    OptionsString.Append(string.Format("/a {0} ", affinityMask));

                }
                catch (Exception e)
                {
                    throw new Exception("An exception occured while attempting to validate the Affinty Mask.", e);
                }
            }

            // /l is always added, whatever the other settings hold.
            OptionsString.Append("/l ");

            try
            {
                // The commit value is optional. A blank value adds nothing, an integer adds /c
                // with that number, and any other text throws and is wrapped by the catch below.
                string mSpaceValue = await rtx64DebugProperties.Rtx64LocalDebuggerMSpaceCommit.GetEvaluatedValueAtEndAsync();
                int mSpace;
                if (int.TryParse(mSpaceValue, out mSpace))
                {
                    OptionsString.Append(string.Format("/c {0} ", mSpace));
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(mSpaceValue))
                    {
                        throw new System.IO.InvalidDataException("Cannot parse MSpace Commit , Please check the TeldaLix MSpace Commit Size Settings");
                    }
                }
                // The expand value follows the same rules as commit and adds /e when it parses.
                mSpaceValue = await rtx64DebugProperties.Rtx64LocalDebuggerMSpaceExpand.GetEvaluatedValueAtEndAsync();
                mSpace = 0;
                if (int.TryParse(mSpaceValue, out mSpace))
                {
                    OptionsString.Append(string.Format("/e {0} ", mSpace));
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(mSpaceValue))
                    {
                        throw new System.IO.InvalidDataException("Cannot parse MSpace Expand , Please check the TeldaLix MSpace Expand Size Settings");
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("An exception occured while attempting to validate the Process MSpace Parameters.", e);
            }

            debugTarget.Options = OptionsString.ToString();
            // Options and the engine id are set last, after every property read has succeeded, so
            // any parse failure leaves no target returned.
            debugTarget.LaunchDebugEngineGuid = RtEngineIdGuid;

            // Always returns exactly one target.
            return new IDebugLaunchSettings[] { debugTarget };
        }
    }
}
