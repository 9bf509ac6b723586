using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.TemplateWizard;
using Microsoft.Win32;
using RTXProjectWizard.Utilities;

namespace RTXProjectWizard
{
	/// <summary>
	/// RTX64 application project wizard.
	/// </summary>
	public class RTXApplicationWizard : RTXProjectWizard
	{
		/// <summary>
		/// The constructor stores the wizard kind in a static field that RunStarted and
		/// ShouldAddProjectItem read later. The most recently constructed wizard decides the kind.
		/// </summary>
		public RTXApplicationWizard()
			: base() 
		{
			RTXProjectWizard.Wizard = WizardType.RTSSApplication;
		}
	}

	/// <summary>
	/// RTX64 Dll project wizard.
	/// </summary>
	public class RTXRtdllWizard : RTXProjectWizard
	{
		public RTXRtdllWizard()
			: base() 
		{
			RTXProjectWizard.Wizard = WizardType.Rtdll;
		}
	}

	/// <summary>
	/// RTX64 project wizard base class.
	/// </summary>
	public abstract class RTXProjectWizard : IWizard
	{
		/// <summary>
		/// Wizard type.
		/// </summary>
		public static WizardType Wizard;

		/// <summary>
		/// Replacement dictionary.
		/// </summary>
		public static Dictionary<string, string> ReplacementDictionary;

		/// <summary>
		/// List of installed SDK versions.
		/// </summary>
		public static List<Sdks.SDKVersion> InstalledSdks;

		/// <summary>
		/// IDE interface.
		/// </summary>
		public static EnvDTE80.DTE2 Dte;

