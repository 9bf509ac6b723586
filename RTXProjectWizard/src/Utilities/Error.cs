using System;
using System.Text;
using System.Windows.Forms;

namespace RTXProjectWizard.Utilities
{
    /// <summary>
    /// Reports the wizard's errors to the user.
    /// </summary>
    public static class Error
    {
        public static void DisplayError(string message)
        {
            MessageBox.Show(message, "RTX64 Project Wizard", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// The exception's message followed by those of its inner exceptions, one a line.
        /// </summary>
        public static string GetExtendedExceptionMessage(Exception exception)
        {
            var message = new StringBuilder(exception.Message);
            for (Exception inner = exception.InnerException; inner != null; inner = inner.InnerException)
            {
                message.AppendLine().Append(inner.Message);
            }
            return message.ToString();
        }
    }
}
