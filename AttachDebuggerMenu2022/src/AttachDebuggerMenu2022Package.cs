/*
 * Registers a Visual Studio package that can load in the background. Its asynchronous
 * initialization creates the attach command's menu handler and then registers the
 * toolkit-attributed commands.
 */
using Community.VisualStudio.Toolkit;
using Microsoft.VisualStudio.Shell;
using System;
using System.Runtime.InteropServices;
using System.Threading;
using Task = System.Threading.Tasks.Task;

namespace VSIXPackage_VS2015
{
    [PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
    [InstalledProductRegistration("#110", "#112", "1.0", IconResourceID = 400)]
    [ProvideMenuResource("Menus.ctmenu", 1)]
    [Guid(PackageGuidString)]
    public sealed class AttachDebuggerMenu2022Package : ToolkitPackage
    {
        /// <summary>
        /// Same GUID text as the attach command's CommandSet field.
        /// </summary>
        public const string PackageGuidString = "8defbba8-a940-4813-a592-1da137a6d012";

        protected override async Task InitializeAsync(CancellationToken cancellationToken, IProgress<ServiceProgressData> progress)
        {
            // Builds the singleton menu command, which uses this package as its service provider.
            RTX64AttachCommand.Initialize(this);
            base.Initialize();

            await this.RegisterCommandsAsync();
        }


    }
}
