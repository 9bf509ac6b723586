/*
 * Finds remote debugger monitors on the network and lists them in a WPF grid, from which the user
 * picks one machine. When the control loads, a thread-pool task initializes native discovery and
 * starts it on a second task with a callback delegate. It then polls a shared change flag every
 * 100 ms and refreshes the grid whenever the flag is set. The native callback posts each
 * announcement to the UI thread, where NewItemInList adds or removes entries in a static list that
 * the grid uses as its items source. Unloading stops the polling loop, ends native discovery if it
 * is still running and clears the list, while the select button stores the chosen row and closes
 * the hosting form.
 */
namespace RTXDebuggerVSIX.RTX64AttachProcessDialog
{
    using EnvDTE;
    using EnvDTE80;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Threading;
    using Thread = System.Threading.Thread;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using static VSIXPackage_VS2015.RTX64AttachProcessDialog.RTX64WPFAttachProcessUserControl;
    using Microsoft.VisualStudio.Shell;

    /// <summary>
    /// Wraps one discovery result and derives the text shown for it. Two instances count as equal
    /// when their endpoint strings match, ignoring case, and that is how duplicates and bye
    /// messages are matched.
    /// </summary>
    public class RemoteAttachCPU
    {
        /// <summary>
        /// Record as it came from native discovery, except that NewItemInList may overwrite its IP
        /// field before the item is listed.
        /// </summary>
        internal NativeMethods.DBG_MSVSMON_RETURN
                            RawMachineInfo;

        private RemoteAttachCPU ()
        {
            RawMachineInfo = new NativeMethods.DBG_MSVSMON_RETURN ();
        }

        public RemoteAttachCPU (NativeMethods.DBG_MSVSMON_RETURN msvsmonInfo)
        {
            RawMachineInfo = msvsmonInfo;
        }

        public string
        DisplayRemoteAttachCPU
        {
            get {
                // A blank or whitespace-only computer name shows as Unknown; otherwise the row
                // shows the name, then " -- ", then the IP.
                if (string.IsNullOrWhiteSpace (RawMachineInfo.MSVSCompName))
                {
                    return "Unknown";
                }
                else
                {
                    return string.Format ("{0} -- {1}", RawMachineInfo.MSVSCompName,
                                                        RawMachineInfo.MSVSIp);
                }
            }
        }

        public string
        Details
        {
            get {
                if (string.IsNullOrWhiteSpace (RawMachineInfo.MSVSCompName))
                {
                    return "Unknown";
                }
                else
                {
                    string auth = "Windows";

                    // Authentication reads Windows only when the auth field equals "0"; any other
                    // value shows none.
                    if (string.Compare (RawMachineInfo.MSVSAuth,
                                        "0",
                                        StringComparison.CurrentCultureIgnoreCase) != 0)
                    {
                        auth = "none";
                    }

                    // Builds three lines, each ending in a newline: the address as IP:port, the
                    // authentication, and the architecture.
                    return string.Format ("Address:{0}:{1}\n",
                                          RawMachineInfo.MSVSIp,
                                          RawMachineInfo.MSVSPort)
                            + string.Format ("Authentication:{0}\n",
                                             auth)
                            + string.Format ("Architecture:{0}\n",
                                             RawMachineInfo.MsVSArch);
                }
            }
        }

        public override bool
        Equals (object obj)
        //--------------------
        {
            // An object of any other type, or null, is never equal.
            if (! (obj is RemoteAttachCPU))
            {
                return false;
            }

            RemoteAttachCPU item1 = obj as RemoteAttachCPU;

            // Only the endpoint is compared, case-insensitively under the current culture, so
            // name, IP and version play no part in matching.
            if (string.Compare (RawMachineInfo.MSVSEndPoint,
                                item1.RawMachineInfo.MSVSEndPoint,
                                StringComparison.CurrentCultureIgnoreCase) != 0)
            {
                return false;
            }

            return true;
        }

        public override int
        GetHashCode ()
        //--------------------------------------
        {
            return base.GetHashCode ();
        }
    }


    /// <summary>
    /// Interaction logic for FindRemoteMachines.xaml
    /// </summary>
    public partial class FindRemoteMachines : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Set by the select button to the grid's selected row, or null when no row is selected.
        /// </summary>
        public RemoteAttachCPU
                                    SelectedMachine = null;

        /// <summary>
        /// Set whenever the list changes and cleared once the grid has been refreshed. It is
        /// volatile because the polling loop reads it from a pool thread while the UI thread writes
        /// it.
        /// </summary>
        private static volatile bool
                                    ListHasChanged = false;

