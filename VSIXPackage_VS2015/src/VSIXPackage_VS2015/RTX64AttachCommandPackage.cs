/*
 * Visual Studio package that loads the menu resource and, in Initialize, registers the attach
 * command before the base initialization runs.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace VSIXPackage_VS2015
{
    [PackageRegistrationAttribute(UseManagedResourcesOnly = true)]
    [InstalledProductRegistrationAttribute("#110", "#112", "1.0", IconResourceID = 400)]
    [ProvideMenuResource("Menus.ctmenu", 1)]
    [Guid(RTX64AttachCommandPackage.PackageGuidString)]
    public sealed class RTX64AttachCommandPackage : Package
    {
        public const string PackageGuidString = "4c9ab717-f013-40fe-b3c3-63c486db45f8";

        public RTX64AttachCommandPackage()
        {
        }

        /// <summary>
        /// The command service that RTX64AttachCommand asks for is obtained through this package,
        /// so registration happens here.
        /// </summary>
        protected override void Initialize()
        {
            RTX64AttachCommand.Initialize(this);
            base.Initialize();
        }
    }
}
