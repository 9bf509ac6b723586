using System;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using EnvDTE;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.Win32;
using RTXDebuggerVSIX;
using Community.VisualStudio.Toolkit;
using System.Security.Principal;
using Task = System.Threading.Tasks.Task;

namespace VSIXPackage_VS2015
{
	/// <summary>
	/// Command handler
	/// </summary>
	[Command(CommandId)]
	internal sealed class RTX64AttachCommand
	{
		/// <summary>
		/// Command ID.
		/// </summary>
		public const int CommandId = 0x0100;

		/// <summary>
		/// Command menu group (command set GUID).
		/// </summary>
		public static readonly Guid CommandSet = new Guid("8defbba8-a940-4813-a592-1da137a6d012");

		/// <summary>
		/// VS Package that provides this command, not null.
		/// </summary>
		private readonly Package package;

		private static readonly string RTX64_ADMIN_GROUP = "RTX64Administrators";
		private static readonly string WIN_ADMIN_GROUP = "Administrators";

		/// <summary>
		/// Initializes a new instance of the <see cref="RTX64AttachCommand"/> class.
		/// Adds our command handlers for menu (commands must exist in the command table file)
		/// </summary>
		/// <param name="package">Owner package, not null.</param>
		private RTX64AttachCommand(Package package)
		{
			if (package == null)
			{
				throw new ArgumentNullException(nameof(package));
			}

			this.package = package;

			var commandService = this.ServiceProvider.GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
			if (commandService != null)
			{
				var menuCommandID = new CommandID(PackageGuids.guidRTX64Attach2022CommandPackage, CommandId);
				var menuItem = new MenuCommand(this.MenuItemCallback, menuCommandID);
				commandService.AddCommand(menuItem);
			}
		}

