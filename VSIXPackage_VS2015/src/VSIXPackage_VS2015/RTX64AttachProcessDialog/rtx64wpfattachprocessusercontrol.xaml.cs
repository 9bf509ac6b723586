/*
 * Shows an attach-to-process dialog body. It lists processes from either this machine or a remote
 * one, and when the user picks one it hands it back to RTX64AttachProcessDialog.MainWindow and
 * closes that window with OK. Local lists come from the native UtilEnumProcess call and are
 * fetched only while three named Windows services are running. Remote lists come from
 * Rtx64FindService once the host is known, either as a typed IPv4 address or found for a bare
 * computer name through a WS-Discovery search whose match passes through the shared static
 * Msvsmonlist. GetProcessList dispatches between these paths, and UpdateControl fills the grid for
 * remote hosts and saves the address and port that AttachButton_Click later copies out. The first
 * constructed instance registers one application-wide handler for unhandled dispatcher exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Runtime.InteropServices;
using RtDbg.RtDbgServiceRef;
using Microsoft.Win32;
using System.Threading;
using RTXDebuggerFindService;
using System.Threading.Tasks;
using System.ComponentModel;
using Microsoft.VisualStudio.Shell;

namespace VSIXPackage_VS2015.RTX64AttachProcessDialog
{
    /// <summary>
    /// Interaction logic for RTX64WPFAttachProcessUserControl.xaml
    /// </summary>
    /// 
    public partial class RTX64WPFAttachProcessUserControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Parent dailog hosting this control
        /// </summary>
        /// 
        public RTX64AttachProcessDialog DialogParent;

        /// <summary>
        /// Assigning a new list raises PropertyChanged, but Clear() and Add() on the current list
        /// do not. The grid rows are added to ProcessDatagrid.Items by hand, so every caller keeps
        /// the two in step itself.
        /// </summary>
        public List<RtProcessItem> RtProcesses
        {
            get { return _RtProcesses; }
            set
            {
                _RtProcesses = value;
                NotifyPropertyChanged("RtProcesses");
            }
        }

        /// <summary>
        /// Starts as an empty list rather than null, so the Clear() calls in the refresh and
        /// text-change handlers work before any list has been built.
        /// </summary>
        private List<RtProcessItem> _RtProcesses = new List<RtProcessItem>();

        private string ValidIpAddressRegex = "^(([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])\\.){3}([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])$";

        /// <summary>
        /// Leaves DialogParent null. All dialog interaction below goes through the static
        /// RTX64AttachProcessDialog.MainWindow instead.
        /// </summary>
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

        /// <summary>
        /// Get the local process list and build datagrid content
        /// </summary>
        private List<RtProcessItem> BuildLocalProcessList()
        {
            // Returned as-is, empty, when the services are stopped or the native call fails before
            // any record is read.
            List<RtProcessItem> results = new List<RtProcessItem>();
            IntPtr processEnumBuf = IntPtr.Zero;

            try
            {
                // An indeterminate (null) check box state counts as unchecked, so hidden processes
                // stay filtered.
                bool bShowAllProcesses = ShowAllProcessesCheckBox.IsChecked ?? false;

                // Returns before any native call when any of the required services is missing or
                // not running.
                if (!CheckSubSystemIsRunning())
                {
                    return results;
                }

                // Reserves room for 1000 fixed-size records. Any processes beyond that are not
                // reported by this buffer.
                long wBufferSize = Marshal.SizeOf(typeof(NativeMethods.DBG_RTX_ENUM_PROCESSES_RETURN)) * 1000;

                processEnumBuf = Marshal.AllocHGlobal((int)wBufferSize);

                Int32 iRetBytes;

                // The int result is not checked. The number of records is taken only from the byte
                // count the call writes back.
                NativeMethods.UtilEnumProcess(processEnumBuf, (int)wBufferSize, out iRetBytes);

                // Whole records only: if 3 records are written, iRetBytes is 3 × record size and
                // iRetNumProc is 3.
                int iRetNumProc = iRetBytes / Marshal.SizeOf(typeof(NativeMethods.DBG_RTX_ENUM_PROCESSES_RETURN));
                IntPtr pEnum = processEnumBuf;
                int offset = 0;
                for (int index = 0; index < iRetNumProc; ++index)
                {
                    // Each record is copied out of the unmanaged buffer at the running offset,
                    // which then moves forward by exactly one record size.
                    NativeMethods.DBG_RTX_ENUM_PROCESSES_RETURN enumrtn = (NativeMethods.DBG_RTX_ENUM_PROCESSES_RETURN)Marshal.PtrToStructure(
                        IntPtr.Add(pEnum, offset), typeof(NativeMethods.DBG_RTX_ENUM_PROCESSES_RETURN));
                    offset += Marshal.SizeOf(typeof(NativeMethods.DBG_RTX_ENUM_PROCESSES_RETURN));

                    bool add = true;
                    if ((!bShowAllProcesses))
                    {
                        // The comparison is case-insensitive and on the end of the path, so
                        // "C:\x\RTTCPIP.RTSS" is hidden while "rttcpip.rtss.bak" is not.
                        foreach (string s in HiddenProcessList)
                        {
                            if (enumrtn.FileName.ToLower().EndsWith(s.ToLower()))
                            {
                                add = false;
                                break;
                            }
                        }
                    }

                    // _Spare[0] of the native record is passed as the flag word that RtProcessItem
                    // tests, and isremote is false so attaching uses the local branch.
                    if (add)
                        results.Add(new RtProcessItem(enumrtn.FileName, enumrtn.ProcessId.ToString(), Convert.ToBoolean(enumrtn.IsDebugged), false, enumrtn._Spare[0]));
                }
            }
            catch (Exception ex)
            {
                // Any exception is shown in a message box, and the records collected so far are
                // still returned.
                MessageBox.Show(string.Format("Error occured {0}", ex.Message));
            }
            finally
            {
                // The unmanaged buffer is released on every path, including the early return and
                // exceptions.
                if (processEnumBuf != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(processEnumBuf);
                }
            }

            return results;
        }

        /// <summary>
        /// The Attach botton was clicked
        /// </summary>
        private void AttachButton_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens when no row is selected or the selected row is not an RtProcessItem.
            RTX64WPFAttachProcessUserControl.RtProcessItem rtxprocess = ProcessDatagrid.SelectedItem as RTX64WPFAttachProcessUserControl.RtProcessItem;

            if (rtxprocess != null)
            {
                RTX64AttachProcessDialog.MainWindow.Rtx64Pid = rtxprocess.Pid;
                // Remote attaches pass the full reported path plus the IP and port saved by the
                // last successful UpdateControl. Local attaches pass only the file name and clear
                // both remote fields.
                if (rtxprocess.IsRemote)
                {
                    RTX64AttachProcessDialog.MainWindow.Rtx64ProcessName = rtxprocess.FullName;
                    RTX64AttachProcessDialog.MainWindow.Rtx64RemoteMachineName = MSVSComputerIP;
                    RTX64AttachProcessDialog.MainWindow.Rtx64RemoteMachinePort = MSVSComputerPort;
                }
                else
                {
                    RTX64AttachProcessDialog.MainWindow.Rtx64ProcessName = rtxprocess.Name;
                    RTX64AttachProcessDialog.MainWindow.Rtx64RemoteMachineName = null;
                    RTX64AttachProcessDialog.MainWindow.Rtx64RemoteMachinePort = null;
                }
                RTX64AttachProcessDialog.MainWindow.Rtx64IsRemote = rtxprocess.IsRemote;
                // Setting OK before Close is what tells the hosting form's caller that a process
                // was chosen.
                RTX64AttachProcessDialog.MainWindow.DialogResult = System.Windows.Forms.DialogResult.OK;
                RTX64AttachProcessDialog.MainWindow.Close();
            }
        }

        /// <summary>
        /// The Refresh button was clicked
        /// </summary>
        private void RefereshButton_Click(object sender, RoutedEventArgs e)
        {
            // Both the grid rows and the backing list are emptied, since GetProcessList only adds
            // rows.
            ProcessDatagrid.Items.Clear();
            RtProcesses.Clear();

            GetProcessList();

            this.InvalidateVisual();
        }

        /// <summary>
        /// The Cancel Button was clicked
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Cancel closes the hosting form without touching any of the Rtx64 output fields.
            RTX64AttachProcessDialog.MainWindow.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            RTX64AttachProcessDialog.MainWindow.Close();
        }

        /// <summary>
        /// Used by both lists with lower-cased comparison. The local list tests EndsWith on the
        /// path; the remote list tests Contains on the process name.
        /// </summary>
        private static readonly string[] HiddenProcessList = new string[] { "rttcpip.rtss", "RTX64Nal.rtss" };

        /// <summary>
        /// The windows was loaded in XAML , lets build the datagrid here
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The check box is shown only when the DebuggerShowAllProcesses registry value is a
            // nonzero integer.
            ShowAllProcessesCheckBox.Visibility = (DebuggerShowAllProcess() == true) ? Visibility.Visible : Visibility.Hidden;
            ComputerNameText.Text = Environment.MachineName;
            // The first load always lists local processes, regardless of what the name box holds
            // afterwards.
            RtProcesses = BuildLocalProcessList();
            // Update the UI
            foreach (RtProcessItem p in RtProcesses)
            {
                ProcessDatagrid.Items.Add(p);
            }
        }

        /// <summary>
        /// Is this the local computer
        /// </summary>
        private bool IsLocalOrRemote(string ComputerName)
        {
            if (ComputerNameText.Text.Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Datagrid event was triggered when the content of datagrid has been changed
        /// </summary>
        private void ProcessDatagrid_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            // Make sure the Attach button is enabled
            AttachButton.IsEnabled = e.AddedCells.Count > 0;
            // ForceCursor makes the button's own cursor win over any cursor set by parent
            // elements.
            AttachButton.Cursor = (AttachButton.IsEnabled) ? Cursors.Hand : Cursors.Arrow;
            AttachButton.ForceCursor = true;
        }

        /// <summary>
        /// One grid row. The constructor derives the display name, attachability and the message
        /// text from the process flag word.
        /// </summary>
        public class RtProcessItem: INotifyPropertyChanged
        {
            private string _name;
            private string _pid;
            private string _fullName;
            private bool _isNotDebugged;
            private bool _isRemote;
            private int  _ProcFlags;
            /// <summary>
            /// Bit masks tested against the flag word. Bit 0x8 marks an attached debugger, and
            /// either 0x2000 or 0x2 marks the process as frozen.
            /// </summary>
            private const int  RPROC_FLAG_DEBUGGED      = 0x00000008;
            private const int  RPROC_FLAG_WATCHDOG_TIMEOUT =  0x00002000;
            private const int  RPROC_FLAG_FREEZE        = 0x00000002;
            public string Name
            {
                get { return _name; }
                set
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
            public string Pid
            {
                get { return _pid; }
                set
                {
                    _pid = value;
                    OnPropertyChanged("Pid");
                }
            }
            public string FullName
            {
                get { return _fullName; }
                set
                {
                    _fullName = value;
                    OnPropertyChanged("FullName");
                }
            }
            public bool IsNotDebugged
            {
                get { return _isNotDebugged; }
                set
                {
                    _isNotDebugged = value;
                    OnPropertyChanged("IsNotDebugged");
                }
            }
            public bool IsRemote
            {
                get { return _isRemote; }
                set
                {
                    _isRemote = value;
                    OnPropertyChanged("IsRemote");
                }
            }
            public int ProcFlags
            {
                get { return _ProcFlags; }
                set
                {
                    _ProcFlags = value;
                    OnPropertyChanged("ProcFlags");
                }
            }
            /// <summary>
            /// Example: name "C:\p\app.rtss" with pFlag 0x8 gives Name "app.rtss - Debugged" and
            /// IsNotDebugged false. pFlag 0x2002 gives "app.rtss - Frozen". pFlag 0 leaves Name
            /// "app.rtss" and IsNotDebugged true.
            /// </summary>
            public RtProcessItem(string name, string pid, bool isdebugged, bool isremote, int pFlag)
            {
                FullName = name;
                Name = Path.GetFileName(name);
                Pid = pid;

                //  Compose full name to show in error message box when it it already debugged
                //  In that case, set can attach to process to false
                if ( (pFlag & RPROC_FLAG_DEBUGGED) == 0 &&
                     (pFlag & RPROC_FLAG_WATCHDOG_TIMEOUT) == 0 &&
                     (pFlag & RPROC_FLAG_FREEZE)  == 0  )
                {
                    IsNotDebugged = true;
                }
                else
                {
                    // When both bits are set, the debugged text wins because it is tested first.
                    IsNotDebugged = false;
                    String normalPart = "Cannot attach to ";
                    if ( (pFlag & RPROC_FLAG_DEBUGGED) != 0 )
                    {
                        FullName = normalPart + FullName + ".\nThe process is already under debugger control.";
                        Name += " - Debugged";
                    }
                    else if ( ((pFlag & RPROC_FLAG_WATCHDOG_TIMEOUT) != 0 ) ||
                              ((pFlag & RPROC_FLAG_FREEZE)  != 0 ))
                    {
                        FullName = normalPart + FullName + ".\nThe process is frozen by Watchdog timeout.";
                        Name += " - Frozen";
                    }

                }
                // Set last, after FullName and Name may have been rewritten above.
                IsRemote = isremote;
                ProcFlags = pFlag;
            }

            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// Raises the event only when a handler is subscribed. The name comes from the caller
            /// unless passed explicitly.
            /// </summary>
            private void OnPropertyChanged(
                [System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }

        }

        /// <summary>
        /// Raised only when RtProcesses is replaced as a whole.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName]
                                           string propertyName = "")
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Reads DebuggerShowAllProcesses from the 64-bit HKLM view. A missing value, a non-integer
        /// value or any exception gives false, so the check box stays hidden by default.
        /// </summary>
        private static bool DebuggerShowAllProcess()
        {
            bool bRetVal = false;

            try
            {
                // Registry64 is requested explicitly, so a 32-bit host process reads the 64-bit
                // hive rather than the redirected one.
                using (RegistryKey localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                {
                    if (localKey != null)
                    {
                        using (RegistryKey rKey = localKey.OpenSubKey(@"Software\rennolix\RTX64"))
                        {
                            // When the subkey is absent, OpenSubKey yields null and the resulting
                            // exception falls through to the catch, which returns false.
                            object v = rKey.GetValue("DebuggerShowAllProcesses");
                            if (v == null)
                            {
                                return bRetVal;
                            }
                            int temp;
                            // Examples: "1" or "-3" give true, "0" gives false, and "yes" fails to
                            // parse and falls through to false.
                            if (Int32.TryParse(v.ToString(), out temp))
                            {
                                return temp != 0;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            return bRetVal;
        }

        /// <summary>
        /// Static so the handler is added once per process, even when several controls are created.
        /// </summary>
        private static bool UnHandledExceptionsAttached = false;

        private static void AttachUnHandledExceptions()
        {
            // Registered once for the application, however many controls are created.
            if (UnHandledExceptionsAttached)
            {
                return;
            }
            UnHandledExceptionsAttached = true;
            // In the handler, Yes shuts the whole application down with exit code 0, and No marks
            // the exception handled so the app keeps running.
            Application.Current.DispatcherUnhandledException += async (sender, args) =>
            {
                var messageBoxResult = MessageBoxResult.Yes;
                // On the main window's dispatcher thread the box is shown directly. Otherwise the
                // handler first switches to the main thread through the shell's
                // JoinableTaskFactory.
                if (Application.Current.MainWindow.Dispatcher.CheckAccess())
                {
                    //  Main thread, just display as is
                    messageBoxResult = MessageBox.Show(Application.Current.MainWindow,
                        string.Format(
                            "An unexpected error has occurred.\r\n\r\n{0}\r\n\r\n" +
                            "It is recommended that you close and reopen the RTSS Attach Process.\r\n\r\n" +
                            "Click Yes to close or No to continue.", args.Exception),
                            "", MessageBoxButton.YesNo, MessageBoxImage.Warning);
                }
                else
                {
                    //  Not the main thread switch to it
                    await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
                    messageBoxResult = MessageBox.Show(Application.Current.MainWindow,
                        string.Format(
                            "An unexpected error has occurred.\r\n\r\n{0}\r\n\r\n" +
                            "It is recommended that you close and reopen the RTSS Attach Process.\r\n\r\n" +
                            "Click Yes to close or No to continue.", args.Exception),
                            "", MessageBoxButton.YesNo, MessageBoxImage.Warning);
                }

                // Marking the exception handled stops the dispatcher from treating it as fatal.
                args.Handled = true;
                if (messageBoxResult == MessageBoxResult.Yes)
                {
                    Application.Current.Shutdown(0);
                }
            };
        }

        /// <summary>
        /// Toggling the check box reruns the full lookup so the filter takes effect immediately.
        /// </summary>
        private void ShowAllProcessesCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            RefereshButton_Click(sender, e);
        }

        private void ShowAllProcessesCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            RefereshButton_Click(sender, e);
        }

        /// <summary>
        /// Keeps the grid's height tracking the control: a change from 400 to 450 grows the grid by
        /// 50.
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The first layout pass has a previous height of 0 and is skipped, so the grid keeps
            // its designed height.
            if (e.PreviousSize.Height > 0)
            {
                double heightOffset = e.NewSize.Height - e.PreviousSize.Height;
                ProcessDatagrid.Height += heightOffset;
            }
        }

        /// <summary>
        /// Before we do any Pinvokes to start up a subsystem, check to see whether a sub system
        /// is already running
        /// </summary>
        internal enum ServiceIndex { Rtx_Halext, Rtx_Rtss, RtxServer };
        /// <summary>
        /// Indexed by ServiceIndex, so this order must stay the same as the enum's order.
        /// </summary>
        private static readonly string[] ServiceNames = { "Rtx_Halext", "Rtx_Rtss", "RTX64Server" };

        /// <summary>
        /// Returns true only when all three services report Running. The first stopped service, or
        /// any service that cannot be queried, ends the check with false.
        /// </summary>
        public static bool CheckSubSystemIsRunning()
        {
            // The loop bounds are the first and last enum members, so a new service needs both an
            // enum member and a name here.
            for (ServiceIndex i = ServiceIndex.Rtx_Halext; i <= ServiceIndex.RtxServer; i++)
            {
                string serviceName = ServiceNames[(int)i];
                try
                {
                    using (System.ServiceProcess.ServiceController sc = new System.ServiceProcess.ServiceController(serviceName))
                    {
                        if (sc.Status != System.ServiceProcess.ServiceControllerStatus.Running)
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

        /// <summary>
        /// Shows the remote machine finder, waits for its discovery to finish, then lists processes
        /// from the chosen machine. The cursor is reset in finally on every exit path.
        /// </summary>
        private void FindButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                RTX64AttachProcessDialog.MainWindow.Invoke(new RTX64AttachProcessDialog.RTX64CursorDelegate(RTX64AttachProcessDialog.MainWindow.SetCursorToWait));
                RTXDebuggerVSIX.RTX64AttachProcessDialog.RTX64FindRemoteMachineDialog findRemoteMachineDialog = new RTXDebuggerVSIX.RTX64AttachProcessDialog.RTX64FindRemoteMachineDialog();
                findRemoteMachineDialog.ShowDialog();
                // The wait cursor is set again after the modal finder closes, covering the polling
                // and the remote query below.
                RTX64AttachProcessDialog.MainWindow.Invoke(new RTX64AttachProcessDialog.RTX64CursorDelegate(RTX64AttachProcessDialog.MainWindow.SetCursorToWait));

                // If, for whatever reason, findRemoteMachinesUseControl.DiscoveryEnded hasn't triggered set, timeout and break
                int count = 0;
                // Polls once a second and gives up after six sleeps (count reaches 5), so the UI
                // thread blocks here for at most about six seconds.
                while (!findRemoteMachineDialog.FindRemoteMachinesUseControl.DiscoveryEnded)
                {
                    System.Threading.Thread.Sleep(1000);
                    if (count++ >= 5)
                    {
                        break;
                    }
                }

                // Closing the finder without a choice leaves the grid unchanged.
                if (findRemoteMachineDialog.FindRemoteMachinesUseControl.SelectedMachine == null)
                {
                    return;
                }

                NativeMethods.DBG_MSVSMON_RETURN mRet = findRemoteMachineDialog.FindRemoteMachinesUseControl.SelectedMachine.RawMachineInfo;

                // A loopback answer is handled as the local machine and skips UpdateControl.
                if (String.Compare(mRet.MSVSIp, "127.0.0.1", true) == 0)
                {
                    // We looped back so we are on the same machine
                    ProcessDatagrid.Items.Clear();
                    RtProcesses = BuildLocalProcessList();
                    foreach (RtProcessItem p in RtProcesses)
                    {
                        ProcessDatagrid.Items.Add(p);
                    }
                    this.InvalidateVisual();
                    return;
                }
                else
                {
                    // If the name box already shows this machine, the grid is emptied directly.
                    // Otherwise the Text assignment below raises ComputerNameText_TextChanged,
                    // which empties it.
                    if(String.Compare(this.ComputerNameText.Text, mRet.MSVSCompName, StringComparison.CurrentCultureIgnoreCase) == 0)
                    {
                        ProcessDatagrid.Items.Clear();
                        RtProcesses.Clear();
                    }
                    else
                    {
                        // Falls back to the IP when the reported computer name is blank or
                        // whitespace.
                        ComputerNameText.Text = String.IsNullOrWhiteSpace(mRet.MSVSCompName) ? mRet.MSVSIp : mRet.MSVSCompName;
                    }
                }

                // The port reported by the finder is kept, so a later attach from this list uses
                // it.
                UpdateControl(mRet.MSVSIp, mRet.MSVSPort.ToString());
                this.InvalidateVisual();
            }
            finally
            {
                RTX64AttachProcessDialog.MainWindow.Invoke(new RTX64AttachProcessDialog.RTX64CursorDelegate(RTX64AttachProcessDialog.MainWindow.SetCursorToArrow));
            }
        }

        /// <summary>
        /// Chooses among three paths from the name box: this machine, an IPv4 address, or a
        /// computer name to find by WS-Discovery. It assumes the grid was emptied by the caller or
        /// by the text-change handler.
        /// </summary>
        private void GetProcessList()
        {
            string address = null;
            string port = null;

            ShowAllProcessesCheckBox.Visibility = (DebuggerShowAllProcess() == true) ? Visibility.Visible : Visibility.Hidden;
            RTX64AttachProcessDialog.MainWindow.UseWaitCursor = true;

            address = ComputerNameText.Text;

            if (address.Contains(':'))
            {
                string[] arrSplit = address.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);

                if (arrSplit.Length == 2)
                {
                    address = arrSplit[0];
                    port = arrSplit[1];
                }
            }

            // A host that resolves to loopback or one of this machine's addresses is rewritten to
            // the machine name, so the local branch below is taken.
            if (IsLocalIpAddress(address))
            {
                // Assigning Text raises ComputerNameText_TextChanged, which empties the grid
                // before the local list is added below.
                ComputerNameText.Text = address = Environment.MachineName;
            }

            // The machine-name comparison ignores case, so "labpc" matches a machine named
            // "LABPC".
            if (address.Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase))
            {
                // This is the local host so lets find the local processes
                try
                {
                    // The local list needs the runtime. Without it, only a message is shown and
                    // the grid stays empty.
                    if (RTX64AttachProcessDialog.MainWindow.Rtx64IsRuntimeInstalled)
                    {
                        RtProcesses = BuildLocalProcessList();
                        foreach (RtProcessItem p in RtProcesses)
                        {
                            ProcessDatagrid.Items.Add(p);
                        }
                    }
                    else
                    {
                        ShowMessageDialog("", Rtx64DbgMessage.RTX64_NO_RTUNTIME);
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    RTX64AttachProcessDialog.MainWindow.UseWaitCursor = false;
                }
                return;
            }

            // A dotted IPv4 address skips discovery and is queried directly, with the port from
            // the "host:port" form if one was given.
            if (System.Text.RegularExpressions.Regex.IsMatch(address, ValidIpAddressRegex))
            {
                try
                {
                    UpdateControl(address, port);
                    return;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(string.Format("Error occured {0}", ex.Message));
                    return;
                }
                finally
                {
                    RTX64AttachProcessDialog.MainWindow.UseWaitCursor = false;
                }
            }

            // Assume it is a computer name
            MSVSCompNameToSearch = address;
            try
            {
                // Discovery runs only when initialisation returns 0: it starts, waits for a
                // matching answer, then ends, following the numbered steps on NativeMethods.
                uint retval = NativeMethods.UtilInitWSDiscovery();
                if (retval == 0)
                {
                    // Discovery starts on a thread-pool task with no callback, so matches arrive
                    // only through WaitForMsvsmondata below, not through AddRemoveCallBack.
                    var task = Task.Run(() => {
                            retval = NativeMethods.UtilStartWSDiscovery(null);
                        }
                    );

                    // Each wait lasts up to 1000 ms. The loop ends at the first matching answer or
                    // the first timeout.
                    WaitForMsvsmondata(1000);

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

            // The generic connect failure is shown only when no match was found and UpdateControl
            // has not already shown a more specific message.
            if (!GetMsvsmonInfo() && !MessageHasBeenDisplayed)
            {
                ShowMessageDialog(MSVSCompNameToSearch, Rtx64DbgMessage.MSVSMON_UNABLE_TO_CONNECT);
            }

            // Reset so the next lookup starts without a suppressed message.
            MessageHasBeenDisplayed = false;
        }

        /// <summary>
        /// Any text change makes the current rows stale, so the grid and list are emptied at once.
        /// </summary>
        private void ComputerNameText_TextChanged(object sender, TextChangedEventArgs e)
        {
            ProcessDatagrid.Items.Clear();
            RtProcesses.Clear();
            this.InvalidateVisual();
        }

        /// <summary>
        /// Every key press empties the list. Return also starts a new lookup using the text as
        /// typed.
        /// </summary>
        private void ComputerNameText_KeyDown(object sender, KeyEventArgs e)
        {
            ProcessDatagrid.Items.Clear();
            RtProcesses.Clear();
            if (e.Key == Key.Return)
            {
                GetProcessList();
            }
            this.InvalidateVisual();
        }

        /// <summary>
        /// Static, so shared by all instances: the searched name is read by the discovery callback,
        /// and the IP and port set by UpdateControl are read by AttachButton_Click.
        /// </summary>
        private static string MSVSCompNameToSearch = null;
        private static string MSVSComputerIP = null;
        private static string MSVSComputerPort = null;
        /// <summary>
        /// Set by UpdateControl whenever it has shown a message, so GetProcessList does not show a
        /// second one.
        /// </summary>
        private bool MessageHasBeenDisplayed = false;

        /// <summary>
        /// Result codes matching the standard Win32 wait results, compared against
        /// UtilWaitForWSDiscoveryData's return value.
        /// </summary>
        private const uint INFINITE = 0xFFFFFFFF;
        private const uint WAIT_ABANDONED = 0x00000080;
        private const uint WAIT_OBJECT_0 = 0x00000000;
        private const uint WAIT_TIMEOUT = 0x00000102;
        private const int TRUE = 1;
        private const uint ERROR_SUCCESS = 0;

        /// <summary>
        /// P/Invoke declarations and marshalled layouts for the native helper library. The struct
        /// field order and sizes must match the native definitions exactly.
        /// </summary>
        public static class NativeMethods
        {
            private const int MAX_PATH = 260;

            /// <summary>
            /// Sequential Ansi layout. Each ByValTStr string is an inline fixed-size char array,
            /// and the _Spare array is three inline ints.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
            public struct DBG_MSVSMON_RETURN
            {
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)] public string MSVSEndPoint;
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)] public string LocalTransport;
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)] public string RemoteTransport;
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)] public string MSVSIp;
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)] public string MSVSVersion;
                public Int32 MSVSPort;
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)] public string MSVSCompName;
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)] public string MSVSAuth;
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)] public string MsVSArch;
                public Int32 MSVSIsBye;
                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)] public int[] _Spare;
            }

            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
            public struct DBG_RTX_ENUM_PROCESSES
            {
                public UInt32 cbData;	/* indicates the size of this structure in bytes */
            }

            /// <summary>
            /// Without an attribute, a C# struct still gets sequential layout and Ansi strings.
            /// FileName is an inline 520-character array, and the record size drives the buffer
            /// arithmetic in BuildLocalProcessList.
            /// </summary>
            public struct DBG_RTX_ENUM_PROCESSES_RETURN
            {
                public Int32 ProcessId;
                public Int32 AffinedProcessorNumber;
                public Int32 UseLocalMemory;
                public Int32 IsDebugged;
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 520)] public string FileName;
                public Int32 IsExitHandler;
                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)] public int[] _Spare;
            }

            /// <summary>
            /// Every import below is resolved from this DLL with the Cdecl convention.
            /// </summary>
            const string RtNativeMethodsDll = "RtBaseDmUtil32.dll";

            /*
             * Callback function definition
             * retval : the data that we get back from MSVSMON
             * isByeMessage: Specifies  whether the function is being invoked because of an MSVSMON disconnect
             */
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate void pfnAddRemovecb(DBG_MSVSMON_RETURN retvar, bool isByeMessage);

            /// <summary>
            /// Fills the caller's buffer with whole DBG_RTX_ENUM_PROCESSES_RETURN records and
            /// reports the bytes written.
            /// </summary>
            [DllImport(RtNativeMethodsDll, CallingConvention = CallingConvention.Cdecl)]
            public static extern int UtilEnumProcess(
                IntPtr pEnumProcesses,	/* pointer to the DBG_RTX_ENUM_PROCESSES where we get the result */
                int cb,             /* size in bytes of the buffer where algined on DBG_RTX_ENUM_PROCESSES_RETURN boundary */
                out int pBytesReturned   /* actual size written by the call */
            );

            [DllImport(RtNativeMethodsDll, CallingConvention = CallingConvention.Cdecl)]
            public static extern int UtilPlatformDetach();

            // General purpose utilities
            /// <summary>
            /// Step 1. Initialises the internal data. This must be called exactly once before
            /// calling to any of the other functions in thsi environment
            /// </summary>
            [DllImport(RtNativeMethodsDll, CallingConvention = CallingConvention.Cdecl)]
            public static extern UInt32 UtilInitWSDiscovery();

            /// <summary>
            /// Waits for the MSVSMON Event Queue to become non-empty. Note that this call also
            /// clears the MSVSMON Event Queue too.
            /// </summary>
            /// <param name="milliseconds">Wait timeout period in milliseconds</param>
            [DllImport(RtNativeMethodsDll, CallingConvention = CallingConvention.Cdecl)]
            public static extern UInt32 UtilWaitForWSDiscoveryData(UInt32 milliseconds);

            /// <summary>
            /// Step 2. Starts the Asynchronous WS Discovery looking for MSVSMON. 
            /// </summary>
            /// <param name="aSearchCallback">Specifies the call back function that is called when we get a message
            /// from MSVSMON</param>
            [DllImport(RtNativeMethodsDll, CallingConvention = CallingConvention.Cdecl)]
            public static extern UInt32 UtilStartWSDiscovery(pfnAddRemovecb aSearchCallback);

            /// <summary>
            /// Step 3. Pop data from the queue which indicates when the MSVS Remote Debug Monitor 
            /// has been seen (or makes it's first appearance) on a remote computer.
            /// </summary>
            /// <param name="pMsvsmonRet">returned data that will be populated as a structure of type DBG_MSVSMON_RETURN.</param>
            [DllImport(RtNativeMethodsDll, CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs (UnmanagedType.U4)]
            public static extern UInt32 UtilPopWSDiscoveryData(IntPtr pMsvsmonRet);

            /// <summary>
            /// Step 4. Cleans up the internal data
            /// </summary>
            [DllImport(RtNativeMethodsDll, CallingConvention = CallingConvention.Cdecl)]
            public static extern UInt32 UtilEndWSDiscovery();
        } // class NativeMethods

        /// <summary>
        /// WS Discovery Callback
        /// </summary>
        public static void AddRemoveCallBack(NativeMethods.DBG_MSVSMON_RETURN retval, bool isByeMessage)
        {
            // Takes only the first reported machine whose name contains the searched text, under
            // the same lock WaitForMsvsmondata uses.
            lock (_syncLock)
            {
                // Substring match here, so searching "LAB" would accept "LABPC2". The wait loop
                // uses an exact, case-insensitive match instead.
                if (retval.MSVSCompName.Contains(MSVSCompNameToSearch) && (Msvsmonlist.Count == 0))
                {
                    Msvsmonlist.Add(retval);
                }
            }
        }

        /// <summary>
        /// Holds at most one discovered machine. Both producers add only while it is empty, and
        /// GetMsvsmonInfo empties it.
        /// </summary>
        private static List<NativeMethods.DBG_MSVSMON_RETURN> Msvsmonlist = new List<NativeMethods.DBG_MSVSMON_RETURN>();
        private static object _syncLock = new object();

        /// <summary>
        /// Pulls discovery answers until one matches both the searched computer name and the Visual
        /// Studio version in use, or until a wait times out or is abandoned. Returns the last wait
        /// result.
        /// </summary>
        private uint WaitForMsvsmondata(uint timeoutInMilliseconds)
        {
            uint retval = 0;
            IntPtr pRetVal = IntPtr.Zero;
            // The pop buffer is sized at two records. It is freed after the loop, which exits only
            // through break.
            pRetVal = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NativeMethods.DBG_MSVSMON_RETURN)) * 2);

            string visualStudioVersion = RTX64AttachProcessDialog.MainWindow.VisualStudioVersion;

            while (true)
            {
                // Any result other than success, timeout or abandoned goes round the loop again.
                retval = NativeMethods.UtilWaitForWSDiscoveryData(timeoutInMilliseconds);
                if (retval == WAIT_OBJECT_0) // we got what we wanted
                {
                    // A pop result other than 0 is skipped, and the loop waits again.
                    if (NativeMethods.UtilPopWSDiscoveryData(pRetVal) == 0)
                    {
                        NativeMethods.DBG_MSVSMON_RETURN info = (NativeMethods.DBG_MSVSMON_RETURN)
                                    Marshal.PtrToStructure(pRetVal, typeof(NativeMethods.DBG_MSVSMON_RETURN)); // Marshal to C# structure
                        // 'Bye' answers mark a monitor going away and are never recorded.
                        if (info.MSVSIsBye == TRUE) // A 'bye' message
                        {
                            continue;
                        }

                        lock (_syncLock)
                        {
                            // Requires an exact name match ignoring case, plus a version string
                            // that contains the running Visual Studio version.
                            if (info.MSVSCompName.Equals(MSVSCompNameToSearch, StringComparison.OrdinalIgnoreCase) &&
                                info.MSVSVersion.Contains(visualStudioVersion) &&
                                (Msvsmonlist.Count == 0))
                            {
                                Msvsmonlist.Add(info);
                                break;
                            }
                        }
                    }
                }
                else if (retval == WAIT_ABANDONED || retval == WAIT_TIMEOUT)
                {
                    break;
                }
            }

            if (pRetVal != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(pRetVal);
            }

            return retval;
        }

        /// <summary>
        /// Takes the single recorded answer, clears the list, and queries that host. Returns false
        /// when nothing was recorded or the transport is not a plain "ip:port".
        /// </summary>
        private bool GetMsvsmonInfo()
        {
            // The count is read outside the lock, then the entry is taken and cleared inside it.
            if (Msvsmonlist.Count > 0)
            {
                //Hard coded to only return the first element
                lock (_syncLock)
                {
                    NativeMethods.DBG_MSVSMON_RETURN msvsInfo = Msvsmonlist.First();
                    Msvsmonlist.Clear();
                    string[] sepIp = msvsInfo.RemoteTransport.Split(':');

                    // RemoteTransport = 10.25.170.106:4026 we need the shorter version 10.25.170.106
                    if ((sepIp.Length == 2) && (msvsInfo.MSVSPort != 0))
                    {
                        // Returns true once the query has run, even when UpdateControl found no
                        // server or no processes; those outcomes are reported through its own
                        // messages.
                        UpdateControl(sepIp[0], msvsInfo.MSVSPort.ToString());
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Numbering starts at 1. Any value without a case below shows the default "Unknown Error
        /// !!!" text.
        /// </summary>
        private enum Rtx64DbgMessage { MSVSMON_UNABLE_TO_CONNECT = 1, RTX64_UNABLE_TO_CONNECT, RTX64_NOT_STARTED, RTX64_UNABLE_TO_GET_PROCESSINFO, RTX64_NO_RTSS_PROCESSES, RTX64_NO_RTUNTIME };

        /// <summary>
        /// Builds the text from IpAddr for each message kind and shows it in a modal OK box. IpAddr
        /// is not used for RTX64_NO_RTUNTIME, so GetProcessList passes an empty string there.
        /// </summary>
        private void ShowMessageDialog(string IpAddr, Rtx64DbgMessage dbgmsg)
        {
            String Caption = "RTSS Attach Process";
            String msg = "Unknown Error !!!";

            switch (dbgmsg)
            {
                case Rtx64DbgMessage.MSVSMON_UNABLE_TO_CONNECT:
                {
                    msg = "Unable to connect to the Visual Studio Remote Debugger named '" + IpAddr.ToString() + "'. The RTX64 Visual Studio Debugger cannot connect to the remote computer.";
                    break;
                }
                case Rtx64DbgMessage.RTX64_UNABLE_TO_CONNECT:
                {
                    msg = "Unable to connect to the RTX64 Remote Debugger at '" + IpAddr.ToString() + "'. The RTX64 Visual Studio Debugger cannot connect to the remote computer.";
                    break;
                }
                case Rtx64DbgMessage.RTX64_NOT_STARTED:
                {
                    msg = "RennoLix RTX64 subsystem is not started on '" + IpAddr.ToString() + "'.";
                    break;
                }
                case Rtx64DbgMessage.RTX64_UNABLE_TO_GET_PROCESSINFO:
                {
                    msg = "RTX64 Remote Debugger unable to get RTSS processes from '" + IpAddr.ToString() + "'. The RTX64 Visual Studio Debugger cannot connect to the remote computer.";
                    break;
                }
                case Rtx64DbgMessage.RTX64_NO_RTSS_PROCESSES:
                {
                    msg = "RTX64 Remote Debugger found no RTSS processes running at '" + IpAddr.ToString() + "'.";
                    break;
                }
                case Rtx64DbgMessage.RTX64_NO_RTUNTIME:
                {
                    msg = "This feature requires a RTX64 version 4.0 Runtime or later.";
                    break;
                }
            }

            MessageBox.Show(msg, Caption, MessageBoxButton.OK);
        }

        /// <summary>
        /// Returns the named value from the 64-bit HKLM key as a string, or null when the value or
        /// key is missing or reading throws.
        /// </summary>
        private static string GetRegValue(string RegVal)
        {
            string regValue = null;

            try
            {
                using (RegistryKey localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                {
                    if (localKey != null)
                    {
                        using (RegistryKey rKey = localKey.OpenSubKey(@"Software\rennolix\RTX64"))
                        {
                            object value = rKey.GetValue(RegVal);
                            if (value != null)
                            {
                                regValue = value.ToString();
                            }
                            return regValue;
                        }
                    }
                }
            }
            catch (Exception)
            {
                return regValue;
            }

            return regValue;
        }

        /// <summary>
        /// Queries Rtx64FindService at IpAddress and fills the grid with the remote processes. It
        /// records IP and port for attaching, and sets MessageHasBeenDisplayed whenever it reports
        /// a problem.
        /// </summary>
        private void UpdateControl(string IpAddress, string Port)
        {
            // Defaults to 5 seconds. A RemoteDebuggerVSTimeSpan registry value such as "12.5"
            // replaces it, and the value is parsed as a double.
            double timeoutInSec = 5;

            string val = GetRegValue("RemoteDebuggerVSTimeSpan");
            if (!String.IsNullOrEmpty(val))
            {
                timeoutInSec = Convert.ToDouble(val);
            }

            Rtx64FindService RteFindRtssServiceObj = new Rtx64FindService(IpAddress, timeoutInSec);
            // The search runs on its own thread but is joined at once, so the calling UI thread
            // waits for it to finish.
            Thread findService = new Thread(RteFindRtssServiceObj.FindService);
            findService.Start();
            findService.Join();

            // A null URI means no service answered at this address.
            if (RteFindRtssServiceObj.GetRtxUri(IpAddress)== null)
            {
                ShowMessageDialog(IpAddress, Rtx64DbgMessage.RTX64_UNABLE_TO_CONNECT);
                MessageHasBeenDisplayed = true;
            }
            else if (RteFindRtssServiceObj.GetRemoteRtxStatus().Equals("STARTED", StringComparison.OrdinalIgnoreCase))
            {
                // Processes are fetched only when the remote status text equals "STARTED",
                // ignoring case. Any other status is reported as not started.
                RtDbg.RtDbgServiceRef.RtProcesses[] remoteProcesses = RteFindRtssServiceObj.GetRemoteRtxProcesses();
                if (remoteProcesses != null)
                {
                    if (ProcessDatagrid.Items.Count != 0)
                    {
                        ProcessDatagrid.Items.Clear();                      
                    }
                    
                    // IP and port are saved only on this path, so AttachButton_Click sends the
                    // values from the last host that returned a list.
                    RtProcesses.Clear();
                    MSVSComputerIP = IpAddress;
                    MSVSComputerPort = Port;

                    // Same check box rule as the local list: unchecked or indeterminate hides the
                    // listed names.
                    bool bShowAllProcesses = (ShowAllProcessesCheckBox.IsChecked.HasValue && ShowAllProcessesCheckBox.IsChecked.Value) ? true : false;

                    for (int index = 0; index < remoteProcesses.Length; ++index)
                    {
                        bool add = true;
                        if (!bShowAllProcesses)
                        {
                            foreach (string s in HiddenProcessList)
                            {
                                // The remote filter tests whether the name contains a hidden
                                // entry, not whether it ends with one.
                                if (remoteProcesses[index].ProcessName.ToLower().Contains(s.ToLower()))
                                {
                                    add = false;
                                    break;
                                }
                            }
                        }

                        // Remote rows go straight into the grid with isremote true and the remote
                        // Flags word. They are not added to RtProcesses.
                        if (add)
                            ProcessDatagrid.Items.Add(new RtProcessItem(remoteProcesses[index].ProcessName, remoteProcesses[index].ProcessId.ToString(), Convert.ToBoolean(remoteProcesses[index].IsDebugged), true, remoteProcesses[index].Flags));
                    }
                    this.InvalidateVisual();
                    // An empty grid after filtering is reported as no processes, even when every
                    // process was hidden by the filter.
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
            else
            {
                ShowMessageDialog(IpAddress, Rtx64DbgMessage.RTX64_NOT_STARTED);
                MessageHasBeenDisplayed = true;
            }

            // Disposed on every path except when an exception is thrown earlier, which then
            // propagates to the caller.
            RteFindRtssServiceObj.Dispose();
        }

        public static bool IsLocalIpAddress(string host)
        {
            try
            {
                IPAddress[] hostIPs = Dns.GetHostAddresses(host);
                IPAddress[] localIPs = Dns.GetHostAddresses(Dns.GetHostName());

                foreach (IPAddress hostIP in hostIPs)
                {
                    if (IPAddress.IsLoopback(hostIP)) return true;

                    foreach (IPAddress localIP in localIPs)
                    {
                        if (hostIP.Equals(localIP)) return true;
                    }
                }
            }
            catch
            {
            }

            // Resolution failures, such as an unknown name or an empty string, are swallowed and
            // treated as not local.
            return false;
        }
    }
}
