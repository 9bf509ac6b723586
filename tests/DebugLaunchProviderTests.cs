/*
 * Runs each of three debug launch providers against a throwaway project file and checks the one
 * launch setting it returns. Compose writes the given properties into a PropertyGroup, has
 * DebugLaunchHost.Program.ComposeProvider build the provider from T's assembly under a debugger
 * name, and then deletes the file. The Query helpers block on QueryDebugTargetsAsync and insist on
 * exactly one result. BrabeVel's and ZenmeTra's providers take option enums from two different
 * namespaces, aliased Local and Remote, while LandeNia's takes a plain 0. The tests cover
 * executable, arguments and remote machine, the TargetPath fallback, relative paths, launches
 * without debugging, the option string and bad numeric input.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Xunit;
using Local = Microsoft.VisualStudio.ProjectSystem.Debuggers;
using Remote = Microsoft.VisualStudio.ProjectSystem.Debug;
using LocalSettings = Microsoft.VisualStudio.ProjectSystem.VS.Debuggers.IDebugLaunchSettings;

namespace Tests
{
    /// <summary>
    /// The three debug launch providers as the IDE goes on after CanLaunchAsync: composed by MEF
    /// with the configured project of a project file, then QueryDebugTargetsAsync.
    /// </summary>
    public class DebugLaunchProviderTests
    {
        /// <summary>
        /// The debug engine every provider is expected to report as LaunchDebugEngineGuid.
        /// </summary>
        private static readonly Guid RtssEngine = new Guid("0A95E1CE-6DCE-4199-BE94-EBEDF480E1F2");

        /// <summary>
        /// Each tuple becomes an element named after the property; for example ("TargetPath",
        /// "/out/app.rtss") is written as &lt;TargetPath&gt;/out/app.rtss&lt;/TargetPath&gt;, in
        /// the order given.
        /// </summary>
        private static T Compose<T>(string debuggerName, params (string Name, string Value)[] properties)
        {
            // GetTempFileName creates an empty file, which the Save below overwrites.
            string projectFile = Path.GetTempFileName();
            new XDocument(new XElement("Project", new XElement("PropertyGroup",
                properties.Select(p => new XElement(p.Name, p.Value))))).Save(projectFile);
            // The finally deletes the file before any query runs, and it also runs when
            // composition throws, so no file is left behind.
            try
            {
                return (T)DebugLaunchHost.Program.ComposeProvider(typeof(T).Assembly.Location, debuggerName, projectFile);
            }
            finally
            {
                File.Delete(projectFile);
            }
        }

        private static LocalSettings QueryLocal(Local.DebugLaunchOptions options, params (string, string)[] properties)
        {
            var provider = Compose<BrabeVel.RennoLixRtxBaseDm>("RtxBaseDm", properties);
            // Result blocks and wraps any fault in an AggregateException, which the bad-input test
            // depends on. Single throws unless exactly one setting comes back.
            return ((IEnumerable<LocalSettings>)provider.QueryDebugTargetsAsync(options).Result).Single();
        }

        private static LocalSettings QueryLandeNia(params (string, string)[] properties)
        {
            var provider = Compose<LandeNia.RennoLixRemoteRtxBase>("RemoteRtxBaseDm", properties);
            return ((IEnumerable<LocalSettings>)provider.QueryDebugTargetsAsync(0).Result).Single();
        }

        private static Remote.IDebugLaunchSettings QueryZenmeTra(Remote.DebugLaunchOptions options, params (string, string)[] properties)
        {
            var provider = Compose<ZenmeTra.Rtx64RemoteBaseDmLaunchProvider>("RemoteRtxBaseDm", properties);
            return ((IEnumerable<Remote.IDebugLaunchSettings>)provider.QueryDebugTargetsAsync(options).Result).Single();
        }

        [Fact]
        public void LocalProviderLaunchesTheCommandUnderTheRtssEngine()
        {
            // Options 0 sets no flags, so this is an ordinary debugging launch.
            var settings = QueryLocal(0, ("Rtx64LocalDebuggerCommand", "/rtss/app.rtss"), ("Rtx64LocalDebuggerCommandArguments", "-v"));

            Assert.Equal("/rtss/app.rtss", settings.Executable);
            Assert.Equal("-v", settings.Arguments);
            // With no processor, affinity or memory-space properties, the option string holds only
            // "/l ", and every option ends with a space.
            Assert.Equal("/l ", settings.Options);
            Assert.Equal(RtssEngine, settings.LaunchDebugEngineGuid);
            Assert.Equal(Microsoft.VisualStudio.ProjectSystem.Utilities.DebugLaunchOperation.CreateProcess, settings.LaunchOperation);
        }

        [Fact]
        public void RemoteProviderLaunchesOnTheRemoteServer()
        {
            var settings = QueryLandeNia(("Rtx64RemoteDebuggerCommand", "/rtss/app.rtss"), ("Rtx64RemoteServer", "rtss-target"));

            Assert.Equal("/rtss/app.rtss", settings.Executable);
            Assert.Equal("rtss-target", settings.RemoteMachine);
            Assert.Equal(RtssEngine, settings.LaunchDebugEngineGuid);
            Assert.Equal(Microsoft.VisualStudio.ProjectSystem.Utilities.DebugLaunchOperation.CreateProcess, settings.LaunchOperation);
        }

        [Fact]
        public void NewerRemoteProviderLaunchesOnTheRemoteServer()
        {
            var settings = QueryZenmeTra(0, ("Rtx64RemoteDebuggerCommand", "/rtss/app.rtss"), ("Rtx64RemoteServer", "rtss-target"),
                ("Rtx64RemoteDebuggerCommandArguments", "-v"));

            Assert.Equal("/rtss/app.rtss", settings.Executable);
            Assert.Equal("-v", settings.Arguments);
            Assert.Equal("rtss-target", settings.RemoteMachine);
            Assert.Equal(RtssEngine, settings.LaunchDebugEngineGuid);
            Assert.Equal(Remote.DebugLaunchOperation.CreateProcess, settings.LaunchOperation);
        }

        [Fact]
        public void TargetPathStandsInForACommandThatEvaluatesEmpty()
        {
            // The command names TargetPath before the project defines it, so it evaluates empty.
            var literal = QueryLocal(0, ("Rtx64LocalDebuggerCommand", "$(TargetPath)"), ("TargetPath", "/out/app.rtss"));
            Assert.Equal("/out/app.rtss", literal.Executable);

            // Only a literal $(TargetPath) is replaced; other text is kept as written.
            var other = QueryZenmeTra(0, ("Rtx64RemoteDebuggerCommand", "$(OutDir)"), ("OutDir", "/out"), ("TargetPath", "/out/app.rtss"));
            // ZenmeTra keeps the unexpanded text "$(OutDir)" and makes it a full path against the
            // current directory, the same way a relative command is made full.
            Assert.Equal(Path.GetFullPath("$(OutDir)"), other.Executable);

            // LandeNia takes the target path whenever the command evaluates empty.
            var always = QueryLandeNia(("Rtx64RemoteDebuggerCommand", "$(OutDir)"), ("OutDir", "/out"), ("TargetPath", "/out/app.rtss"));
            Assert.Equal("/out/app.rtss", always.Executable);
        }

        [Fact]
        public void RelativeCommandIsMadeFull()
        {
            var settings = QueryLandeNia(("Rtx64RemoteDebuggerCommand", "app.rtss"));

            // A relative command is resolved against the test process's current directory.
            Assert.Equal(Path.Combine(Environment.CurrentDirectory, "app.rtss"), settings.Executable);
        }

        [Fact]
        public void NoDebugRunsTheProgramThroughRtssrun()
        {
            // This variable is set for the whole process and is not cleared afterwards; the
            // expected executable is this folder followed by bin\Rtssrun.exe.
            Environment.SetEnvironmentVariable("Rtx64Dir", @"C:\RTX64\");

            var local = QueryLocal(Local.DebugLaunchOptions.NoDebug, ("Rtx64LocalDebuggerCommand", "/rtss/app.rtss"), ("Rtx64LocalDebuggerCommandArguments", "-v"));
            Assert.Equal(@"C:\RTX64\bin\Rtssrun.exe", local.Executable);
            // Without debugging, the command is quoted and placed before its own arguments, giving
            // "/rtss/app.rtss" -v.
            Assert.Equal("\"/rtss/app.rtss\" -v", local.Arguments);

            var remote = QueryZenmeTra(Remote.DebugLaunchOptions.NoDebug, ("Rtx64RemoteDebuggerCommand", "/rtss/app.rtss"), ("Rtx64RemoteDebuggerCommandArguments", "-v"));
            Assert.Equal(@"C:\RTX64\bin\Rtssrun.exe", remote.Executable);
            Assert.Equal("\"/rtss/app.rtss\" -v", remote.Arguments);
        }

        [Fact]
        public void OptionsFollowTheirOrderAndLeaveBlankOnesOut()
        {
            // ZenmeTra is given the Local-named memory-space properties here, and they still show
            // up in its options.
            var all = QueryZenmeTra(0, ("Rtx64RemoteDebuggerCommand", "/rtss/app.rtss"), ("Rtx64RemoteDebuggerProcessor", "2"),
                ("Rtx64RemoteDebuggerAffinity", "1,,3,"), ("Rtx64LocalDebuggerMSpaceCommit", "1024"), ("Rtx64LocalDebuggerMSpaceExpand", "512"));
            // The order is /p, /a, /l, /c, /e. The affinity "1,,3," skips its blank entries and
            // sets bits 1 and 3 (2 + 8), so it is written as 10.
            Assert.Equal("/p 2 /a 10 /l /c 1024 /e 512 ", all.Options);

            var some = QueryLocal(0, ("Rtx64LocalDebuggerCommand", "/rtss/app.rtss"), ("Rtx64LocalDebuggerProcessor", " "),
                ("Rtx64LocalDebuggerAffinity", "0"), ("Rtx64LocalDebuggerMSpaceExpand", "64"));
            // A whitespace-only processor and a missing commit value are left out. Affinity "0"
            // sets bit 0, giving "/a 1".
            Assert.Equal("/a 1 /l /e 64 ", some.Options);
        }

        [Fact]
        public void NonNumberInAffinityOrMSpaceStopsTheLaunch()
        {
            // "1,x", "big" and "1k" each fail to parse as numbers. The InvalidDataException sits
            // two levels down, inside the AggregateException from Result and one more wrapping
            // exception.
            var affinity = Assert.Throws<AggregateException>(() => QueryLocal(0, ("Rtx64LocalDebuggerCommand", "/a.rtss"), ("Rtx64LocalDebuggerAffinity", "1,x")));
            Assert.IsType<InvalidDataException>(affinity.InnerException.InnerException);

            var commit = Assert.Throws<AggregateException>(() => QueryLandeNia(("Rtx64RemoteDebuggerCommand", "/a.rtss"), ("Rtx64LocalDebuggerMSpaceCommit", "big")));
            Assert.IsType<InvalidDataException>(commit.InnerException.InnerException);

            var expand = Assert.Throws<AggregateException>(() => QueryZenmeTra(0, ("Rtx64RemoteDebuggerCommand", "/a.rtss"), ("Rtx64LocalDebuggerMSpaceExpand", "1k")));
            Assert.IsType<InvalidDataException>(expand.InnerException.InnerException);
        }
    }
}
