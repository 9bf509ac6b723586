/*
 * Hosts a WPF attach-process control inside a resizable Windows Forms dialog. Its properties carry
 * values between the command handler and the dialog: the handler sets VisualStudioVersion and
 * Rtx64IsRuntimeInstalled before ShowDialog and reads the process id, name and remote machine
 * values after an OK result. The size is bounded below by 615 by 425 and above by the screen
 * working area minus 5 by 25, so a 1024 by 768 area allows at most 1019 by 743. Static fields
 * expose the most recently constructed dialog and its host.
 */
using System;
using System.Windows.Forms;
using System.Windows.Input;
using System.Linq;
using RennoLix.RTX64.Utility;
using Utility = RennoLix.RTX64.Utility.Utility;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;

namespace VSIXPackage_VS2015.RTX64AttachProcessDialog
{
    /// <summary>
    /// Summary description for RTX64AttachProcessDialog.
    /// </summary>
    public class RTX64AttachProcessDialog : System.Windows.Forms.Form
    {        
        private const Int32 WM_HELP = 0x0053;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        public static System.Windows.Forms.Integration.ElementHost ElementHost1;
        
        public string VisualStudioVersion { get; set;}
        public string Rtx64Pid { get; set; }
        public string Rtx64ProcessName { get; set; }
        public string Rtx64RemoteMachineName { get; set; }
        public string Rtx64RemoteMachinePort { get; set; }
        public bool Rtx64IsRemote { get; set; }
        public bool Rtx64IsRuntimeInstalled { get; set; }

        public static RTX64AttachProcessDialog MainWindow { get; set; }
        public RTX64AttachProcessDialog()
        {
            // Each new dialog replaces this static reference, so it points to the latest instance
            // even after that instance is disposed.
            MainWindow = this;

            // Assigned before InitializeComponent, so both delegates are already set when the
            // hosted control is created with this form.
            SetCursorToWait = SetCursorToWaitMethod;
            SetCursorToArrow = SetCursorToArrowMethod;
            InitializeComponent();
        }
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_HELP)
            {
                ShowHelp();
                // Returning without calling base.WndProc keeps the form's default help processing
                // from also running.
                return;
            }
            //for all other cases, call the base class method
            base.WndProc(ref m);
        }

        public delegate void SetCursor();
        public SetCursor SetCursorToWait;
        public SetCursor SetCursorToArrow;

        public void SetCursorToWaitMethod()
        {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            this.UseWaitCursor = true;
            // Update repaints immediately, so the cursor change shows before any blocking work
            // that follows.
            this.Update();
        }

        public void SetCursorToArrowMethod()
        {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Arrow;
            this.UseWaitCursor = false;
            this.Update();
        }

        private static void ShowHelp()
        {
            // A false result and an exception from the helper both lead to the same error message.
            try
            {
                if (!Utility.OpenSDKHelpTopic(4001029.ToString()))
                {
                    MessageBox.Show(Utility.OpenHelpTopicFailureMessage,
                        "RTX64 Attach to process",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }
            }
            catch (Exception)
            {
                MessageBox.Show(Utility.OpenHelpTopicFailureMessage,
                    "RTX64 Attach to process",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, and the null check keeps disposal from
            // failing.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ElementHost1 = new System.Windows.Forms.Integration.ElementHost();
            RTX64WPFAttachProcessUserControl rtx64UserControl = new RTX64WPFAttachProcessUserControl(this);
            SuspendLayout();
            // ElementHost1
            ElementHost1.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right));
            ElementHost1.Location = new System.Drawing.Point(0, 0);
            ElementHost1.Name = "ElementHost1";
            Rectangle screenBounds = Screen.GetWorkingArea(this);
            MinimumSize = new Size(615, 425);
            MaximumSize = new Size(screenBounds.Width - 5, screenBounds.Height - 25);
            ElementHost1.Size = new Size(Math.Min(610, MaximumSize.Width), Math.Min(400, MaximumSize.Height));
            ElementHost1.TabIndex = 0;
            ElementHost1.Text = "ElementHost1";
            ElementHost1.Child = rtx64UserControl;

            // Interactive window
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Attach to RTSS Process";
            ClientSize = ElementHost1.Size;
            Controls.Add(ElementHost1);
            Name = "RtssAttachToProcess";
            Icon = RTXDebuggerVSIX.Properties.Resources.Debugger;
            HelpButton = true;
            MaximizeBox = false;
            MinimizeBox = false;
            ResumeLayout(false);
        }
        #endregion
    }
}
