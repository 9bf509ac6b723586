/*
 * Gives typed access to a project's remote RTSS debugger settings, the remote server included. The
 * constructor binds the RemoteRtxBaseDm schema once, at project level, to the "Project" catalog.
 * Each getter asks that bound rule for one setting by a constant name and returns the
 * IEvaluatedProperty, whose value is read later. A null rule, from a missing catalog or an unbound
 * schema, makes every getter return null.
 */
using System.Collections.Immutable;
using Microsoft.VisualStudio.ProjectSystem.Properties;

namespace LandeNia.Rules
{
    /// <summary>
    /// The RemoteRtxBaseDm debugger rule: the remote RTSS debugger settings of a project.
    /// </summary>
    internal class RemoteRtxBaseDm
    {
        /// <summary>
        /// Written only by the constructor; the single shared state all seven getters read.
        /// </summary>
        private IRule rule;

        /// <summary>
        /// Binds the RemoteRtxBaseDm schema to the project from the "Project" catalog. When the
        /// dictionary has no such catalog, every property getter returns null.
        /// </summary>
        internal RemoteRtxBaseDm(IImmutableDictionary<string, IPropertyPagesCatalog> catalogs)
        {
            // A missing "Project" key gives null here, which GetRule passes through as a null rule
            // instead of throwing.
            this.rule = GetRule(catalogs.GetValueOrDefault("Project"));
        }

        #region Properties

        /// <summary>
        /// Every getter takes the bound rule, returns null without it, and otherwise looks the
        /// property up by its constant name.
        /// </summary>
        internal IEvaluatedProperty Rtx64RemoteDebuggerCommand
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    return null;
                }

                // The explicit cast throws InvalidCastException if GetProperty returns anything
                // other than an IEvaluatedProperty; a null result passes through as null.
                return (IEvaluatedProperty)rule.GetProperty(RemoteRtxBaseDm.Rtx64RemoteDebuggerCommandProperty);
            }
        }

        internal IEvaluatedProperty Rtx64RemoteServer
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    return null;
                }

                // Holds the remote machine setting, looked up as "Rtx64RemoteServer" in the same
                // bound rule as the command settings.
                return (IEvaluatedProperty)rule.GetProperty(RemoteRtxBaseDm.Rtx64RemoteServerProperty);
            }
        }

        internal IEvaluatedProperty Rtx64RemoteDebuggerCommandArguments
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    return null;
                }

                return (IEvaluatedProperty)rule.GetProperty(RemoteRtxBaseDm.Rtx64RemoteDebuggerCommandArgumentsProperty);
            }
        }

        internal IEvaluatedProperty Rtx64RemoteDebuggerProcessor
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    return null;
                }

                return (IEvaluatedProperty)rule.GetProperty(RemoteRtxBaseDm.Rtx64RemoteDebuggerProcessorProperty);
            }
        }

        internal IEvaluatedProperty Rtx64RemoteDebuggerAffinity
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    return null;
                }

                return (IEvaluatedProperty)rule.GetProperty(RemoteRtxBaseDm.Rtx64RemoteDebuggerAffinityProperty);
            }
        }

        /// <summary>
        /// This getter and the next ask for "Rtx64LocalDebuggerMSpaceCommit" and
        /// "Rtx64LocalDebuggerMSpaceExpand", the names RtxBaseDm reads, but through the rule bound
        /// under the RemoteRtxBaseDm schema.
        /// </summary>
        internal IEvaluatedProperty Rtx64LocalDebuggerMSpaceCommit
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    return null;
                }

                return (IEvaluatedProperty)rule.GetProperty(RemoteRtxBaseDm.Rtx64LocalDebuggerMSpaceCommitProperty);
            }
        }

        internal IEvaluatedProperty Rtx64LocalDebuggerMSpaceExpand
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    return null;
                }

                return (IEvaluatedProperty)rule.GetProperty(RemoteRtxBaseDm.Rtx64LocalDebuggerMSpaceExpandProperty);
            }
        }

        #endregion

        #region Constants

            /// <summary>
            /// SchemaName goes to BindToContext; each other constant is the exact name one getter
            /// passes to GetProperty.
            /// </summary>
            internal const string SchemaName = "RemoteRtxBaseDm";
            internal const string Rtx64RemoteDebuggerCommandProperty = "Rtx64RemoteDebuggerCommand";
            internal const string Rtx64RemoteServerProperty = "Rtx64RemoteServer";
            internal const string Rtx64RemoteDebuggerCommandArgumentsProperty = "Rtx64RemoteDebuggerCommandArguments";
            internal const string Rtx64RemoteDebuggerProcessorProperty = "Rtx64RemoteDebuggerProcessor";
            internal const string Rtx64RemoteDebuggerAffinityProperty = "Rtx64RemoteDebuggerAffinity";
            internal const string Rtx64LocalDebuggerMSpaceCommitProperty = "Rtx64LocalDebuggerMSpaceCommit";
            internal const string Rtx64LocalDebuggerMSpaceExpandProperty = "Rtx64LocalDebuggerMSpaceExpand";
        #endregion

        private static IRule GetRule(IPropertyPagesCatalog catalog)
        {
            if (catalog == null)
            {
                return null;
            }

            // All three nulls bind at project level; BindToContext can still return null for a
            // schema the catalog does not know.
            return catalog.BindToContext(RemoteRtxBaseDm.SchemaName, null, null, null);
        }
    }
}
