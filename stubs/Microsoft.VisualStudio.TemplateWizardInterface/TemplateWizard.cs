// Stand-in for Microsoft.VisualStudio.TemplateWizardInterface, which NuGet does not serve here: the
// interface the IDE calls a project template's wizard through, and the exceptions that stop it.
using System;
using System.Collections.Generic;
using EnvDTE;

namespace Microsoft.VisualStudio.TemplateWizard
{
    /// <summary>
    /// How the IDE runs the template.
    /// </summary>
    public enum WizardRunKind
    {
        AsNewItem,
        AsNewProject,
        AsMultiProject,
    }

    /// <summary>
    /// A template wizard: the IDE calls RunStarted before it creates the project, ShouldAddProjectItem
    /// for each file of the template, the Finished methods as it goes and RunFinished at the end.
    /// </summary>
    public interface IWizard
    {
        void BeforeOpeningFile(ProjectItem projectItem);

        void ProjectFinishedGenerating(Project project);

        void ProjectItemFinishedGenerating(ProjectItem projectItem);

        void RunFinished();

        void RunStarted(object automationObject, Dictionary<string, string> replacementsDictionary, WizardRunKind runKind, object[] customParams);

        bool ShouldAddProjectItem(string filePath);
    }

    /// <summary>
    /// Thrown by a wizard to stop the template and undo what it did.
    /// </summary>
    public class WizardBackoutException : Exception
    {
        public WizardBackoutException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// Thrown by a wizard when the user cancels it.
    /// </summary>
    public class WizardCancelledException : Exception
    {
        public WizardCancelledException(string message)
            : base(message)
        {
        }
    }
}
