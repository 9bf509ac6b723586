// Stand-in for the Visual Studio project system, older API generation (Debuggers): what the
// debug launch providers of BrabeVel and LandeNia use.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.VisualStudio.ProjectSystem.Debuggers;
using Microsoft.VisualStudio.ProjectSystem.Utilities;
using Microsoft.VisualStudio.ProjectSystem.VS.Debuggers;

namespace Microsoft.VisualStudio.ProjectSystem.Debuggers
{
    /// <summary>
    /// Only NoDebug exists in this stub; the real enum has many more launch flags.
    /// </summary>
    [Flags]
    public enum DebugLaunchOptions
    {
        NoDebug = 0x1,
    }
}

namespace Microsoft.VisualStudio.ProjectSystem.Utilities
{
    public enum DebugLaunchOperation
    {
        CreateProcess = 1,
    }
}

namespace Microsoft.VisualStudio.ProjectSystem.Utilities.DebuggerProviders
{
    public abstract class DebugLaunchProviderBase
    {
        /// <summary>
        /// The argument is ignored here, whereas the real base class stores the configured project
        /// and exposes it to the providers that derive from it.
        /// </summary>
        protected DebugLaunchProviderBase(ConfiguredProject configuredProject)
        {
        }

        public abstract Task<bool> CanLaunchAsync(DebugLaunchOptions launchOptions);

        public abstract Task<IReadOnlyList<IDebugLaunchSettings>> QueryDebugTargetsAsync(DebugLaunchOptions launchOptions);
    }
}

namespace Microsoft.VisualStudio.ProjectSystem.VS.Debuggers
{
    public interface IDebugLaunchSettings
    {
        DebugLaunchOptions LaunchOptions { get; }
        string Arguments { get; }
        string CurrentDirectory { get; }
        string Executable { get; }
        Guid LaunchDebugEngineGuid { get; }
        DebugLaunchOperation LaunchOperation { get; }
        string Options { get; }
        string PortName { get; }
        string RemoteMachine { get; }
        Guid PortSupplierGuid { get; }
        IntPtr StandardErrorHandle { get; }
        IntPtr StandardOutputHandle { get; }
        IntPtr StandardInputHandle { get; }
        bool SendToOutputWindow { get; }
        object Unknown { get; }
        int ProcessId { get; }
        Guid ProcessLanguageGuid { get; }
        IList<Guid> AdditionalDebugEngines { get; }
        IDictionary<string, string> Environment { get; }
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
        public string Arguments { get; set; }
        public string CurrentDirectory { get; set; }
        public string Executable { get; set; }
        public Guid LaunchDebugEngineGuid { get; set; }
        public DebugLaunchOperation LaunchOperation { get; set; }
        public string Options { get; set; }
        public string PortName { get; set; }
        public string RemoteMachine { get; set; }
        public Guid PortSupplierGuid { get; set; }
        public IntPtr StandardErrorHandle { get; set; }
        public IntPtr StandardOutputHandle { get; set; }
        public IntPtr StandardInputHandle { get; set; }
        public bool SendToOutputWindow { get; set; }
        public object Unknown { get; set; }
        public int ProcessId { get; set; }
        public Guid ProcessLanguageGuid { get; set; }
        public IList<Guid> AdditionalDebugEngines { get; } = new List<Guid>();
        public IDictionary<string, string> Environment { get; } = new Dictionary<string, string>();
    }
}
