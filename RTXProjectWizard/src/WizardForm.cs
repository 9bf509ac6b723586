/*
 * Hosts a WPF wizard user control inside a sizable Windows Forms tool window, fitting the host to
 * the screen working area and exposing the form through the static MainWindow property.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows;

namespace RTXProjectWizard
{
    /// <summary>
    /// Wizard form container.
    /// </summary>
    public class WizardForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// The main window
        /// </summary>
        public static System.Windows.Forms.Form MainWindow { get; set; }
        /// <summary>
        /// The element host1
        /// </summary>
        public static ElementHost ElementHost1;
        /// <summary>
        /// The rtsss application wizard user user control1
        /// </summary>
        public RTSSApplicationWizardUserUserControl RTSSApplicationWizardUserControl1; 
        /// <summary>
        /// Initializes a new instance of the <see cref="WizardForm"/> class.
        /// </summary>
        public WizardForm()
        {
            // Sizes the host to at most 786x570, less on small screens: a 700x500 working area
            // gives 695x475, which also becomes the client size.
            InitializeComponent();
            // Static, so each newly constructed form replaces the previous one here.
            WizardForm.MainWindow = this;
        }

        /// <summary>
        /// Initializes the component.
        /// </summary>
        private void InitializeComponent()
        {
            ElementHost1 = new System.Windows.Forms.Integration.ElementHost();
            RTSSApplicationWizardUserControl1 = new RTSSApplicationWizardUserUserControl();
            SuspendLayout();
            // 
            // elementHost1
            // 
            ElementHost1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            ElementHost1.Location = new System.Drawing.Point(0, 0);
            ElementHost1.Name = "ElementHost1";
            System.Drawing.Rectangle screenSize = System.Windows.Forms.Screen.GetWorkingArea(this);
            ElementHost1.Size = new System.Drawing.Size(Math.Min(786, screenSize.Width - 5), Math.Min(570, screenSize.Height - 25));
            MinimumSize = new System.Drawing.Size(600, 400);
            MaximumSize = new System.Drawing.Size(screenSize.Width - 5, screenSize.Height - 25);
            ElementHost1.TabIndex = 0;
            ElementHost1.Text = "elementHost1";
            ElementHost1.Child = RTSSApplicationWizardUserControl1;
            // 
            // WizardForm
            // 
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            ClientSize = ElementHost1.Size;
            Controls.Add(ElementHost1);
            Name = "WizardForm";
            ResumeLayout(false);
        }
    }
}
