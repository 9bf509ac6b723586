/*
 * Adds a Visual Studio menu command that attaches the debugger to a running RTSS process chosen in
 * a dialog. The package calls Initialize, whose constructor registers MenuItemCallback with the
 * command service. On each click the callback asks the native license check about the SDK
 * component, uses the runtime version in the registry to decide whether DebuggerUtilInit runs,
 * shows the attach dialog, fills one VsDebugTargetInfo4 from its choices and launches it through
 * IVsDebugger4. The native platform detach runs after the dialog closes, or just before an
 * unexpected launch error is rethrown.
 */
using System;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Windows.Forms;
using System.ServiceProcess;
using System.Security.Principal;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using EnvDTE;
using EnvDTE80;
using RTXDebuggerFindService;
using VSIXPackage_VS2015.RTX64AttachProcessDialog;

namespace VSIXPackage_VS2015
{
    internal sealed class RTX64AttachCommand
    {
        /// <summary>
        /// Membership in either this group or the Windows administrators group lets
        /// HasSubsysStartPermissions return true.
        /// </summary>
        private static readonly string RTX64_ADMIN_GROUP = "RTX64Administrators";
        private static readonly string WIN_ADMIN_GROUP = "Administrators";

        /// <summary>
        /// Together with CommandSet this forms the CommandID that the constructor registers.
        /// </summary>
        public const int CommandId = 0x0100;
        public static readonly Guid CommandSet = new Guid("8defbba8-a940-4813-a592-1da137a6d012");
        private readonly Package package;
        /// <summary>
        /// The HRESULT compared with COMException.ErrorCode in MenuItemCallback; a launch failing
        /// with this code shows no message.
        /// </summary>
        public const int E_ABORT = unchecked((int)0x80004004);
        /// <summary>
        /// Passed as the major version to IsComponentLicensed and also shown in the unlicensed
        /// message.
        /// </summary>
        private const uint RTX_SDK_VERSION_NUMBER = 4;
        /// <summary>
        /// ORed into LaunchFlags together with DBGLAUNCH_StopDebuggingOnEnd.
        /// </summary>
        private const uint RTSS_ATTACH_LAUNCH_FLAG = 0x200000;
        private const string RTSS_MIXED_MODE_DEBUG_ENGINE_GUID = "0A95E1CE-6DCE-4199-BE94-EBEDF480E1F2";

        /// <summary>
        /// The native call receives the numeric value, so the order fixes the numbers: RTCO_NONE is
        /// 0 and RTCO_SDK is 2, and reordering would change what is sent.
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