		/// <summary>
		/// Determines if we should use older attach dialog
		/// </summary>
		/// <returns></returns>
		private static bool AllowAttachDialog()
		{
			bool allowed = false;
			try
			{
				using (RegistryKey hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
				{
					if (hklm != null)
					{
						using (RegistryKey key = hklm.OpenSubKey(@"Software\RennoLix\RTX64", false))
						{
							// Throws if the key or the RuntimeVersion value is absent; the catch
							// below turns that into false, so a machine with no runtime gets the
							// new dialog.
							string version = key.GetValue("RuntimeVersion").ToString();
							string[] versionParts = version.Split('.');
							// A version with no dot, such as "3", has one part and falls through
							// to false.
							if (versionParts.Length > 1)
							{
								int major, minor;
								bool majorOk, minorOk;
								majorOk = int.TryParse(versionParts[0], out major);
								minorOk = int.TryParse(versionParts[1], out minor);
								if (majorOk && minorOk)
								{
									// If runtime version is 3.1 or greater then: use older attach dialog
									if (major > 3)
									{
										return true;
									}
									// Examples: "3.1" and "4.0" return true, "3.0" and "2.9"
									// return false.
									if (major == 3 && minor >= 1)
									{
										return true;
									}
								}
							}
						}
					}
				}
			}
			catch (Exception)
			{
				// If something failed then return allowed=false which displays the new attach process dialog
				return false;
			}
			return allowed;
		}

		/// <summary>
		/// Indicates if an SDK for a given version has been expired or not.
		/// Method used to determine if SDK license has expired for a version.
		/// </summary>
		/// <param name="version">SDK version</param>
		/// <returns>True if expired; False if not expired</returns>
		private static bool IsSDKLicenseExpired(string version)
		{
			int exitCode;
			string message;
			bool isExpired = true;
			CommandLineUtility.ExecuteCommandLineUtilitySynchronous("-extendedvalidate", out exitCode, out message);
			// Lowercased so the "expired" key compares below without regard to case.
			var lines = message.ToLower().Split(new[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);
			// ASSUMPTION: Only one line will have the version of SDK
			for (int i = 0; i < lines.Length; i++)
			{
				// The version is escaped so a dot in it matches only a literal dot.
				if (System.Text.RegularExpressions.Regex.IsMatch(lines[i], System.Text.RegularExpressions.Regex.Escape(version), System.Text.RegularExpressions.RegexOptions.IgnoreCase))
				{
					// Once any line names the version, every line is scanned, not just the
					// matching one; one "expired:false" anywhere is enough to report not expired.
					foreach (string line in lines)
					{
						string[] parts = line.Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries);
						foreach (string part in parts)
						{
							string[] kvp = part.Split(new[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
							if (kvp.Length == 2)
							{
								if (kvp[0] == "expired")
								{
									// A value that does not parse sets isExpired to false, which
									// returns not expired.
									bool.TryParse(kvp[1], out isExpired);
									if (isExpired == false)
									{
										// We found expired = false,
										// so the SDK license is not expired so return the value
										return isExpired;
									}
								}
							}
						}
					}
				}
			}
			// Stays true when no line names the version or none says "expired:false".
			return isExpired;
		}

		/// <summary>
		/// Determine if the subsystem is started or not.
		/// </summary>
		/// <returns></returns>
		private static bool IsSubsystemStarted()
		{
			using (System.ServiceProcess.ServiceController ctl = new System.ServiceProcess.ServiceController("RTX64Server"))
			{
				// Throws if the RTX64Server service is not installed.
				return System.ServiceProcess.ServiceControllerStatus.Running == ctl.Status;
			}
		}

		/// <summary>
		/// The current process can start the subsystem if the current user is in
		/// RTX Administrator group or Administrators group
		/// </summary>
		/// <returns></returns>
		private static bool HasSubsysStartPermissions()
		{
			var id = new WindowsPrincipal(WindowsIdentity.GetCurrent());
			if( ! ( id.IsInRole(WIN_ADMIN_GROUP) || id.IsInRole(RTX64_ADMIN_GROUP) ) )
			{
				return false;
			}
			return true;
		}

		public static bool DebuggerUtilUnload()
		{
			// Detaching is refused only when the service is stopped and the user could not start
			// it.
			if (!IsSubsystemStarted() && !HasSubsysStartPermissions())
			{
				MessageBox.Show("The subsystem must be started by an RTX64 Administrator, prior to debugging RTSS applications.");
				return false;
			}

			// Cleanup the utility
			VSIXPackage_VS2015.RTX64AttachProcessDialog.RTX64WPFAttachProcessUserControl.NativeMethods.UtilPlatformDetach();
			return true;
		}

		public static bool DebuggerUtilInit()
		{
			bool startSubsys = IsSubsystemStarted();
			// If the Subsystem is not started  and the current user does not have permissions to start it then show the dialog and return false
			if (!startSubsys && !HasSubsysStartPermissions())
			{
				MessageBox.Show("The subsystem must be started by an RTX64 Administrator, prior to debugging RTSS applications.");
				return false;
			}
			// Initialize the utility
			int result = UtilInit(!startSubsys);
			// Any non-zero native result is treated as fatal for this command.
			if (result != 0)
			{
				throw new Exception("Internal Error initializing debugger!");
			}
			return true;
		}


		/// <summary>
		/// This function is the callback used to execute the command when the menu item is clicked.
		/// See the constructor to see how the menu item is associated with this function using
		/// OleMenuCommandService service and MenuCommand class.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event args.</param>
		private void MenuItemCallback(object sender, EventArgs e)
		{
			// Is the attach dialog allowed
			bool useOldAttachDialog = false;

			bool isLicensed = false;
			// Both arguments must match what RtUtility4.0.dll expects; the major version also
			// appears in the message shown to the user.
			const RTX64AttachCommand.RT_COMPONENT component = RT_COMPONENT.RTCO_SDK;
			const uint rtx64MajorVersion = 4;
			// A false return means the check itself failed, which is reported apart from a missing
			// licence.
			if (!IsComponentLicensed(component, rtx64MajorVersion, ref isLicensed))
			{
				MessageBox.Show("Unexpected license check error.",
					"RTSS Attach Process",
					MessageBoxButtons.OK,
					MessageBoxIcon.Error);
				return;
			}
			if (!isLicensed) // License is not present!
			{
				MessageBox.Show("This feature requires RTX64 SDK version " + rtx64MajorVersion.ToString() + " license.",
					"RTSS Attach Process",
					MessageBoxButtons.OK,
					MessageBoxIcon.Error);
				return;
			}

			// The utility is initialised only for runtimes 3.1 and later; useOldAttachDialog
			// records this so only those paths unload it.
			if (AllowAttachDialog())
			{
				if (!DebuggerUtilInit())
				{
					return;
				}
				useOldAttachDialog = true;
			}
			using (VSIXPackage_VS2015.RTX64AttachProcessDialog.RTX64AttachProcessDialog dlg
				= new VSIXPackage_VS2015.RTX64AttachProcessDialog.RTX64AttachProcessDialog())
			{

				var dte = ServiceProvider.GetService(typeof(DTE)) as DTE;
				// Throws NullReferenceException if the DTE service is unavailable.
				dlg.VisualStudioVersion = dte.Version;
				dlg.Rtx64IsRuntimeInstalled = useOldAttachDialog;
				if (dlg.ShowDialog() == DialogResult.OK)
				{
					var processId = dlg.Rtx64Pid;
					var vsDebugger = (IVsDebugger4)Package.GetGlobalService(typeof(IVsDebugger));
					var data = new VsDebugTargetInfo4
					{
						// The name of the process to be debugged.
						bstrExe = dlg.Rtx64ProcessName,
						// DLO_AlreadyRunning = 1
						dlo = (uint)DEBUG_LAUNCH_OPERATION.DLO_AlreadyRunning,
						LaunchFlags = (uint)__VSDBGLAUNCHFLAGS.DBGLAUNCH_DetachOnStop | 0x200000u,
						// Save the process Id to the relevant field
						dwProcessId = (uint)Convert.ToInt32(processId),
						// Pass the processId as an option so that attach is automatically initiated.
						bstrOptions = "/attach " + processId,
						bstrPortName = dlg.Rtx64RemoteMachinePort,
						guidLaunchDebugEngine = new Guid("0A95E1CE-6DCE-4199-BE94-EBEDF480E1F2"),
						bstrRemoteMachine = dlg.Rtx64RemoteMachineName
					};

					// One result slot per target; the count passed to LaunchDebugTargets4 must
					// equal this length.
					var targetInfo = new VsDebugTargetProcessInfo[1];
					// Launch the debugger
					try
					{
						vsDebugger.LaunchDebugTargets4(1, new[] { data }, targetInfo);
					}
					catch (System.Runtime.InteropServices.COMException comEx)
					{
						// E_ABORT means the user cancelled the attach, so no message is shown.
						if (comEx.ErrorCode != RTX64AttachCommand.E_ABORT)
						{
							if (comEx.Message.Length != 0)
							{
								MessageBox.Show(comEx.Message, "RTSS Attach Process",
									MessageBoxButtons.OK,
									MessageBoxIcon.Error);
							}
							else
							{
								MessageBox.Show("An unexpected error has occurred " + comEx.ErrorCode.ToString() + " It is recommended that you close and reopen the RTSS Attach Process.",
									"RTSS Attach Process",
									MessageBoxButtons.OK,
									MessageBoxIcon.Error);
							}
						}
						// Cleanup the utility
						if (useOldAttachDialog)
						{
							// Returns early after a successful unload, which already detached;
							// otherwise the detach below still runs.
							if (DebuggerUtilUnload())
								return;
						}
					}
					catch (Exception ex)
					{
						MessageBox.Show("An unexpected error has occurred \n" + ex.Message + "\n " + ex.StackTrace + "\n It is recommended that you close and reopen the RTSS Attach Process.",
							"RTSS Attach Process",
							MessageBoxButtons.OK,
							MessageBoxIcon.Error);
						// Cleanup the utility
						if (useOldAttachDialog)
						{
							DebuggerUtilUnload();
						}
						throw;
					}
				}
				else
				{
					// Cleanup the utility
					if (useOldAttachDialog)
					{
						// Returns early after a successful unload, which already detached;
						// otherwise the detach below still runs.
						if (DebuggerUtilUnload())
								return;
					}
				}
			}
			// Cleanup the utility
			VSIXPackage_VS2015.RTX64AttachProcessDialog.RTX64WPFAttachProcessUserControl.NativeMethods.UtilPlatformDetach();
		}
		/// <summary>
		/// Member order sets the native values: RTCO_NONE is 0 and RTCO_SDK is 2, so the order must
		/// match RtUtility4.0.dll.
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
		};

		[DllImport("RtUtility4.0.dll", CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		internal static extern bool IsComponentLicensed(RT_COMPONENT component, uint majorVersion, ref bool pIsLicensed);

		[DllImport("RtBaseDmUtil.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern int UtilInit(bool startSubsys);
		/// <summary>
		/// HRESULT for an aborted operation, compared with COMException.ErrorCode.
		/// </summary>
		public const int E_ABORT = unchecked((int)0x80004004);

		/// <summary>
		/// Gets the instance of the command.
		/// </summary>
		public static RTX64AttachCommand Instance
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the service provider from the owner package.
		/// </summary>
		private System.IServiceProvider ServiceProvider
		{
			get
			{
				return this.package;
			}
		}

		/// <summary>
		/// Initializes the singleton instance of the command.
		/// </summary>
		/// <param name="package">Owner package, not null.</param>
		public static void Initialize(Package package)
		{
			// Replaces any earlier instance; each call registers the menu command again.
			Instance = new RTX64AttachCommand(package);
		}
	}

}
