/*
 * Checks the attach command's private runtime-version rule and the remote service client in both
 * packages, reaching each type by reflection through the package's own assembly. The static
 * constructor points Mono's registry emulation at a fresh temporary folder before any test touches
 * Registry. Each theory runs once per entry of Packages.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The attach command's runtime rule in both extensions, read from Mono's registry moved to a
    /// temporary folder, and their remote debug service client.
    /// </summary>
    public class AttachCommandTests
    {
        /// <summary>
        /// A static constructor runs before Packages is read or any test instance is made, so every
        /// registry access in this class already sees the redirected store.
        /// </summary>
        static AttachCommandTests()
        {
            // The "N" format gives a hyphen-free GUID, so each test run gets its own empty folder
            // and keys from earlier runs cannot leak in.
            string folder = Path.Combine(Path.GetTempPath(), "rtx64-registry-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", folder);
        }

        public static TheoryData<Type> Packages => new TheoryData<Type>
        {
            typeof(VSIXPackage_VS2015.RTX64AttachCommandPackage),
            typeof(VSIXPackage_VS2015.AttachDebuggerMenu2022Package),
        };

        [Theory]
        [MemberData(nameof(Packages))]
        public void AllowAttachDialogFollowsRuntimeVersion(Type package)
        {
            // AllowAttachDialog is non-public and static, so it is found by name with those
            // binding flags and invoked with no target and no arguments.
            MethodInfo allow = package.Assembly.GetType("VSIXPackage_VS2015.RTX64AttachCommand")
                .GetMethod("AllowAttachDialog", BindingFlags.NonPublic | BindingFlags.Static);
            Func<bool> allowAttachDialog = () => (bool)allow.Invoke(null, null);

            // Passing false lets the delete succeed when the key is absent; with no key at all the
            // dialog must be refused.
            Registry.LocalMachine.DeleteSubKeyTree(@"Software\RennoLix\RTX64", false);
            Assert.False(allowAttachDialog());

            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\RennoLix\RTX64"))
            {
                // Expected outcomes: "3.1" and "4.0" allow the dialog, while "3.0" and "3" refuse
                // it.
                foreach (var (version, allowed) in new[] { ("3.1", true), ("4.0", true), ("3.0", false), ("3", false) })
                {
                    key.SetValue("RuntimeVersion", version);
                    // The version string is the assertion message, so a failure names the case
                    // that broke.
                    Assert.True(allowed == allowAttachDialog(), version);
                }
            }
        }

        [Theory]
        [MemberData(nameof(Packages))]
        public void RemoteQueriesWithoutADiscoveredServiceReportFailure(Type package)
        {
            Type findService = package.Assembly.GetType("RTXDebuggerFindService.Rtx64FindService");
            // The constructor takes a host string and a double; the using block disposes the
            // client even when an assertion fails.
            using (var service = (IDisposable)Activator.CreateInstance(findService, "10.0.0.1", 1.0))
            {
                Func<string, object> call = name => findService.GetMethod(name).Invoke(service, null);

                // With no discovered service, GetRtxUri and the version and process queries give
                // null, while the status query gives an empty string rather than null.
                Assert.Null(findService.GetMethod("GetRtxUri").Invoke(service, new object[] { "10.0.0.1" }));
                Assert.Equal("", call("GetRemoteRtxStatus"));
                Assert.Null(call("GetRemoteRtxVersion"));
                Assert.Null(call("GetRemoteRtxProcesses"));
            }
        }
    }
}
