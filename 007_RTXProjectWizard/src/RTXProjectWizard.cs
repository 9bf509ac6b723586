using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.TemplateWizard;
using RtUtilityManaged;
using Microsoft.Win32;
using System.Diagnostics;
using System.Linq;
using RTXProjectWizard.Properties;

namespace RTXProjectWizard
{
    /// <summary>
    /// Base RTX64 RTSS Project wizard class
    /// </summary>
    public abstract class RTXProjectWizard : IWizard
    {
        /// <summary>
        /// The latest SDK Version
        /// </summary>
        private static Version _latestVer;
        /// <summary>
        /// Gets the latest SDK version.
        /// </summary>
        /// <exception cref="System.Exception">Cannot Deterimine the latest version of the SDK!</exception>
        public static Version LatestSDKVersion
        {
            // The result is cached for the whole process after the first successful registry scan.
            get
            {
                if (_latestVer == null)
                {
                    // The 64-bit registry view is opened explicitly, so the SDK keys are found
                    // even when the IDE runs as a 32-bit process.
                    using (RegistryKey hklm = RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64))
                    {
                        // open our sub key
                        using (RegistryKey sdkkeys = hklm.OpenSubKey("SOFTWARE\\RennoLix\\RTX64SDKs"))
                        {
                            // If the key is missing, the cache stays null and the getter throws
                            // below. The scan is then retried on the next call.
                            if (sdkkeys != null)
                            {
                                // If the key exists but no subkey has a parsable SDKVersion, 0.0
                                // is cached and returned rather than an error.
                                Version ver = new Version(0, 0);

                                // loop through our sub keys
                                foreach (var name in sdkkeys.GetSubKeyNames())
                                {
                                    // determine the SDK version
                                    Version sdkver;
                                    // A missing or malformed SDKVersion value makes TryParse fail,
                                    // and that subkey is skipped.
                                    if (Version.TryParse((string)sdkkeys.OpenSubKey(name).GetValue("SDKVersion"), out sdkver))
                                    {
                                        if (sdkver > ver)
                                            ver = sdkver;
                                    }
                                }

                                _latestVer = ver;
                            }
                        }
                    }
                }

                if (_latestVer != null)
                    return _latestVer;

                // This is reached only when the SDK registry key does not exist.
                throw new System.Exception("Cannot Deterimine the latest version of the SDK!");
            }
        }
        /// <summary>
        /// The wizards currently running
        /// </summary>
        public static WizardType Wizard;
        /// <summary>
        /// The replacement dictionary.
        /// </summary>
        public static Dictionary<string, string> ReplacementDictionary;
        /// <summary>
        /// The installed SDKs.
        /// </summary>
        public static List<Sdks.SDKVersion> InstalledSdks;
        /// <summary>
        /// The DTE automation object
        /// </summary>
        public static DTE2 Dte;

        /// <summary>
        /// Initializes a new instance of the <see cref="RTXProjectWizard"/> class.
        /// </summary>
        protected RTXProjectWizard()
        {

        }

        /// <summary>
        /// Called before a project item is opened.
        /// </summary>
        /// <param name="projectItem">The project item.</param>
        public virtual void BeforeOpeningFile(ProjectItem projectItem)
        {

        }
        /// <summary>
        /// Projects the item finished generating.
        /// </summary>
        /// <param name="projectItem">The project item.</param>
        public virtual void ProjectItemFinishedGenerating(ProjectItem projectItem)
        {
            // The IDE calls this once per generated item. Dte must already be set by RunStarted.
            Dte.StatusBar.Text = string.Format("Finished generating {0}.", projectItem.Name);        
        }
        /// <summary>
        /// Projects the finished generating.
        /// </summary>
        /// <param name="project">The project.</param>
        public virtual void ProjectFinishedGenerating(Project project)
        {
            Dte.StatusBar.Text = string.Format("Finished generating {0}.", project.Name);        
        }
        /// <summary>
        /// After the wizard has completed we do stuff.
        /// </summary>
        public virtual void RunFinished()
        {
            Dte.StatusBar.Text = string.Format("Setting default configuration to {0}.", "RtssDebug|x64");

            Dte.StatusBar.Text = string.Format("Removing gremlins..");
            // Runs after the project exists, so its solution configurations can now be changed.
            SolutionConfigurations slnconfigs = Dte.Solution.SolutionBuild.SolutionConfigurations;
            // set the default build configuration
            foreach (SolutionConfiguration2 config in slnconfigs.Cast<SolutionConfiguration2>().Where(config => config.PlatformName == "x64" && config.Name == "RtssDebug"))
                config.Activate();
            // make sure to not build and deploy to Win32 (which is the default - not good!!)
            foreach (SolutionContext ctx in slnconfigs.Cast<SolutionConfiguration2>().Where(config => config.PlatformName == "Win32" && (config.Name == "RtssDebug" || config.Name == "RtssRelease")).SelectMany(config => config.SolutionContexts.Cast<SolutionContext>()))
            {
                // For the Win32 RtssDebug and RtssRelease configurations, both build and deploy
                // are switched off.
                ctx.ShouldBuild = false;
                ctx.ShouldDeploy = false;
            }

            // reset our persisted settings
            Settings.Default.Reset();

            Dte.StatusBar.Text = string.Format("Finished.");
        }

