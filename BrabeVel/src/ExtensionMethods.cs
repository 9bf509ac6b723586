/*
 * Two independent extension helpers for the Visual Studio project-system debugger layer, sharing
 * no state. Clone turns any IDebugLaunchSettings into a new, editable DebugLaunchSettings.
 * FindByMetadata picks one MEF export out of a lazy list by matching a string metadata entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.ProjectSystem.VS.Debuggers;
using Microsoft.VisualStudio.ProjectSystem.Utilities.DebuggerProviders;
using Microsoft.VisualStudio.ProjectSystem.Debuggers;
using System.Windows;
namespace BrabeVel
{
    internal static class ExtensionMethods
    {
        //  IDebugLaunchSettings extensions
        internal static DebugLaunchSettings Clone(this IDebugLaunchSettings value)
        {
            // A null source is rejected here, before any property read on it.
            if (value == null)
                throw new ArgumentNullException("value");

            // Scalar properties are copied in the initializer. The two collections are filled item
            // by item below rather than assigned.
            DebugLaunchSettings result = new DebugLaunchSettings(value.LaunchOptions)
            {
                Arguments = value.Arguments,
                CurrentDirectory = value.CurrentDirectory,
                Executable = value.Executable,
                LaunchDebugEngineGuid = value.LaunchDebugEngineGuid,
                LaunchOperation = value.LaunchOperation,
                Options = value.Options,
                PortName = value.PortName,
                RemoteMachine = value.RemoteMachine,
                PortSupplierGuid = value.PortSupplierGuid,
                StandardErrorHandle = value.StandardErrorHandle,
                StandardOutputHandle = value.StandardOutputHandle,
                StandardInputHandle = value.StandardInputHandle,
                SendToOutputWindow = value.SendToOutputWindow,
                Unknown = value.Unknown,
                ProcessId = value.ProcessId,
                ProcessLanguageGuid = value.ProcessLanguageGuid,
            };

            foreach (Guid item in value.AdditionalDebugEngines)
            {
                result.AdditionalDebugEngines.Add(item);
            }

            // Indexer assignment overwrites a key already present in the clone instead of throwing
            // as Add would.
            foreach (var item in value.Environment)
            {
                result.Environment[item.Key] = item.Value;
            }
            return result;
        }

        /// <summary>
        /// Returns the Value of the first export whose metadata holds metadataName with a string
        /// equal to metadataValue, ignoring case, or default(T) when none matches. For example,
        /// metadata {"Name": "RtxBaseDm"} matches metadataValue "rtxbasedm".
        /// </summary>
        internal static T FindByMetadata<T>(this IEnumerable<Lazy<T, IDictionary<string, object>>> exports, string metadataName, string metadataValue)
        {
            if (exports == null)
                throw new ArgumentNullException("exports");
            if (String.IsNullOrEmpty(metadataName))
                throw new ArgumentException("metadataName");
            if (metadataValue == null)
                throw new ArgumentNullException("metadataValue");

            // Exports without the key are dropped first so the indexer cannot throw. A non-string
            // metadata value becomes null through "as" and never matches, because metadataValue
            // was checked non-null. Since LINQ is lazy and FirstOrDefault stops at the first
            // match, only the chosen export has its Value created.
            return exports.Where(export => export.Metadata.ContainsKey(metadataName))
                .Select(export => new { export, actualValue = export.Metadata[metadataName] as string })
                .Where(x => String.Equals(x.actualValue, metadataValue, StringComparison.OrdinalIgnoreCase))
                .Select(x => x.export.Value)
                .FirstOrDefault();
        }
    }
}
