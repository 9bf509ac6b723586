/*
 * Extension helpers for the debug provider. One copies a debug launch settings object into a new
 * mutable DebugLaunchSettings. The other picks a MEF export from a sequence of lazy exports by
 * matching a string metadata entry. Both check their arguments first and throw on null input, and
 * neither keeps state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.ProjectSystem.Properties;
using Microsoft.VisualStudio.ProjectSystem.Utilities.DebuggerProviders;
using Microsoft.VisualStudio.ProjectSystem.VS.Debuggers;

namespace LandeNia
{
    internal static class ExtensionMethods
    {
        /// <summary>
        /// Passes the source launch options to the constructor and copies each scalar property in
        /// an object initializer. The two collections can't be assigned that way, so they are
        /// filled afterwards.
        /// </summary>
        internal static DebugLaunchSettings Clone(this IDebugLaunchSettings value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            var debugTargetOut = new DebugLaunchSettings(value.LaunchOptions)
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
                ProcessLanguageGuid = value.ProcessLanguageGuid
            };

            // Engines are added one at a time to the collection the new instance exposes, keeping
            // the source order.
            foreach (var additionalDebugEngine in value.AdditionalDebugEngines)
            {
                debugTargetOut.AdditionalDebugEngines.Add(additionalDebugEngine);
            }

            foreach (var environment in value.Environment)
            {
                // Uses indexer assignment rather than Add, so a key the new settings already hold
                // is overwritten instead of throwing.
                debugTargetOut.Environment[environment.Key] = environment.Value;
            }

            return debugTargetOut;
        }


        /// <summary>
        /// Returns the Value of the first export whose metadata holds the given key with a string
        /// equal to metadataValue, ignoring case, or default(T) when none matches. Only the matched
        /// Lazy is instantiated, because Value is read after filtering and FirstOrDefault stops the
        /// sequence there.
        /// </summary>
        internal static T FindByMetadata<T>(this IEnumerable<Lazy<T, IDictionary<string, object>>> exports, string metadataName, string metadataValue)
        {
            if (exports == null)
            {
                throw new ArgumentNullException("exports");
            }

            if ((metadataName == null) || (metadataName.Length == 0))
            {
                throw new ArgumentException("metadataName");
            }

            if (metadataValue == null)
            {
                throw new ArgumentNullException("metadataValue");
            }

            return
                exports.Where(export => export.Metadata.ContainsKey(metadataName))
                       .Select(export => new {export, actualValue = export.Metadata[metadataName] as string})
                       .Where(x => string.Equals(x.actualValue, metadataValue, StringComparison.OrdinalIgnoreCase))
                       .Select(x => x.export.Value)
                       .FirstOrDefault();
        }
    }
}