        /// <summary>
        /// Static, so it is shared by every instance; the static NewItemInList can reach the list
        /// only through this field.
        /// </summary>
        private static List<RemoteAttachCPU>
                                   _remoteCPUList = new List<RemoteAttachCPU> ();

        /// <summary>
        /// The four version flags are set from the DTE version prefix in the constructor, and
        /// NewItemInList uses them to filter machines.
        /// </summary>
        private static bool
                                    IsVS2015 = false;

        private static bool
                                    IsVS2017 = false;

        private static bool
                                    IsVS2019 = false;

        private static bool
                                    IsVS2022 = false;

        /// <summary>
        /// Set in Loaded; LoadDataGrid compares its dispatcher thread with the current thread to
        /// decide whether it must queue the update.
        /// </summary>
        private static System.Windows.Controls.UserControl
                                    thisControl = null;

        private volatile bool
                                    DiscoveryThreadExited = false;

        /// <summary>
        /// Kept in a field so the delegate stays reachable for as long as native code may call it.
        /// </summary>
        private volatile NativeMethods.pfnAddRemovecb
                                    functionDelegate = null;

        /// <summary>
        /// Holds the discovery task started in Loaded.
        /// </summary>
        private Task
                                    KeepListUpdated = null;

        /// <summary>
        /// Set to true by CleanupThreads once the list has been cleared.
        /// </summary>
        public volatile bool
                                    DiscoveryEnded = false;

        /// <summary>
        /// Automation object of the running IDE, read for its version. While it is null,
        /// NewItemInList does no version filtering.
        /// </summary>
        internal static DTE
                                    Dte = null;

        /// <summary>
        /// The form that hosts this control; the select button closes it.
        /// </summary>
        private System.Windows.Forms.Form
                                    ParentWindow = null;

        /// <summary>
        /// This is the native add and remove callback, run on the UI thread. A bye message removes
        /// the matching endpoint. Any other message adds the machine if it is new, matches the
        /// running version, and has an IP taken from its transport.
        /// </summary>
        public static void
        NewItemInList (NativeMethods.DBG_MSVSMON_RETURN retvar,
                       [MarshalAs (UnmanagedType.Bool)] bool isByeMessage)
        {
            // Wrapping the record first lets the endpoint-based Equals serve both the removal and
            // the duplicate check.
            RemoteAttachCPU newItem = new RemoteAttachCPU (retvar);

            if (isByeMessage)
            {
                // Only the first entry with a matching endpoint is removed, and a bye for an
                // unknown endpoint changes nothing. The break is needed because going on
                // enumerating a List after Remove would throw.
                foreach (RemoteAttachCPU item in _remoteCPUList)
                {
                    if (item.Equals (newItem))
                    {
                        _remoteCPUList.Remove (item);
                        ListHasChanged = true;
                        break;
                    }
                }
            }
            else
            {
                if (_remoteCPUList.Any (x => x.Equals (newItem))) // uses the Equals method above.
                {
                    return;
                }

                // Without a DTE no version filter applies. With one, the msvsmon version must
                // contain "17", "16", "15" or "14" for the matching running version. Because this
                // is a substring test, "14" also matches inside a longer string such as "1.14".
                if (Dte != null)
                {   // Only include this entry if it was from a msvsmon same as our connected version.
                    // Versions  17 for VS2022 : 16 for VS2019 : 15 for VS2017 : 14 for  VS2015.
                    if ((newItem.RawMachineInfo.MSVSVersion.Contains ("17") &&
                         IsVS2022)
                     ||
                        (newItem.RawMachineInfo.MSVSVersion.Contains ("16") &&
                         IsVS2019)
                     ||
                        (newItem.RawMachineInfo.MSVSVersion.Contains ("15") &&
                         IsVS2017)
                     ||
                        (newItem.RawMachineInfo.MSVSVersion.Contains ("14") &&
                         IsVS2015)
                     )
                    { 
                        // keep going
                    }
                    else
                    {
                        return;
                    }
                }

                // The transport is split on colons and the part before the first colon becomes the
                // shown IP, so "host:4026" gives "host". A transport with no colon leaves MSVSIp
                // as it was received.
                if (newItem.RawMachineInfo.RemoteTransport.Contains (":"))
                {
                    string[] parser =
                                newItem.RawMachineInfo.RemoteTransport.Split (':');

                    if (parser != null)
                    {
                        newItem.RawMachineInfo.MSVSIp = parser[0];
                    }
                }

                // New machines go to the end of the list, and the flag tells the polling loop to
                // refresh the grid.
                _remoteCPUList.Add (newItem);
                ListHasChanged = true;
            }
        }

