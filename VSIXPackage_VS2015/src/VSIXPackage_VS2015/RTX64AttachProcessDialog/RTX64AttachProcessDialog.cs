using System;
using System.Windows.Forms;
using RennoLix.RTX64.Utility;
using RTXDebuggerVSIX.Properties;

namespace VSIXPackage_VS2015.RTX64AttachProcessDialog
{
    public class RTX64AttachProcessDialog : Form
    {
        public delegate void RTX64CursorDelegate();

        private const int WM_HELP = 0x53;

        private System.ComponentModel.IContainer components;

        public static System.Windows.Forms.Integration.ElementHost ElementHost1;

        public RTX64CursorDelegate SetCursorToWait;
        public RTX64CursorDelegate SetCursorToArrow;

        public string VisualStudioVersion { get; set; }

        public string Rtx64Pid { get; set; }

        public string Rtx64ProcessName { get; set; }

        public string Rtx64RemoteMachineName { get; set; }

        public string Rtx64RemoteMachinePort { get; set; }

        public bool Rtx64IsRemote { get; set; }

        public bool Rtx64IsRuntimeInstalled { get; set; }

        public static RTX64AttachProcessDialog MainWindow { get; set; }

        /// <summary>
        /// Constructor for the RTX64AttachProcessDialog class
        /// </summary>
        public RTX64AttachProcessDialog()
        {
            // MainWindow and ElementHost1 are static, so the most recently constructed dialog
            // replaces any earlier one.
            MainWindow = this;
            // Delegates are bound before InitializeComponent because the WPF control receives this
            // form during construction and may invoke them.
            SetCursorToWait = SetCursorToWaitMethod;
            SetCursorToArrow = SetCursorToArrowMethod;
            InitializeComponent();
        }

        /// <summary>
        /// Method that responds to the user message about the form help.
        /// </summary>
        /// <param name="m">WM_HELP message</param>
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                // WM_HELP arrives from F1 or the caption help button; it is handled here and not
                // passed to base, so default help processing never runs.
                case WM_HELP:
                    ShowHelp();
                    break;

                default:
                    base.WndProc(ref m);
                    break;
            }
        }

        /// <summary>
        /// This is a hack work-around to combat the fact that the WPF Window has no
        /// provision to set the Wait Cursor like the original Winform once had.
        /// </summary>
        public void SetCursorToWaitMethod()
        {
            // Force Wait Cursor
            Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            this.UseWaitCursor = true;
            // Update repaints at once so the cursor change shows before the caller starts blocking
            // work on the UI thread.
            Update();
        }

        /// <summary>
        /// This is a hack work-around to combat the fact that the WPF Window has no
        /// provision to set the Wait Cursor like the original Winform once had.
        /// </summary>
        public void SetCursorToArrowMethod()
        {
            // Restore Arrow Cursor
            Cursor.Current = System.Windows.Forms.Cursors.Arrow;
            this.UseWaitCursor = false;
            Update();
        }

        /// <summary>
        /// Method to show help in response to the WndProc Help message.
        /// </summary>
        private static void ShowHelp()
        {
            try
            {
                // This dialog handles RTSS and RT processes and so the page for 
                // 'Attaching to an RT Process' is opened.
                if (!Utility.OpenSDKHelpTopic(4001029.ToString()))
                {
                    MessageBox.Show(Utility.OpenHelpTopicFailureMessage, "RTX64 Attach to process",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception)
            {
                MessageBox.Show(Utility.OpenHelpTopicFailureMessage, "RTX64 Attach to process",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ElementHost1 = new System.Windows.Forms.Integration.ElementHost();

            RTX64WPFAttachProcessUserControl RTX64WPFAttachProcessUserControl = new RTX64WPFAttachProcessUserControl(this);

            // Suspend the layout logic for the form while the child controls are being updated.
            SuspendLayout();

            ElementHost1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                         | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            ElementHost1.Location = new System.Drawing.Point(0, 0);
            ElementHost1.Name = "ElementHost1";
            
            // Create Maximum size
            var screenBounds = Screen.GetWorkingArea(this);
            MinimumSize = new System.Drawing.Size(615, 425);
            MaximumSize = new System.Drawing.Size(screenBounds.Width - 5, screenBounds.Height - 25);
            ElementHost1.Size = new System.Drawing.Size(Math.Min(610, MaximumSize.Width), Math.Min(400, MaximumSize.Height));

            ElementHost1.TabIndex = 0;
            ElementHost1.Text = "ElementHost1";
            ElementHost1.Child = RTX64WPFAttachProcessUserControl;

            // Making sizable true allow display when remote parameters enabled.  Does allow resizing in debug session.
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Attach to RTSS Process";
            ClientSize = ElementHost1.Size;
            Controls.Add(ElementHost1);
            Name = "RtssAttachToProcess";
            Icon = Resources.Debugger;
            HelpButton = true;
            MaximizeBox = false;
            MinimizeBox = false;
            // Resume the layout logic for the form.
            ResumeLayout(false);
        }
    }
}
