using Microsoft.VisualStudio.Shell;
using Microsoft.Win32;
using RtDbg.RtDbgServiceRef;
using RTXDebuggerFindService;
using RTXDebuggerVSIX.RTX64AttachProcessDialog;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Application = System.Windows.Application;
using Control = System.Windows.Controls.Control;
using MessageBox = System.Windows.MessageBox;
using ThreadHelper = Microsoft.VisualStudio.Shell.ThreadHelper;
using UserControl = System.Windows.Controls.UserControl;

namespace VSIXPackage_VS2015.RTX64AttachProcessDialog
{
    /// <summary>
    /// Interaction logic for RTX64WPFAttachProcessUserControl.xaml
    /// </summary>
    public partial class RTX64WPFAttachProcessUserControl : UserControl, INotifyPropertyChanged
    {
        #region "Public Properties"
        public RTX64AttachProcessDialog DialogParent;
        private List<RtProcessItem> _RtProcesses = new List<RtProcessItem>();
        public List<RtProcessItem> RtProcesses
        {
            get
            {
                return _RtProcesses;
            }
            set
            {
                _RtProcesses = value;
                NotifyPropertyChanged(nameof(RtProcesses));
            }
        }
        #endregion

        #region "private properties"
        private static string MSVSCompNameToSearch = null;
        private static string MSVSComputerIP = null;
        private static string MSVSComputerPort = null;
        private bool MessageHasBeenDisplayed = false;
        private const uint INFINITE = 0xFFFFFFFF;
        private const uint WAIT_ABANDONED = 0x00000080;
        private const uint WAIT_OBJECT_0 = 0x00000000;
        private const uint WAIT_TIMEOUT = 0x00000102;
        private const Int32 TRUE = 1;
        private const uint ERROR_SUCCESS = 0;

        // Processes that we won't display
        private static readonly String[] HiddenProcessList = { "rttcpip.rtss", "RTX64Nal.rtss" };

        // Discovered remote debugger instances
        private static List<NativeMethods.DBG_MSVSMON_RETURN> Msvsmonlist = new List<NativeMethods.DBG_MSVSMON_RETURN>();
        private static object _syncLock = new object();

        internal enum ServiceIndex
        {
            Rtx_Halext = 0,
            Rtx_Rtss = 1,
            RtxServer = 2,
        }

        private static readonly String[] ServiceNames ={
            "Rtx_Halext",
            "Rtx_Rtss",
            "RTX64Server"
        };
       
        private enum Rtx64DbgMessage
        {
            MSVSMON_UNABLE_TO_CONNECT = 1,
            RTX64_UNABLE_TO_CONNECT = 2,
            RTX64_NOT_STARTED = 3,
            RTX64_UNABLE_TO_GET_PROCESSINFO = 4,
            RTX64_NO_RTSS_PROCESSES = 5,
            RTX64_NO_RTUNTIME = 6,  // Requires RTX64 version 4.0 Runtime or later.  The RTX64 Remote Debugger cannot get RTSS processes from this computer.
        };

        // Important!!!   Note: Make sure to keep in sync with the wpf extension 64 bit and RTVS2013 NtvsUtil.h
        // ALSO VITAL!!!   Change buffer sizes in UtilSS.cpp!!!!!!!!!!!!!!!!!!!
        public static class NativeMethods
        {
            private const Int32 MAX_PATH = 260;
            private const String RtNativeMethodsDll = "RtBaseDmUtil.dll";
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate void pfnAddRemovecb(DBG_MSVSMON_RETURN retvar, bool isByeMessage);

            public struct DBG_MSVSMON_RETURN
            {
                /// <summary>
                /// These sizes must match the native struct layout exactly, or PtrToStructure reads
                /// shifted fields.
                /// </summary>
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
                public string MSVSEndPoint;
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
                public string LocalTransport;
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
                public string RemoteTransport;
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
                public string MSVSIp;
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
                public string MSVSVersion;
                public Int32 MSVSPort;
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
                public string MSVSCompName;
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
                public string MSVSAuth;
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
                public string MsVSArch;
                public Int32 MSVSIsBye;
                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
                public int[] _Spare;
            };

            public struct DBG_RTX_ENUM_PROCESSES
            {
                public UInt32 cbData;
            };

            // Note:  .NET marshalling performs a copy of the struct when marshalling as the return type.
            // This struct's fileName is 520 because we need 260 WCHARs for the filename with a 0 char at the end
            // plus we need to append .rtss so we need an extra 260 WCHARs.
            public struct DBG_RTX_ENUM_PROCESSES_RETURN
            {
                public Int32 ProcessId;
                public Int32 AffinedProcessorNumber;		// > 0 means the process is affined 
                public Int32 UseLocalMemory;				// Allocate from the per-cpu local pool
                public Int32 IsDebugged;
                /// <summary>
                /// 520 characters: 260 for the path with its terminator and 260 more for the
                /// appended ".rtss".
                /// </summary>
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH + 260)]
                public string FileName;
                public Int32 IsExitHandler;		// Process has a user-mode exit handler
                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
                public Int32[] _Spare;
            };