        /// <summary>
        /// Runs on a pool task started from Loaded. It starts the native discovery call on another
        /// task, polls until CleanupThreads clears DoNotExitThread, and then waits for that task.
        /// </summary>
        public async Task
        BuildAndUpdateRemoteMachineListAsync ()
        //------------------------------------------
        {
            // While this flag is false, CleanupThreads calls UtilEndWSDiscovery to end the
            // discovery that this method starts.
            DiscoveryThreadExited = false;

            uint retVal = 0;

            // If initialization fails, DiscoveryThreadExited is set before the method returns, so
            // CleanupThreads will not call the end routine.
            retVal = NativeMethods.UtilInitWSDiscovery ();

            // A non-zero return is an error code and is shown to the user.
            if (retVal != 0)
            {
                DiscoveryThreadExited = true;
                MessageBox.Show (string.Format ("Error initializing the Remote Machines find routine: {0}", retVal));
                return;
            }

            Task readTask = Task.Run ((Action) delegate {
                // Runs on its own task so the polling loop below keeps going while the native call
                // is in progress. It passes the delegate created in the constructor.
                retVal = NativeMethods.UtilStartWSDiscovery (functionDelegate);
                if (retVal != 0)
                {
                    MessageBox.Show (string.Format ("Error finding machines over the network error: {0}", retVal));
                }
            });

            // The loop ends only after CleanupThreads sets DoNotExitThread to false.
            while (DoNotExitThread)
            {
                if (ListHasChanged)
                {   // dataGrids crash if they don't pulse thread on their own thread...
                    LoadDataGrid ();
                }

                // Sleeping for 100 ms means the flag is checked at most ten times a second.
                Thread.Sleep (100);
            }

            await readTask;

            // Set only after the native task finishes, so a CleanupThreads call made before then
            // still calls the end routine.
            DiscoveryThreadExited = true;
        }

        /// <summary>
        /// The getter returns the shared static list; the setter replaces it and raises a change
        /// notification.
        /// </summary>
        public List<RemoteAttachCPU>
        RemoteCPUList
        {
            get { return _remoteCPUList; }

            set {
                _remoteCPUList = value;
                OnPropertyChanged ("RemoteCPUList");
            }
        }

        /// <summary>
        /// The polling loop runs while this is true; CleanupThreads sets it to false.
        /// </summary>
        private volatile bool DoNotExitThread = true;

        /// <summary>
        /// Takes the hosting form so that the select button can close it.
        /// </summary>
        public FindRemoteMachines (System.Windows.Forms.Form parent)
        //----------------------------------------------
        {
            ParentWindow = parent;

            InitializeComponent ();

            RemoteCPUList = new List<RemoteAttachCPU> ();
            // For example, a DTE version of "16.0" sets only IsVS2019. A version that matches none
            // of the four prefixes leaves all four flags false, so NewItemInList then rejects
            // every machine while a DTE exists.
            Dte = (DTE) Package.GetGlobalService (typeof (DTE));
            IsVS2015 = Dte.Version.StartsWith ("14.0");
            IsVS2017 = Dte.Version.StartsWith ("15.0");
            IsVS2019 = Dte.Version.StartsWith ("16.0");
            IsVS2022 = Dte.Version.StartsWith ("17.0");

            try
            {
                // The grid shows the very list object that NewItemInList changes. A plain List
                // raises no change events, so LoadDataGrid must refresh the grid's items itself.
                RemoteMachinesDataGrid.ItemsSource = RemoteCPUList;
            }
            catch (Exception)
            {
                MessageBox.Show ("A synchronization issue occurred  when trying to retrieve a list of clients.\n Please close and reopen this dialog.");
            }

            // Created here in the constructor, before Loaded starts discovery, so the native side
            // is never given a null callback. Native code calls it on a discovery thread, so it
            // posts the change to the UI thread, where the grid reads the list.
            functionDelegate = (retvar, isByeMessage) => ThreadHelper.Generic.BeginInvoke (() => NewItemInList (retvar, isByeMessage));

            GC.KeepAlive (functionDelegate);
        }

