/*
 * Exercises RTXApplicationWizard through the IWizard members that need no user interface.
 * ShouldAddProjectItem is checked against Settings.Default flags, RunFinished against a mocked
 * DTE2 solution, and Sdks.DetermineInstalledSdks against environment variables that point at
 * temporary folders. Settings.Default and the static RTXProjectWizard.Dte are shared by every test
 * in the process. The constructor therefore resets the settings and installs a fresh mock DTE
 * before each test, and Dispose resets the settings again.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using EnvDTE;
using EnvDTE80;
using Moq;
using RTXProjectWizard;
using Xunit;
using Settings = RTXProjectWizard.Properties.Settings;

namespace Tests
{
    /// <summary>
    /// The project wizard's steps that run without its WPF options page.
    /// </summary>
    public class ProjectWizardTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own wizard, held through the
        /// base class type.
        /// </summary>
        private readonly RTXProjectWizard.RTXProjectWizard wizard = new RTXApplicationWizard();

        public ProjectWizardTests()
        {
            // DefaultValue.Mock makes every member that has no setup return another mock rather
            // than null, so the wizard can walk DTE chains that the tests do not care about.
            RTXProjectWizard.RTXProjectWizard.Dte = new Mock<DTE2> { DefaultValue = DefaultValue.Mock }.Object;
            Settings.Default.Reset();
        }

        public void Dispose()
        {
            Settings.Default.Reset();
        }

        [Fact]
        public void WithoutTheFrameworkNoFrameworkFileIsAdded()
        {
            // ProvideFramework false wins over TimerThread true: none of these files is added,
            // ReadMe.txt included, while stdafx.h still is.
            Settings.Default.ProvideFramework = false;
            Settings.Default.TimerThread = true;

            foreach (string file in new[] { "root.c", "Rtx64DllRoot.h", "RtTimerThread.c", "EventServer.c", "Driver.c", "ReadMe.txt" })
            {
                Assert.False(wizard.ShouldAddProjectItem(file), file);
            }
            Assert.True(wizard.ShouldAddProjectItem("stdafx.h"));
        }

        [Fact]
        public void FrameworkFilesFollowTheirOptions()
        {
            // After Reset, root.c is added but the timer, event server and driver files are not.
            Assert.True(wizard.ShouldAddProjectItem("root.c"));
            Assert.False(wizard.ShouldAddProjectItem("RtTimerThread.cpp"));
            Assert.False(wizard.ShouldAddProjectItem("EventServer.c"));
            Assert.False(wizard.ShouldAddProjectItem("Driver.c"));

            Settings.Default.TimerThread = true;
            Settings.Default.EventServer = true;
            Assert.True(wizard.ShouldAddProjectItem("RtTimerThread.cpp"));
            Assert.True(wizard.ShouldAddProjectItem("EventServer.c"));

            // Driver.c is expected whenever any one of these four options is set. Reset before
            // each one leaves only that option on, and the indexer sets it by name as spelled
            // here.
            foreach (string driverOption in new[] { "InteruptServiceRoutine", "InteruptServiceThread", "BasicMappedMemory", "BasicPortIo" })
            {
                Settings.Default.Reset();
                Settings.Default[driverOption] = true;
                Assert.True(wizard.ShouldAddProjectItem("Driver.c"), driverOption);
            }
        }

        [Fact]
        public void RunFinishedActivatesRtssDebugX64AndExcludesWin32()
        {
            // Of these five configurations, only RtssDebug on x64 should be activated. The two
            // Rtss ones on Win32 should have build and deploy switched off, and Debug on Win32
            // should be left alone.
            var debugX64 = Configuration("RtssDebug", "x64", out Mock<SolutionContext> debugX64Context);
            var releaseX64 = Configuration("RtssRelease", "x64", out Mock<SolutionContext> releaseX64Context);
            var debugWin32 = Configuration("RtssDebug", "Win32", out Mock<SolutionContext> debugWin32Context);
            var releaseWin32 = Configuration("RtssRelease", "Win32", out Mock<SolutionContext> releaseWin32Context);
            var otherWin32 = Configuration("Debug", "Win32", out Mock<SolutionContext> otherWin32Context);
            var configurations = new Mock<SolutionConfigurations>();
            // Setting up IEnumerable lets the wizard's foreach walk the collection. Returning from
            // a lambda hands out a fresh enumerator on each call, so the collection can be walked
            // more than once.
            configurations.As<IEnumerable>().Setup(c => c.GetEnumerator())
                .Returns(() => new[] { debugX64, releaseX64, debugWin32, releaseWin32, otherWin32 }.Select(m => m.Object).GetEnumerator());
            var dte = new Mock<DTE2> { DefaultValue = DefaultValue.Mock };
            dte.Setup(d => d.Solution.SolutionBuild.SolutionConfigurations).Returns(configurations.Object);
            RTXProjectWizard.RTXProjectWizard.Dte = dte.Object;
            // The test expects RunFinished to put SdkVersion back to 0 after starting from 4.
            Settings.Default.SdkVersion = 4;

            wizard.RunFinished();

            debugX64.Verify(c => c.Activate(), Times.Once);
            foreach (var other in new[] { releaseX64, debugWin32, releaseWin32, otherWin32 })
            {
                other.Verify(c => c.Activate(), Times.Never);
            }
            foreach (var excluded in new[] { debugWin32Context, releaseWin32Context })
            {
                Assert.False(excluded.Object.ShouldBuild);
                Assert.False(excluded.Object.ShouldDeploy);
            }
            foreach (var kept in new[] { debugX64Context, releaseX64Context, otherWin32Context })
            {
                Assert.True(kept.Object.ShouldBuild);
                Assert.True(kept.Object.ShouldDeploy);
            }
            Assert.Equal(0, Settings.Default.SdkVersion);
        }

        private static Mock<SolutionConfiguration2> Configuration(string name, string platform, out Mock<SolutionContext> context)
        {
            context = new Mock<SolutionContext>();
            // SetupProperty makes ShouldBuild and ShouldDeploy real read-write properties that
            // start as true, so whatever the wizard assigns can be read back in the asserts.
            context.SetupProperty(c => c.ShouldBuild, true);
            context.SetupProperty(c => c.ShouldDeploy, true);
            SolutionContext[] contexts = { context.Object };
            var solutionContexts = new Mock<SolutionContexts>();
            solutionContexts.As<IEnumerable>().Setup(c => c.GetEnumerator()).Returns(() => contexts.GetEnumerator());
            var configuration = new Mock<SolutionConfiguration2>();
            configuration.Setup(c => c.Name).Returns(name);
            configuration.Setup(c => c.PlatformName).Returns(platform);
            configuration.Setup(c => c.SolutionContexts).Returns(solutionContexts.Object);
            return configuration;
        }

        [Fact]
        public void InstalledSdksAreThoseWhoseFolderExistsInAscendingOrder()
        {
            // Only the 2013 and 4 folders are created; the "missing" folder that RTX64SDKDir3
            // points at never exists.
            string root = Path.Combine(Path.GetTempPath(), "rtx64-sdks-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "2013"));
            Directory.CreateDirectory(Path.Combine(root, "4"));
            try
            {
                Environment.SetEnvironmentVariable("RTX64SDKDir4", Path.Combine(root, "4"));
                Environment.SetEnvironmentVariable("RTX64SDKDir", Path.Combine(root, "2013"));
                Environment.SetEnvironmentVariable("RTX64SDKDir3", Path.Combine(root, "missing"));

                // The result is in ascending order, TwentyThirteen before FourDotZero, even though
                // the variable for version 4 is set first. The version whose folder does not exist
                // is left out.
                Assert.Equal(new[] { Sdks.SDKVersion.TwentyThirteen, Sdks.SDKVersion.FourDotZero }, Sdks.DetermineInstalledSdks().ToArray());
            }
            finally
            {
                // Setting a variable to null removes it, so later tests in the process do not see
                // these folders, and the tree is deleted even when the assert fails.
                foreach (string variable in new[] { "RTX64SDKDir", "RTX64SDKDir3", "RTX64SDKDir4" })
                {
                    Environment.SetEnvironmentVariable(variable, null);
                }
                Directory.Delete(root, true);
            }
        }
    }
}
