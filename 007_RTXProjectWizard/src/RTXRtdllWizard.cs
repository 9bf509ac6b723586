using Microsoft.VisualStudio.TemplateWizard;

namespace RTXProjectWizard
{
    /// <summary>
    /// The DLL wizard class.
    /// </summary>
    public class RTXRtdllWizard : RTXProjectWizard
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RTXRtdllWizard"/> class.
        /// </summary>
        public RTXRtdllWizard() : base()
        {
            // Base RunStarted reads this static field to add the DLL-only placeholders, such as
            // the export function and the DLL class.
            Wizard = WizardType.Rtdll;
        }
    }

}
