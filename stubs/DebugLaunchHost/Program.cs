// Stand-in for the IDE's part in a debug launch, which cannot run here: it composes a debug launch
// provider by MEF with the configured project of a project file, asks CanLaunchAsync and, only when
// that says yes, QueryDebugTargetsAsync, and prints the settings the IDE would hand the debugger.
using System;
using System.Collections;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Linq;
using System.Reflection;
using Microsoft.VisualStudio.ProjectSystem;

namespace DebugLaunchHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: DebugLaunchHost.exe <provider assembly> <debugger name> <project file> [nodebug]");
                return 2;
            }
            dynamic provider = ComposeProvider(args[0], args[1], args[2]);
            dynamic options = Enum.ToObject(((MethodInfo)provider.GetType().GetMethod("CanLaunchAsync")).GetParameters()[0].ParameterType,
                args.Length > 3 && args[3] == "nodebug" ? 1 : 0);
            if (!provider.CanLaunchAsync(options).GetAwaiter().GetResult())
            {
                Console.WriteLine("The provider cannot launch this project.");
                return 1;
            }
            foreach (dynamic settings in (IEnumerable)provider.QueryDebugTargetsAsync(options).GetAwaiter().GetResult())
            {
                Console.WriteLine("Executable:    " + settings.Executable);
                Console.WriteLine("Arguments:     " + settings.Arguments);
                Console.WriteLine("Options:       " + settings.Options);
                Console.WriteLine("RemoteMachine: " + settings.RemoteMachine);
                Console.WriteLine("DebugEngine:   " + settings.LaunchDebugEngineGuid);
                Console.WriteLine("Operation:     " + settings.LaunchOperation);
            }
            return 0;
        }

        /// <summary>
        /// The provider that the assembly exports under this debugger name, composed with the
        /// configured project of the project file.
        /// </summary>
        public static object ComposeProvider(string providerAssembly, string debuggerName, string projectFile)
        {
            var container = new CompositionContainer(new AssemblyCatalog(Assembly.LoadFrom(providerAssembly)));
            container.ComposeExportedValue(new ConfiguredProject(projectFile));
            var import = new ContractBasedImportDefinition("DebugLaunchProvider", null, null, ImportCardinality.ZeroOrMore, false, false, CreationPolicy.Any);
            Export export = container.GetExports(import).FirstOrDefault(e =>
                string.Equals(e.Metadata["DebuggerName"] as string, debuggerName, StringComparison.OrdinalIgnoreCase));
            if (export == null)
            {
                throw new ArgumentException("The assembly exports no debugger named " + debuggerName + ".");
            }
            return export.Value;
        }
    }
}
