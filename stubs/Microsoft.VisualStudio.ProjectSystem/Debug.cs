// Stand-in for the Visual Studio project system, newer API generation (Debug): what the debug
// launch provider of ZenmeTra uses.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.VisualStudio.ProjectSystem.Debug;

namespace Microsoft.VisualStudio.ProjectSystem.Debug
{
    /// <summary>
    /// Only NoDebug is declared here, while the real enum defines many more launch flags.
    /// </summary>
    [Flags]
    public enum DebugLaunchOptions
    {
        NoDebug = 0x1,
    }

    public enum DebugLaunchOperation
    {
        CreateProcess = 1,
    }

    public interface IDebugLaunchSettings
    {
        DebugLaunchOptions LaunchOptions { get; }
        string Executable { get; }
        string Arguments { get; }
        string Options { get; }
        string RemoteMachine { get; }
        Guid LaunchDebugEngineGuid { get; }
        DebugLaunchOperation LaunchOperation { get; }
    }
}

namespace Microsoft.VisualStudio.ProjectSystem.VS.Debug
{
    public abstract class DebugLaunchProviderBase
    {
        /// <summary>
        /// The configured project is discarded in this stub; the real base class keeps it and
        /// exposes it to derived providers.
        /// </summary>
        protected DebugLaunchProviderBase(ConfiguredProject configuredProject)
        {
        }

        public abstract Task<bool> CanLaunchAsync(DebugLaunchOptions launchOptions);

        public abstract Task<IReadOnlyList<IDebugLaunchSettings>> QueryDebugTargetsAsync(DebugLaunchOptions launchOptions);
    }

    /// <summary>
    /// What the IDE hands the debugger to launch one target.
    /// </summary>
    public class DebugLaunchSettings : IDebugLaunchSettings
    {
        public DebugLaunchSettings(DebugLaunchOptions launchOptions)
        {
            this.LaunchOptions = launchOptions;
        }

        public DebugLaunchOptions LaunchOptions { get; }
        public string Executable { get; set; }
        public string Arguments { get; set; }
        public string Options { get; set; }
        public string RemoteMachine { get; set; }
        public Guid LaunchDebugEngineGuid { get; set; }
        public DebugLaunchOperation LaunchOperation { get; set; }
    }
}
