/*
 * Gives typed access to a project's local RTSS debugger settings. The constructor binds the
 * RtxBaseDm schema once, at project level, to the "Project" catalog. Each getter then asks that
 * bound rule for one setting by a name from the Constants region. It returns the
 * IEvaluatedProperty, whose value the caller reads later and asynchronously.
 */
using System.Collections.Immutable;
using Microsoft.VisualStudio.ProjectSystem.Properties;

namespace BrabeVel.Rules
{
    /// <summary>
    /// The RtxBaseDm debugger rule: the local RTSS debugger settings of a project.
    /// </summary>
    internal class RtxBaseDm
    {
        /// <summary>
        /// Set only in the constructor and null when binding failed; every getter checks it first,
        /// so a caller must check each result before reading a value.
        /// </summary>
        private IRule rule;

        /// <summary>
        /// Binds the RtxBaseDm schema to the project from the "Project" catalog. When the
        /// dictionary has no such catalog, every property getter returns null.
        /// </summary>
        internal RtxBaseDm(IImmutableDictionary<string, IPropertyPagesCatalog> catalogs)
        {
            // GetValueOrDefault yields null for a missing "Project" key, and GetRule turns that
            // into a null rule rather than an exception.
            this.rule = GetRule(catalogs.GetValueOrDefault("Project"));
        }

        #region Properties

        /// <summary>
        /// The six getters share one pattern: take the bound rule, return null without it,
        /// otherwise look up the property by its constant name.
        /// </summary>
        internal IEvaluatedProperty Rtx64LocalDebuggerCommand
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    return null;
                }

                // GetProperty returns object, and this explicit cast throws InvalidCastException
                // if the rule hands back anything that is not an IEvaluatedProperty.
                return (IEvaluatedProperty)rule.GetProperty(RtxBaseDm.Rtx64LocalDebuggerCommandProperty);
            }
        }

        internal IEvaluatedProperty Rtx64LocalDebuggerCommandArguments
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    return null;
                }

                return (IEvaluatedProperty)rule.GetProperty(RtxBaseDm.Rtx64LocalDebuggerCommandArgumentsProperty);
            }
        }

        internal IEvaluatedProperty Rtx64LocalDebuggerProcessor
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    return null;
                }

                return (IEvaluatedProperty)rule.GetProperty(RtxBaseDm.Rtx64LocalDebuggerProcessorProperty);
            }
        }

        /// <summary>
        /// For example, with a bound rule this asks for "Rtx64LocalDebuggerAffinity"; with no rule
        /// it returns null without touching any catalog.
        /// </summary>
        internal IEvaluatedProperty Rtx64LocalDebuggerAffinity
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    return null;
                }

                return (IEvaluatedProperty)rule.GetProperty(RtxBaseDm.Rtx64LocalDebuggerAffinityProperty);
            }
        }

        internal IEvaluatedProperty Rtx64LocalDebuggerMSpaceCommit
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    return null;
                }

                return (IEvaluatedProperty)rule.GetProperty(RtxBaseDm.Rtx64LocalDebuggerMSpaceCommitProperty);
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

                return (IEvaluatedProperty)rule.GetProperty(RtxBaseDm.Rtx64LocalDebuggerMSpaceExpandProperty);
            }
        }

        #endregion

        #region Constants

            /// <summary>
            /// SchemaName is what GetRule binds; the other constants are the property names passed
            /// to GetProperty, one for each getter.
            /// </summary>
            internal const string SchemaName = "RtxBaseDm";
            internal const string Rtx64LocalDebuggerCommandProperty = "Rtx64LocalDebuggerCommand";
            internal const string Rtx64LocalDebuggerCommandArgumentsProperty = "Rtx64LocalDebuggerCommandArguments";
            internal const string Rtx64LocalDebuggerProcessorProperty = "Rtx64LocalDebuggerProcessor";
            internal const string Rtx64LocalDebuggerAffinityProperty = "Rtx64LocalDebuggerAffinity";
            internal const string Rtx64LocalDebuggerMSpaceCommitProperty = "Rtx64LocalDebuggerMSpaceCommit";
            internal const string Rtx64LocalDebuggerMSpaceExpandProperty = "Rtx64LocalDebuggerMSpaceExpand";
        #endregion

        private static IRule GetRule(IPropertyPagesCatalog catalog)
        {
            if (catalog == null)
            {
                return null;
            }

            // The three nulls bind at project level, not to a file or item; BindToContext may
            // itself return null for a schema the catalog lacks, and the getters treat that like a
            // missing catalog.
            return catalog.BindToContext(RtxBaseDm.SchemaName, null, null, null);
        }
    }
}
