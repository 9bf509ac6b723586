/*
 * Hosts the WPF remote-machine finder in a resizable Windows Forms dialog through an ElementHost.
 * The constructor stores the form in a static property and builds the layout, which creates the
 * finder control with this form as its parent so that the finder can close it. The host starts at
 * no more than 400 by 500, limited further by the screen's working area, and the client area takes
 * the host's size. F1 help requests are caught in WndProc, which opens a help topic or reports
 * that it could not.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Forms;
using System.Windows.Forms.Integration;       //ElementHost.

namespace RTXDebuggerVSIX.RTX64AttachProcessDialog
    {
    /// <summary>
    /// A Windows Form to service the call for a list of connected applications
    /// in the Visual studio attach to proccess dialogue. Uses HostElement to
    /// wrap the WPF interface control.
    /// </summary>
    public class RTX64FindRemoteMachineDialog : System.Windows.Forms.Form
        {
        // F1 arrives as WM_HELP.
        private const int        WM_HELP = 0x0053;

        private System.ComponentModel.IContainer 
                                             components;

        public string RemoteMachineSelected { get; private set; }

        /// <summary>
        /// Static, so each new dialog's host replaces the one held before.
        /// </summary>
        public static ElementHost           ElementHost1       = null;
        public FindRemoteMachines           FindRemoteMachinesUseControl = null;
        /// <summary>
        /// Always refers to the most recently constructed dialog.
        /// </summary>
        public static RTX64FindRemoteMachineDialog     
                                            MainWindow         { get; set; }

        // Constructor
        public RTX64FindRemoteMachineDialog ()
            //---------------------------------
            {
            MainWindow = this;
            InitializeComponent ();
            }

        protected override void WndProc (ref Message m)
        //---------------------------------------------
            {
            // Only WM_HELP is handled here, and it is not passed on to the base, so default help
            // handling does not run as well. Every other message goes to base.WndProc.
            switch (m.Msg)
                {
                case WM_HELP:
                    ShowHelp ();
                    break;

                default:
                    base.WndProc (ref m);
                    break;

                }
            }

        /// <summary>
        /// A false return and an exception both show the same error box, so the user sees one
        /// message whichever way opening the topic fails. The topic id is passed as a string.
        /// </summary>
        private static void ShowHelp ()
        //-------------------------------
            {
            try
                {
                if (!RennoLix.RTX64.Utility.Utility.OpenSDKHelpTopic ((4001082).ToString ()))
                    System.Windows.Forms.MessageBox.Show (RennoLix.RTX64.Utility.Utility.OpenHelpTopicFailureMessage,
                                          "RTX64 Attach to process",
                                          System.Windows.Forms.MessageBoxButtons.OK,
                                          System.Windows.Forms.MessageBoxIcon.Error);
                }
            catch (Exception)
                {
                System.Windows.Forms.MessageBox.Show (RennoLix.RTX64.Utility.Utility.OpenHelpTopicFailureMessage,
                                        "RTX64 Attach to process",
                                        System.Windows.Forms.MessageBoxButtons.OK,
                                        System.Windows.Forms.MessageBoxIcon.Error);
                }

            }

        protected override void Dispose (bool disposing)
        //----------------------------
            {
            // Components are disposed only on an explicit dispose, not from a finalizer, and only
            // if they were ever created.
            if (disposing && (components != null))
                {
                components.Dispose ();
                }

            base.Dispose (disposing);
            }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent ()
        //---------------------------------
            {
            RTX64FindRemoteMachineDialog.ElementHost1 = new System.Windows.Forms.Integration.ElementHost ();
            this.FindRemoteMachinesUseControl = new FindRemoteMachines (this);
            this.SuspendLayout ();
            //
            // ElementHost1
            //
            RTX64FindRemoteMachineDialog.ElementHost1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom |
                                                               System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            RTX64FindRemoteMachineDialog.ElementHost1.Location = new System.Drawing.Point (0, 0);
            RTX64FindRemoteMachineDialog.ElementHost1.Name = "ElementHost1";

            // The working area of the screen holding this form bounds the maximum size at 5 pixels
            // narrower and 25 pixels shorter; for example, a 1920 by 1040 working area gives a
            // maximum of 1915 by 1015.
            System.Drawing.Rectangle screen = Screen.GetWorkingArea (this);
            this.MinimumSize = new System.Drawing.Size (405, 525);
            this.MaximumSize = new System.Drawing.Size (screen.Width - 5, screen.Height - 25);

            // The host is 400 by 500 unless the maximum is smaller. For example, a working-area
            // height of 500 gives a maximum height of 475, and the host is then 475 high.
            RTX64FindRemoteMachineDialog.ElementHost1.Size = new System.Drawing.Size (Math.Min (400, this.MaximumSize.Width), 
                                                                                      Math.Min (500, this.MaximumSize.Height));
            RTX64FindRemoteMachineDialog.ElementHost1.TabIndex = 0;
            RTX64FindRemoteMachineDialog.ElementHost1.Text = "ElementHost1";
            RTX64FindRemoteMachineDialog.ElementHost1.Child = this.FindRemoteMachinesUseControl;
            
            //
            // DialogBox
            //
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.StartPosition   = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text            = "Remote Connections";
            // The client area matches the host. Because the host is anchored on all four sides, it
            // resizes with the form.
            this.ClientSize      = RTX64FindRemoteMachineDialog.ElementHost1.Size;
            this.Controls.Add (RTX64FindRemoteMachineDialog.ElementHost1);
            this.Name            = "FindRemoteConnections";
            this.Icon            = RTXDebuggerVSIX.Properties.Resources.Debugger;
            // Windows Forms shows the title-bar help button only when both the maximize and
            // minimize boxes are turned off, as they are below.
            this.HelpButton      = true;
            this.MaximizeBox     = false; // Avoid the 'restore' to full screen button
            this.MinimizeBox     = false; // avoid the minimize button.
            // Passing false resumes layout without forcing a layout pass at once.
            this.ResumeLayout(false);
            }

        #endregion
        }
    }
