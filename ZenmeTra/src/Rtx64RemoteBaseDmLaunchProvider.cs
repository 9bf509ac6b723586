/*
 * Implements a Visual C++ debug launch provider that decides whether a project may be launched
 * and, if it may, turns the project's remote debugger properties into one launch setting.
 * CanLaunchAsync requires three things: the native licensing query succeeds and reports a license
 * for the SDK component at major version 4, the debugger command evaluates to something non-empty,
 * and the target path ends in ".rtss". QueryDebugTargetsAsync resolves the executable, copies the
 * server and arguments, and wraps the target in Rtssrun.exe for runs without debugging. It then
 * builds a flag string from the processor, affinity and memory-space properties. Both methods read
 * settings through the imported DebuggerProperties.
 */
using Microsoft.VisualStudio.ProjectSystem;
using Microsoft.VisualStudio.ProjectSystem.Debug;
using Microsoft.VisualStudio.ProjectSystem.Properties;
using Microsoft.VisualStudio.ProjectSystem.VS.Debug;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using ProjectProperties = LandeNia.Rules.RuleProperties;

namespace ZenmeTra
{

    [ExportDebugger("RemoteRtxBaseDm")]
    [AppliesTo("VisualC")]
    public class Rtx64RemoteBaseDmLaunchProvider : DebugLaunchProviderBase
    {

        /// <summary>
        /// Members take the integers 0 upward in declaration order, and that integer is what
        /// reaches the native call, so reordering members changes which component is queried.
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
            RTCO_MAX,

        }

