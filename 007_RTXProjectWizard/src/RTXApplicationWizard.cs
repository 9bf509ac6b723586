using Microsoft.VisualStudio.TemplateWizard;

namespace RTXProjectWizard
{
    /// <summary>
    /// The application wizard class.
    /// </summary>
    public class RTXApplicationWizard : RTXProjectWizard
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RTXApplicationWizard"/> class.
        /// </summary>
        public RTXApplicationWizard() : base()
        {
            // Base RunStarted reads this static field to pick the banner and the application-only
            // placeholders, so it must be set before the IDE calls RunStarted.
            Wizard = WizardType.RTSSApplication;
        }
    }
}