        /// <summary>
        /// Runs at the start of the wizard and does a bunch of validation
        /// </summary>
        /// <param name="automationObject">The DTE automation object.</param>
        /// <param name="replacementsDictionary">The replacements dictionary.</param>
        /// <param name="runKind">Denotes how the template is to be run</param>
        /// <param name="customParams">use this to pass values from the .vsz file to the wizard</param>
        public virtual void RunStarted(object automationObject, Dictionary<string, string> replacementsDictionary, WizardRunKind runKind, object[] customParams)
        {
            // auto generate our replacements dictionary
            ReplacementDictionary = replacementsDictionary;

            // save our Automation Object
            Dte = automationObject as DTE2;
            // Every later step writes to Dte.StatusBar, so the run is backed out when the
            // automation object is not a DTE2.
            if (Dte == null)
            {
                Error.DisplayError(string.Format("Error: {0}.", "Failed to acquire DTE (automation object)"));
                Dte.StatusBar.Text = string.Format("Error: {0}.", "Failed to acquire DTE (automation object)");
                throw new WizardBackoutException("Failed to acquire DTE (automation object)");
            }

            Dte.StatusBar.Text = string.Format("Determining installed SDKs...");
            InstalledSdks = Sdks.DetermineInstalledSdks();
            // if there are no installed SDKs go bye bye!
            if (InstalledSdks.Count == 0)
            {
                Error.DisplayError(string.Format("Error: {0}.", "Can not find any installed RennoLix RTX64 SDKs!"));
                Dte.StatusBar.Text = string.Format("Error: {0}.", "Can not find any installed RennoLix RTX64 SDKs!");
                throw new WizardBackoutException("Can not find any installed RennoLix RTX64 SDKs!");
            }
            // the latest SDK version
            int sdkver = (int)InstalledSdks[InstalledSdks.Count - 1];

            Dte.StatusBar.Text = string.Format("Setting SDK version to {0}...", sdkver);
            // The options dialog starts from this SDK. The user's choice is read back from
            // Settings after OK.
            Settings.Default.SdkVersion = sdkver;

            // make sure we work on this specific visual studio version
            if (!string.IsNullOrEmpty(Dte.Version))
            {
                // note: the version looks like: 9.0 or 10.0 or N.M
                string vsver = Dte.Version.Replace(".", string.Empty);
                // add to dictionary
                replacementsDictionary.Add("$DTE_VERSION$", Dte.Version);

                // note: the toolset_version looks like: v90 or v100 or vNM
                string vsver2 = string.Format("v{0}", vsver);
                Dte.StatusBar.Text = string.Format("Setting ToolServerVersion {0}", vsver2);

                // add to dictionary
                replacementsDictionary.Add("$TOOLSET_VERSION$", vsver2);

                // "11.0" maps to "4.0"; any other version passes through unchanged, so "14.0"
                // stays "14.0".
                replacementsDictionary.Add("$PROJECT_TOOLSET_VERSION$", Dte.Version.StartsWith("11.0") ? "4.0" : Dte.Version);

                // This SDK is removed from the list only after sdkver has been chosen, so the
                // default SdkVersion can still be the removed entry when it is the last one.
                if (Dte.Version.StartsWith("14.0"))
                {
                    replacementsDictionary.Add("$VS2015_LIB_CPP_RUNTIME$", Settings.Default.RTSSAdditionalVS2015RuntimeLibs);
                    replacementsDictionary.Add("$VS2015_LIB_CPP_RUNTIME_DEBUG$", Settings.Default.RTSSAdditionalVS2015RuntimeDebugLibs);
                    // do not allow this SDK...
                    InstalledSdks.Remove(Sdks.SDKVersion.TwentyThirteen);
                }
                else
                {
                    // The keys are added with empty values so these placeholders are blanked in
                    // the template for other IDE versions.
                    replacementsDictionary.Add("$VS2015_LIB_CPP_RUNTIME$", "");
                    replacementsDictionary.Add("$VS2015_LIB_CPP_RUNTIME_DEBUG$", "");
                }
            }
            else
            {
                Error.DisplayError(string.Format("Error: {0}.", "Can not determine version of Visual Studio!"));
                Dte.StatusBar.Text = string.Format("Error: {0}.", "Can not determine version of Visual Studio!");
                throw new WizardBackoutException("Can not determine version of Visual Studio!");
            }

            // add banner to dictionary
            string banner = ((WizardType)Wizard == WizardType.RTSSApplication) ? "Create a RTX64 RTSS Application" :
                            "Create a RTX64 RTDLL";

            // Dictionary.Add throws on a duplicate key, so each placeholder may be added only once
            // per run. This holds across all branches below.
            replacementsDictionary.Add("$BANNER$", banner);


            Dte.StatusBar.Text = string.Format("Opening {0}...", banner);

            // open our form and get settings!
            WizardForm mywindow = new WizardForm();

            // do NOT merge replacements until the form has been cancelled!!
            if (mywindow.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // These values reflect the user's choices from the dialog just closed.
                Settings settings = Settings.Default;

                // update base SDK location
                string baseenvvar;
                // Only the OK path reaches this switch. A None SDK backs out even after the dialog
                // succeeded.
                switch ((Sdks.SDKVersion)settings.SdkVersion)
                {
                    case Sdks.SDKVersion.None:
                        Debug.IndentLevel--;
                        Dte.StatusBar.Text = string.Format("Error: {0}.", "Can not find an installed RTX64 SDK!");
                        Error.DisplayError(string.Format("Error: {0}.", "Can not find an installed RTX64 SDK!"));
                        throw new WizardBackoutException("Can not find an installed RTX64 SDK!");
                    case Sdks.SDKVersion.TwentyThirteen:
                        // The oldest SDK uses the unsuffixed variable name and gets no
                        // debug-flavor placeholders.
                        baseenvvar = "RTX64SDKDir";
                        break;
                    case Sdks.SDKVersion.TwentyFourteen:
                    case Sdks.SDKVersion.ThreeDotZero:
                        // The int setting is appended, e.g. 3 gives "RTX64SDKDir3".
                        baseenvvar = string.Format("RTX64SDKDir{0}", settings.SdkVersion);
                        replacementsDictionary.Add("$RT_DEBUG_FLAVOR$", settings.RTDebugFlavor);
                        replacementsDictionary.Add("$RT_DEBUGGER_IMPORT$", settings.RTDebuggerImport);
                        break;
                    default:
                        baseenvvar = string.Format("RTX64SDKDir{0}", settings.SdkVersion);
                        replacementsDictionary.Add("$RT_DEBUG_FLAVOR$", settings.RTDebugFlavor);
                        replacementsDictionary.Add("$RT_DEBUGGER_IMPORT$", settings.RTDebuggerImport);
                        break;
                }
                Dte.StatusBar.Text = string.Format("Setting RTX64SDK version to {0}...", baseenvvar);
                replacementsDictionary.Add("$SDKENVVAR$", baseenvvar);

                // Settings.Default and settings refer to the same object, so this read matches the
                // other settings reads.
                bool bCpp = Settings.Default.CPlusPlusLanguage;
                Dte.StatusBar.Text = string.Format("Setting language to {0}...", bCpp ? "C++" : "C");
                // add language of project
                if (bCpp)
                {
                    replacementsDictionary.Add("$LANGUAGE$",                "cpp");
                    replacementsDictionary.Add("$COMPILEAS$",               "CompileAsCpp");
                    replacementsDictionary.Add("$LIB_CPP_RUNTIME$",         settings.CPP_RuntimeLibNonDebug);
                    replacementsDictionary.Add("$LIB_CPP_RUNTIME_DEBUG$",   settings.CPP_RuntimeLibDebug);

                    // add stuff for DLL
                    if (Wizard == WizardType.Rtdll)
                    {
                        replacementsDictionary.Add("$CPP_CLASS_HEADER$", settings.CPPDLLClassHeader);
                        replacementsDictionary.Add("$CPP_CLASS$", settings.CPPDLLClassDefinition);
                    }
                }
                else
                {
                    replacementsDictionary.Add("$LANGUAGE$",      "c");
                    replacementsDictionary.Add("$COMPILEAS$",     "CompileAsC");
                }
                Dte.StatusBar.Text = string.Format("Setting character support to {0}...", Settings.Default.Unicode ? "Unicode" : "MultiByte");

                // add character set support
                if (Settings.Default.Unicode)
                {
                    replacementsDictionary.Add("$CHARACTERSET$",  "Unicode");
                    replacementsDictionary.Add("$RTPRINTF$",      settings.RtPrintf_Unicode);
                    replacementsDictionary.Add("$RTSS_UNICODE$",  settings.RtssUnicode);
                }
                else
                {
                    replacementsDictionary.Add("$CHARACTERSET$", "MultiByte");
                    replacementsDictionary.Add("$RTPRINTF$", settings.RtPrintf_Ansi);
                    replacementsDictionary.Add("$RTSS_UNICODE$", settings.RtssMultiByte);
                }

                // if we required RTTCPIP stuff...
                if (settings.RtTCPIPSupport)
                {
                    Dte.StatusBar.Text = string.Format("Adding RT-TCP/IP support...");
                    // rt-tcp/ip stuff
                    replacementsDictionary.Add("$RTTCPIP_SUPPORT_HEADERS$",     settings.RTTCPIPSupportHeaders);
                    replacementsDictionary.Add("$RTTCPIP_SUPPORT_LIBS_RTSS$",   settings.RTTCPIPSupportLibraries_RTSS);
                    replacementsDictionary.Add("$WINTCPIP_SUPPORT_LIBS$",       settings.RTTCPIPSupportLibraries_Win);
                }

                // Framework-only placeholders are filled only when the framework is provided.
                // ShouldAddProjectItem also drops the framework files in that case.
                if (settings.ProvideFramework)
                {
                    // event server and timer thread files
                    if (settings.EventServer)
                    {
                        Dte.StatusBar.Text = string.Format("Adding event server...");

                        replacementsDictionary.Add("$EVENT_SERVER_PROJECTENTRY$", settings.EventServerProjectEntry);
                        replacementsDictionary.Add("$EVENT_SERVER_GLOBALS$",      settings.EventServerGlobals);
                        replacementsDictionary.Add("$EVENT_SERVER_VARS$",         settings.EventServerVariables);
                        replacementsDictionary.Add("$EVENT_SERVER_MAIN$",         settings.EventServerMain);
                        replacementsDictionary.Add("$EVENT_SERVER_END$",          settings.EventServerEnd);
                        replacementsDictionary.Add("$EVENT_SERVER_PROTOTYPE$",    settings.EventServerProtoType);
                        replacementsDictionary.Add("$EVENT_SERVER_DOC$",          settings.EventServerDoc);
                    }
                    if (settings.TimerThread)
                    {
                        Dte.StatusBar.Text = string.Format("Adding timer thread...");
                        // $TIMER_THREAD_PROJECTENTRY$ is added in both branches. The DLL branch
                        // adds only the export header, and the application branch adds the
                        // globals, variables, main, end, prototype and doc entries.
                        if (Wizard == WizardType.Rtdll)
                        {
                            replacementsDictionary.Add("$TIMER_THREAD_PROJECTENTRY$", settings.TimerThreadProjectEntry);
                            replacementsDictionary.Add("$TIMER_THREAD_DLL_EXPORT$",   settings.DLLTimerHeader);
                        }
                        else
                        {
                            replacementsDictionary.Add("$TIMER_THREAD_PROJECTENTRY$", settings.TimerThreadProjectEntry);
                            replacementsDictionary.Add("$TIMER_THREAD_GLOBALS$",      settings.TimerThreadGlobals);
                            replacementsDictionary.Add("$TIMER_THREAD_VARS$",         settings.TimerThreadVariables);
                            replacementsDictionary.Add("$TIMER_THREAD_MAIN$",         settings.TimerThreadMain);
                            replacementsDictionary.Add("$TIMER_THREAD_END$",          settings.TimerThreadEnd);
                            replacementsDictionary.Add("$TIMER_THREAD_PROTOTYPE$",    settings.TimerThreadProtoType);
                            replacementsDictionary.Add("$TIMER_THREAD_DOC$",          settings.TimerThreadDoc);
                        }
                    }

                    // if we are a RTDLL wizard...
                    if (Wizard == WizardType.Rtdll)
                    {
                        Dte.StatusBar.Text = string.Format("Adding export function...");
                        replacementsDictionary.Add("$RTDLL_EXPORTFUNCTION_PROTO$",  settings.RTDLLExportProtoType);
                        replacementsDictionary.Add("$RTX_EXPORTS$",                 settings.RTSS_RTDLL_Export);
                        replacementsDictionary.Add("$WIN_PREPROCESSOR_RELEASE$",    settings.Win_Export);
                        replacementsDictionary.Add("$WIN_PREPROCESSOR_DEBUG$",      settings.Win_Export);
                        replacementsDictionary.Add("$RTDLL_EXPORTFUNCTION$",        settings.RTDLLExportFunctionProjectEntry);
                    }

                    // This condition must stay identical to the Driver.c case in
                    // ShouldAddProjectItem, or placeholders and files will disagree.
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

                        // only provide one shared interupt driver!
                        replacementsDictionary.Add("$SHARE_DRIVER$", settings.InteruptServiceThread ? settings.DriverSharedIST : settings.DriverSharedISR);
                        // When both are selected, the ISR device interrupt wins, which is the
                        // opposite precedence from the line above.
                        replacementsDictionary.Add("$DEVICE_INTERUPT$", settings.InteruptServiceRoutine ? settings.DeviceInteruputISR : settings.DeviceInteruptIST);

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

                // if we required the microsoft C runtime...
                if (settings.CRuntimeSupport)
                {
                    Dte.StatusBar.Text = string.Format("Adding Microsoft C runtime support...");
                    // $RTSS_STACK_RESERVE_CRT$ and $RTSS_STACK_COMMIT_CRT$ are added only on this
                    // C-runtime path. Any other key listed in DictionaryVariables is blanked by
                    // the loop at the end.
                    replacementsDictionary.Add("$RTSS_STACK_RESERVE_CRT$", settings.RTSSStackReserve_CRT_DEBUG);
                    replacementsDictionary.Add("$RTSS_STACK_COMMIT_CRT$",  settings.RTSSStackCommit_CRT_DEBUG);
                    replacementsDictionary.Add("$ERROR_EXIT$",             settings.ExitProcess_CRT);

                    if ((WizardType)Wizard == WizardType.RTSSApplication)
                    {
                        replacementsDictionary.Add("$RTSS_ENTRYPOINT$",  settings.RTSSEntryPoint_CRT);
                        replacementsDictionary.Add("$RTSS_ADDITIONAL_LIBS$", settings.RTSSAdditionalLibs_CRT_NDEBUG);
                        replacementsDictionary.Add("$RTSS_ADDITIONAL_LIBS_DEBUG$", settings.RTSSAdditionalLibs_CRT_DEBUG);
                    }
                    else    // RTDLL
                    {
                        replacementsDictionary.Add("$RTSS_ENTRYPOINT$",  settings.RTSSRTDLLEntryPoint_CRT);
                        replacementsDictionary.Add("$RTSS_ADDITIONAL_LIBS$", settings.RTSSRTDLLAdditionalLibs_CRT_NDEBUG);
                        replacementsDictionary.Add("$RTSS_ADDITIONAL_LIBS_DEBUG$", settings.RTSSRTDLLAdditionalLibs_CRT_DEBUG);
                    }
                }
                else
                {
                    // Both branches add $ERROR_EXIT$, $RTSS_ENTRYPOINT$ and both
                    // $RTSS_ADDITIONAL_LIBS$ keys. Without the C runtime, the release and debug
                    // library lists are the same.
                    replacementsDictionary.Add("$ERROR_EXIT$", settings.ExitProcess_NoCRT);

                    if ((WizardType)Wizard == WizardType.RTSSApplication)
                    {
                        replacementsDictionary.Add("$RTSS_ENTRYPOINT$",  settings.RTSSEntryPoint_NOCRT);
                        replacementsDictionary.Add("$RTSS_ADDITIONAL_LIBS$", settings.RTSSAdditionalLibs_NOCRT);
                        replacementsDictionary.Add("$RTSS_ADDITIONAL_LIBS_DEBUG$", settings.RTSSAdditionalLibs_NOCRT);
                    }
                    else    // RTDLL
                    {
                        replacementsDictionary.Add("$RTSS_ENTRYPOINT$",  settings.RTSSRTDLLEntryPoint_NOCRT);
                        replacementsDictionary.Add("$RTSS_ADDITIONAL_LIBS$", settings.RTSSRTDLLAdditionalLibs_NOCRT);
                        replacementsDictionary.Add("$RTSS_ADDITIONAL_LIBS_DEBUG$", settings.RTSSRTDLLAdditionalLibs_NOCRT);
                    }
                }

                // These entries belong to the framework files that ShouldAddProjectItem keeps only
                // when the framework is provided.
                if (settings.ProvideFramework)
                {
                    Dte.StatusBar.Text = string.Format("Adding framework...");
                    replacementsDictionary.Add("$PROJECT_HEADERFILE$", settings.ProjectHeaderFileProjectEntry);
                    replacementsDictionary.Add("$PROJECT_SOURCEFILE$", settings.ProjectSourceFileProjectEntry);
                    replacementsDictionary.Add("$README_PROJECTENTRY$", settings.ReadMeProjectEntry);
                }
                if ((WizardType)Wizard == WizardType.RTSSApplication)
                {
                    replacementsDictionary.Add("$RTSS_PREPROCESSOR_RELEASE$", settings.RTSS_PreProcessor_Release);
                    replacementsDictionary.Add("$RTSS_PREPROCESSOR_DEBUG$", settings.RTSS_PreProcessor_Debug);
                }
                else
                {
                    replacementsDictionary.Add("$RTSS_PREPROCESSOR_RELEASE$", settings.RTSS_RTDLL_PreProcessor_Release);
                    replacementsDictionary.Add("$RTSS_PREPROCESSOR_DEBUG$", settings.RTSS_RTDLL_PreProcessor_Debug);
                }

                // include directories
                replacementsDictionary.Add("$ADDITIONAL_INCLUDE_DIRECTORY$", settings.AdditionalIncludeDirectories);
                // library directory
                replacementsDictionary.Add("$ADDITIONAL_LIBRARY_DIRECTORY$", settings.AdditionalLibraryDirectories);
                // add libs
                replacementsDictionary.Add("$WIN_ADDITIONAL_LIBS$", settings.Win64_AddtionalLibs);

                // our weird keys
                foreach (string key in settings.DictionaryVariables.Cast<string>().Where(key => !replacementsDictionary.ContainsKey(key)))
                {
                    // Every listed key that was not set above is bound to an empty string, so
                    // unselected placeholders disappear from the generated files. This must stay
                    // last, after all real values are added.
                    replacementsDictionary.Add(key, "");
                }
            }
            else
            {

                // On cancel, nothing is merged, and the folders the IDE may already have created
                // are removed.
                Dte.StatusBar.Text = string.Format("{0}.", "User canceled.");

                // clean up
                string txt;
                // get rid of our project directory
                if (replacementsDictionary.TryGetValue("$destinationdirectory$", out txt))
                {
                    // DirectoryInfo.Delete() without arguments removes only empty directories.
                    // Failures are ignored so cancel always completes.
                    DirectoryInfo sdkpath = new DirectoryInfo(txt);
                    if (sdkpath.Exists)
                    {
                        try
                        { sdkpath.Delete(); }
                        catch { };
                    }
                }

                // get rid of our solution directory
                if (replacementsDictionary.TryGetValue("$solutiondirectory$", out txt))
                {
                    // The solution directory is deleted after the project directory, because it
                    // can only become empty once the project directory nested in it is gone.
                    DirectoryInfo sdkpath = new DirectoryInfo(txt);
                    if (sdkpath.Exists)
                    {
                        try
                        { sdkpath.Delete(); }
                        catch { };
                    }
                }

                Debug.IndentLevel--;
                // Settings are reset so the next run starts from defaults, just as RunFinished
                // does on success.
                Settings.Default.Reset();
                // Throwing here tells the template engine to abort project creation.
                throw new WizardCancelledException("User canceled.");
            }
            // update dictionary
            UpdateReplacementDictionary(replacementsDictionary);
        }

        /// <summary>
        /// Determines whether [should add project item] [the specified file path].
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns>
        ///   <c>true</c> if [should add project item] [the specified file path]; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool ShouldAddProjectItem(string filePath)
        {
            // The IDE calls this once per template file with its file name. Names are matched
            // exactly, including case.
            Settings settings = Settings.Default;
            bool add = true;

            // framework files
            if (!settings.ProvideFramework)
            {
                // Without the framework, all framework files are dropped regardless of the
                // individual options.
                add = filePath != "root.h" &&
                      filePath != "root.c" &&
                      filePath != "Rtx64DllRoot.cpp" &&
                      filePath != "Rtx64DllRoot.h" &&
                      filePath != "Rtx64DllExportFunction.cpp" &&
                      filePath != "RtTimerThread.c" &&
                      filePath != "RtTimerThread.cpp" &&
                      filePath != "EventServer.c" &&
                      filePath != "Driver.c" &&
                      filePath != "ReadMe.txt";
            }

            // don't allow some items to be selected...
            if (add)
            {
                // Files that survive the framework filter are kept only if their own option is
                // selected. Files not listed here are always kept.
                switch (filePath)
                {
                    case "RtTimerThread.c":
                    case "RtTimerThread.cpp":
                        add = settings.TimerThread;
                        break;
                    case "EventServer.c":
                        add = settings.EventServer;
                        break;
                    case "Driver.c":
                        add = settings.InteruptServiceRoutine ||
                              settings.InteruptServiceThread ||
                              settings.BasicMappedMemory ||
                              settings.BasicPortIo;
                        break;
                }
            }

            if (add)
            {
                Dte.StatusBar.Text = string.Format("Adding file {0}...", filePath);
            }
            return (add);
        }
        /// <summary>
        /// Updates the replacement dictionary.
        /// </summary>
        /// <param name="dic">The dic.</param>
        private static void UpdateReplacementDictionary(Dictionary<string, string> dic)
        {
            // Placeholder values may contain other placeholders. Replacement repeats until no
            // value changes. For example, "$SDKENVVAR$\inc" with $SDKENVVAR$ = "RTX64SDKDir3"
            // becomes "RTX64SDKDir3\inc".
            Dte.StatusBar.Text = string.Format("Updating dictionary");

            bool update;
            do
            {
                update = false;

                // Enumeration restarts after each change, because replacing a key while
                // enumerating Keys would throw.
                foreach (var key in dic.Keys)
                {
                    string val;
                    dic.TryGetValue(key, out val);
                    // Only values that contain '$' can hold a placeholder. For other values,
                    // update stays false from the reset above.
                    if (val != null && val.Contains("$"))
                    {
                        string desired = val;
                        foreach (string key2 in dic.Keys)
                        {
                            string replacement;
                            if (dic.TryGetValue(key2, out replacement))
                            {
                                // Every key is substituted, including the key being updated
                                // itself.
                                desired = desired.Replace(key2, replacement);
                            }
                        }
                        update = val != desired;
                        val = desired;
                    }

                    if (update)
                    {
                        // The entry is replaced, and the loop breaks before the enumerator is used
                        // again.
                        dic.Remove(key);
                        dic.Add(key, val);
                        break;
                    }
                }
            }
            while (update);
        }
    }
}