        /// <summary>Retrieves license data for specified RTX component</summary>
        /// <param name="component">IN. Component identifier</param>
        /// <param name="majorVersion">IN. Defines RTX64 major version</param>
        /// <param name="pIsLicensed">OUT. Returns 'true' if license for specified component is found</param>
        /// <returns>'True' if licensing query successfully completed, 'false' otherwise</returns>
        [DllImport("RtUtility4.0.dll", CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal extern static bool IsComponentLicensed(RT_COMPONENT component, UInt32 majorVersion, ref bool pIsLicensed);

        /// <summary>
        /// The mapping of Xaml Property Names must exist in the Code, though these are not used by the framework.
        /// </summary>
        [ExportPropertyXamlRuleDefinition("ZenmeTra, Version=1.0.0.0, Culture=neutral, " +
            "PublicKeyToken=9be6e469bc4921f1", @"XamlRuleToCode:RennoLixRemoteRtxBaseDm.xaml", "Project")]
        [AppliesTo("VisualC")]
        private object DebuggerXaml { get { return null; } }

        /// <summary>
        /// Composition supplies the configured project, which the base class keeps for the launch
        /// calls.
        /// </summary>
        [ImportingConstructor]
        public Rtx64RemoteBaseDmLaunchProvider(ConfiguredProject configuredProject)
        : base(configuredProject)
        {
        }

        /// <summary>
        /// The ProjectProperties are located in the local project and can be modified by the user, generally via GUI.
        /// [Outputs are based off of PropertyPageData dependencies, inputs are called in Project
        /// Must match what is in the Target File!
        /// </summary>
        [Import]
        private ProjectProperties DebuggerProperties { get; set; }

        /// <summary>
        /// Only the two licensing failures show a message box; an empty debugger command or a wrong
        /// target extension returns false silently.
        /// </summary>
        public async override Task<bool> CanLaunchAsync(DebugLaunchOptions launchOptions)
        {
            var rtx64DebugProperties = await this.DebuggerProperties.GetRemoteRtxBaseDmPropertiesAsync();

            var configProps = await this.DebuggerProperties.GetConfigurationGeneralPropertiesAsync();

            bool isLicensed = false;
            // The return value only says whether the query ran; the licensing answer arrives
            // separately through isLicensed, so both results must be checked.
            if (!IsComponentLicensed(RT_COMPONENT.RTCO_SDK, (UInt32)4, ref isLicensed))
            {
                System.Windows.Forms.MessageBox.Show("Unexpected license check error.", "RTSS Debugger",
                                                    System.Windows.Forms.MessageBoxButtons.OK,
                                                    System.Windows.Forms.MessageBoxIcon.Error);
                return false;
            }

            if (!isLicensed)
            {
                // With the literal 4 the text reads "requires RTX64 SDK version 4 license."
                System.Windows.Forms.MessageBox.Show("This feature requires RTX64 SDK version " + ((int)4).ToString() + " license.", "RTSS Debugger",
                                                    System.Windows.Forms.MessageBoxButtons.OK,
                                                    System.Windows.Forms.MessageBoxIcon.Error);

                return false;
            }

            var targetPath = await configProps.TargetPath.GetEvaluatedValueAtEndAsync();

            if (string.IsNullOrEmpty(await rtx64DebugProperties.Rtx64RemoteDebuggerCommand.GetEvaluatedValueAtEndAsync()))
            {
                return false;
            }

            // The comparison ignores case, so "App.RTSS" passes and "App.exe" does not.
            if (!targetPath.EndsWith(".rtss", StringComparison.CurrentCultureIgnoreCase))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Always returns a single CreateProcess setting; invalid paths, affinity or memory values
        /// surface as exceptions rather than an empty list.
        /// </summary>
        public override async Task<IReadOnlyList<IDebugLaunchSettings>> QueryDebugTargetsAsync(DebugLaunchOptions launchOptions)
        {
            var settings = new DebugLaunchSettings(launchOptions);

            var rtx64DebugProperties = await this.DebuggerProperties.GetRemoteRtxBaseDmPropertiesAsync();
            settings.Executable = await rtx64DebugProperties.Rtx64RemoteDebuggerCommand.GetEvaluatedValueAtEndAsync();

            // When the evaluated command is empty, the raw property text is read. Only raw text
            // equal to "$(TargetPath)", in any case, is replaced by the evaluated target path; any
            // other raw text is kept as the executable.
            if (string.IsNullOrEmpty(settings.Executable))
            {
                settings.Executable = await rtx64DebugProperties.Rtx64RemoteDebuggerCommand.GetUnevaluatedValueAtEndAsync();

                if (string.Compare(settings.Executable, "$(TargetPath)", StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    var configProps = await this.DebuggerProperties.GetConfigurationGeneralPropertiesAsync();
                    settings.Executable = await configProps.TargetPath.GetEvaluatedValueAtEndAsync();
                }

            }

            try
            {
                // Relative paths are resolved against the process's current directory. On failure
                // the path and message are rethrown, but the original exception is not attached as
                // the inner exception.
                settings.Executable = Path.GetFullPath(settings.Executable);
            }
            catch (Exception e)
            {
                throw new Exception(string.Format("Failed to parse an absolute path to the executing \r\n" +
                                                    "  Path: '{0}'\r\n" +
                                                    "  Exception Error: {1}"
                                                    , settings.Executable, e.Message));
            }

            settings.RemoteMachine = await rtx64DebugProperties.Rtx64RemoteServer.GetEvaluatedValueAtEndAsync();
            settings.Arguments = await rtx64DebugProperties.Rtx64RemoteDebuggerCommandArguments.GetEvaluatedValueAtEndAsync();

            // Without debugging, the target becomes an argument to Rtssrun.exe. For example,
            // C:\out\app.rtss with arguments "-x" becomes Rtssrun.exe with "\"C:\out\app.rtss\"
            // -x". The quotes keep paths with spaces intact.
            if ((settings.LaunchOptions & DebugLaunchOptions.NoDebug) != 0)
            {
                StringBuilder execFile = new StringBuilder();
                StringBuilder execArgs = new StringBuilder();
                // The root directory comes from the Rtx64Dir environment variable and is joined
                // without a separator, so the value must end in a backslash. If the variable is
                // unset, the launch stops with a message that says so.
                execFile.AppendFormat("{0}bin\\Rtssrun.exe", System.Environment.GetEnvironmentVariable("Rtx64Dir")
                    ?? throw new Exception("The Rtx64Dir environment variable is not set, so Rtssrun.exe cannot be found."));
                execArgs.AppendFormat("\"{0}\" {1}", settings.Executable, settings.Arguments);

                settings.Arguments = execArgs.ToString();
                settings.Executable = execFile.ToString();

            }

            // Each flag is appended with a trailing space in the fixed order /p, /a, /l, /c, /e.
            StringBuilder OptionsString = new StringBuilder("");
            // the processor 

            if (String.IsNullOrWhiteSpace(await rtx64DebugProperties.Rtx64RemoteDebuggerProcessor.GetEvaluatedValueAtEndAsync()) == false)
            {
                // The processor value is passed through verbatim without numeric validation.
                OptionsString.Append(string.Format("/p {0} ", await rtx64DebugProperties.Rtx64RemoteDebuggerProcessor.GetEvaluatedValueAtEndAsync()));
            }

            // the affinity mask           
            if (String.IsNullOrWhiteSpace(await rtx64DebugProperties.Rtx64RemoteDebuggerAffinity.GetEvaluatedValueAtEndAsync()) == false)
            {
                try
                {
                    // The affinity text is a comma-separated list of core numbers. Blank entries
                    // are skipped and each number sets its bit, so "0,2,3" gives 1|4|8 = 13 and
                    // "/a 13".
                    var affinityStrArray = ((await rtx64DebugProperties.Rtx64RemoteDebuggerAffinity.GetEvaluatedValueAtEndAsync()).Split(new char[] { ',' }));
                    UInt64 affinityValue = 0;
                    foreach (var element in affinityStrArray.Where(x => !string.IsNullOrWhiteSpace(x)))
                    {
                        int coreNumber;
                        if (int.TryParse(element, out coreNumber))
                        {
                            affinityValue |= (UInt64)1 << coreNumber;
                        }
                        else
                        {
                            // This non-numeric-entry error is caught just below and wrapped, so
                            // callers see the generic message with this one as the inner
                            // exception.
                            throw new InvalidDataException("Cannot parse affinity mask string, Please check the TeldaLix Local Debugger Settings");
                        }
                    }
                    OptionsString.Append(string.Format("/a {0} ", affinityValue));
                }
                catch (Exception e)
                {
                    throw new Exception("An exception occured while attempting to validate the Affinty Mask.", e);
                }
            }

            // /l is appended unconditionally, whatever the properties hold.
            OptionsString.Append("/l ");

            // the MSpace
            try
            {
                // For the memory-space values, a number adds its flag (commit "1024" gives "/c
                // 1024 "), a blank value omits the flag, and any other text throws. The thrown
                // error is then wrapped with the inner exception kept.
                int MSpace_commit;
                string strMSpaceCommit = await rtx64DebugProperties.Rtx64LocalDebuggerMSpaceCommit.GetEvaluatedValueAtEndAsync();
                if (int.TryParse(strMSpaceCommit, out MSpace_commit))
                {
                    OptionsString.Append(string.Format("/c {0} ", MSpace_commit));
                }
                else if (String.IsNullOrWhiteSpace(strMSpaceCommit) == false)
                {
                    throw new InvalidDataException("Cannot parse MSpace Commit , Please check the TeldaLix MSpace Commit Size Settings");
                }

                int MSpace_expand;
                string strMSpaceExpand = await rtx64DebugProperties.Rtx64LocalDebuggerMSpaceExpand.GetEvaluatedValueAtEndAsync();
                MSpace_expand = 0;
                if (int.TryParse(strMSpaceExpand, out MSpace_expand))
                {
                    OptionsString.Append(string.Format("/e {0} ", MSpace_expand));
                }
                else if (String.IsNullOrWhiteSpace(strMSpaceExpand) == false)
                {
                    throw new InvalidDataException("Cannot parse MSpace Expand , Please check the TeldaLix MSpace Expand Size Settings");
                }
            }
            catch (Exception e)
            {
                throw new Exception("An exception occured while attempting to validate the Process MSpace Parameters.", e);
            }

            // A typical result is "/p 1 /a 13 /l /c 1024 /e 512 ", including the trailing space.
            settings.Options = OptionsString.ToString();
            settings.LaunchOperation = DebugLaunchOperation.CreateProcess;
            // The engine GUID selects the debug engine that performs the launch instead of the
            // default native engine.
            settings.LaunchDebugEngineGuid = RtEngineIdGuid;
            return new IDebugLaunchSettings[] { settings };

        }

        /// <summary> The Debugger Engine GUID for the provider. </summary>       
        private static readonly Guid RtEngineIdGuid = new Guid("0A95E1CE-6DCE-4199-BE94-EBEDF480E1F2");

    }

}