        /// <summary>
        /// Runs on Unload. It first stops the polling loop, then ends native discovery unless the
        /// discovery method has already marked it exited, and then empties the list and sets
        /// DiscoveryEnded.
        /// </summary>
        public void CleanupThreads ()
        //---------------------------
       {
            DoNotExitThread = false;

            uint retVal = 0;

            if (! DiscoveryThreadExited) // have to signal to get recalled...
            {
                if ((retVal = NativeMethods.UtilEndWSDiscovery ()) != 0)
                {
                    MessageBox.Show (string.Format ("Error ending discovery of Remote Machines, error: {0}", retVal));
                }
            }

            // Clearing in place also empties the grid's items source, because both refer to the
            // same list.
            RemoteCPUList.Clear ();
            DiscoveryEnded = true;
        }

        /// <summary>
        /// Called from the polling loop on a pool thread. Off the control's dispatcher thread, it
        /// queues the update to the UI thread and returns, so the grid is only changed there. The
        /// queued path also swaps the grid and the no-connections label and updates the count,
        /// while the direct path only toggles the grid.
        /// </summary>
        private void LoadDataGrid ()
        //-------------------------
        {
            try
            {
                // thisControl is set in Loaded before the polling task is started.
                if (thisControl.Dispatcher.Thread != Thread.CurrentThread)
                {
                // We're writing into a xaml control from a worker thread. 
                ThreadHelper.Generic.BeginInvoke (delegate {
                        if (RemoteCPUList.Count == 0)
                        {
                            RemoteMachinesDataGrid.Visibility = Visibility.Hidden;
                            NoConnections.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            RemoteMachinesDataGrid.Visibility = Visibility.Visible;
                            NoConnections.Visibility = Visibility.Hidden;
                        }
                        // For example, two listed machines give "Found 2 connections".
                        SearchingLabel.Content = string.Format ("Found {0} connections", RemoteCPUList.Count);

                        OnPropertyChanged ("RemoteMachinesDataGrid");
                        RemoteMachinesDataGrid.Items.Refresh ();

                        // The flag is cleared only after the queued refresh has run, so until then
                        // each 100 ms poll can queue another refresh.
                        ListHasChanged = false;
                    }
                );
                // exiting thread, we're on a background thread.. so return..
                return;
            }

        //
        // program flow should only reach here on the main thread, safe to bang on the dialog...
        //
            if (RemoteCPUList.Count == 0) // Turn off the datagrid visibility, invoking a hiding notice.
            {
                RemoteMachinesDataGrid.Visibility = Visibility.Hidden;
            }
            else
            {
                RemoteMachinesDataGrid.Visibility = Visibility.Visible;
            }
            OnPropertyChanged ("RemoteMachinesDataGrid");
            RemoteMachinesDataGrid.Items.Refresh ();
            ListHasChanged = false;
            }
            catch (Exception)
            {
                // Any exception thrown while checking threads or updating on the direct path is
                // reported with the same message.
                MessageBox.Show ("A synchronization issue occurred when trying to retrieve a list of clients.\n"
                                +"Please close and reopen this dialog.");
            }
        }

        /// <summary>
        /// Records this control for the thread check and marks the list as changed, so the first
        /// poll updates the grid even before any machine arrives. It then starts discovery on a
        /// pool task.
        /// </summary>
        private void RemoteMachinesUserControl_Loaded (object sender, RoutedEventArgs e)
        //-------------------------------------------------------------------
        {
            thisControl = this;

            ListHasChanged = true;

            KeepListUpdated = Task.Run (()=> BuildAndUpdateRemoteMachineListAsync ());
        }

        private void RemoteMachinesUserControl_UnLoaded (object sender, RoutedEventArgs e)
        //---------------------------------------------------------------------
        {   // Called everytime a new search is initiated.
            CleanupThreads ();
        }

        public
        event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// When no name is passed, CallerMemberName supplies the caller's member name; every call
        /// here passes an explicit name.
        /// </summary>
        private void
        OnPropertyChanged ([CallerMemberName] string propertyName = "")
        //----------------
        {
            PropertyChanged?.Invoke (this, new PropertyChangedEventArgs (propertyName));
        }

        private void RemoteMachinesDataGrid_RowDetailsVisibilityChanged (object sender, DataGridRowDetailsEventArgs e)
        //-----------------------------------------------------------------------------------
        {
        }

        private void SelectThisMachineButton_Click (object sender, RoutedEventArgs e)
        //-----------------------------------------------------------------
        {
            try
            {
                // The "as" cast gives null when no row is selected; the form closes either way.
                SelectedMachine = RemoteMachinesDataGrid.SelectedItem as RemoteAttachCPU;
                ParentWindow.Close ();
            }
            catch (Exception)
            {
                MessageBox.Show ("A synchronization issue occurred  when trying to retrieve a list of clients.\n"
                                + "Please close and reopen this dialog.");
            }
        }
    }
}