        /// <summary>
        /// The return value tells whether the check itself worked, marshalled as a one-byte bool;
        /// the license answer comes back through pIsLicensed.
        /// </summary>
        [DllImport("RtUtility4.0.dll", EntryPoint = "IsComponentLicensed", CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool IsComponentLicensed(RT_COMPONENT component, uint majorVersion, ref bool pIsLicensed);

        /// <summary>
        /// DebuggerUtilInit treats any nonzero return as failure.
        /// </summary>
        [DllImport("RtBaseDmUtil32.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int UtilInit(bool startSubsys);

        /// <summary>
        /// Throws for a null package; when the command service cannot be obtained, the command is
        /// simply not registered.
        /// </summary>
        private RTX64AttachCommand(Package package)
        {
            if (package == null)
            {
                throw new ArgumentNullException("package");
            }

            this.package = package;

            OleMenuCommandService commandService = this.ServiceProvider.GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
            if (commandService != null)
            {
                CommandID menuCommandID = new CommandID(CommandSet, CommandId);
                MenuCommand menuItem = new MenuCommand(this.MenuItemCallback, menuCommandID);
                commandService.AddCommand(menuItem);
            }
        }

        public static RTX64AttachCommand Instance
        {
            get;
            private set;
        }

        private IServiceProvider ServiceProvider
        {
            get
            {
                return this.package;
            }
        }

        /// <summary>
        /// Each call builds a new command object, registers its menu item and replaces Instance.
        /// </summary>
        public static void Initialize(Package package)
        {
            Instance = new RTX64AttachCommand(package);
        }

        /// <summary>
        /// Reads RuntimeVersion from HKEY_LOCAL_MACHINE and returns true for version 3.1 or later:
        /// "4.0" and "3.1" give true, "3.0", "2.9" and a single-part "3" give false.
        /// </summary>
        private static bool AllowAttachDialog()
        {
            bool allowDialog = false;
            try
            {
                // The 64-bit registry view is opened explicitly so a 32-bit process does not read
                // the redirected 32-bit view.
                using (RegistryKey localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                {
                    if (localKey != null)
                    {
                        using (RegistryKey rtx64Key = localKey.OpenSubKey(@"Software\RennoLix\RTX64", false))
                        {
                            // A missing key or value yields null here, and the resulting exception
                            // is caught below and turned into false.
                            string version = rtx64Key.GetValue("RuntimeVersion").ToString();
                            string[] numbers = version.Split('.');
                            if (numbers.Length > 1)
                            {
                                int runtimeMajorVersion;
                                bool majorVersionConversion = int.TryParse(numbers[0], out runtimeMajorVersion);
                                int runtimeMinorVersion;
                                bool minorVersionConversion = int.TryParse(numbers[1], out runtimeMinorVersion);

                                // A part that does not parse as an integer falls through to the
                                // false result.
                                if (majorVersionConversion & minorVersionConversion)
                                {
                                    if (runtimeMajorVersion > 3)
                                        return true;
                                    else if (runtimeMajorVersion == 3)
                                        return (runtimeMinorVersion >= 1) ? true : false;
                                }
                            }
                        } // end using RegistryKey RTX64Key
                    } // end if localKey != null
                } // end using RegistryKey localKey
            }
            catch (Exception)
            {
                return false;
            }
            return allowDialog;
        }

        /// <summary>
        /// Runs the utility with -extendedvalidate and returns true unless some output line
        /// contains the escaped version text and an "expired:" token parses as false; for example,
        /// version "4.0" against a line "sdk 4.0 expired:false" gives false.
        /// </summary>
        private static bool IsSDKLicenseExpired(string version)
        {
            bool result = true;
            int exitCode;
            string output;

            CommandLineUtility.ExecuteCommandLineUtilitySynchronous("-extendedvalidate", out exitCode, out output);

            string[] lines = output.ToLower().Split(new string[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < lines.Length; i++)
            {
                // Escape makes the dots in a version such as "4.0" match only literal dots.
                if (System.Text.RegularExpressions.Regex.IsMatch(lines[i], System.Text.RegularExpressions.Regex.Escape(version), System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                {
                    foreach (String line in lines)
                    {
                        foreach (String s in line.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            String[] column = s.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
                            if (column.Length == 2)
                            {
                                String key = column[0];

                                // The output was lowercased above, so the lowercase key matches
                                // whatever case the utility printed.
                                if (key == "expired")
                                {
                                    Boolean.TryParse(column[1], out result);
                                    if (result == false)
                                        return false;
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Only the Running status counts, so a service that is starting or stopping is treated as
        /// not started.
        /// </summary>
        private static bool IsSubsystemStarted()
        {
            using (var scRtxService = new ServiceController("RTX64Server"))
            {
                return ServiceControllerStatus.Running == scRtxService.Status;
            }
        }

        private static bool HasSubsysStartPermissions()
        {
            WindowsPrincipal windowsPrincipal = new WindowsPrincipal(WindowsIdentity.GetCurrent());

            if (!windowsPrincipal.IsInRole(WIN_ADMIN_GROUP) &&
                !windowsPrincipal.IsInRole(RTX64_ADMIN_GROUP))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false after telling the user when the subsystem is stopped and they are in
        /// neither admin group; otherwise UtilInit is asked to start the subsystem only if it is
        /// not yet running, and a nonzero result throws.
        /// </summary>
        public static bool DebuggerUtilInit()
        {
            bool subsysStarted = IsSubsystemStarted();

            if (!subsysStarted && !HasSubsysStartPermissions())
            {
                MessageBox.Show("The subsystem must be started by an RTX64 Administrator, prior to debugging RTSS applications.");
                return false;
            }

            if (UtilInit(!subsysStarted) != 0)
            {
                throw new Exception("Internal Error initializing debugger!");
            }

            return true;
        }

        private void MenuItemCallback(object sender, EventArgs e)
        {
            bool IsRuntimeInstalled = false;

            bool sdkIsLicensed = false;
            // A false return means the check itself failed, which is reported apart from a missing
            // license.
            if (!IsComponentLicensed(RT_COMPONENT.RTCO_SDK, RTX_SDK_VERSION_NUMBER, ref sdkIsLicensed))
            {
                MessageBox.Show("Unexpected license check error.", "RTSS Attach Process", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            if (!sdkIsLicensed)
            {
                MessageBox.Show("This feature requires RTX64 SDK version "+ RTX_SDK_VERSION_NUMBER.ToString() + " license.", "RTSS Attach Process", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            // IsRuntimeInstalled stays false when the runtime version is below 3.1 or cannot be
            // read, and the dialog receives that value.
            if (AllowAttachDialog())
            {
                if (!DebuggerUtilInit())
                {
                    return;
                }
                IsRuntimeInstalled = true;
            }

            using (RTX64AttachProcessDialog.RTX64AttachProcessDialog dlg = new RTX64AttachProcessDialog.RTX64AttachProcessDialog())
            {
                DTE2 ide = this.ServiceProvider.GetService(typeof(DTE)) as DTE2;
                dlg.VisualStudioVersion = ide.Version;
                dlg.Rtx64IsRuntimeInstalled = IsRuntimeInstalled;

                // Only OK leads to a launch; any other result goes straight to the detach below.
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    string ProcessId = dlg.Rtx64Pid;

                    IVsDebugger4 VsDebugger = (IVsDebugger4)Package.GetGlobalService(typeof(IVsDebugger));
                    VsDebugTargetInfo4[] debugTargetInfo = new VsDebugTargetInfo4[1];
                    debugTargetInfo[0].bstrExe = dlg.Rtx64ProcessName;
                    // DLO_AlreadyRunning makes this an attach to the chosen process ID instead of
                    // a new launch.
                    debugTargetInfo[0].dlo = (uint)DEBUG_LAUNCH_OPERATION.DLO_AlreadyRunning;
                    debugTargetInfo[0].LaunchFlags = (uint)__VSDBGLAUNCHFLAGS.DBGLAUNCH_StopDebuggingOnEnd | RTSS_ATTACH_LAUNCH_FLAG;
                    // The dialog gives the ID as text; the same text also goes into the "/attach"
                    // option string.
                    debugTargetInfo[0].dwProcessId = (uint)Convert.ToInt32(ProcessId);
                    debugTargetInfo[0].bstrOptions = "/attach " + ProcessId;
                    debugTargetInfo[0].bstrPortName = dlg.Rtx64RemoteMachinePort;

                    debugTargetInfo[0].guidLaunchDebugEngine = new Guid(RTSS_MIXED_MODE_DEBUG_ENGINE_GUID);
                    debugTargetInfo[0].bstrRemoteMachine = dlg.Rtx64RemoteMachineName;
                    VsDebugTargetProcessInfo[] processInfo = new VsDebugTargetProcessInfo[debugTargetInfo.Length];
                    try
                    {
                        // Exactly one target is passed, matching the single-element arrays.
                        VsDebugger.LaunchDebugTargets4(1, debugTargetInfo, processInfo);
                    }
                    catch (COMException ex)
                    {
                        // Other COM errors show their message, or the error code when the message
                        // is empty.
                        if (ex.ErrorCode != E_ABORT)
                        {
                            if (ex.Message.Length != 0)
                            {
                                MessageBox.Show(ex.Message, "RTSS Attach Process", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            }
                            else
                            {
                                MessageBox.Show("An unexpected error has occurred " + ex.ErrorCode + " It is recommended that you close and reopen the RTSS Attach Process.", "RTSS Attach Process", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // The platform detach is done here because the rethrow skips the detach
                        // after the using block.
                        MessageBox.Show("An unexpected error has occurred \n" + ex.Message + "\n " + ex.StackTrace + "\n It is recommended that you close and reopen the RTSS Attach Process.", "RTSS Attach Process", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        RTX64AttachProcessDialog.RTX64WPFAttachProcessUserControl.NativeMethods.UtilPlatformDetach();
                        throw;
                    }
                }
            }

            // Runs on every path that reaches the dialog and does not throw, including a cancelled
            // dialog; the earlier license and init returns skip it.
            RTX64AttachProcessDialog.RTX64WPFAttachProcessUserControl.NativeMethods.UtilPlatformDetach();
        }
    }
}
