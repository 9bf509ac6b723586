namespace RTXProjectWizard.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public Settings() {
        }
        
        private void SettingChangingEventHandler(object sender, global::System.Configuration.SettingChangingEventArgs e) {
        }
        
        private void SettingsSavingEventHandler(object sender, global::System.ComponentModel.CancelEventArgs e) {
        }
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int SdkVersion {
            get {
                return ((int)(this["SdkVersion"]));
            }
            set {
                this["SdkVersion"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool RtTCPIPSupport {
            get {
                return ((bool)(this["RtTCPIPSupport"]));
            }
            set {
                this["RtTCPIPSupport"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool CRuntimeSupport {
            get {
                return ((bool)(this["CRuntimeSupport"]));
            }
            set {
                this["CRuntimeSupport"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ProvideFramework {
            get {
                return ((bool)(this["ProvideFramework"]));
            }
            set {
                this["ProvideFramework"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool TimerThread {
            get {
                return ((bool)(this["TimerThread"]));
            }
            set {
                this["TimerThread"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Framework {
            get {
                return ((bool)(this["Framework"]));
            }
            set {
                this["Framework"] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string TimerThreadGlobals {
            get {
                return ((string)(this["TimerThreadGlobals"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<ClCompile Include=\"$projectname$RtTimerThread.$LANGUAGE$\"/>")]
        public string TimerThreadProjectEntry {
            get {
                return ((string)(this["TimerThreadProjectEntry"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("_AMD64_;UNDER_RTSS;_DEBUG;$RTSS_UNICODE$%(PreprocessorDefinitions)")]
        public string RTSS_PreProcessor_Debug {
            get {
                return ((string)(this["RTSS_PreProcessor_Debug"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("_AMD64_;UNDER_RTSS;NDEBUG;$RTSS_UNICODE$%(PreprocessorDefinitions)")]
        public string RTSS_PreProcessor_Release {
            get {
                return ((string)(this["RTSS_PreProcessor_Release"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("$($SDKENVVAR$)include;%(AdditionalIncludeDirectories)")]
        public string AdditionalIncludeDirectories {
            get {
                return ((string)(this["AdditionalIncludeDirectories"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("$($SDKENVVAR$)lib\\$(Rtx64Platform);%(AdditionalLibraryDirectories)")]
        public string AdditionalLibraryDirectories {
            get {
                return ((string)(this["AdditionalLibraryDirectories"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("_RtapiProcessEntry")]
        public string RTSSEntryPoint_NOCRT {
            get {
                return ((string)(this["RTSSEntryPoint_NOCRT"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("_RtapiProcessEntryCRT")]
        public string RTSSEntryPoint_CRT {
            get {
                return ((string)(this["RTSSEntryPoint_CRT"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("RtPrintf")]
        public string RtPrintf_Ansi {
            get {
                return ((string)(this["RtPrintf_Ansi"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("RtWprintf")]
        public string RtPrintf_Unicode {
            get {
                return ((string)(this["RtPrintf_Unicode"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<ClInclude Include=\"$projectname$.h\" />")]
        public string ProjectHeaderFileProjectEntry {
            get {
                return ((string)(this["ProjectHeaderFileProjectEntry"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<ClCompile Include=\"$projectname$.$LANGUAGE$\" />")]
        public string ProjectSourceFileProjectEntry {
            get {
                return ((string)(this["ProjectSourceFileProjectEntry"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool EventServer {
            get {
                return ((bool)(this["EventServer"]));
            }
            set {
                this["EventServer"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool InteruptServiceRoutine {
            get {
                return ((bool)(this["InteruptServiceRoutine"]));
            }
            set {
                this["InteruptServiceRoutine"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool InteruptServiceThread {
            get {
                return ((bool)(this["InteruptServiceThread"]));
            }
            set {
                this["InteruptServiceThread"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool BasicPortIo {
            get {
                return ((bool)(this["BasicPortIo"]));
            }
            set {
                this["BasicPortIo"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool BasicMappedMemory {
            get {
                return ((bool)(this["BasicMappedMemory"]));
            }
            set {
                this["BasicMappedMemory"] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<ClCompile Include=\"$projectname$EventServer.$LANGUAGE$\"/>")]
        public string EventServerProjectEntry {
            get {
                return ((string)(this["EventServerProjectEntry"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<ClCompile Include=\"$projectname$Driver.$LANGUAGE$\"/>")]
        public string DriverProjectEntry {
            get {
                return ((string)(this["DriverProjectEntry"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\r\n// for RTTCPIP Support\r\n#include <winsock2.h>\r\n#include <ws2tcpip.h>\r\n")]
        public string RTTCPIPSupportHeaders {
            get {
                return ((string)(this["RTTCPIPSupportHeaders"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("    BOOLEAN bShared = FALSE;                  // do not sharing the interrupt vector\r" +
            "\n")]
        public string DriverSharedISR {
            get {
                return ((string)(this["DriverSharedISR"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("    BOOLEAN bShared = TRUE;                   // share the interrupt vector\r\n    " +
            "            ")]
        public string DriverSharedIST {
            get {
                return ((string)(this["DriverSharedIST"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("DeviceISR;")]
        public string DeviceInteruputISR {
            get {
                return ((string)(this["DeviceInteruputISR"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("NULL;     ")]
        public string DeviceInteruptIST {
            get {
                return ((string)(this["DeviceInteruptIST"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\r\n// Define the boards port IO registers.\r\n//\r\ntypedef struct _DeviceIORegs {\r\n    " +
            "ULONG    InputBits;\r\n    ULONG    OutputBits;\r\n} DeviceIORegs;\r\n")]
        public string DriverPortIoProto {
            get {
                return ((string)(this["DriverPortIoProto"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\r\n//\r\n// Device Information Defines\r\n//\r\n#define VENDOR_ID            0x1093  " +
            "  // TO DO: set the Vendor ID for your device\r\n#define DEVICE_ID            0x0160   " +
            " // TO DO: set the Device ID for your device\r\n#define IST_PRIORITY         126       /" +
            "/ TO DO: set the IST priority\r\n$DRIVER_PORTIO_DEFINE$")]
        public string DriverDefines {
            get {
                return ((string)(this["DriverDefines"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\r\n//\r\n// IO Addresses must be accessed through RtReadPort and RtWritePort calls.\r\n" +
            "//\r\nextern DeviceIORegs *IoAddress;\r\n")]
        public string DriverPortIoExtern {
            get {
                return ((string)(this["DriverPortIoExtern"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\r\n#define IO_ADDRESS           0x180     // TO DO: set the port IO address " +
            "of your device\r\n")]
        public string DriverPortIoDefine {
            get {
                return ((string)(this["DriverPortIoDefine"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\r\n    // for periodic timer code\r\n    LARGE_INTEGER  liPeriod;     // timer per" +
            "iod\r\n    HANDLE         hTimer;       // timer handle\r\n")]
        public string TimerThreadVariables {
            get {
                return ((string)(this["TimerThreadVariables"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\r\nextern PCHAR vMemAddr[NUM_REGISTERS];     // pointers to virtual memory addr" +
            "esses returned by RtMapMemory\r\nextern PUCHAR _baseAddress;               // base ad" +
            "dress of memory mapped space\r\n")]
        public string DriverMappedMemoryExtern {
            get {
                return ((string)(this["DriverMappedMemoryExtern"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(" \r\n$projectname$EventServer.$LANGUAGE$\r\n   This is a $LANGUAGE$ file which conta" +
            "ins EventServer functionality.\r\n")]
        public string EventServerDoc {
            get {
                return ((string)(this["EventServerDoc"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(" \r\n$projectname$Driver.$LANGUAGE$\r\n   This is a $LANGUAGE$ file which conta" +
            "ins driver functionality.\r\n")]
        public string DriverDoc {
            get {
                return ((string)(this["DriverDoc"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("_RtapiDllEntry")]
        public string RTSSRTDLLEntryPoint_NOCRT {
            get {
                return ((string)(this["RTSSRTDLLEntryPoint_NOCRT"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("_RtapiDllEntryCRT")]
        public string RTSSRTDLLEntryPoint_CRT {
            get {
                return ((string)(this["RTSSRTDLLEntryPoint_CRT"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ExportFunction {
            get {
                return ((bool)(this["ExportFunction"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\r\n$projectname$RtTimerThread.$LANGUAGE$\r\n   This is a $LANGUAGE$ file which cont" +
            "ains RtTimerThread functionality.\r\n")]
        public string TimerThreadDoc {
            get {
                return ((string)(this["TimerThreadDoc"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("RTX64_EXPORTS;")]
        public string RTSS_RTDLL_Export {
            get {
                return ((string)(this["RTSS_RTDLL_Export"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("DLL64_EXPORTS;")]
        public string Win_Export {
            get {
                return ((string)(this["Win_Export"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<ClCompile Include=\"$projectname$ExportFunction.$LANGUAGE$\"/>")]
        public string RTDLLExportFunctionProjectEntry {
            get {
                return ((string)(this["RTDLLExportFunctionProjectEntry"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<None Include=\"ReadMe.txt\"/>")]
        public string ReadMeProjectEntry {
            get {
                return ((string)(this["ReadMeProjectEntry"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int Unicode {
            get {
                return ((int)(this["Unicode"]));
            }
            set {
                this["Unicode"] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Ws2_32.lib;Mswsock.lib;")]
        public string RTTCPIPSupportLibraries_Win {
            get {
                return ((string)(this["RTTCPIPSupportLibraries_Win"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("$ADDITIONAL_LIBS_CRT$$WINTCPIP_SUPPORT_LIBS$")]
        public string Win64_AddtionalLibs {
            get {
                return ((string)(this["Win64_AddtionalLibs"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool CPlusPlusLanguage {
            get {
                return ((bool)(this["CPlusPlusLanguage"]));
            }
            set {
                this["CPlusPlusLanguage"] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w3" +
            ".org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\r\n  <stri" +
            "ng>$ADDITIONAL_LIBS_CRT$</string>\r\n  <string>$CHARACTERSET$</string>\r\n  <string>$CPP" +
            "_CLASS$</string>\r\n  <string>$CPP_CLASS_HEADER$</string>\r\n  <string>$DEVICE_INTERUPT" +
            "$</string>\r\n  <string>$DRIVER_DEFINES$</string>\r\n  <string>$DRIVER_DOC$</string>\r\n  <" +
            "string>$DRIVER_END$</string>\r\n  <string>$DRIVER_FUNCTIONS$</string>\r\n  <string>$DRIV" +
            "ER_ISMYINTERUPT$</string>\r\n  <string>$DRIVER_ISMYINTERUPT$</string>\r\n  <string>$DRIVE" +
            "R_ISMYINTERUPUT_PROTOTYPE$</string>\r\n  <string>$DRIVER_ISR$</string>\r\n  <string>$DRIVE" +
            "R_IST$</string>\r\n  <string>$DRIVER_MAIN$</string>\r\n  <string>$DRIVER_MAPPEDMEMORY$</str" +
            "ing>\r\n  <string>$DRIVER_MAPPEDMEMORY_CLEANUP$</string>\r\n  <string>$DRIVER_MAPPEDMEMORY" +
            "_EXTERN$</string>\r\n  <string>$DRIVER_MAPPEDMEMORY_INIT$</string>\r\n  <string>$DRIVER_POR" +
            "TIO$</string>\r\n  <string>$DRIVER_PORTIO_CLEANUP$</string>\r\n  <string>$DRIVER_PORTIO_DEF" +
            "INE$</string>\r\n  <string>$DRIVER_PORTIO_EXTERN$</string>\r\n  <string>$DRIVER_PORTIO_INIT$<" +
            "/string>\r\n  <string>$DRIVER_PORTIO_PROTOTYPES$</string>\r\n  <string>$DRIVER_PROJECTENTRY" +
            "$</string>\r\n  <string>$DRIVER_PROTOTYPE$</string>\r\n  <string>$DRIVER_VARS$</string>\r\n  <s" +
            "tring>$DTE_VERSION$</string>\r\n  <string>$EVENT_SERVER_DOC$</string>\r\n  <string>$EVENT_SE" +
            "RVER_END$</string>\r\n  <string>$EVENT_SERVER_GLOBALS$</string>\r\n  <string>$EVENT_SERVER_" +
            "MAIN$</string>\r\n  <string>$EVENT_SERVER_PROJECTENTRY$</string>\r\n  <string>$EVENT_SERVER_" +
            "PROTOTYPE$</string>\r\n  <string>$EVENT_SERVER_VARS$</string>\r\n  <string>$LIB_CPP_RUNTIME$" +
            "</string>\r\n  <string>$LIB_CPP_RUNTIME_DEBUG$</string>\r\n  <string>$PROJECT_HEADERFILE$</" +
            "string>\r\n  <string>$PROJECT_SOURCEFILE$</string>\r\n  <string>$PROJECT_TOOLSET_VERSION$</" +
            "string>\r\n  <string>$README_PROJECTENTRY$</string>\r\n  <string>$RT_DEBUG_FLAVOR$</string>\r" +
            "\n  <string>$RT_DEBUGGER_IMPORT$</string>\r\n  <string>$RTDLL_EXPORTFUNCTION$</string>\r\n  <" +
            "string>$RTDLL_EXPORTFUNCTION_PROTO$</string>\r\n  <string>$RTPRINTF$</string>\r\n  <string>" +
            "$RTSS_STACK_COMMIT_CRT$</string>\r\n  <string>$RTSS_STACK_RESERVE_CRT$</string>\r\n  <string>" +
            "$RTSS_UNICODE$</string>\r\n  <string>$RTTCPIP_SUPPORT_HEADERS$</string>\r\n  <string>$RTTCPI" +
            "P_SUPPORT_LIBS_RTSS$</string>\r\n  <string>$RTX_EXPORTS$</string>\r\n  <string>$SDKENVVAR$<" +
            "/string>\r\n  <string>$SHARE_DRIVER$</string>\r\n  <string>$TIMER_THREAD_DLL_EXPORT$</strin" +
            "g>\r\n  <string>$TIMER_THREAD_DOC$</string>\r\n  <string>$TIMER_THREAD_END$</string>\r\n  <st" +
            "ring>$TIMER_THREAD_GLOBALS$</string>\r\n  <string>$TIMER_THREAD_MAIN$</string>\r\n  <string>" +
            "$TIMER_THREAD_PROJECTENTRY$</string>\r\n  <string>$TIMER_THREAD_PROTOTYPE$</string>\r\n  <str" +
            "ing>$TIMER_THREAD_VARS$</string>\r\n  <string>$TOOLSET_VERSION$</string>\r\n  <string>$WIN_A" +
            "DDITIONAL_LIBS$</string>\r\n  <string>$WIN_PREPROCESSOR_DEBUG$</string>\r\n  <string>$WIN_P" +
            "REPROCESSOR_RELEASE$</string>\r\n  <string>$WINTCPIP_SUPPORT_LIBS$</string>\r\n</ArrayOfStri" +
            "ng>")]
        public global::System.Collections.Specialized.StringCollection DictionaryVariables {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["DictionaryVariables"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("libcpmt.lib;")]
        public string CPP_RuntimeLibNonDebug {
            get {
                return ((string)(this["CPP_RuntimeLibNonDebug"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(";rttcpip.lib")]
        public string RTTCPIPSupportLibraries_RTSS {
            get {
                return ((string)(this["RTTCPIPSupportLibraries_RTSS"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("rtapi_rtss.lib;rtx_rtss.lib;$RTTCPIP_SUPPORT_LIBS_RTSS$")]
        public string RTSSAdditionalLibs_NOCRT {
            get {
                return ((string)(this["RTSSAdditionalLibs_NOCRT"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("startupDllCrt.lib;libcmt.lib;$LIB_CPP_RUNTIME$$VS2015_LIB_CPP_RUNTIME$rtx_rtss.l" +
            "ib$RTTCPIP_SUPPORT_LIBS_RTSS$")]
        public string RTSSRTDLLAdditionalLibs_CRT_NDEBUG {
            get {
                return ((string)(this["RTSSRTDLLAdditionalLibs_CRT_NDEBUG"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("startupDll.lib;rtx_rtss.lib$RTTCPIP_SUPPORT_LIBS_RTSS$")]
        public string RTSSRTDLLAdditionalLibs_NOCRT {
            get {
                return ((string)(this["RTSSRTDLLAdditionalLibs_NOCRT"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("_AMD64_;UNDER_RTSS;NDEBUG;$RTX_EXPORTS$$RTSS_UNICODE$%(PreprocessorDefinitions)")]
        public string RTSS_RTDLL_PreProcessor_Release {
            get {
                return ((string)(this["RTSS_RTDLL_PreProcessor_Release"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("_AMD64_;UNDER_RTSS;_DEBUG;$RTX_EXPORTS$$RTSS_UNICODE$%(PreprocessorDefinitions)")]
        public string RTSS_RTDLL_PreProcessor_Debug {
            get {
                return ((string)(this["RTSS_RTDLL_PreProcessor_Debug"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<Import Project=\"$(RTX64Common)\\DebuggerExtensions\\RennoLix.targets\" Conditio" +
            "n=\"exists(\'$(RTX64Common)\\DebuggerExtensions\\RennoLix.targets\')\"/>")]
        public string RTDebuggerImport {
            get {
                return ((string)(this["RTDebuggerImport"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<DebuggerFlavor>RtxBaseDm</DebuggerFlavor>")]
        public string RTDebugFlavor {
            get {
                return ((string)(this["RTDebugFlavor"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("startupCRT.lib;libcmt.lib;$LIB_CPP_RUNTIME$$VS2015_LIB_CPP_RUNTIME$rtx_rtss.lib" +
            "$RTTCPIP_SUPPORT_LIBS_RTSS$")]
        public string RTSSAdditionalLibs_CRT_NDEBUG {
            get {
                return ((string)(this["RTSSAdditionalLibs_CRT_NDEBUG"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("// This class is exported from the $projectname$.dll\r\nclass $projectname$_API C$pro" +
            "jectname$\r\n{\r\npublic:\r\n    C$projectname$(void);\r\n    // TODO: add your methods here.\r" +
            "\n};")]
        public string CPPDLLClassHeader {
            get {
                return ((string)(this["CPPDLLClassHeader"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\r\nextern $projectname$_API HANDLE hTimer;\r\n\r\n$projectname$_API int RTAPI RtTimerThre" +
            "adStart(void);\r\n\r\n$projectname$_API int RTAPI RtTimerThreadStop(void);\r\n\r\n")]
        public string DLLTimerHeader {
            get {
                return ((string)(this["DLLTimerHeader"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("libcpmtd.lib;")]
        public string CPP_RuntimeLibDebug {
            get {
                return ((string)(this["CPP_RuntimeLibDebug"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("startupDllCrt.lib;libcmtd.lib;$LIB_CPP_RUNTIME_DEBUG$$VS2015_LIB_CPP_RUNTIME_DEBU" +
            "G$rtx_rtss.lib$RTTCPIP_SUPPORT_LIBS_RTSS$")]
        public string RTSSRTDLLAdditionalLibs_CRT_DEBUG {
            get {
                return ((string)(this["RTSSRTDLLAdditionalLibs_CRT_DEBUG"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("startupCRT.lib;libcmtd.lib;$LIB_CPP_RUNTIME_DEBUG$$VS2015_LIB_CPP_RUNTIME_DEBUG$r" +
            "tx_rtss.lib$RTTCPIP_SUPPORT_LIBS_RTSS$")]
        public string RTSSAdditionalLibs_CRT_DEBUG {
            get {
                return ((string)(this["RTSSAdditionalLibs_CRT_DEBUG"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<StackReserveSize>131072</StackReserveSize>")]
        public string RTSSStackReserve_CRT_DEBUG {
            get {
                return ((string)(this["RTSSStackReserve_CRT_DEBUG"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<StackCommitSize>131072</StackCommitSize>")]
        public string RTSSStackCommit_CRT_DEBUG {
            get {
                return ((string)(this["RTSSStackCommit_CRT_DEBUG"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("_UNICODE;UNICODE;")]
        public string RtssUnicode {
            get {
                return ((string)(this["RtssUnicode"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("_MBCS;")]
        public string RtssMultiByte {
            get {
                return ((string)(this["RtssMultiByte"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\r\n// function prototype for periodic timer function\r\nvoid\r\nRTFCNDCL\r\nTimerHandler(" +
            "void * nContext);\r\n")]
        public string TimerThreadProtoType {
            get {
                return ((string)(this["TimerThreadProtoType"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\r\n//\r\n// DriverISR:    Interrupt Service Routine (ISR)\r\n//\r\n// NOTES:\r\n//    - This" +
            " routine is optional.  It is only truly necessary if the attached\r\n//      interrupt is" +
            " being shared.\r\n//    - Equal or lesser interrupts are disabled upon entering the ISR.\r\n" +
            "//    - It is recommended that the ISR complete its work quickly (i.e., less than 1 or 2" +
            " microseconds).\r\n//    - If the ISR can handle the interrupt without the IST, it can re" +
            "turn Dismiss.\r\n//\r\nINTERRUPT_DISPOSITION\r\nRTFCNDCL\r\nDeviceISR(PVOID pContext)\r\n{\r\n  " +
            "  BOOLEAN bIstHandling = TRUE;\r\n\r\n    //\r\n    // TO DO:\r\n    //    Complete anything th" +
            "e ISR must do, along with determining if\r\n    //    the IST is needed to handle the in" +
            "terrupt (set \'bIstHandling\'\r\n    //    to reflect if the IST should be called).  This ro" +
            "utine should\r\n    //    restrict itself to Port I/O or mapped data transfer API calls.\r\n " +
            "   //\r\n\r\n    //\r\n    // Check if the IST must be run to handle the interrupt.\r\n    //\r\n" +
            "    if (bIstHandling)\r\n        return CallInterruptThread;\r\n\r\n    //\r\n    // No furt" +
            "her action is required (ISR handled everything)\r\n    //\r\n    return Dismiss;\r\n}\r\n     " +
            "           ")]
        public string DriverISR {
            get {
                return ((string)(this["DriverISR"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\r\n    // Enable Port IO.\r\n    // It is not necessary to call RtEnablePortIo in a" +
            "n RTX64 application\r\n    //\r\n    if (!RtEnablePortIo((PUCHAR) IoAddress, sizeof(Devic" +
            "eIORegs)))\r\n        return FALSE;\r\n      ")]
        public string DriverPortIoInit {
            get {
                return ((string)(this["DriverPortIoInit"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\r\n// These event handles are used by the event server thread code.\r\nHANDLE hEv" +
            "ent1;\r\nHANDLE hEvent2;\r\n                ")]
        public string EventServerGlobals {
            get {
                return ((string)(this["EventServerGlobals"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\r\n// This array holds pointers to the virtual memory addresses returned by RtMapMe" +
            "mory.\r\nPCHAR vMemAddr[NUM_REGISTERS];\r\n                ")]
        public string DriverMappedMemory {
            get {
                return ((string)(this["DriverMappedMemory"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\r\n    RtDisablePortIo((PUCHAR) IoAddress, sizeof(DeviceIORegs));\r\n")]
        public string DriverPortIoCleanUp {
            get {
                return ((string)(this["DriverPortIoCleanUp"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\r\n//\r\n// Check if owner of interrupt\r\n//\r\nBOOLEAN\r\nIsMyInterrupt();\r\n")]
        public string DriverIsMyInteruptProtoType {
            get {
                return ((string)(this["DriverIsMyInteruptProtoType"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\r\n    for (i=0; i< NUM_REGISTERS; i++)\r\n    {\r\n        if (vMemAddr[i] != NULL)" +
            "\r\n        {\r\n            RtUnmapMemory(vMemAddr[i]);\r\n            vMemAddr[i] = NULL;\r" +
            "\n        }\r\n    }\r\n")]
        public string DriverMappedMemoryCleanUp {
            get {
                return ((string)(this["DriverMappedMemoryCleanUp"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\r\n    ATTACH_INTERRUPT_PARAMETERS AttachParams; // Attach interrupt parameters\r\n    U" +
            "CHAR buffer[PCI_COMMON_HDR_LENGTH];\r\n    PPCI_COMMON_CONFIG  pciData = (PPCI_COMMON_CONFIG) " +
            "buffer;\r\n    PCI_SLOT_NUMBER     slotNumber;           // logical slot number\r\n    ULONG " +
            "busNumber;                          // interrupt bus number\r\n    HANDLE intHandler;    " +
            "                    // interrupt handler\r\n$SHARE_DRIVER$\r\n    ULONG irqLevel;              " +
            "             // interrupt level\r\n    ULONG irqVector;                          // interr" +
            "upt IRQ\r\n")]
        public string DriverVars {
            get {
                return ((string)(this["DriverVars"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\r\n    //\r\n    // Search for the device using vendor and device IDs\r\n    //\r\n    busNumber =" +
            " DeviceSearch(VENDOR_ID, DEVICE_ID, &slotNumber, pciData);\r\n\r\n    //\r\n    // If the devi" +
            "ce is not found exit\r\n    //\r\n    if (busNumber == DEVICE_NOT_FOUND)\r\n    {\r\n        Msg" +
            "AndExit(_T(\"The Specified Device was not found on this machine.\"));\r\n    }\r\n\r\n    //\r\n    " +
            "// Initialize device\r\n    //\r\n    if (!DeviceInit(busNumber, &slotNumber, pciData))\r\n   " +
            " {\r\n        DeviceCleanup(NULL);\r\n        MsgAndExit(_T(\"Device initialization failed.\")" +
            ");\r\n    }\r\n\r\n    //\r\n    // Save IRQ values for attaching to the interrupt\r\n    //\r\n    irq" +
            "Level = pciData->u.type0.InterruptLine;\r\n    irqVector = irqLevel;\r\n\r\n    //\r\n    // Disab" +
            "le interrupts on the chip\r\n    //\r\n    DisableInterruptsOnChip();\r\n\r\n    //\r\n    // At" +
            "tempt to attach to the interrupt\r\n    //\r\n#if UNDER_RTSS\r\n    if (!RtQueryPciMsiCapab" +
            "ility(busNumber, slotNumber))\r\n    {\r\n        AttachParams.AttachVersion = ATTACH_LINE_B" +
            "ASED;            // Line based version\r\n        AttachParams.LineBased.pThreadAttribut" +
            "es = NULL;           // Security attributes (default)\r\n        AttachParams.LineBased.Sta" +
            "ckSize = 0;                      // Use default value\r\n        AttachParams.LineBased.p" +
            "Routine = DeviceIST;               // IST\r\n        AttachParams.LineBased.Context = NUL" +
            "L;                     // Context passed to IST and ISR\r\n        AttachParams.LineBased.Pr" +
            "iority = IST_PRIORITY;            // IST priority\r\n        AttachParams.LineBased.Interfa" +
            "ceType = PCIBus;             // PCI bus\r\n        AttachParams.LineBased.BusNumber = busNu" +
            "mber;              // Bus number\r\n        AttachParams.LineBased.SlotNumber = slotNumbe" +
            "r;            // Slot number\r\n        AttachParams.LineBased.BusInterruptLevel = irqLeve" +
            "l;       // Interrupt level\r\n        AttachParams.LineBased.BusInterruptVector = irqVec" +
            "tor;     // Interrupt vector\r\n        AttachParams.LineBased.Shared = FALSE;             " +
            "        // Not shared\r\n        AttachParams.LineBased.InterruptMode = LevelSensitive;     " +
            "// Type of interrupt\r\n        AttachParams.LineBased.MyInterrupt = $DEVICE_INTERUPT$      " +
            "      // ISR\r\n        AttachParams.LineBased.ProcessorEnableMask = (ULONG)(1 << R" +
            "tGetCurrentProcessorNumber());     // Rtss Processor Mask\r\n    }\r\n    else\r\n    {\r\n      " +
            "  AttachParams.AttachVersion = ATTACH_MESSAGE_BASED;         // Message based version\r" +
            "\n        AttachParams.MessageBased.pThreadAttributes = NULL;        // Security attributes" +
            " (default)\r\n        AttachParams.MessageBased.StackSize = 0;                   // Use def" +
            "ault value\r\n        AttachParams.MessageBased.pRoutine = DeviceIST;            // IST\r\n    " +
            "    AttachParams.MessageBased.Context = NULL;                  // Context passed to IST and " +
            "ISR\r\n        AttachParams.MessageBased.Priority = IST_PRIORITY;         // IST priority\r" +
            "\n        AttachParams.MessageBased.BusNumber = busNumber;           // Bus number\r\n        A" +
            "ttachParams.MessageBased.SlotNumber = slotNumber;         // Slot number\r\n        AttachPara" +
            "ms.MessageBased.MyInterrupt = $DEVICE_INTERUPT$         // ISR\r\n        AttachParams.Messag" +
            "eBased.ProcessorEnableMask = (ULONG)(1 << RtGetCurrentProcessorNumber());  // Rtss Processo" +
            "r Mask\r\n    }\r\n\r\n    intHandler = RtAttachInterrupt(&AttachParams);\r\n#else\r\n    AttachP" +
            "arams.AttachVersion = ATTACH_MESSAGE_BASED;             // Message based version\r\n    Attac" +
            "hParams.MessageBased.pThreadAttributes = NULL;            // Security attributes (default)\r" +
            "\n    AttachParams.MessageBased.StackSize = 0;                       // Use default value\r" +
            "\n    AttachParams.MessageBased.pRoutine = DeviceIST;                // IST\r\n    AttachParams" +
            ".MessageBased.Context = NULL;                      // Context passed to IST and ISR\r\n    At" +
            "tachParams.MessageBased.Priority = IST_PRIORITY;             // IST priority\r\n    AttachPa" +
            "rams.MessageBased.BusNumber = busNumber;               // Bus number\r\n    AttachParams.Mes" +
            "sageBased.SlotNumber = slotNumber;             // Slot number\r\n    AttachParams.MessageBa" +
            "sed.MyInterrupt = $DEVICE_INTERUPT$             // ISR\r\n\r\n    AttachParams.MessageBased.Pro" +
            "cessorEnableMask = (ULONG)(1 << GetCurrentProcessorNumber());        // Rtss Processor Mas" +
            "k\r\n\r\n    intHandler = RtAttachInterrupt(&AttachParams);\r\n#endif\r\n\r\n    if (intHandler =" +
            "= NULL)\r\n    {\r\n        DeviceCleanup(NULL);\r\n        MsgAndExit(_T(\"Could not attach" +
            " to the interrupt for this device.\"));\r\n    }\r\n\r\n    //\r\n    // Re-enable interrupts on the" +
            " chip\r\n    //\r\n    EnableInterruptsOnChip();\r\n\r\n    //\r\n    // TO DO:\r\n    //    Current" +
            "ly this thread suspends itself, however it could\r\n    //    perform asynchronous backgrou" +
            "nd processing, or wait\r\n    //    for some notification to unload\r\n    //\r\n    SuspendThre" +
            "ad(GetCurrentThread());\r\n")]
        public string DriverMain {
            get {
                return ((string)(this["DriverMain"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\r\n$DRIVER_MAPPEDMEMORY$\r\n$DRIVER_PORTIO$\r\n$DRIVER_ISR$\r\n\r\n//\r\n// DriverIST: I" +
            "nterrupt Service Thread (IST)\r\n//\r\n// NOTES:\r\n//    - Do not change the thread\'s priorit" +
            "y while in the IST.\r\n//    - Interrupts of equal or lesser priority are masked until you" +
            " return from the IST.\r\n//    - There is no need to clear the interrupt or call EOI.\r\n//\r" +
            "\nBOOLEAN\r\nRTAPI\r\nDeviceIST(PVOID pContext)\r\n{\r\n    BOOLEAN bHandled = TRUE;\r\n    $DRIV" +
            "ER_IST$\r\n    //\r\n    // TO DO:\r\n    //    Perform the appropriate steps to acknowledge th" +
            "e device\'s interrupt.\r\n    //    Typically, these operations are performed by writing comm" +
            "ands to a\r\n    //    device\'s command/status register, which is either memory-mapped or\r\n " +
            "   //    in the I/O address space of the system.\r\n    //\r\n\r\n    return bHandled;\r\n}\r\n")]
        public string DriverFunctions {
            get {
                return ((string)(this["DriverFunctions"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\r\n    // The Interrupt is being shared, so you must check to see if it\r\n    //" +
            " is your interrupt.  If the interrupt does not belong to you, return\r\n    // FALSE to pa" +
            "ss it on to the next handler.\r\n    //\r\n    if (!IsMyInterrupt())\r\n          return FA" +
            "LSE;\r\n")]
        public string DriverIST {
            get {
                return ((string)(this["DriverIST"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\r\n// This pointer holds an I/O port address.  It is passed to RtEnablePortIo, Rt" +
            "DisablePortIo,\r\n// RtReadPortXxx, and RtWritePortXxx.\r\nDeviceIORegs * IoAddress = (Dev" +
            "iceIORegs *)IO_ADDRESS;\r\n")]
        public string DriverPortIoGlobals {
            get {
                return ((string)(this["DriverPortIoGlobals"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\r\n    LARGE_INTEGER memAddr;      // a base port address\r\n    LARGE_INTEGER tranMemAddr" +
            ";  // translated base addresses returned by RtMapMemory\r\n    ULONG AddressSpace = 0; " +
            "    // indicates memory space\r\n    ULONG bytesWritten = 0;\r\n    int i=0;\r\n    int addressR" +
            "ange = 4*1024;\r\n\r\n    //\r\n    // Get the virtual bus addresses for each address register" +
            "\r\n    // if call fails set to NULL and continue\r\n    //\r\n    for (i=0; i< NUM_REGISTERS; i+" +
            "+)\r\n    {\r\n        memAddr.QuadPart = PciData->u.type0.BaseAddresses[i];\r\n\r\n        //" +
            "\r\n        // Translate the bus relative addresses to system wide addresses.\r\n        //\r" +
            "\n        if (!RtTranslateBusAddress(PCIBus,               // Bus interface type\r\n          " +
            "                         busNumber,            // Bus number (zero based)\r\n               " +
            "                    memAddr,              // Bus-relative address\r\n                       " +
            "            &AddressSpace,    // Specifies a port number or memory address\r\n                " +
            "                     &tranMemAddr))    // Pointer to the translated address\r\n        {\r" +
            "\n            vMemAddr[i] = NULL;\r\n            continue;\r\n        }\r\n\r\n        //\r\n    " +
            "    // Map the addresses to virtual addresses the software can use\r\n        //\r\n        v" +
            "MemAddr[i] = (PCHAR)RtMapMemory(tranMemAddr,    // Base of the physical address range to ma" +
            "p\r\n                                         addressRange,   // The length of address rang" +
            "e in bytes\r\n                                         MmNonCached);   // Whether or not to" +
            " use cache\r\n    }\r\n\r\n    //\r\n    // Set the command parameter so we can access the PCI " +
            "device\'s control registers.\r\n    //\r\n    PciData->Command = (PCI_ENABLE_IO_SPACE | PCI_ENA" +
            "BLE_MEMORY_SPACE |\r\n                    PCI_ENABLE_BUS_MASTER | PCI_ENABLE_WRITE_AND_INVA" +
            "LIDATE);\r\n\r\n\r\n    bytesWritten = RtSetBusDataByOffset(PCIConfiguration,          // Type o" +
            "f bus data to be set\r\n                                        busNumber,                 " +
            "// Bus number (zero based)\r\n                                        pSlotNumber->u.As" +
            "ULONG, // Logical slot number\r\n                                        PciData,            " +
            "       // Pointer to buffer containing configuration information\r\n                        " +
            "                0,                         // Byte offset in the buffer\r\n                 " +
            "                       PCI_COMMON_HDR_LENGTH);    // Number of bytes in the buffer\r\n\r\n    i" +
            "f (bytesWritten == 0)\r\n        return FALSE;\r\n\r\n    Sleep(500);\r\n\r\n")]
        public string DriverMappedMemoryInit {
            get {
                return ((string)(this["DriverMappedMemoryInit"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\r\n//\r\n// IsMyInterrupt:  If the IRQ is being Shared need to determine\r\n//    i" +
            "f this interrupt is from the correct device.\r\n//\r\nBOOLEAN\r\nIsMyInterrupt()\r\n{\r\n    BO" +
            "OLEAN bResult = TRUE;\r\n    //\r\n    // TO DO:\r\n    //    Check the device in an appropri" +
            "ate manner to determine\r\n    //    if the interrupt came from its device.  This is usually" +
            "\r\n    //    done by reading the device\'s state register\r\n    //\r\n\r\n    return bResult;" +
            "\r\n}\r\n")]
        public string DriverIsMyInterupt {
            get {
                return ((string)(this["DriverIsMyInterupt"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\r\n#define DEVICE_NOT_FOUND    -1        // error return\r\n#define NUM_REGISTERS " +
            "   PCI_TYPE0_ADDRESSES    // TO DO: Modify to number of Device Registers\r\n//\r\n// With " +
            "mapped memory you can write directly to reference pointers\r\n//\r\n// TO DO:\r\n//    - Setup" +
            " _baseAddress to point to the base of your mapped memory\r\n//    - Setup    defines for" +
            " commonly used locations\r\n//\r\n#define BASE_ADDRESS _baseAddress\r\n\r\n// MEMORYMAP\r\n\r\n" +
            "//\r\n// FUNCTION PROTOTYPES\r\n//\r\n\r\n$DRIVER_PORTIO_PROTOTYPES$\r\n\r\n//\r\n// Interrupt Service" +
            " Routine (ISR)\r\n//\r\nINTERRUPT_DISPOSITION\r\nRTFCNDCL\r\nDeviceISR(PVOID pContext);\r\n\r\n//\r\n/" +
            "/ Interrupt Service Thread (IST)\r\n//\r\nBOOLEAN\r\nRTAPI\r\nDeviceIST(PVOID pContext);\r\n\r\n/" +
            "/\r\n// Search devices\r\n//\r\nint\r\nDeviceSearch(int vendorID,\r\n             int deviceID,\r" +
            "\n             PCI_SLOT_NUMBER * pSlotNumber,\r\n             PPCI_COMMON_CONFIG  PciData);" +
            "\r\n\r\n//\r\n// Initialize device\r\n//\r\nBOOLEAN\r\nDeviceInit(int busNumber,\r\n           PCI_SLO" +
            "T_NUMBER * pSlotNumber,\r\n           PPCI_COMMON_CONFIG data);\r\n\r\n//\r\n// Disable interrupt" +
            "s on chip\r\n//\r\nvoid\r\nDisableInterruptsOnChip();\r\n\r\n//\r\n// Enable interrupts on chip\r\n/" +
            "/\r\nvoid\r\nEnableInterruptsOnChip();\r\n\r\n//\r\n// Cleanup\r\n//\r\nvoid\r\nDeviceCleanup(HANDLE " +
            "hHandle);\r\n\r\n$DRIVER_ISMYINTERUPUT_PROTOTYPE$\r\n\r\n//\r\n// Print message and exit\r\n//\r\nvoid\r" +
            "\nMsgAndExit(TCHAR * msg);\r\n")]
        public string DriverProtoType {
            get {
                return ((string)(this["DriverProtoType"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\r\n// function prototype for the RTDLL exported function\r\n$projectname$_API\r\nint " +
            "\r\nRTAPI\r\nToggle(int argc, TCHAR * argv[]);\r\n")]
        public string RTDLLExportProtoType {
            get {
                return ((string)(this["RTDLLExportProtoType"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\r\n// This is the constructor of a class that has been exported.\r\n// see $projec" +
            "tname$.h for the class definition\r\nC$projectname$::C$projectname$()\r\n{\r\n        return;" +
            "\r\n}\r\n")]
        public string CPPDLLClassDefinition {
            get {
                return ((string)(this["CPPDLLClassDefinition"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("// NOTE: C++ static destructors will not be called.  You must call exit() in\r\n    " +
            "    // the C runtime library to get C++ static destructors to run when the process exit" +
            "s.\r\n        ExitProcess(1)")]
        public string ExitProcess_NoCRT {
            get {
                return ((string)(this["ExitProcess_NoCRT"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("// NOTE: If this is changed to ExitProcess(), C++ static destructors in the main" +
            "\r\n        // module and all atexit-registered callbacks will not be called.\r\n        " +
            "exit(1)")]
        public string ExitProcess_CRT {
            get {
                return ((string)(this["ExitProcess_CRT"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\r\n    //  RTX64 periodic timer code:\r\n    //  TO DO: Set default timer perio" +
            "d to your desired time.\r\n    //         The period needs to be an even multiple of the HA" +
            "L\r\n    //         period found in the control panel.\r\n    //         This example use" +
            "s a period of 500 micro seconds.\r\n\r\n    liPeriod.QuadPart = 5000;\r\n\r\n    // Create a perio" +
            "dic timer\r\n    if (!(hTimer = RtCreateTimer(NULL,            // Ignored\r\n                 " +
            "                0,               // Stack size (0 means use default size)\r\n                 " +
            "                TimerHandler,    // Timer handler\r\n                                 NULL,   " +
            "         // Context argument to pass to handler\r\n                                 RT_PRI" +
            "ORITY_MAX, // Timer thread priority\r\n                                 CLOCK_2)))       //" +
            " RTX64 HAL timer\r\n    {\r\n        //\r\n        // TO DO:  exception code here\r\n        // " +
            "$RTPRINTF$(_T(\"RtCreateTimer error = %d\\n\"),GetLastError());\r\n        $ERROR_EXIT$;\r\n   " +
            " }\r\n\r\n    if (!RtSetTimerRelative(hTimer,\r\n                            &liPeriod,\r\n       " +
            "                     &liPeriod))\r\n    {\r\n        //\r\n        // TO DO: exception code here\r" +
            "\n        // $RTPRINTF$(_T(\"RtSetTimerRelative error = %d\\n\"),GetLastError());\r\n        $E" +
            "RROR_EXIT$;\r\n    }\r\n")]
        public string TimerThreadMain {
            get {
                return ((string)(this["TimerThreadMain"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\r\n    // for periodic timer code\r\n    if (!RtDeleteTimer(hTimer))\r\n    {\r\n       " +
            " // $RTPRINTF$(_T(\"RtDeleteTimer error = %d\\n\"),GetLastError());\r\n        // TO DO:  you" +
            "r exception code here\r\n        $ERROR_EXIT$;\r\n    }\r\n")]
        public string TimerThreadEnd {
            get {
                return ((string)(this["TimerThreadEnd"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\r\n    // for event server thread code\r\n    if (!RtCloseHandle(hEvent1) | !RtClose" +
            "Handle(hEvent2))\r\n    {\r\n        // $RTPRINTF$(_T(\"RtCloseHandle error = %d\\n\",GetLastEr" +
            "ror()));\r\n        // TO DO:  your exception code here\r\n        $ERROR_EXIT$;\r\n    }")]
        public string EventServerEnd {
            get {
                return ((string)(this["EventServerEnd"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\r\n    // for Interrupt Service Routine\r\n    //\r\n    // Clean up before exit\r\n    //\r\n " +
            "   DeviceCleanup(intHandler);\r\n                ")]
        public string DriverEnd {
            get {
                return ((string)(this["DriverEnd"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\r\n    // Variables used by the event server thread code.\r\n    HANDLE  hThreadhigh;  " +
            "       // The handle of a high priority event server thread.\r\n    DWORD   dwSuspendCount;" +
            "      // The suspend count of the thread.\r\n")]
        public string EventServerVariables {
            get {
                return ((string)(this["EventServerVariables"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\r\n#define HIGHESTPRIORITY  (RT_PRIORITY_MIN + 3)\r\n#define HIGHPRIORITY     (RT_PRIO" +
            "RITY_MIN + 2)\r\n// Event server thread prototype\r\nULONG\r\nRTFCNDCL\r\nChildThreadHigh(void" +
            " * nContext);\r\n")]
        public string EventServerProtoType {
            get {
                return ((string)(this["EventServerProtoType"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\r\n    // RTX64 event server code\r\n    //\r\n    // Create a named event\r\n    // If" +
            " an event already exists with this name, hEvent contains\r\n    // the handle to that event" +
            ".  A call to GetLastError returns\r\n    // ERROR_ALREADY_EXISTS.  If this name is unique, a" +
            " new event\r\n    // is created.  If this name is currently used for another object,\r\n    // " +
            "the function fails.\r\n\r\n    hEvent1 = RtCreateEvent(NULL,                 // Security attri" +
            "butes (ignored)\r\n                            TRUE,                 // Manual reset\r\n      " +
            "                      FALSE,                // Initially reset\r\n                            " +
            "_T(\"TestEvent1\"));    // The event name\r\n\r\n    hEvent2 = RtCreateEvent(NULL,                 // Securi" +
            "ty attributes (ignored)\r\n                            TRUE,                 // Manual reset" +
            "\r\n                            FALSE,                // Initially reset\r\n                 " +
            "           _T(\"TestEvent2\"));    // The event name\r\n\r\n    if (!hEvent1 || !hEvent2)\r\n    {\r\n        // " +
            "$RTPRINTF$(_T(\"RtCreateEvent error = %d\\n\",GetLastError()));\r\n        // TO DO:  your e" +
            "xception code here\r\n        $ERROR_EXIT$;\r\n    }\r\n\r\n    // Event code: set the priority " +
            "of main thread highest\r\n    if (RtSetThreadPriority(GetCurrentThread(), HIGHESTPRIORITY" +
            ") == FALSE)\r\n    {\r\n        // $RTPRINTF$(_T(\"RtSetThreadPriority error = %d\\n\",GetLas" +
            "tError()));\r\n        // TO DO:  your exception code here\r\n        $ERROR_EXIT$;\r\n    }\r\n\r" +
            "\n    // Event code: create a thread with high priority.\r\n    hThreadhigh = RtCreateThread" +
            "(NULL,\r\n                                 0,\r\n                                 ChildThread" +
            "High,\r\n                                 NULL,\r\n                                 CREATE_" +
            "SUSPENDED,\r\n                                 NULL);\r\n    if (hThreadhigh == NULL)\r\n    {\r\n  " +
            "      // $RTPRINTF$(_T(\"RtCreateThread error = %d\\n\",GetLastError()));\r\n        // TO DO" +
            ":  your exception code here\r\n        $ERROR_EXIT$;\r\n    }\r\n\r\n    // Event code; set the " +
            "priority of the thread high\r\n    if (RtSetThreadPriority(hThreadhigh, HIGHPRIORITY) ==" +
            " FALSE)\r\n    {\r\n        // $RTPRINTF$(_T(\"RtSetThreadPriority error = %d\\n\",GetLastError(" +
            ")));\r\n        // TO DO:  your exception code here\r\n        $ERROR_EXIT$;\r\n    }\r\n\r\n    // Ev" +
            "ent code: resume the thread high\r\n    dwSuspendCount = RtResumeThread(hThreadhigh);\r\n\r\n  " +
            "  if (dwSuspendCount == 0xFFFFFFFF)\r\n    {\r\n        // $RTPRINTF$(_T(\"RtResumeThread err" +
            "or = %d\\n\",GetLastError()));\r\n        // TO DO:  your exception code here\r\n        $ERRO" +
            "R_EXIT$;\r\n    }\r\n\r\n    RtSetEvent(hEvent1);\r\n    RtWaitForSingleObject(hEvent2, INFINITE);" +
            "\r\n\r\n    $RTPRINTF$(_T(\"Main() received Event2\\n\"));\r\n\r\n    // NOTE:  At some point in th" +
            "is section, the code must\r\n    // have a call to RtSetEvent(hEvent) to signal the server" +
            "\r\n    // to run for a cycle.\r\n    //\r\n")]
        public string EventServerMain {
            get {
                return ((string)(this["EventServerMain"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("libucrt.lib;libvcruntime.lib;")]
        public string RTSSAdditionalVS2015RuntimeLibs {
            get {
                return ((string)(this["RTSSAdditionalVS2015RuntimeLibs"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("libucrtd.lib;libvcruntimed.lib;")]
        public string RTSSAdditionalVS2015RuntimeDebugLibs {
            get {
                return ((string)(this["RTSSAdditionalVS2015RuntimeDebugLibs"]));
            }
            set {
                this["RTSSAdditionalVS2015RuntimeDebugLibs"] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("wprintf")]
        public string CRTPrintf_Unicode {
            get {
                return ((string)(this["CRTPrintf_Unicode"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("printf")]
        public string CRTPrintf_Ansi {
            get {
                return ((string)(this["CRTPrintf_Ansi"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10.0")]
        public string SupportedWindowsSDK {
            get {
                return ((string)(this["SupportedWindowsSDK"]));
            }
            set {
                this["SupportedWindowsSDK"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool RtNALSupport {
            get {
                return ((bool)(this["RtNALSupport"]));
            }
            set {
                this["RtNALSupport"] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RTNALSupportHeaders {
            get {
                return ((string)(this["RTNALSupportHeaders"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RTNALSupportLibraries_RTSS {
            get {
                return ((string)(this["RTNALSupportLibraries_RTSS"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool RtVisionSupport {
            get {
                return ((bool)(this["RtVisionSupport"]));
            }
            set {
                this["RtVisionSupport"] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RtVisionLibs {
            get {
                return ((string)(this["RtVisionLibs"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RtVisionLibDir {
            get {
                return ((string)(this["RtVisionLibDir"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RtVisionInclude {
            get {
                return ((string)(this["RtVisionInclude"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RtVisionIncludeDir {
            get {
                return ((string)(this["RtVisionIncludeDir"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RtVisionStackReserveSize {
            get {
                return ((string)(this["RtVisionStackReserveSize"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RtVisionStackCommitSize {
            get {
                return ((string)(this["RtVisionStackCommitSize"]));
            }
        }
    }
}
