namespace RTXProjectWizard
{
    using System.Windows.Controls;

    /// <summary>
    /// A flat button of the wizard: a rectangle with its text on top.
    /// </summary>
    public partial class ButtonUserControl : UserControl
    {
        public ButtonUserControl()
        {
            InitializeComponent();
        }

        public string Text
        {
            get { return TxtBlock.Text; }
            set { TxtBlock.Text = value; }
        }
    }
}