            [DllImport(RtNativeMethodsDll, CharSet = CharSet.Ansi, EntryPoint = "UtilEnumProcess", CallingConvention = CallingConvention.Cdecl)]
            public static extern Int32 UtilEnumProcess(IntPtr pEnumProcesses, int cb, out Int32 pBytesReturned);

            [DllImport(RtNativeMethodsDll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "UtilPlatformDetach", CharSet = CharSet.Ansi)]
            public static extern Int32 UtilPlatformDetach();

            [DllImport(RtNativeMethodsDll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "UtilInitWSDiscovery", CharSet = CharSet.Ansi)]
            public static extern uint UtilInitWSDiscovery();
            [DllImport(RtNativeMethodsDll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "UtilWaitForWSDiscoveryData", CharSet = CharSet.Ansi)]
            public static extern uint UtilWaitForWSDiscoveryData(uint milliseconds);
            [DllImport(RtNativeMethodsDll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "UtilStartWSDiscovery", CharSet = CharSet.Ansi)]
            public static extern uint UtilStartWSDiscovery([In] pfnAddRemovecb aSearchCallback);
            [DllImport(RtNativeMethodsDll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "UtilPopWSDiscoveryData", CharSet = CharSet.Ansi)]
            public static extern uint UtilPopWSDiscoveryData(IntPtr pMsvsmonRet);
            [DllImport(RtNativeMethodsDll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "UtilEndWSDiscovery", CharSet = CharSet.Ansi)]
            public static extern uint UtilEndWSDiscovery();

        }
        #endregion

        public RTX64WPFAttachProcessUserControl()
        {
            InitializeComponent();
            AttachUnHandledExceptions();
        }

        public RTX64WPFAttachProcessUserControl(RTX64AttachProcessDialog parent)
        {
            InitializeComponent();
            DialogParent = parent;
            AttachUnHandledExceptions();
        }

        #region "private functions"

        /// <summary>
        /// Helper method to retrieve the RtSetting.Debugger ShowAllProcess value.
        /// </summary>
        /// <returns>True if the ShowAllProcess value is set to a non-zero number, else false.</returns>
        static bool DebuggerShowAllProcess()
        {
            bool retval = false;
            try
            {
                RegistryKey localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                // OpenSubKey returns null when the key does not exist.
                if (localKey != null)
                {
                    using (localKey)
                    {
                        // If the key is missing, subkey is null and GetValue throws; the catch
                        // then returns false and the checkbox stays hidden.
                        using (RegistryKey subkey = localKey.OpenSubKey("Software\\rennolix\\RTX64"))
                        {
                            object objectValue = subkey.GetValue("DebuggerShowAllProcesses");
                            if (objectValue != null)
                            {
                                int val = 1;
                                // A value that is not an integer leaves retval false.
                                if (int.TryParse(objectValue.ToString(), out val))
                                {
                                    return (val != 0);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return retval;
        }

        private static string GetRegValue(string RegVal)
        {
            string sRegInfo = null;
            try
                {
                RegistryKey mKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                if (mKey != null)
                {
                    using (mKey)
                    {
                        // A missing key makes GetValue throw; the catch returns null, which
                        // callers treat as no value.
                        using (RegistryKey sKey = mKey.OpenSubKey("Software\\rennolix\\RTX64"))
                        {
                            object objKeyAsObject = sKey.GetValue(RegVal);
                            if(objKeyAsObject != null)
                            {
                                sRegInfo = objKeyAsObject.ToString();
                            }
                        }
                        return sRegInfo;
                    }
                }
            }
            catch(Exception)
            {
                return sRegInfo;
            }

            return sRegInfo;
        }

        /// <summary>
        /// Call this function to Enumerate local processes.
        /// Processes in the HiddenProcessList are filtered out unless the Show All Processes checkbox is checked.
        /// </summary>
        private List<RtProcessItem> BuildLocalProcessList()
        {
            IntPtr pEnumProcesses = IntPtr.Zero;
            List<RtProcessItem> LocalProcessList = new List<RtProcessItem>();

            // The local list takes the place of any remote one, so refresh no longer lists the
            // remote host cached by UpdateControl.
            MSVSComputerIP = null;
            MSVSComputerPort = null;

            try
            {
                bool ShowAllProcesses;
                ShowAllProcesses = ShowAllProcessesCheckBox.IsChecked == true;

                // Stop everything if subsystem isn't running
                if (!CheckSubSystemIsRunning())
                {
                    return LocalProcessList;
                }

                // The native call fills a fixed buffer sized for 1000 entries, so at most 1000
                // processes are ever listed; its return code is ignored and the count comes only
                // from the bytes it reports.
                Int32 unmanagedArraySize = Marshal.SizeOf(typeof(NativeMethods.DBG_RTX_ENUM_PROCESSES_RETURN)) * 1000;
                pEnumProcesses = Marshal.AllocHGlobal(unmanagedArraySize);
                NativeMethods.UtilEnumProcess(pEnumProcesses, unmanagedArraySize, out Int32 fetchedSize);

                // Integer division drops any trailing partial record, so a reported size that is
                // not a whole multiple of the struct size never produces a half-read entry.
                Int32 numStructs = fetchedSize / Marshal.SizeOf(typeof(NativeMethods.DBG_RTX_ENUM_PROCESSES_RETURN));
                Int32 currentOffset = 0;

                for (int i = 0; i < numStructs; i++)
                {
                    NativeMethods.DBG_RTX_ENUM_PROCESSES_RETURN rProcess = (NativeMethods.DBG_RTX_ENUM_PROCESSES_RETURN)Marshal.PtrToStructure(
                        IntPtr.Add(pEnumProcesses, currentOffset), typeof(NativeMethods.DBG_RTX_ENUM_PROCESSES_RETURN));

                    // Move the supposed next structure's position forward.
                    currentOffset += Marshal.SizeOf(typeof(NativeMethods.DBG_RTX_ENUM_PROCESSES_RETURN));

                    // filter if not set to show all gui processes, to avoid showing MonitorNal.rtss and RttcpIp.rtss aind so on.
                    bool showThis = true;
                    if (!ShowAllProcesses)
                    {
                        foreach (string filterString in HiddenProcessList)
                        {
                            if (rProcess.FileName.ToLower().EndsWith(filterString.ToLower()))
                            {
                                showThis = false;
                                break;
                            }
                        }
                    }
                    if (showThis)
                    {
                        // Local items pass _Spare[0] as the process flags, so the debugged, frozen
                        // or watchdog state shown in the grid comes from that spare field rather
                        // than IsDebugged.
                        LocalProcessList.Add(new RtProcessItem(rProcess.FileName,
                                                 rProcess.ProcessId.ToString(),
                                                 Convert.ToBoolean(rProcess.IsDebugged),
                                                 false, rProcess._Spare[0]));
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error occured " + ex.Message);
            }
            finally
            {
                // The buffer is freed here on every path, including when CheckSubSystemIsRunning
                // returns early and the pointer is still zero.
                if (pEnumProcesses != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(pEnumProcesses);
                }
            }

            return LocalProcessList;
        }

        /// <summary>
        /// Call this function when the user clicks the attach button.
        /// This function is triggered via click event when the user selects attach.
        /// </summary>
        /// <param name="sender">WPF Display control.</param>
        /// <param name="e">Object container used to pass the user event.</param>
        private void AttachButton_Click(object sender, RoutedEventArgs e)
        {
            RtProcessItem selectedRow = ProcessDatagrid.SelectedItem as RtProcessItem;
            if (selectedRow != null)
            {
                // Remote attaches pass FullName, which holds the full path, while local attaches
                // pass only the file name.
                RTX64AttachProcessDialog.MainWindow.Rtx64Pid = selectedRow.Pid;
                if (selectedRow.IsRemote)
                {
                    RTX64AttachProcessDialog.MainWindow.Rtx64ProcessName = selectedRow.FullName;
                    // The cached address and port come from the last successful UpdateControl, so
                    // a remote row always refers to the host it was listed from.
                    RTX64AttachProcessDialog.MainWindow.Rtx64RemoteMachineName = MSVSComputerIP;
                    RTX64AttachProcessDialog.MainWindow.Rtx64RemoteMachinePort = MSVSComputerPort;
                }
                else
                {
                    RTX64AttachProcessDialog.MainWindow.Rtx64ProcessName = selectedRow.Name;
                    RTX64AttachProcessDialog.MainWindow.Rtx64RemoteMachineName = null;
                    RTX64AttachProcessDialog.MainWindow.Rtx64RemoteMachinePort = null;
                }
                RTX64AttachProcessDialog.MainWindow.Rtx64IsRemote = selectedRow.IsRemote;
                RTX64AttachProcessDialog.MainWindow.DialogResult = DialogResult.OK;
                RTX64AttachProcessDialog.MainWindow.Close();
            }
        }


        /// <summary>
        /// Call this function when the user clicks refresh to update the process window.
        /// This function is triggered via a clikc event when the user selects refresh.
        /// </summary>
        /// <param name="sender">WPF Display control.</param>
        /// <param name="e">Object container used to pass the user event.</param>
        private void RefereshButton_Click(object sender, RoutedEventArgs e)
        {
            // Both the grid items and the backing list are cleared because the grid is filled by
            // adding items, not by binding to RtProcesses.
            ProcessDatagrid.Items.Clear();
            RtProcesses.Clear();

            // A cached remote host takes priority; the typed computer name is used only when no
            // remote host has been listed since the local list was last shown.
            if (!string.IsNullOrWhiteSpace(MSVSComputerIP) && !string.IsNullOrWhiteSpace(MSVSComputerPort))
            {
                UpdateControl(MSVSComputerIP, MSVSComputerPort);
            }
            else
            {
                GetProcessList();
            }

            this.InvalidateVisual();
        }

        /// <summary>
        /// Call this function when the user cancels the dialog window.
        /// This function is triggered via a click event when the user selects the cancel button.
        /// </summary>
        /// <param name="sender">WPF Display control.</param>
        /// <param name="e">Object container used to pass the user event.</param>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            RTX64AttachProcessDialog.MainWindow.DialogResult = DialogResult.Cancel;
            RTX64AttachProcessDialog.MainWindow.Close();
        }

        /// <summary>
        /// Call this function init the data table to display the local process.
        /// </summary>
        /// <param name="sender">WPF Display control.</param>
        /// <param name="e">Object container used to pass the user event.</param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // if caller respects debugger ShowAllProcesses setting
            ShowAllProcessesCheckBox.Visibility = DebuggerShowAllProcess() ? Visibility.Visible : Visibility.Hidden;

            ComputerNameText.Text = Environment.MachineName;

            RtProcesses = BuildLocalProcessList();

            foreach (RtProcessItem procItem in RtProcesses)
            {
                ProcessDatagrid.Items.Add(procItem);
            }
        }

        /// <summary>
        /// Helper method to check if the computer is local or if its remote.
        /// </summary>
        /// <param name="ComputerName">The computer name to check if Local or Remote.</param>
        /// <returns></returns>
        private bool IsLocalOrRemote(string ComputerName)
        {
            // This compares the text box, not the ComputerName argument, so the argument is
            // ignored.
            if (ComputerNameText.Text.Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// If the user selects a row in the process data grid, enable the attach button as an action they can perform.
        /// </summary>
        /// <param name="sender">WPF Display control.</param>
        /// <param name="e">Object container used to pass the user event.</param>
        private void ProcessDatagrid_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            AttachButton.IsEnabled = e.AddedCells.Count > 0;
            AttachButton.Cursor = AttachButton.IsEnabled ? System.Windows.Input.Cursors.Hand : System.Windows.Input.Cursors.Arrow;
            AttachButton.ForceCursor = true;
        }
        #endregion
        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private static bool UnHandledExceptionsAttached = false;

        private static void AttachUnHandledExceptions()
        {
            // The handler is added once for the application, however many dialogs are opened.
            if (UnHandledExceptionsAttached)
            {
                return;
            }
            UnHandledExceptionsAttached = true;
            Application.Current.DispatcherUnhandledException += async (sender, args) =>
            {
                MessageBoxResult result = MessageBoxResult.Yes;
                // Shows the message directly on the UI thread; otherwise it first switches to the
                // main thread, because a message box needs to be owned by that thread.
                if (Application.Current.MainWindow.Dispatcher.CheckAccess())
                {
                    result = MessageBox.Show(Application.Current.MainWindow,
                    "An unexpected error has occurred.\r\n\r\n" + args.Exception +
                        "\r\n\r\nIt is recommended that you close and reopen the RTSS Attach Process." +
                        "\r\n\r\nClick Yes to close or No to continue.",
                     "RTSS Attach Process",
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Warning);
                }
                else
                {
                    await ThreadHelper.JoinableTaskFactory
                            .SwitchToMainThreadAsync();

                    result = MessageBox.Show(Application.Current.MainWindow,
                    "An unexpected error has occurred.\r\n\r\n" + args.Exception +
                        "\r\n\r\nIt is recommended that you close and reopen the RTSS Attach Process." +
                        "\r\n\r\nClick Yes to close or No to continue.",
                    "RTSS Attach Process",
                             MessageBoxButton.YesNo,
                    MessageBoxImage.Warning);
                }

                // Marking the exception handled keeps the application running when the user
                // chooses No; Yes shuts the whole application down with code 0.
                args.Handled = true;
                if (result == MessageBoxResult.Yes)
                {
                    Application.Current.Shutdown(0);
                }
            };
        }

        private void ShowAllProcessesCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            RefereshButton_Click(sender, e);
        }

        private void ShowAllProcessesCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            RefereshButton_Click(sender, e);
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The first layout pass has a previous height of zero and is skipped; after that the
            // grid grows or shrinks by the same amount as the control.
            if (e.PreviousSize.Height > 0)
            {
                double hchange = e.NewSize.Height - e.PreviousSize.Height;
                ProcessDatagrid.Height = ProcessDatagrid.Height + hchange;
            }
        }

        // Check if the subsystem services are running. Returns False if not running.
        public static bool CheckSubSystemIsRunning()
        {
            // All three services must be running; a missing service throws from Status and also
            // counts as not running.
            foreach (ServiceIndex s in Enum.GetValues(typeof(ServiceIndex)))
            {
                // The enum values index ServiceNames, so the two must stay in the same order and
                // length.
                String servName = ServiceNames[(int)s];
                try
                {
                    using (ServiceController sc = new ServiceController(servName))
                    {
                        if (sc.Status != ServiceControllerStatus.Running)
                        {
                            return false;
                        }
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return true;
        }

        // When the user clicks the find button, display the find dialog.
        private void FindButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Show the waitcursor
                RTX64AttachProcessDialog.MainWindow.Invoke(new Action(RTX64AttachProcessDialog.MainWindow.SetCursorToWait));

                RTX64FindRemoteMachineDialog rtx64FindDialog = new RTX64FindRemoteMachineDialog();
                rtx64FindDialog.ShowDialog();

                // Show the waitcursor
                RTX64AttachProcessDialog.MainWindow.Invoke(new Action(RTX64AttachProcessDialog.MainWindow.SetCursorToWait));

                if (rtx64FindDialog.FindRemoteMachinesUseControl.SelectedMachine == null)
                {
                    return;
                }

                NativeMethods.DBG_MSVSMON_RETURN rInfo = (NativeMethods.DBG_MSVSMON_RETURN)rtx64FindDialog.FindRemoteMachinesUseControl.SelectedMachine.RawMachineInfo;

                // A discovered loopback address is shown with the local list, without a remote
                // query.
                if (string.Compare(rInfo.MSVSIp, "127.0.0.1", true) == 0)   // Local Machine
                {
                    ProcessDatagrid.Items.Clear();
                    RtProcesses = BuildLocalProcessList();

                    foreach (RtProcessItem procItem in RtProcesses)
                    {
                        ProcessDatagrid.Items.Add(procItem);
                    }
                    this.InvalidateVisual();
                    return;
                }

                // When the name already matches, the text is not set, because setting it would
                // raise TextChanged and clear the grid.
                if (String.Compare(ComputerNameText.Text, rInfo.MSVSCompName, StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    ProcessDatagrid.Items.Clear();
                    RtProcesses.Clear();
                }
                else
                {
                    // Falls back to the IP when the discovered computer name is blank.
                    string remoteComp = string.IsNullOrWhiteSpace(rInfo.MSVSCompName) ? rInfo.MSVSIp : rInfo.MSVSCompName;
                    ComputerNameText.Text = remoteComp;
                }
                UpdateControl(rInfo.MSVSIp, rInfo.MSVSPort.ToString());
                this.InvalidateVisual();
            }
            finally
            {
                // Show the arrow cursor
                RTX64AttachProcessDialog.MainWindow.Invoke(new Action(RTX64AttachProcessDialog.MainWindow.SetCursorToArrow));
            }
        }

        // Helper function to get the data from RTX
        private void GetProcessList()
        {
            string IpAddress = null;
            // Sets the visibility of the ShowAllProcesses checkbox
            ShowAllProcessesCheckBox.Visibility = DebuggerShowAllProcess() ? Visibility.Visible : Visibility.Hidden;

            RTX64AttachProcessDialog.MainWindow.UseWaitCursor = true;

            IpAddress = ComputerNameText.Text;	// just set the ip address to string for now

            // Check if an IP address has been entered with a port number appended. Eg: 10.0.0.203:4026
            if (IpAddress.Contains(':'))
            {
                // Only an "address:port" pair is stripped to the address; text with more colons,
                // such as an IPv6 address, is used unchanged.
                string[] IpComponents = IpAddress.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
                if (IpComponents.Length == 2)
                {
                    IpAddress = IpComponents[0];
                }
            }

            // Any name or address that resolves to this machine is replaced by the machine name,
            // so the local branch below is taken.
            if (IsLocalIpAddress(IpAddress))
            {
                ComputerNameText.Text = IpAddress = Environment.MachineName;
            }

            if (IpAddress.Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    if (RTX64AttachProcessDialog.MainWindow.Rtx64IsRuntimeInstalled == true)
                    {
                        // Set the data table items to the RtProcessesList
                        RtProcesses = BuildLocalProcessList();

                        foreach (RtProcessItem procItem in RtProcesses)
                        {
                            ProcessDatagrid.Items.Add(procItem);
                        }
                    }
                    else
                    {
                        // Notify that the RTX64 Runtime is not installed
                        ShowMessageDialog(null, Rtx64DbgMessage.RTX64_NO_RTUNTIME);
                    }
                    return;
                }
                catch (Exception)
                {
                    return;
                }
                finally
                {
                    RTX64AttachProcessDialog.MainWindow.UseWaitCursor = false;
                }
            }
            // The text to search is stored in a static field read by the discovery matching code,
            // so only one search can run at a time.
            MSVSCompNameToSearch = IpAddress;

            // IF we get to this point, we need to do the discovery thing.
            try
            {
                uint retval = NativeMethods.UtilInitWSDiscovery();

                if (retval == ERROR_SUCCESS)
                {
                    //Execute the first query. This initiates discovery on the network
                    Task.Run(() =>
                    {
                        // Discovery starts on a worker thread with a null callback, so results
                        // arrive only through the pop loop in WaitForMsvsmondata, not through
                        // AddRemoveCallBack.
                        retval = NativeMethods.UtilStartWSDiscovery(null);
                    });

                    // Wait for data to become available.
                    WaitForMsvsmondata(1000);

                    // When we wake up, clean discovery and we're done.
                    retval = NativeMethods.UtilEndWSDiscovery();
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                RTX64AttachProcessDialog.MainWindow.UseWaitCursor = false;
            }

            // Get the discovery results
            if (!GetMsvsmonInfo())
            {
                if (!MessageHasBeenDisplayed)
                {
                    ShowMessageDialog(MSVSCompNameToSearch, Rtx64DbgMessage.MSVSMON_UNABLE_TO_CONNECT);
                }
            }

            // Reset after each run so the "unable to connect" message is suppressed only when
            // UpdateControl has already shown a more specific message in this same call.
            MessageHasBeenDisplayed = false;
        }

        // Handles the display of the user typing text in the window.
        private void ComputerNameText_TextChanged(object sender, TextChangedEventArgs e)
        {
            ProcessDatagrid.Items.Clear();
            RtProcesses.Clear();
            this.InvalidateVisual();
        }

        // Loads the process list only when the user presses the enter key
        private void ComputerNameText_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Every key press clears the list; only Return reloads it.
            ProcessDatagrid.Items.Clear();
            RtProcesses.Clear();
            
            if (e.Key == System.Windows.Input.Key.Return)
            {
                GetProcessList();
            }
            this.InvalidateVisual();
        }

        // delegate for search callback
        // Called when a notification is received.
        // Returns the retvar parameter with return values for the connection to VS debugger.
        // If isByeMessage is set, then another instance of msvsmon just went off-line.
        // To disable this thread, pass NULL when calling UtilStartWSDiscovery.
        public static void AddRemoveCallBack(RTX64WPFAttachProcessUserControl.NativeMethods.DBG_MSVSMON_RETURN retval, bool isByeMessage)
        {
            lock (_syncLock)
            {
                // Only the first matching announcement is kept; later ones are ignored while the
                // list holds an entry, so GetMsvsmonInfo always sees at most one host.
                if ((retval.MSVSCompName.Contains(MSVSCompNameToSearch)) && (Msvsmonlist.Count == 0))
                {
                    Msvsmonlist.Add(retval);
                }
            }
        }

        // This method will wait for the discovery data or time until a timeout occurs
        private uint WaitForMsvsmondata(uint timeoutInMilliseconds)
        {
            uint retval = 0;
            IntPtr pMsvsmonRetdata = IntPtr.Zero;

            // Room for two records is allocated although each pop reads one, giving the native
            // side slack beyond a single struct.
            pMsvsmonRetdata = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RTX64WPFAttachProcessUserControl.NativeMethods.DBG_MSVSMON_RETURN)) * 2);
            string VSVersionNumToSearch = RTX64AttachProcessDialog.MainWindow.VisualStudioVersion;

            // This could return more than once until we find the computer name we are looking for
            //  or we timeout.
            while (true)
            {
                // Each wait uses the full timeout again, so the loop can run longer than
                // timeoutInMilliseconds overall as long as data keeps arriving before each
                // timeout.
                retval = NativeMethods.UtilWaitForWSDiscoveryData(timeoutInMilliseconds);
                if (retval == ERROR_SUCCESS)
                {
                    if (NativeMethods.UtilPopWSDiscoveryData(pMsvsmonRetdata) != ERROR_SUCCESS)
                    {
                        // A failed pop restarts the wait without breaking, so the loop ends only
                        // on a match, an abandoned wait or a timeout.
                        continue;
                    }

                    NativeMethods.DBG_MSVSMON_RETURN info = (NativeMethods.DBG_MSVSMON_RETURN)Marshal.PtrToStructure(
                                                            pMsvsmonRetdata, typeof(RTX64WPFAttachProcessUserControl.NativeMethods.DBG_MSVSMON_RETURN));
                    if (info.MSVSIsBye == TRUE)
                    {
                        continue;   // Shouldn't happen, but we won't stop, who knows
                    }
                    lock (_syncLock)
                    {
                        bool IsIpMatch = false;

                        // If the computername is not matched, also match the ComputerNameText Textbox Content against the IP addr of the remote computer
                        if (info.RemoteTransport.Contains(':'))  // IF the address contains a : then remove any port numbers and match against IP address
                        {
                            string[] IpComponents = info.RemoteTransport.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
                            if (IpComponents.Length == 2)
                            {
                                IPAddress p1, p2;
                                if (IPAddress.TryParse(IpComponents[0], out p1) && IPAddress.TryParse(MSVSCompNameToSearch, out p2))
                                {
                                    IsIpMatch = p1.Equals(p2);
                                }
                            }
                        }

                        // A host is accepted only when its name or address matches and its version
                        // string contains the running Visual Studio version, so remote debuggers
                        // for other versions are skipped.
                        if (((info.MSVSCompName.Equals(MSVSCompNameToSearch, StringComparison.OrdinalIgnoreCase)) || IsIpMatch) &&
                            (info.MSVSVersion.Contains(VSVersionNumToSearch)) &&
                            (Msvsmonlist.Count == 0))
                        {
                            Msvsmonlist.Add(info);
                            break;
                        }
                    }
                }
                else if (retval == WAIT_ABANDONED || retval == WAIT_TIMEOUT)
                {
                    break;
                }
            }
            // Freed after the loop exits; every exit path leaves through break, so the buffer is
            // always released.
            if (pMsvsmonRetdata != IntPtr.Zero) Marshal.FreeHGlobal(pMsvsmonRetdata);
            return retval;
        }

        // Helper functon to get the discovered hosts and attempt to help to connect to them
        private bool GetMsvsmonInfo()
        {
            // The count is read outside the lock; the lock then guards taking the single entry and
            // clearing the list so the next search starts empty.
            if (Msvsmonlist.Count > 0)
            {
                lock (_syncLock)
                {
                    NativeMethods.DBG_MSVSMON_RETURN msvsInfo = Msvsmonlist.First();
                    Msvsmonlist.Clear();

                    // Transport was returned, but no actual port number was returned.
                    // so we attempt to parse IP addr and port from transport.
                    string[] result = msvsInfo.RemoteTransport.Split(':');

                    if (result.Length == 2 && (msvsInfo.MSVSPort != 0))
                    {
                        UpdateControl(result[0], msvsInfo.MSVSPort.ToString());
                    }
                    else
                    {
                        return false;  // Error when attempting to parse transport as IP and port
                    }
                }
                return true;
            }

            // If the discoverystring is not detected, assume that the user entered an IP address in the field
            // IP Address entered with a port number appended. Eg: 10.0.0.203:4026
            if (ComputerNameText.Text.Contains(':'))
            {
                string[] IpComponents = ComputerNameText.Text.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
                if (IpComponents.Length == 2)
                {
                    UpdateControl(IpComponents[0], IpComponents[1]);
                    return true;
                }
                return false;
            }
            else if(!string.IsNullOrWhiteSpace(ComputerNameText.Text))
            {
                // default VS port is 4026
                UpdateControl(ComputerNameText.Text, "4026");
                return true;
            }

            return false;
        }

        // Helper function that shows a message when the attach process cannot find the remote machine.
        private void ShowMessageDialog(String IpAddr, Rtx64DbgMessage dbgmsg)
        {
            String ErrorTitle = "RTSS Attach Process";
            String Message = "Unknown Error !!!";
            switch (dbgmsg)
            {
                case Rtx64DbgMessage.MSVSMON_UNABLE_TO_CONNECT:
                    {
                        Message = "Unable to connect to the Visual Studio Remote Debugger named '" + IpAddr.ToString() +
                            "'. The RTX64 Visual Studio Debugger cannot connect to the remote computer.";
                        break;
                    }

                case Rtx64DbgMessage.RTX64_UNABLE_TO_CONNECT:
                    {
                        Message = "Unable to connect to the RTX64 Remote Debugger at '" + IpAddr.ToString() +
                            "'. The RTX64 Visual Studio Debugger cannot connect to the remote computer.";
                        break;
                    }

                case Rtx64DbgMessage.RTX64_NOT_STARTED:
                    {
                        Message = "RennoLix RTX64 subsystem is not started on '" + IpAddr.ToString() + "'.";
                        break;
                    }

                case Rtx64DbgMessage.RTX64_UNABLE_TO_GET_PROCESSINFO:
                    {
                        Message = "RTX64 Remote Debugger unable to get RTSS processes from '" + IpAddr.ToString() +
                            "'. The RTX64 Visual Studio Debugger cannot connect to the remote computer.";
                        break;
                    }

                case Rtx64DbgMessage.RTX64_NO_RTSS_PROCESSES:
                    {
                        Message = "RTX64 Remote Debugger found no RTSS processes running at '" + IpAddr.ToString() + "'.";
                        break;
                    }

                case Rtx64DbgMessage.RTX64_NO_RTUNTIME:
                    {
                        Message = "This feature requires a RTX64 version 4.0 Runtime or later.";
                        break;
                    }

            }
            MessageBox.Show(Message, ErrorTitle, MessageBoxButton.OK);
        }
    
        // Helper function to handle seting the datatable in the UI with RTSS processes
        private void UpdateControl(string IpAddress, string Port)
        {
            double RemoteDbgTimeOut = 10.0;  // in seconds
            string timeOutregVal = GetRegValue("RemoteDebuggerVSTimeSpan");
            if (!string.IsNullOrEmpty(timeOutregVal))
            {
                RemoteDbgTimeOut = Convert.ToDouble(timeOutregVal);
            }

            Rtx64FindService rtxService = new Rtx64FindService(IpAddress, RemoteDbgTimeOut);
            // The search runs on its own thread but Join blocks right away, so the UI waits for
            // the whole search.
            Thread findServiceThread = new Thread(rtxService.FindService);
            findServiceThread.Start();
            findServiceThread.Join();

            if (rtxService.GetRtxUri(IpAddress) == null)  // Unable to contact remote top-level debugger host
            {
                ShowMessageDialog(IpAddress, Rtx64DbgMessage.RTX64_UNABLE_TO_CONNECT);
                MessageHasBeenDisplayed = true;
            }
            else
            {
                if (rtxService.GetRemoteRtxStatus().Equals("STARTED", StringComparison.OrdinalIgnoreCase))
                {
                    RtProcesses[] remoteProcesses = rtxService.GetRemoteRtxProcesses();
                    if (remoteProcesses != null)
                    {
                        if (ProcessDatagrid.Items.Count != 0)
                        {
                            ProcessDatagrid.Items.Clear();
                        }
                        RtProcesses.Clear();

                        // Add to memory cache
                        MSVSComputerIP = IpAddress;
                        MSVSComputerPort = Port;

                        // Is Show All Processes set?
                        bool ShowAllProcesses = ((ShowAllProcessesCheckBox.IsChecked == true));

                        for (int i = 0; i < remoteProcesses.Length; ++i)
                        {
                            bool showThis = true;
                            // filter if not set to show all gui processes, to avoid showing MonitorNal.rtss and rttcpip.rtss and so on.
                            if (!ShowAllProcesses)
                            {
                                foreach (string filterString in HiddenProcessList)
                                {
                                    // using contains to take into account ".tmp.rtss" suffix sometimes added to rttcpip.rtss
                                    if (remoteProcesses[i].ProcessName.ToLower().Contains(filterString.ToLower()))
                                    {
                                        showThis = false;
                                        break;
                                    }
                                }
                            }
                            if (showThis)
                            {
                                // Remote rows go straight into the grid and are not added to
                                // RtProcesses, so that list stays empty for remote hosts.
                                ProcessDatagrid.Items.Add(new RtProcessItem(remoteProcesses[i].ProcessName,
                                    remoteProcesses[i].ProcessId.ToString(), Convert.ToBoolean(remoteProcesses[i].IsDebugged), true, remoteProcesses[i].Flags));
                            }
                        }
                        this.InvalidateVisual();

                        if (ProcessDatagrid.Items.Count == 0)
                        {
                            ShowMessageDialog(IpAddress, Rtx64DbgMessage.RTX64_NO_RTSS_PROCESSES);
                            MessageHasBeenDisplayed = true;
                        }
                    }
                    else
                    {
                        ShowMessageDialog(IpAddress, Rtx64DbgMessage.RTX64_UNABLE_TO_GET_PROCESSINFO);
                        MessageHasBeenDisplayed = true;
                    }
                }
                else // The remote RTX64 subsystem is not started
                {
                    ShowMessageDialog(IpAddress, Rtx64DbgMessage.RTX64_NOT_STARTED);
                    MessageHasBeenDisplayed = true;
                }
            }
            // Disposed only on the normal path; an exception earlier in this method skips it.
            rtxService.Dispose();
        }

        public static bool IsLocalIpAddress(string host)
        {
            // Any lookup failure, such as an unresolvable name, is treated as not local.
            try
            {
                // get host IP addresses
                IPAddress[] hostIPs = Dns.GetHostAddresses(host);
                // get local IP addresses
                IPAddress[] localIPs = Dns.GetHostAddresses(Dns.GetHostName());

                // test if any host IP equals to any local IP or to localhost
                foreach (IPAddress hostIP in hostIPs)
                {
                    // is localhost
                    if (IPAddress.IsLoopback(hostIP)) return true;
                    // is local address
                    foreach (IPAddress localIP in localIPs)
                    {
                        // A host address counts as local when it is loopback or equals any address
                        // of this machine's own name.
                        if (hostIP.Equals(localIP)) return true;
                    }
                }
            }
            catch { }
            return false;
        }

        public class RtProcessItem : INotifyPropertyChanged
        {
            private string _name;
            private string _pid;
            private string _fullName;
            private bool _isNotDebugged;
            private bool _isRemote;
            private int _ProcFlags;

            private const int RPROC_FLAG_DEBUGGED           = 0x00000008;
            private const int RPROC_FLAG_WATCHDOG_TIMEOUT   = 0x00002000;
            private const int RPROC_FLAG_FREEZE             = 0x00000002;

            public string Name
            {
                get { return _name; }
                set { _name = value; OnPropertyChanged("Name"); }
            }
            public string Pid
            {
                get { return _pid; }
                set { _pid = value; OnPropertyChanged("Pid"); }
            }
            public string FullName {
                get { return _fullName; }
                set { _fullName = value; OnPropertyChanged("FullName"); }
            }
            public bool IsNotDebugged
            {
                get { return _isNotDebugged; }
                set { _isNotDebugged = value; OnPropertyChanged("IsNotDebugged"); }
            }
            public bool IsRemote
            {
                get { return _isRemote; }
                set { _isRemote = value; OnPropertyChanged("IsRemote"); }
            }
            public int ProcFlags
            {
                get { return _ProcFlags; }
                set { _ProcFlags = value; OnPropertyChanged("ProcFlags"); }
            }
            public RtProcessItem(string name, string pid, bool isdebugged, bool isremote, int pFlag)
            {
                FullName = name;
                // Name keeps only the file part for the grid column while FullName keeps the full
                // path for the tooltip and for remote attach.
                Name = System.IO.Path.GetFileName(name);
                Pid = pid;

                // A process can be attached only when none of the debugged, watchdog timeout or
                // freeze bits are set; IsNotDebugged drives the row's IsEnabled in the grid.
                if (((pFlag & RPROC_FLAG_DEBUGGED)          == 0)  &&
                    ((pFlag & RPROC_FLAG_WATCHDOG_TIMEOUT)  == 0)  &&
                    ((pFlag & RPROC_FLAG_FREEZE)            == 0))
                {
                    IsNotDebugged = true;
                }
                else
                {
                    IsNotDebugged = false;

                    string cannotAttachTo = "Cannot attach to ";
                    // The debugged flag wins when several bits are set, so a process that is both
                    // debugged and frozen is labelled "Debugged".
                    if ((pFlag & RPROC_FLAG_DEBUGGED) > 0)
                    {
                        FullName = cannotAttachTo + FullName + ".\nThe process is already under debugger control.";
                        Name += " - Debugged";
                    }
                    else if  (((pFlag & RPROC_FLAG_WATCHDOG_TIMEOUT) > 0) ||
                              ((pFlag & RPROC_FLAG_FREEZE) > 0))
                    {
                        FullName = cannotAttachTo + FullName + ".\nThe process is frozen by Watchdog timeout.";
                        Name += " - Frozen";
                    }
                }
                IsRemote = isremote;
                ProcFlags = pFlag;
            }
            public event PropertyChangedEventHandler PropertyChanged;

            // This method is called by the Set accessor of each property.
            // The CallerMemberName attribute that is applied to the optional propertyName
            // parameter causes the property name of the caller to be substituted as an argument.
            private void OnPropertyChanged([CallerMemberName] string propertyName = "")
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        };
    }
}