		#region Properties
		private static Version _latestVer = null;
		/// <summary>
		/// The result is cached in a static field, so the registry is read only on the first access
		/// for the lifetime of the loaded assembly. The 64-bit registry view is used whatever the
		/// bitness of the host process.
		/// </summary>
		public static Version LatestSDKVersion
		{
			get
			{
				if (_latestVer == null)
				{
					using (var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
					{
						using (var subKey = key.OpenSubKey(@"SOFTWARE\RennoLix\RTX64SDKs"))
						{
							// The comparison starts from 0.0. Subkeys without a parsable
							// "SDKVersion" value are skipped, and if none parse, the cached result
							// is 0.0. Without the key nothing is cached and the error below is thrown.
							if (subKey != null)
							{
								var ver = new Version(0, 0);
								foreach (var versionString in subKey.GetSubKeyNames())
								{
									Version newVer;
									using (var versionKey = subKey.OpenSubKey(versionString))
									{
										if (Version.TryParse((string)versionKey.GetValue("SDKVersion"), out newVer))
										{
											if (newVer > ver)
											{
												ver = newVer;
											}
										}
									}
								}
								_latestVer = ver;
							}
						}
					}
				}
				if (_latestVer != null) { return _latestVer; }
				throw new Exception("Cannot Determine the latest version of the SDK!");
			}
		}
		#endregion


		protected RTXProjectWizard()
		{
		}
		public virtual void BeforeOpeningFile(ProjectItem projectItem)
		{
		}
		public virtual void ProjectItemFinishedGenerating(ProjectItem projectItem)
		{
			Dte.StatusBar.Text = string.Format("Finished generating {0}.", projectItem.Name);
		}
		public virtual void ProjectFinishedGenerating(Project project)
		{
			Dte.StatusBar.Text = string.Format("Finished generating {0}.", project.Name);
		}
		/// <summary>
		/// The solution is activated on RtssDebug|x64 before the Win32 contexts are changed. Per
		/// the notes below, changing the active configuration would otherwise overwrite their
		/// ShouldDeploy values.
		/// </summary>
		public virtual void RunFinished()
		{
			Dte.StatusBar.Text = string.Format("Setting default configuration to {0}.", "RtssDebug|x64");
			Dte.StatusBar.Text = string.Format("Removing gremlins...");
			
			// Get all supported configurations.
			SolutionConfigurations configs = Dte.Solution.SolutionBuild.SolutionConfigurations;
			IEnumerable<SolutionConfiguration2> sConfigs = configs.Cast<SolutionConfiguration2>();

			// Set debug start up configuration/platform.
			var filteredConfigs = sConfigs.Where(config => config.PlatformName == "x64" && config.Name == "RtssDebug");
			foreach (var config in filteredConfigs)
			{
				// NOTE: This will change the current Active config (hopefully to an acceptable configuration/platform).
				// !IMPORTANT! This also needs to be done before we set the ShouldDeploy property of the Win32 configurations.
				config.Activate();
			}
			
			// Find any projects that have Win32 configurations.
			var win32Cfgs = sConfigs.Where(config => config.PlatformName == "Win32" && (config.Name == "RtssDebug" || config.Name == "RtssRelease"));
			// Each Win32 RtssDebug/RtssRelease solution configuration is flattened into its
			// per-project contexts, so that every project in the solution is excluded.
			foreach (var winContext in win32Cfgs.SelectMany(config => config.SolutionContexts.Cast<SolutionContext>()))
			{
				// Don't allow building.
				winContext.ShouldBuild = false;

				// Don't allow deployment (this will also automatically disable deployment on the project).
				// NOTE: Must set the ShouldDeploy property AFTER the a valid activation configuration/platform were changed otherwise it will just get overwritten.
				winContext.ShouldDeploy = false;
			}

			// Reset the settings.
			Properties.Settings.Default.Reset();
			Dte.StatusBar.Text = string.Format("Finished.");
		}
		/// <summary>
		/// Fills the template replacement dictionary from the saved settings after the options
		/// dialog closes with OK. Each key goes in with Add, which throws on a duplicate key, so
		/// every placeholder must be added on at most one path.
		/// </summary>
		public virtual void RunStarted(object automationObject, Dictionary<string, string> replacementsDictionary, WizardRunKind runKind, object[] customParams)
		{
			ReplacementDictionary = replacementsDictionary;

			Dte = automationObject as EnvDTE80.DTE2;
			if (Dte == null)
			{
				Error.DisplayError(string.Format("Error: {0}.", "Failed to acquire DTE (automation object)"));
				throw new WizardBackoutException("Failed to acquire DTE (automation object)");
			}

			// Determine if there are any installed versions of the SDK.
			Dte.StatusBar.Text = string.Format("Determining installed SDKs...");
			InstalledSdks = Sdks.DetermineInstalledSdks();
			if (InstalledSdks.Count == 0)
			{
				Error.DisplayError(string.Format("Error: {0}.", "Can not find any installed RennoLix RTX64 SDKs!"));
				Dte.StatusBar.Text = string.Format("Error: {0}.", "Can not find any installed RennoLix RTX64 SDKs!");
				throw new WizardBackoutException("Can not find any installed RennoLix RTX64 SDKs!");
			}

			// We know there is at least one installed version of the SDK.
			// Assume the latest and greatest (the SDK list has been sorted prior).
			int latest = (int) InstalledSdks[InstalledSdks.Count - 1];
			Dte.StatusBar.Text = string.Format("Setting SDK version to {0}...", latest);

			// Save configuration.
			Properties.Settings.Default.SdkVersion = latest;

			// Set the tool/toolset settings based on the current VS version.
			if (!String.IsNullOrEmpty(Dte.Version))
			{
				var dteVersion = Dte.Version.Replace(".", "");
				// The PLATFORM_TOOLSET value will need to be updated for each subsequent version of VS.
				// REF: https://msdn.microsoft.com/en-us/library/bb165643.aspx
				replacementsDictionary.Add("$DTE_VERSION$", Dte.Version);

				string toolsetVer = "";
				// The two known versions map to fixed toolsets. Any other version has its dots
				// removed, so "17.0" becomes "v170".
				if (Dte.Version.StartsWith("15.0")) { toolsetVer = String.Format("v141"); }
				else if (Dte.Version.StartsWith("16.0")) { toolsetVer = String.Format("v142"); }
				else { toolsetVer = String.Format("v{0}", dteVersion); }
				Dte.StatusBar.Text = String.Format("Setting ToolServerVersion {0}", toolsetVer);
				replacementsDictionary.Add("$TOOLSET_VERSION$", toolsetVer);

				// Handle project file generation.
				replacementsDictionary.Add("$PROJECT_TOOLSET_VERSION$", (Dte.Version.StartsWith("11.0")) ? ("4.0") : (Dte.Version));

				Version ver;
				if (Version.TryParse(Dte.Version, out ver))
				{
					if (ver.Major >= 14)
					{
						replacementsDictionary.Add("$VS2015_LIB_CPP_RUNTIME$", Properties.Settings.Default.RTSSAdditionalVS2015RuntimeLibs);
						replacementsDictionary.Add("$VS2015_LIB_CPP_RUNTIME_DEBUG$", Properties.Settings.Default.RTSSAdditionalVS2015RuntimeDebugLibs);
						// VS2015 and newer doesn't support the 2013 SDK (for now) otherwise, certain projects will not build.
						InstalledSdks.Remove(Sdks.SDKVersion.TwentyThirteen);
					}
					else
					{
						replacementsDictionary.Add("$VS2015_LIB_CPP_RUNTIME$", "");
						replacementsDictionary.Add("$VS2015_LIB_CPP_RUNTIME_DEBUG$", "");
					}
				}
				// Some flavors of VS fail to produce a valid VS version.  If this is the case, use the starting version elements.
				// REF: https://msdn.microsoft.com/en-us/library/hb23x61t.aspx
				else if (Dte.Version.StartsWith("14.0") || Dte.Version.StartsWith("15.0"))
				{
					replacementsDictionary.Add("$VS2015_LIB_CPP_RUNTIME$", Properties.Settings.Default.RTSSAdditionalVS2015RuntimeLibs);
					replacementsDictionary.Add("$VS2015_LIB_CPP_RUNTIME_DEBUG$", Properties.Settings.Default.RTSSAdditionalVS2015RuntimeDebugLibs);
					// VS2015 and newer doesn't support the 2013 SDK (for now) otherwise, certain projects will not build.
					InstalledSdks.Remove(Sdks.SDKVersion.TwentyThirteen);
				}
				else
				{
					replacementsDictionary.Add("$VS2015_LIB_CPP_RUNTIME$", "");
					replacementsDictionary.Add("$VS2015_LIB_CPP_RUNTIME_DEBUG$", "");
				}

				// Support Windows SDK 8.1 for anything older than VS 2019. A version that does not
				// parse is judged by its starting elements, as above.
				if ((ver != null) ? (ver.Major < 16) : (Dte.Version.StartsWith("14.0") || Dte.Version.StartsWith("15.0")))
				{
					Properties.Settings.Default.SupportedWindowsSDK = "8.1";
				}
				replacementsDictionary.Add("$SupportedWindowsSDK$", Properties.Settings.Default.SupportedWindowsSDK);
			}
			else
			{
				Error.DisplayError(string.Format("Error: {0}.", "Can not determine version of Visual Studio!"));
				Dte.StatusBar.Text = string.Format("Error: {0}.", "Can not determine version of Visual Studio!");
				throw new WizardBackoutException("Can not determine version of Visual Studio!");
			}

			// Determine the "banner"
			string banner = (Wizard == WizardType.RTSSApplication) ? "Create a RTX64 RTSS Application" : "Create a RTX64 RTDLL";
			replacementsDictionary.Add("$BANNER$", banner);
			Dte.StatusBar.Text = string.Format("Opening {0}...", banner);

			// Open the WindForms form
			WizardForm wizard = new WizardForm();
			System.Windows.Forms.DialogResult result = wizard.ShowDialog();

			if (result == System.Windows.Forms.DialogResult.OK)
			{
				var settings = Properties.Settings.Default;

				// Set the SDK version.
				string sdkEnv = "";
				switch ((Sdks.SDKVersion) settings.SdkVersion)
				{
					// An SDK version of None means no usable SDK is available, so the wizard backs
					// out instead of generating a project.
					case Sdks.SDKVersion.None:
						System.Diagnostics.Debug.IndentLevel--;
						Dte.StatusBar.Text = string.Format("Error: {0}.", "Can not find an installed RTX64 SDK!");
						Error.DisplayError(string.Format("Error: {0}.", "Can not find an installed RTX64 SDK!"));
						throw new WizardBackoutException("Can not find an installed RTX64 SDK!");
					// The 2013 SDK uses the environment variable name without a suffix, and it
					// gets no debugger placeholders; those are filled with empty strings at the
					// end.
					case Sdks.SDKVersion.TwentyThirteen:
						sdkEnv = "RTX64SDKDir";
						break;
					case Sdks.SDKVersion.TwentyFourteen:
					case Sdks.SDKVersion.ThreeDotZero:
						// Newer SDKs use "RTX64SDKDir" followed by the numeric enum value of the
						// selected version.
						sdkEnv = String.Format("RTX64SDKDir{0}", settings.SdkVersion);
						replacementsDictionary.Add("$RT_DEBUG_FLAVOR$", settings.RTDebugFlavor);
						replacementsDictionary.Add("$RT_DEBUGGER_IMPORT$", settings.RTDebuggerImport);
						break;
					default:
						sdkEnv = String.Format("RTX64SDKDir{0}", settings.SdkVersion);
						replacementsDictionary.Add("$RT_DEBUG_FLAVOR$", settings.RTDebugFlavor);
						replacementsDictionary.Add("$RT_DEBUGGER_IMPORT$", settings.RTDebuggerImport);
						break;
				}
				Dte.StatusBar.Text = string.Format("Setting RTX64SDK version to {0}...", sdkEnv);
				replacementsDictionary.Add("$SDKENVVAR$", sdkEnv);

				// Language (C/C++) information.
				Dte.StatusBar.Text = string.Format("Setting language to {0}...", (Properties.Settings.Default.CPlusPlusLanguage) ? ("C++") : ("C"));
				if (settings.CPlusPlusLanguage)
				{
					// Set the language so that VS doesn't compile the application using the *.c file extension.
					replacementsDictionary.Add("$LANGUAGE$", "cpp");
					replacementsDictionary.Add("$COMPILEAS$", "CompileAsCpp");

					// LIBCPMT RUNTIME
					replacementsDictionary.Add("$LIB_CPP_RUNTIME$", settings.CPP_RuntimeLibNonDebug);
					replacementsDictionary.Add("$LIB_CPP_RUNTIME_DEBUG$", settings.CPP_RuntimeLibDebug);

					// Handle class stubs.
					if (Wizard == WizardType.Rtdll)
					{
						replacementsDictionary.Add("$CPP_CLASS_HEADER$", settings.CPPDLLClassHeader);
						replacementsDictionary.Add("$CPP_CLASS$", settings.CPPDLLClassDefinition);
					}
				}
				else
				{
					replacementsDictionary.Add("$LANGUAGE$", "c");
					replacementsDictionary.Add("$COMPILEAS$", "CompileAsC");
				}


				// Global settings (character supports etc).
				if (Properties.Settings.Default.Unicode == 0)
				{
					Dte.StatusBar.Text = string.Format("Setting character support to Unicode...");
					replacementsDictionary.Add("$CHARACTERSET$", "Unicode");
					replacementsDictionary.Add("$RTSS_UNICODE$", "");
					if (Properties.Settings.Default.CRuntimeSupport)
					{
						replacementsDictionary.Add("$RTPRINTF$", settings.CRTPrintf_Unicode);
					}
					else
					{
						replacementsDictionary.Add("$RTPRINTF$", settings.RtPrintf_Unicode);
					}
				}
				else if (Properties.Settings.Default.Unicode == 1)
				{
					Dte.StatusBar.Text = string.Format("Setting character support to Multibyte...");
						replacementsDictionary.Add("$CHARACTERSET$", "MultiByte");
					replacementsDictionary.Add("$RTSS_UNICODE$", "");
					if (Properties.Settings.Default.CRuntimeSupport)
					{
						replacementsDictionary.Add("$RTPRINTF$", settings.CRTPrintf_Ansi);
					}
					else
					{
						replacementsDictionary.Add("$RTPRINTF$", settings.RtPrintf_Ansi);
					}
				}
				else if (Properties.Settings.Default.Unicode == 2)
				{
					Dte.StatusBar.Text = string.Format("Setting character support to Ansi...");
					replacementsDictionary.Add("$CHARACTERSET$", "NotSet");
					replacementsDictionary.Add("$RTSS_UNICODE$", "");
					if (Properties.Settings.Default.CRuntimeSupport)
					{
						replacementsDictionary.Add("$RTPRINTF$", settings.CRTPrintf_Ansi);
					}
					else
					{
						replacementsDictionary.Add("$RTPRINTF$", settings.RtPrintf_Ansi);
					}
				}

				if (settings.RtTCPIPSupport)
				{
					Dte.StatusBar.Text = string.Format("Adding RT-TCP/IP support...");
					replacementsDictionary.Add("$RTTCPIP_SUPPORT_HEADERS$", settings.RTTCPIPSupportHeaders);
					replacementsDictionary.Add("$RTTCPIP_SUPPORT_LIBS_RTSS$", settings.RTTCPIPSupportLibraries_RTSS);
					replacementsDictionary.Add("$WINTCPIP_SUPPORT_LIBS$", settings.RTTCPIPSupportLibraries_Win);
				}
				if (settings.RtNALSupport)
				{
					Dte.StatusBar.Text = string.Format("Adding RT-NAL support...");
					replacementsDictionary.Add("$RTNAL_SUPPORT_HEADERS$", settings.RTNALSupportHeaders);
					replacementsDictionary.Add("$RTNAL_SUPPORT_LIBS_RTSS$", settings.RTNALSupportLibraries_RTSS);
				}
				// RtVision writes the CRT stack keys itself. The CRT block below therefore adds
				// them only when vision is off, which keeps the Add calls from colliding.
				if (settings.RtVisionSupport)
				{
					Dte.StatusBar.Text = string.Format("Adding RtVision support...");
					replacementsDictionary.Add("$RTVISION_SUPPORT_LIBS$", settings.RtVisionLibs);
					replacementsDictionary.Add("$RTVISION_SUPPORT_LIBDIRS$", settings.RtVisionLibDir);
					replacementsDictionary.Add("$RTVISION_SUPPORT_INCLUDE$", settings.RtVisionInclude);
					replacementsDictionary.Add("$RTVISION_SUPPORT_INCLUDEDIRS$", settings.RtVisionIncludeDir);
					replacementsDictionary.Add("$RTSS_STACK_RESERVE_CRT$", settings.RtVisionStackReserveSize);
					replacementsDictionary.Add("$RTSS_STACK_COMMIT_CRT$", settings.RtVisionStackCommitSize);
					replacementsDictionary.Add("$RTSS_STACK_RESERVE_CRT_RELEASE$", settings.RtVisionStackReserveSize);
					replacementsDictionary.Add("$RTSS_STACK_COMMIT_CRT_RELEASE$", settings.RtVisionStackCommitSize);
				}

				// Framework options.
				if (settings.ProvideFramework)
				{
					// Event server.
					if (settings.EventServer)
					{
						Dte.StatusBar.Text = string.Format("Adding event server...");
						replacementsDictionary.Add("$EVENT_SERVER_PROJECTENTRY$", settings.EventServerProjectEntry);
						replacementsDictionary.Add("$EVENT_SERVER_GLOBALS$", settings.EventServerGlobals);
						replacementsDictionary.Add("$EVENT_SERVER_VARS$", settings.EventServerVariables);
						replacementsDictionary.Add("$EVENT_SERVER_MAIN$", settings.EventServerMain);
						replacementsDictionary.Add("$EVENT_SERVER_END$", settings.EventServerEnd);
						replacementsDictionary.Add("$EVENT_SERVER_PROTOTYPE$", settings.EventServerProtoType);
						replacementsDictionary.Add("$EVENT_SERVER_DOC$", settings.EventServerDoc);
					}
					// Timer thread.
					if (settings.TimerThread)
					{
						Dte.StatusBar.Text = string.Format("Adding timer thread...");
						if (Wizard == WizardType.Rtdll)
						{
							replacementsDictionary.Add("$TIMER_THREAD_PROJECTENTRY$", settings.TimerThreadProjectEntry);
							replacementsDictionary.Add("$TIMER_THREAD_DLL_EXPORT$", settings.DLLTimerHeader);
						}
						else
						{
							replacementsDictionary.Add("$TIMER_THREAD_PROJECTENTRY$", settings.TimerThreadProjectEntry);
							replacementsDictionary.Add("$TIMER_THREAD_GLOBALS$", settings.TimerThreadGlobals);
							replacementsDictionary.Add("$TIMER_THREAD_VARS$", settings.TimerThreadVariables);
							replacementsDictionary.Add("$TIMER_THREAD_MAIN$", settings.TimerThreadMain);
							replacementsDictionary.Add("$TIMER_THREAD_END$", settings.TimerThreadEnd);
							replacementsDictionary.Add("$TIMER_THREAD_PROTOTYPE$", settings.TimerThreadProtoType);
							replacementsDictionary.Add("$TIMER_THREAD_DOC$", settings.TimerThreadDoc);
						}
					}
					// Export function.
					if (Wizard == WizardType.Rtdll)
					{
						Dte.StatusBar.Text = string.Format("Adding export function...");
						replacementsDictionary.Add("$RTDLL_EXPORTFUNCTION_PROTO$", settings.RTDLLExportProtoType);
						replacementsDictionary.Add("$RTX_EXPORTS$", settings.RTSS_RTDLL_Export);
						replacementsDictionary.Add("$WIN_PREPROCESSOR_RELEASE$", settings.Win_Export);
						replacementsDictionary.Add("$WIN_PREPROCESSOR_DEBUG$", settings.Win_Export);
						replacementsDictionary.Add("$RTDLL_EXPORTFUNCTION$", settings.RTDLLExportFunctionProjectEntry);
					}
					// Driver support.
					if (settings.InteruptServiceRoutine || settings.InteruptServiceThread || settings.BasicMappedMemory || settings.BasicPortIo)
					{
						Dte.StatusBar.Text = string.Format("Adding driver support...");
						replacementsDictionary.Add("$DRIVER_PROJECTENTRY$", settings.DriverProjectEntry);
						replacementsDictionary.Add("$DRIVER_PROTOTYPE$", settings.DriverProtoType);
						replacementsDictionary.Add("$DRIVER_DEFINES$", settings.DriverDefines);
						replacementsDictionary.Add("$DRIVER_FUNCTIONS$", settings.DriverFunctions);
						replacementsDictionary.Add("$DRIVER_MAIN$", settings.DriverMain);
						replacementsDictionary.Add("$DRIVER_VARS$", settings.DriverVars);
						replacementsDictionary.Add("$DRIVER_END$", settings.DriverEnd);
						replacementsDictionary.Add("$DRIVER_DOC$", settings.DriverDoc);
						// When both kinds are selected, the shared-driver text follows the IST
						// choice, while the device-interrupt text follows the ISR choice.
						replacementsDictionary.Add("$SHARE_DRIVER$", (settings.InteruptServiceThread) ? (settings.DriverSharedIST) : (settings.DriverSharedISR));
						replacementsDictionary.Add("$DEVICE_INTERUPT$", (settings.InteruptServiceRoutine) ? (settings.DeviceInteruputISR) : (settings.DeviceInteruptIST));
						if (settings.InteruptServiceRoutine)
						{
							replacementsDictionary.Add("$DRIVER_ISR$", settings.DriverISR);
						}
						if (settings.InteruptServiceThread)
						{
							replacementsDictionary.Add("$DRIVER_IST$", settings.DriverIST);
							replacementsDictionary.Add("$DRIVER_ISMYINTERUPT$", settings.DriverIsMyInterupt);
							replacementsDictionary.Add("$DRIVER_ISMYINTERUPUT_PROTOTYPE$", settings.DriverIsMyInteruptProtoType);
						}
						if (settings.BasicMappedMemory)
						{
							replacementsDictionary.Add("$DRIVER_MAPPEDMEMORY$", settings.DriverMappedMemory);
							replacementsDictionary.Add("$DRIVER_MAPPEDMEMORY_EXTERN$", settings.DriverMappedMemoryExtern);
							replacementsDictionary.Add("$DRIVER_MAPPEDMEMORY_INIT$", settings.DriverMappedMemoryInit);
							replacementsDictionary.Add("$DRIVER_MAPPEDMEMORY_CLEANUP$", settings.DriverMappedMemoryCleanUp);
						}
						if (settings.BasicPortIo)
						{
							replacementsDictionary.Add("$DRIVER_PORTIO_DEFINE$", settings.DriverPortIoDefine);
							replacementsDictionary.Add("$DRIVER_PORTIO$", settings.DriverPortIoGlobals);
							replacementsDictionary.Add("$DRIVER_PORTIO_PROTOTYPES$", settings.DriverPortIoProto);
							replacementsDictionary.Add("$DRIVER_PORTIO_EXTERN$", settings.DriverPortIoExtern);
							replacementsDictionary.Add("$DRIVER_PORTIO_INIT$", settings.DriverPortIoInit);
							replacementsDictionary.Add("$DRIVER_PORTIO_CLEANUP$", settings.DriverPortIoCleanUp);
						}
					}
				}


				// C RUNTIME (CRT) LIBRARIES
				if (Properties.Settings.Default.CRuntimeSupport)
				{
					Dte.StatusBar.Text = string.Format("Adding Microsoft C runtime support...");
					// Stack size.
					if (!Properties.Settings.Default.RtVisionSupport)
					{
						replacementsDictionary.Add("$RTSS_STACK_RESERVE_CRT$", settings.RTSSStackReserve_CRT_DEBUG);
						replacementsDictionary.Add("$RTSS_STACK_COMMIT_CRT$", settings.RTSSStackCommit_CRT_DEBUG);
					}
					// Error exit.
					replacementsDictionary.Add("$ERROR_EXIT$", settings.ExitProcess_CRT);
					// Entry point and Libraries
					if (Wizard == WizardType.RTSSApplication)
					{
						replacementsDictionary.Add("$RTSS_ENTRYPOINT$", settings.RTSSEntryPoint_CRT);
						replacementsDictionary.Add("$RTSS_ADDITIONAL_LIBS$", settings.RTSSAdditionalLibs_CRT_NDEBUG);
						replacementsDictionary.Add("$RTSS_ADDITIONAL_LIBS_DEBUG$", settings.RTSSAdditionalLibs_CRT_DEBUG);
					}
					else
					{
						replacementsDictionary.Add("$RTSS_ENTRYPOINT$", settings.RTSSRTDLLEntryPoint_CRT);
						replacementsDictionary.Add("$RTSS_ADDITIONAL_LIBS$", settings.RTSSRTDLLAdditionalLibs_CRT_NDEBUG);
						replacementsDictionary.Add("$RTSS_ADDITIONAL_LIBS_DEBUG$", settings.RTSSRTDLLAdditionalLibs_CRT_DEBUG);
					}
				}
				else
				{
					// Error exit.
					replacementsDictionary.Add("$ERROR_EXIT$", settings.ExitProcess_NoCRT);
					// Entry point and Libraries
					if (Wizard == WizardType.RTSSApplication)
					{
						replacementsDictionary.Add("$RTSS_ENTRYPOINT$", settings.RTSSEntryPoint_NOCRT);
						replacementsDictionary.Add("$RTSS_ADDITIONAL_LIBS$", settings.RTSSAdditionalLibs_NOCRT);
						replacementsDictionary.Add("$RTSS_ADDITIONAL_LIBS_DEBUG$", settings.RTSSAdditionalLibs_NOCRT);
					}
					else
					{
						replacementsDictionary.Add("$RTSS_ENTRYPOINT$", settings.RTSSRTDLLEntryPoint_NOCRT);
						replacementsDictionary.Add("$RTSS_ADDITIONAL_LIBS$", settings.RTSSRTDLLAdditionalLibs_NOCRT);
						replacementsDictionary.Add("$RTSS_ADDITIONAL_LIBS_DEBUG$", settings.RTSSRTDLLAdditionalLibs_NOCRT);
					}
				}

				// project files framework entry
				if (Properties.Settings.Default.ProvideFramework)
				{
					Dte.StatusBar.Text = string.Format("Adding framework...");
					replacementsDictionary.Add("$PROJECT_HEADERFILE$", settings.ProjectHeaderFileProjectEntry);
					replacementsDictionary.Add("$PROJECT_SOURCEFILE$", settings.ProjectSourceFileProjectEntry);
					replacementsDictionary.Add("$README_PROJECTENTRY$", settings.ReadMeProjectEntry);
				}

                // PREPROCESSOR DEFINES
                if (Wizard == WizardType.RTSSApplication)
				{
					replacementsDictionary.Add("$RTSS_PREPROCESSOR_RELEASE$", settings.RTSS_PreProcessor_Release);
					replacementsDictionary.Add("$RTSS_PREPROCESSOR_DEBUG$", settings.RTSS_PreProcessor_Debug);
				}
				else
				{
					replacementsDictionary.Add("$RTSS_PREPROCESSOR_RELEASE$", settings.RTSS_RTDLL_PreProcessor_Release);
					replacementsDictionary.Add("$RTSS_PREPROCESSOR_DEBUG$", settings.RTSS_RTDLL_PreProcessor_Debug);
				}

				replacementsDictionary.Add("$ADDITIONAL_INCLUDE_DIRECTORY$", settings.AdditionalIncludeDirectories);
				replacementsDictionary.Add("$ADDITIONAL_LIBRARY_DIRECTORY$", settings.AdditionalLibraryDirectories);
				replacementsDictionary.Add("$WIN_ADDITIONAL_LIBS$", settings.Win64_AddtionalLibs);

				// Add in any that weren't set.
				foreach (var key in Properties.Settings.Default.DictionaryVariables.Cast<string>().Where(key => !replacementsDictionary.ContainsKey(key)))
				{
					replacementsDictionary.Add(key, "");
				}
			}
			else
			{
				// Install failed. Remove any VS entries.
				Dte.StatusBar.Text = string.Format("{0}.", "User canceled.");
				// DELETE DIRECTORIES FOR CLEAN UP!
				string destinationDir;
				if (replacementsDictionary.TryGetValue("$destinationdirectory$", out destinationDir))
				{
					// DirectoryInfo.Delete() without the recursive flag removes only empty
					// directories. Any failure is swallowed, so the cancel path itself never
					// throws here.
					DirectoryInfo dir = new DirectoryInfo(destinationDir);
					if (dir.Exists)
					{
						try { dir.Delete(); } catch { }
					}
				}
				string solutionDir;
				// The solution directory is tried after the project directory, because it can only
				// be emptied once the directory inside it is gone.
				if (replacementsDictionary.TryGetValue("$solutiondirectory$", out solutionDir))
				{
					DirectoryInfo dir = new DirectoryInfo(solutionDir);
					if (dir.Exists)
					{
						try { dir.Delete(); } catch { }
					}
				}

				System.Diagnostics.Debug.IndentLevel--;
				// The catch in the VSIX code should catch this exception.  It's just a precaution in the event it doesn't.	
				// Reset the settings regardless.	
				Properties.Settings.Default.Reset(); 
				throw new WizardCancelledException("User canceled.");
			}

			// Provide one last chance to update the replacement dictionary.
			UpdateReplacementDictionary(replacementsDictionary);
		}
		/// <summary>
		/// filePath is matched as a bare file name. The first switch drops all framework files when
		/// no framework is requested. The second keeps optional files only when their feature is
		/// selected.
		/// </summary>
		public virtual bool ShouldAddProjectItem(string filePath)
		{
			var settings = Properties.Settings.Default;
			// Assume true until the user says otherwise
			bool retVal = true;

			// Without the framework, none of the framework files are added.
			if (!settings.ProvideFramework)
			{
				switch (filePath)
				{
					case "root.c":
					case "root.h":
					case "Rtx64DllRoot.cpp":
					case "Rtx64DllRoot.h":
					case "Rtx64DllExportFunction.cpp":
					case "RtTimerThread.c":
					case "RtTimerThread.cpp":
					case "EventServer.c":
					case "Driver.c":
					case "ReadMe.txt":
						retVal = false;
						break;
				}
			}

			// Make sure the project files don't get added.
			if (retVal)
			{
				switch (filePath)
				{
					case "RtTimerThread.c":
					case "RtTimerThread.cpp":
						retVal = settings.TimerThread;
						break;
					case "EventServer.c":
						retVal = settings.EventServer;
						break;
					case "Driver.c":
						// The driver source is kept if any of the four driver options is set. This
						// uses the same condition that adds the driver placeholders in RunStarted.
						retVal = (settings.InteruptServiceRoutine || settings.InteruptServiceThread || settings.BasicMappedMemory || settings.BasicPortIo);
						break;
				}
			}

			if (retVal)
			{
				Dte.StatusBar.Text = string.Format("Adding file {0}...", filePath);
			}

			return retVal;
		}

		/// <summary>
		/// Resolves placeholders that appear inside other replacement values. For example, if "$A$"
		/// is "x$B$y" and "$B$" is "1", then "$A$" becomes "x1y". Values that only come out right
		/// after several substitutions settle over repeated passes.
		/// </summary>
		private static void UpdateReplacementDictionary(Dictionary<string, string> replacementsDictionary)
		{
			Dte.StatusBar.Text = string.Format("Updating dictionary");

			// Now that we've replaced all of the variables, lets do a second pass through to allow
			// the dictionary to update individual entries whose value would depend on the replacement
			// of other variables.. Lets make sure we always error out so we don't have
			// an infinite loop...
			// NOTE: Doing it this was was the easiest and quickest method..
			bool madeChange = false;
			do
			{
				madeChange = false;
				foreach (var pair in replacementsDictionary)
				{
					string value;
					replacementsDictionary.TryGetValue(pair.Key, out value);
					// Only values that still contain a "$" can hold a placeholder. Values that are
					// null or have no "$" are left as they are.
					if (value != null && value.Contains("$"))
					{
						var originalString = value;

						// we need to replace this string and update this replacement in the dictionary
						// So we will need to iterate over all entries in the dictionary to perform the replacement...
						foreach (var fixPair in replacementsDictionary)
						{
							string valueToChange;
							if (replacementsDictionary.TryGetValue(fixPair.Key, out valueToChange))
							{
								value = value.Replace(fixPair.Key, valueToChange);
							}
						}

						// We have tried to replace the string. Did anything actually change?
						madeChange = (originalString != value);
					}

					// Rewriting an entry changes the dictionary, which invalidates the running
					// foreach. So the loop breaks here, and the do/while starts a fresh
					// enumeration as long as some value changed on this pass.
					if (madeChange)
					{
						// we have fixed this pair... lets reload it in the dictionary and break out
						replacementsDictionary.Remove(pair.Key);
						replacementsDictionary.Add(pair.Key, value);
						break;
					}
				}

			}
			while (madeChange);
		}
	}
}
