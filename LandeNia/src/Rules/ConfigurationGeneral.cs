/*
 * Reads the evaluated MSBuild properties of the "ConfigurationGeneral" rule for one project, file
 * or item context, and falls back to a second rule when needed. A constructor binds the primary
 * rule from the property pages catalog registered under a context name. Each property getter asks
 * that rule first. If the primary rule is missing or has no such property, the getter asks a
 * fallback rule built lazily for this instance. The fallback comes from a rule definition embedded
 * in the assembly, cached in a static field, registered with the configured project and bound
 * through a memory-only catalog to the same file, item type and item name. Nested classes and
 * constants hold the schema name, the property names and named string values.
 */
#pragma warning disable 219, 162

using System;
using System.ComponentModel.Composition;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Xaml;
using Microsoft.Build.Framework;
using Microsoft.Build.Framework.XamlTypes;
using Microsoft.VisualStudio.ProjectSystem;
using Microsoft.VisualStudio.ProjectSystem.Properties;
using Microsoft.VisualStudio.ProjectSystem.VS;
using Microsoft.VisualStudio.ProjectSystem.Designers;

namespace LandeNia.Rules
{
    /// <summary>
    /// Instances created with only an IRule have no configured project, so they never build a
    /// fallback and report only what that rule holds.
    /// </summary>
    internal class ConfigurationGeneral
    {
        /// <summary>
        /// Primary rule bound for SchemaName. It may be null when the catalog for the context was
        /// absent; every getter then goes straight to the fallback.
        /// </summary>
        private IRule rule;
        /// <summary>
        /// Binding scope shared with the fallback rule: the file (null for the project itself),
        /// item type and item name. The fallback is bound with exactly these values so it reads the
        /// same scope as the primary rule.
        /// </summary>
        private string file;
        private string itemType;
        private string itemName;
        /// <summary>
        /// Needed to register and bind the fallback. It is null only for instances made with the
        /// IRule-only constructor, which leaves the fallback unavailable.
        /// </summary>
        private ConfiguredProject configuredProject;
        /// <summary>
        /// Per-instance lock that guards the one-time build of fallbackRule.
        /// </summary>
        private object locker = new object();
        private IImmutableDictionary<string, IPropertyPagesCatalog> catalogs;
        /// <summary>
        /// Bound fallback for this instance, set by InitializeFallbackRule and null until the first
        /// getter needs it.
        /// </summary>
        private IRule fallbackRule;
        /// <summary>
        /// Deserialized fallback Rule shared by all instances, so the embedded resource is parsed
        /// once and later instances only register and bind it.
        /// </summary>
        private static Rule deserializedFallbackRule;

        /// <summary>
        /// Wraps an already bound rule with no configured project. No fallback can be built from
        /// such an instance, and if the rule is null every property getter returns null.
        /// </summary>
        internal ConfigurationGeneral(IRule rule)
        {
            this.rule = rule;
        }

        /// <summary>
        /// The initializer looks up the catalog for the context name and binds the primary rule
        /// before this body runs, so binding happens even before configuredProject is checked. A
        /// context missing from the dictionary gives a null catalog and therefore a null primary
        /// rule, which leaves the fallback as the only source.
        /// </summary>
        internal ConfigurationGeneral(ConfiguredProject configuredProject, IImmutableDictionary<string, IPropertyPagesCatalog> catalogs, string context, string file, string itemType, string itemName)
            : this(GetRule(catalogs.GetValueOrDefault(context), file, itemType, itemName))
        {
            if (configuredProject == null)
            {
                throw new ArgumentNullException("configuredProject");
            }
            this.configuredProject = configuredProject;
            this.catalogs = catalogs;
            // Keeping the scope lets InitializeFallbackRule later bind the fallback to the same
            // file and item as the primary rule.
            this.file = file;
            this.itemType = itemType;
            this.itemName = itemName;
        }

        /// <summary>
        /// Takes an already bound rule together with a project, so the fallback is available. The
        /// binding scope is read back from the rule itself instead of being passed in.
        /// </summary>
        internal ConfigurationGeneral(IRule rule, ConfiguredProject configuredProject)
            : this(rule)
        {
            // The chained constructor has already stored rule before this test runs; a null rule
            // still ends in ArgumentNullException here.
            if (rule == null)
            {
                throw new ArgumentNullException("rule");
            }

            if (configuredProject == null)
            {
                throw new ArgumentNullException("configuredProject");
            }

            this.configuredProject = configuredProject;

                this.rule = rule;
                // Copy the rule's own file, item type and item name so a later fallback binds to
                // the same scope as the supplied rule.
                this.file = this.rule.File;
                this.itemType = this.rule.ItemType;
                this.itemName = this.rule.ItemName;
        }

        /// <summary>
        /// Derives the file, item type and item name from a property context. propertyContext is
        /// dereferenced in the initializer, so it must not be null.
        /// </summary>
        internal ConfigurationGeneral(ConfiguredProject configuredProject, IImmutableDictionary<string, IPropertyPagesCatalog> catalogs, string context, IProjectPropertiesContext propertyContext)
            : this(configuredProject, catalogs, context, GetContextFile(propertyContext), propertyContext.ItemType, propertyContext.ItemName)
        {
        }

        /// <summary>
        /// Binds at project level: context "Project" with no file, item type or item name.
        /// </summary>
        internal ConfigurationGeneral(ConfiguredProject configuredProject, IImmutableDictionary<string, IPropertyPagesCatalog> catalogs)
            : this(configuredProject, catalogs, "Project", null, null, null)
        {
        }

        /// <summary>
        /// Returns only the primary rule, never the fallback, so this can be null even while
        /// property getters return values.
        /// </summary>
        public IRule Rule
        {
            get
            {
                return this.rule;
            }
        }

        /// <summary>
        /// Builds the fallback lazily with double-checked locking. The outer test skips the lock
        /// once fallbackRule is set, and the inner test stops a thread that waited on the lock from
        /// building it a second time. With no configured project, nothing is built and null is
        /// returned.
        /// </summary>
        private IRule GeneratedFallbackRule
        {
            get
            {
                if (this.fallbackRule == null && this.configuredProject != null)
                {
                    lock (this.locker)
                    {
                        if (this.fallbackRule == null)
                        {
                            this.InitializeFallbackRule();
                        }
                    }
                }

                return this.fallbackRule;
            }
        }

        #region Properties

        /// <summary>
        /// Resolves "SDKDisplayName" in two stages, the pattern every getter below repeats with its
        /// own name constant. First pick the primary rule, or the fallback when there is no
        /// primary. Then, if that rule has no such property, ask the fallback.
        /// </summary>
        internal IEvaluatedProperty SDKDisplayName
        {
            get
            {
                IRule rule = this.rule;
                // No primary rule, for example because the catalog was missing for the context:
                // use the fallback directly.
                if (rule == null)
                {
                    rule = this.GeneratedFallbackRule;
                }

                // Neither rule is available, as for an IRule-only instance built with null: report
                // the property as absent.
                if (rule == null)
                {
                    return null;
                }

                // GetProperty yields null when the rule has no property of that name. The cast to
                // IEvaluatedProperty throws InvalidCastException if a property exists but is of
                // another kind.
                IEvaluatedProperty property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.SDKDisplayNameProperty);
                // Example: the primary rule comes from a catalog whose ConfigurationGeneral lacks
                // SDKDisplayName, so the lookup returns null and the fallback, bound to the same
                // file and item, is asked instead. When rule already is the fallback, this repeats
                // the same lookup and gets the same answer.
                if (property == null && this.GeneratedFallbackRule != null)
                {
                    rule = this.GeneratedFallbackRule;
                    property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.SDKDisplayNameProperty);
                }
                // Null means neither rule defines the property. A non-null result may come from
                // either rule, and the caller cannot tell which.
                return property;
            }
        }

        /// <summary>
        /// Same primary-then-fallback lookup as SDKDisplayName, keyed by
        /// WindowsTargetPlatformVersionProperty.
        /// </summary>
        internal IEvaluatedProperty WindowsTargetPlatformVersion
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    rule = this.GeneratedFallbackRule;
                }

                if (rule == null)
                {
                    return null;
                }

                IEvaluatedProperty property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.WindowsTargetPlatformVersionProperty);
                if (property == null && this.GeneratedFallbackRule != null)
                {
                    rule = this.GeneratedFallbackRule;
                    property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.WindowsTargetPlatformVersionProperty);
                }
                return property;
            }
        }

        /// <summary>
        /// Looks up OutDirProperty on the primary rule first and then on the fallback; returns null
        /// only when both lack it.
        /// </summary>
        internal IEvaluatedProperty OutDir
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    rule = this.GeneratedFallbackRule;
                }

                if (rule == null)
                {
                    return null;
                }

                IEvaluatedProperty property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.OutDirProperty);
                if (property == null && this.GeneratedFallbackRule != null)
                {
                    rule = this.GeneratedFallbackRule;
                    property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.OutDirProperty);
                }
                return property;
            }
        }

        /// <summary>
        /// IntDir lookup. When the primary rule is null, both stages query the fallback, so it is
        /// asked twice for the same name.
        /// </summary>
        internal IEvaluatedProperty IntDir
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    rule = this.GeneratedFallbackRule;
                }

                if (rule == null)
                {
                    return null;
                }

                IEvaluatedProperty property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.IntDirProperty);
                if (property == null && this.GeneratedFallbackRule != null)
                {
                    rule = this.GeneratedFallbackRule;
                    property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.IntDirProperty);
                }
                return property;
            }
        }

        /// <summary>
        /// TargetName through TargetNameProperty, with the primary rule first and the fallback
        /// second.
        /// </summary>
        internal IEvaluatedProperty TargetName
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    rule = this.GeneratedFallbackRule;
                }

                if (rule == null)
                {
                    return null;
                }

                IEvaluatedProperty property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.TargetNameProperty);
                if (property == null && this.GeneratedFallbackRule != null)
                {
                    rule = this.GeneratedFallbackRule;
                    property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.TargetNameProperty);
                }
                return property;
            }
        }

        /// <summary>
        /// TargetExt through TargetExtProperty. A property found on the primary rule wins even if
        /// the fallback also defines it.
        /// </summary>
        internal IEvaluatedProperty TargetExt
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    rule = this.GeneratedFallbackRule;
                }

                if (rule == null)
                {
                    return null;
                }

                IEvaluatedProperty property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.TargetExtProperty);
                if (property == null && this.GeneratedFallbackRule != null)
                {
                    rule = this.GeneratedFallbackRule;
                    property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.TargetExtProperty);
                }
                return property;
            }
        }

        /// <summary>
        /// ExtensionsToDeleteOnClean through the shared lookup order. Reading it may trigger the
        /// one-time fallback build if this instance has a configured project.
        /// </summary>
        internal IEvaluatedProperty ExtensionsToDeleteOnClean
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    rule = this.GeneratedFallbackRule;
                }

                if (rule == null)
                {
                    return null;
                }

                IEvaluatedProperty property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.ExtensionsToDeleteOnCleanProperty);
                if (property == null && this.GeneratedFallbackRule != null)
                {
                    rule = this.GeneratedFallbackRule;
                    property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.ExtensionsToDeleteOnCleanProperty);
                }
                return property;
            }
        }

        /// <summary>
        /// BuildLogFile. For an IRule-only instance only the wrapped rule is consulted, since
        /// GeneratedFallbackRule stays null.
        /// </summary>
        internal IEvaluatedProperty BuildLogFile
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    rule = this.GeneratedFallbackRule;
                }

                if (rule == null)
                {
                    return null;
                }

                IEvaluatedProperty property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.BuildLogFileProperty);
                if (property == null && this.GeneratedFallbackRule != null)
                {
                    rule = this.GeneratedFallbackRule;
                    property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.BuildLogFileProperty);
                }
                return property;
            }
        }

        /// <summary>
        /// PlatformToolset from the primary rule or, failing that, the fallback.
        /// DefaultPlatformToolset is a separate property with its own constant and getter.
        /// </summary>
        internal IEvaluatedProperty PlatformToolset
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    rule = this.GeneratedFallbackRule;
                }

                if (rule == null)
                {
                    return null;
                }

                IEvaluatedProperty property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.PlatformToolsetProperty);
                if (property == null && this.GeneratedFallbackRule != null)
                {
                    rule = this.GeneratedFallbackRule;
                    property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.PlatformToolsetProperty);
                }
                return property;
            }
        }

        /// <summary>
        /// ConfigurationType lookup. The nested ConfigurationTypeValues class below groups string
        /// constants under this property's name.
        /// </summary>
        internal IEvaluatedProperty ConfigurationType
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    rule = this.GeneratedFallbackRule;
                }

                if (rule == null)
                {
                    return null;
                }

                IEvaluatedProperty property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.ConfigurationTypeProperty);
                if (property == null && this.GeneratedFallbackRule != null)
                {
                    rule = this.GeneratedFallbackRule;
                    property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.ConfigurationTypeProperty);
                }
                return property;
            }
        }

        /// <summary>
        /// UseOfMfc lookup. The string constants grouped under the same name are in UseOfMfcValues.
        /// </summary>
        internal IEvaluatedProperty UseOfMfc
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    rule = this.GeneratedFallbackRule;
                }

                if (rule == null)
                {
                    return null;
                }

                IEvaluatedProperty property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.UseOfMfcProperty);
                if (property == null && this.GeneratedFallbackRule != null)
                {
                    rule = this.GeneratedFallbackRule;
                    property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.UseOfMfcProperty);
                }
                return property;
            }
        }

        /// <summary>
        /// UseOfAtl lookup. The string constants grouped under the same name are in UseOfAtlValues.
        /// </summary>
        internal IEvaluatedProperty UseOfAtl
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    rule = this.GeneratedFallbackRule;
                }

                if (rule == null)
                {
                    return null;
                }

                IEvaluatedProperty property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.UseOfAtlProperty);
                if (property == null && this.GeneratedFallbackRule != null)
                {
                    rule = this.GeneratedFallbackRule;
                    property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.UseOfAtlProperty);
                }
                return property;
            }
        }

        /// <summary>
        /// CharacterSet lookup. The string constants grouped under the same name are in
        /// CharacterSetValues.
        /// </summary>
        internal IEvaluatedProperty CharacterSet
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    rule = this.GeneratedFallbackRule;
                }

                if (rule == null)
                {
                    return null;
                }

                IEvaluatedProperty property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.CharacterSetProperty);
                if (property == null && this.GeneratedFallbackRule != null)
                {
                    rule = this.GeneratedFallbackRule;
                    property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.CharacterSetProperty);
                }
                return property;
            }
        }

        /// <summary>
        /// CLRSupport lookup. The string constants grouped under the same name are in
        /// CLRSupportValues.
        /// </summary>
        internal IEvaluatedProperty CLRSupport
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    rule = this.GeneratedFallbackRule;
                }

                if (rule == null)
                {
                    return null;
                }

                IEvaluatedProperty property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.CLRSupportProperty);
                if (property == null && this.GeneratedFallbackRule != null)
                {
                    rule = this.GeneratedFallbackRule;
                    property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.CLRSupportProperty);
                }
                return property;
            }
        }

        /// <summary>
        /// TargetFrameworkVersion through its constant. TargetFrameworkMoniker is resolved by its
        /// own getter with a different name.
        /// </summary>
        internal IEvaluatedProperty TargetFrameworkVersion
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    rule = this.GeneratedFallbackRule;
                }

                if (rule == null)
                {
                    return null;
                }

                IEvaluatedProperty property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.TargetFrameworkVersionProperty);
                if (property == null && this.GeneratedFallbackRule != null)
                {
                    rule = this.GeneratedFallbackRule;
                    property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.TargetFrameworkVersionProperty);
                }
                return property;
            }
        }

        /// <summary>
        /// WholeProgramOptimization lookup. The string constants grouped under the same name are in
        /// WholeProgramOptimizationValues.
        /// </summary>
        internal IEvaluatedProperty WholeProgramOptimization
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    rule = this.GeneratedFallbackRule;
                }

                if (rule == null)
                {
                    return null;
                }

                IEvaluatedProperty property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.WholeProgramOptimizationProperty);
                if (property == null && this.GeneratedFallbackRule != null)
                {
                    rule = this.GeneratedFallbackRule;
                    property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.WholeProgramOptimizationProperty);
                }
                return property;
            }
        }

        /// <summary>
        /// WindowsAppContainer. It is a different name from AppContainerApplication, and each is
        /// resolved on its own.
        /// </summary>
        internal IEvaluatedProperty WindowsAppContainer
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    rule = this.GeneratedFallbackRule;
                }

                if (rule == null)
                {
                    return null;
                }

                IEvaluatedProperty property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.WindowsAppContainerProperty);
                if (property == null && this.GeneratedFallbackRule != null)
                {
                    rule = this.GeneratedFallbackRule;
                    property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.WindowsAppContainerProperty);
                }
                return property;
            }
        }

        /// <summary>
        /// UseDebugLibraries, resolved on the primary rule first and then on the fallback.
        /// </summary>
        internal IEvaluatedProperty UseDebugLibraries
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    rule = this.GeneratedFallbackRule;
                }

                if (rule == null)
                {
                    return null;
                }

                IEvaluatedProperty property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.UseDebugLibrariesProperty);
                if (property == null && this.GeneratedFallbackRule != null)
                {
                    rule = this.GeneratedFallbackRule;
                    property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.UseDebugLibrariesProperty);
                }
                return property;
            }
        }

        /// <summary>
        /// EnableManagedIncrementalBuild through EnableManagedIncrementalBuildProperty, with the
        /// same two-stage lookup.
        /// </summary>
        internal IEvaluatedProperty EnableManagedIncrementalBuild
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    rule = this.GeneratedFallbackRule;
                }

                if (rule == null)
                {
                    return null;
                }

                IEvaluatedProperty property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.EnableManagedIncrementalBuildProperty);
                if (property == null && this.GeneratedFallbackRule != null)
                {
                    rule = this.GeneratedFallbackRule;
                    property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.EnableManagedIncrementalBuildProperty);
                }
                return property;
            }
        }

        /// <summary>
        /// Property whose name begins with an underscore, matched exactly as
        /// _ProjectFileVersionProperty spells it.
        /// </summary>
        internal IEvaluatedProperty _ProjectFileVersion
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    rule = this.GeneratedFallbackRule;
                }

                if (rule == null)
                {
                    return null;
                }

                IEvaluatedProperty property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral._ProjectFileVersionProperty);
                if (property == null && this.GeneratedFallbackRule != null)
                {
                    rule = this.GeneratedFallbackRule;
                    property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral._ProjectFileVersionProperty);
                }
                return property;
            }
        }

        /// <summary>
        /// ProjectGuid through ProjectGuidProperty; null when neither rule has it.
        /// </summary>
        internal IEvaluatedProperty ProjectGuid
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    rule = this.GeneratedFallbackRule;
                }

                if (rule == null)
                {
                    return null;
                }

                IEvaluatedProperty property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.ProjectGuidProperty);
                if (property == null && this.GeneratedFallbackRule != null)
                {
                    rule = this.GeneratedFallbackRule;
                    property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.ProjectGuidProperty);
                }
                return property;
            }
        }

        /// <summary>
        /// TargetFrameworkMoniker through TargetFrameworkMonikerProperty, with the primary rule
        /// first and the fallback second.
        /// </summary>
        internal IEvaluatedProperty TargetFrameworkMoniker
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    rule = this.GeneratedFallbackRule;
                }

                if (rule == null)
                {
                    return null;
                }

                IEvaluatedProperty property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.TargetFrameworkMonikerProperty);
                if (property == null && this.GeneratedFallbackRule != null)
                {
                    rule = this.GeneratedFallbackRule;
                    property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.TargetFrameworkMonikerProperty);
                }
                return property;
            }
        }

        /// <summary>
        /// TargetPath through TargetPathProperty, using the shared lookup order.
        /// </summary>
        internal IEvaluatedProperty TargetPath
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    rule = this.GeneratedFallbackRule;
                }

                if (rule == null)
                {
                    return null;
                }

                IEvaluatedProperty property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.TargetPathProperty);
                if (property == null && this.GeneratedFallbackRule != null)
                {
                    rule = this.GeneratedFallbackRule;
                    property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.TargetPathProperty);
                }
                return property;
            }
        }

        /// <summary>
        /// MSBuildProjectDirectory through MSBuildProjectDirectoryProperty. The primary rule's
        /// value is preferred when it exists.
        /// </summary>
        internal IEvaluatedProperty MSBuildProjectDirectory
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    rule = this.GeneratedFallbackRule;
                }

                if (rule == null)
                {
                    return null;
                }

                IEvaluatedProperty property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.MSBuildProjectDirectoryProperty);
                if (property == null && this.GeneratedFallbackRule != null)
                {
                    rule = this.GeneratedFallbackRule;
                    property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.MSBuildProjectDirectoryProperty);
                }
                return property;
            }
        }

        /// <summary>
        /// PackageAction through PackageActionProperty, using the same two-stage lookup.
        /// </summary>
        internal IEvaluatedProperty PackageAction
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    rule = this.GeneratedFallbackRule;
                }

                if (rule == null)
                {
                    return null;
                }

                IEvaluatedProperty property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.PackageActionProperty);
                if (property == null && this.GeneratedFallbackRule != null)
                {
                    rule = this.GeneratedFallbackRule;
                    property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.PackageActionProperty);
                }
                return property;
            }
        }

        /// <summary>
        /// DefaultContentType through DefaultContentTypeProperty, with the primary rule first and
        /// the fallback second.
        /// </summary>
        internal IEvaluatedProperty DefaultContentType
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    rule = this.GeneratedFallbackRule;
                }

                if (rule == null)
                {
                    return null;
                }

                IEvaluatedProperty property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.DefaultContentTypeProperty);
                if (property == null && this.GeneratedFallbackRule != null)
                {
                    rule = this.GeneratedFallbackRule;
                    property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.DefaultContentTypeProperty);
                }
                return property;
            }
        }

        /// <summary>
        /// VCInstallDir through VCInstallDirProperty; null only when both rules lack it.
        /// </summary>
        internal IEvaluatedProperty VCInstallDir
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    rule = this.GeneratedFallbackRule;
                }

                if (rule == null)
                {
                    return null;
                }

                IEvaluatedProperty property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.VCInstallDirProperty);
                if (property == null && this.GeneratedFallbackRule != null)
                {
                    rule = this.GeneratedFallbackRule;
                    property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.VCInstallDirProperty);
                }
                return property;
            }
        }

        /// <summary>
        /// VSInstallDir through VSInstallDirProperty, using the shared lookup order.
        /// </summary>
        internal IEvaluatedProperty VSInstallDir
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    rule = this.GeneratedFallbackRule;
                }

                if (rule == null)
                {
                    return null;
                }

                IEvaluatedProperty property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.VSInstallDirProperty);
                if (property == null && this.GeneratedFallbackRule != null)
                {
                    rule = this.GeneratedFallbackRule;
                    property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.VSInstallDirProperty);
                }
                return property;
            }
        }

        /// <summary>
        /// Platform through PlatformProperty, with the primary rule first and the fallback second.
        /// </summary>
        internal IEvaluatedProperty Platform
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    rule = this.GeneratedFallbackRule;
                }

                if (rule == null)
                {
                    return null;
                }

                IEvaluatedProperty property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.PlatformProperty);
                if (property == null && this.GeneratedFallbackRule != null)
                {
                    rule = this.GeneratedFallbackRule;
                    property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.PlatformProperty);
                }
                return property;
            }
        }

        /// <summary>
        /// Configuration lookup. It passes the literal "Configuration", the same text as
        /// ConfigurationProperty, so changing that constant does not change this lookup.
        /// </summary>
        internal IEvaluatedProperty Configuration
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    rule = this.GeneratedFallbackRule;
                }

                if (rule == null)
                {
                    return null;
                }

                IEvaluatedProperty property = (IEvaluatedProperty)rule.GetProperty("Configuration");
                if (property == null && this.GeneratedFallbackRule != null)
                {
                    rule = this.GeneratedFallbackRule;
                    property = (IEvaluatedProperty)rule.GetProperty("Configuration");
                }
                return property;
            }
        }

        /// <summary>
        /// DebuggerSymbolsPath through DebuggerSymbolsPathProperty, using the same two-stage
        /// lookup.
        /// </summary>
        internal IEvaluatedProperty DebuggerSymbolsPath
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    rule = this.GeneratedFallbackRule;
                }

                if (rule == null)
                {
                    return null;
                }

                IEvaluatedProperty property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.DebuggerSymbolsPathProperty);
                if (property == null && this.GeneratedFallbackRule != null)
                {
                    rule = this.GeneratedFallbackRule;
                    property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.DebuggerSymbolsPathProperty);
                }
                return property;
            }
        }

        /// <summary>
        /// AssemblySearchPaths through AssemblySearchPathsProperty; the primary rule is asked
        /// first.
        /// </summary>
        internal IEvaluatedProperty AssemblySearchPaths
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    rule = this.GeneratedFallbackRule;
                }

                if (rule == null)
                {
                    return null;
                }

                IEvaluatedProperty property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.AssemblySearchPathsProperty);
                if (property == null && this.GeneratedFallbackRule != null)
                {
                    rule = this.GeneratedFallbackRule;
                    property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.AssemblySearchPathsProperty);
                }
                return property;
            }
        }

        /// <summary>
        /// DefaultPlatformToolset through its own constant. It is independent of the
        /// PlatformToolset getter.
        /// </summary>
        internal IEvaluatedProperty DefaultPlatformToolset
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    rule = this.GeneratedFallbackRule;
                }

                if (rule == null)
                {
                    return null;
                }

                IEvaluatedProperty property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.DefaultPlatformToolsetProperty);
                if (property == null && this.GeneratedFallbackRule != null)
                {
                    rule = this.GeneratedFallbackRule;
                    property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.DefaultPlatformToolsetProperty);
                }
                return property;
            }
        }

        /// <summary>
        /// EnableDesignTimeBuild through EnableDesignTimeBuildProperty, using the shared lookup
        /// order.
        /// </summary>
        internal IEvaluatedProperty EnableDesignTimeBuild
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    rule = this.GeneratedFallbackRule;
                }

                if (rule == null)
                {
                    return null;
                }

                IEvaluatedProperty property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.EnableDesignTimeBuildProperty);
                if (property == null && this.GeneratedFallbackRule != null)
                {
                    rule = this.GeneratedFallbackRule;
                    property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.EnableDesignTimeBuildProperty);
                }
                return property;
            }
        }

        /// <summary>
        /// AppContainerApplication through AppContainerApplicationProperty. It is separate from
        /// WindowsAppContainer.
        /// </summary>
        internal IEvaluatedProperty AppContainerApplication
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    rule = this.GeneratedFallbackRule;
                }

                if (rule == null)
                {
                    return null;
                }

                IEvaluatedProperty property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.AppContainerApplicationProperty);
                if (property == null && this.GeneratedFallbackRule != null)
                {
                    rule = this.GeneratedFallbackRule;
                    property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.AppContainerApplicationProperty);
                }
                return property;
            }
        }

        /// <summary>
        /// TargetRuntime lookup. The string constants grouped under the same name are in
        /// TargetRuntimeValues.
        /// </summary>
        internal IEvaluatedProperty TargetRuntime
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    rule = this.GeneratedFallbackRule;
                }

                if (rule == null)
                {
                    return null;
                }

                IEvaluatedProperty property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.TargetRuntimeProperty);
                if (property == null && this.GeneratedFallbackRule != null)
                {
                    rule = this.GeneratedFallbackRule;
                    property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.TargetRuntimeProperty);
                }
                return property;
            }
        }

        /// <summary>
        /// AddItemTemplateGuid through AddItemTemplateGuidProperty, with the primary rule first and
        /// the fallback second.
        /// </summary>
        internal IEvaluatedProperty AddItemTemplateGuid
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    rule = this.GeneratedFallbackRule;
                }

                if (rule == null)
                {
                    return null;
                }

                IEvaluatedProperty property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.AddItemTemplateGuidProperty);
                if (property == null && this.GeneratedFallbackRule != null)
                {
                    rule = this.GeneratedFallbackRule;
                    property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.AddItemTemplateGuidProperty);
                }
                return property;
            }
        }

        /// <summary>
        /// Last of the getters. All of them share this structure, so a change to the lookup order
        /// has to be made in each one.
        /// </summary>
        internal IEvaluatedProperty ContainsStartupTask
        {
            get
            {
                IRule rule = this.rule;
                if (rule == null)
                {
                    rule = this.GeneratedFallbackRule;
                }

                if (rule == null)
                {
                    return null;
                }

                IEvaluatedProperty property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.ContainsStartupTaskProperty);
                if (property == null && this.GeneratedFallbackRule != null)
                {
                    rule = this.GeneratedFallbackRule;
                    property = (IEvaluatedProperty)rule.GetProperty(ConfigurationGeneral.ContainsStartupTaskProperty);
                }
                return property;
            }
        }
        #endregion


        #region Values

            /// <summary>
            /// String constants grouped per property. Each class has a private constructor, so it
            /// serves only as a container for its constants and cannot be instantiated.
            /// </summary>
            internal class ConfigurationTypeValues
            {
                internal const string Makefile = "Makefile";
                internal const string Application = "Application";
                internal const string DynamicLibrary = "DynamicLibrary";
                internal const string StaticLibrary = "StaticLibrary";
                internal const string Utility = "Utility";
                private ConfigurationTypeValues() { }
            }
            internal class UseOfMfcValues
            {
                /// <summary>
                /// The @ prefix lets the C# keyword false serve as a member name; its value is the
                /// lowercase string "false".
                /// </summary>
                internal const string @false = "false";
                internal const string Static = "Static";
                internal const string Dynamic = "Dynamic";
                private UseOfMfcValues() { }
            }
            internal class UseOfAtlValues
            {
                internal const string @false = "false";
                internal const string Static = "Static";
                internal const string Dynamic = "Dynamic";
                private UseOfAtlValues() { }
            }
            internal class CharacterSetValues
            {
                internal const string NotSet = "NotSet";
                internal const string Unicode = "Unicode";
                internal const string MultiByte = "MultiByte";
                private CharacterSetValues() { }
            }
            internal class CLRSupportValues
            {
                internal const string @false = "false";
                internal const string @true = "true";
                internal const string Pure = "Pure";
                internal const string Safe = "Safe";
                private CLRSupportValues() { }
            }
            internal class WholeProgramOptimizationValues
            {
                internal const string @false = "false";
                internal const string @true = "true";
                internal const string PGInstrument = "PGInstrument";
                internal const string PGOptimize = "PGOptimize";
                internal const string PGUpdate = "PGUpdate";
                private WholeProgramOptimizationValues() { }
            }
            internal class TargetRuntimeValues
            {
                internal const string Managed = "Managed";
                internal const string Native = "Native";
                internal const string AppHost = "AppHost";
                private TargetRuntimeValues() { }
            }
        #endregion



        #region Constants
            /// <summary>
            /// Rule name that GetRule binds from the context's catalog. InitializeFallbackRule
            /// matches it, ignoring case, against the rules in the embedded resource.
            /// </summary>
            internal const string SchemaName = "ConfigurationGeneral";
            internal const string PrimaryDataSourceItemType = null;
            internal const string PrimaryDataSourceLabel = "Configuration";
            internal const string SDKDisplayNameProperty = "SDKDisplayName";
            internal const string WindowsTargetPlatformVersionProperty = "WindowsTargetPlatformVersion";
            internal const string OutDirProperty = "OutDir";
            internal const string IntDirProperty = "IntDir";
            internal const string TargetNameProperty = "TargetName";
            internal const string TargetExtProperty = "TargetExt";
            internal const string ExtensionsToDeleteOnCleanProperty = "ExtensionsToDeleteOnClean";
            internal const string BuildLogFileProperty = "BuildLogFile";
            internal const string PlatformToolsetProperty = "PlatformToolset";
            internal const string ConfigurationTypeProperty = "ConfigurationType";
            internal const string UseOfMfcProperty = "UseOfMfc";
            internal const string UseOfAtlProperty = "UseOfAtl";
            internal const string CharacterSetProperty = "CharacterSet";
            internal const string CLRSupportProperty = "CLRSupport";
            internal const string TargetFrameworkVersionProperty = "TargetFrameworkVersion";
            internal const string WholeProgramOptimizationProperty = "WholeProgramOptimization";
            internal const string WindowsAppContainerProperty = "WindowsAppContainer";
            internal const string UseDebugLibrariesProperty = "UseDebugLibraries";
            internal const string EnableManagedIncrementalBuildProperty = "EnableManagedIncrementalBuild";
            internal const string _ProjectFileVersionProperty = "_ProjectFileVersion";
            internal const string ProjectGuidProperty = "ProjectGuid";
            internal const string TargetFrameworkMonikerProperty = "TargetFrameworkMoniker";
            internal const string TargetPathProperty = "TargetPath";
            internal const string MSBuildProjectDirectoryProperty = "MSBuildProjectDirectory";
            internal const string PackageActionProperty = "PackageAction";
            internal const string DefaultContentTypeProperty = "DefaultContentType";
            internal const string VCInstallDirProperty = "VCInstallDir";
            internal const string VSInstallDirProperty = "VSInstallDir";
            internal const string PlatformProperty = "Platform";
            internal const string ConfigurationProperty = "Configuration";
            internal const string DebuggerSymbolsPathProperty = "DebuggerSymbolsPath";
            internal const string AssemblySearchPathsProperty = "AssemblySearchPaths";
            internal const string DefaultPlatformToolsetProperty = "DefaultPlatformToolset";
            internal const string EnableDesignTimeBuildProperty = "EnableDesignTimeBuild";
            internal const string AppContainerApplicationProperty = "AppContainerApplication";
            internal const string TargetRuntimeProperty = "TargetRuntime";
            internal const string AddItemTemplateGuidProperty = "AddItemTemplateGuid";
            internal const string ContainsStartupTaskProperty = "ContainsStartupTask";
        #endregion

        /// <summary>
        /// Builds this instance's fallback in three steps. It reuses or loads the shared Rule,
        /// registers it with the project's additional rule definitions under a fixed context name,
        /// and binds it through that context's memory-only catalog to this instance's file, item
        /// type and item name. It is called from GeneratedFallbackRule while locker is held.
        /// </summary>
        private void InitializeFallbackRule()
        {
            // Without a project there is nowhere to register the rule, so fallbackRule stays null
            // and callers see only the primary rule.
            if (this.configuredProject == null)
            {
                return;
            }

            // Reuse a rule already deserialized by an earlier instance; the resource is read only
            // while the static cache is still empty.
            Rule rule = deserializedFallbackRule;
            if (rule == null)
            {
                Stream stream = null;
                var thisAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                try
                {
                    // Resource name as embedded in this assembly. The stream is disposed in the
                    // finally block whether loading succeeds or throws.
                    stream = thisAssembly.GetManifestResourceStream("XamlRuleToCode:general.xml");

                    // Load and deserialize the rule file.
                    Object obj = XamlServices.Load(stream);
                    // The resource root must deserialize to an IProjectSchemaNode; the cast throws
                    // otherwise.
                    var projectSchemaNode = (IProjectSchemaNode)obj;
                    // Scan the Rule objects for one whose name equals SchemaName ignoring case.
                    // The first match is taken and the loop stops.
                    foreach (var schemaObject in projectSchemaNode.GetSchemaObjects(typeof(Rule)))
                    {
                        var schemaRule = (Rule)schemaObject;

                        if (StringComparer.OrdinalIgnoreCase.Equals(schemaRule.Name, SchemaName))
                        {
                            rule = schemaRule;
                            // Rename the matched rule to a fixed name, so it is registered and
                            // later bound under that name rather than under SchemaName.
                            rule.Name = "5ba0af39-e672-4c0c-96d9-78be8100e676";
                            deserializedFallbackRule = rule; // avoid repeated deserialization.
                            break;
                        }
                    }
                }
                finally
                {
                    if (stream != null)
                    {
                        stream.Dispose();
                    }
                }
            }

            // Register the rule under a context name. The memory-only catalog fetched next uses
            // the same name, so the two strings must match.
            this.configuredProject.Services.AdditionalRuleDefinitions.AddRuleDefinition(rule, "FallbackRuleCodeGenerationContext");
            IPropertyPagesCatalog catalog = this.configuredProject.Services.PropertyPagesCatalog.GetMemoryOnlyCatalog("FallbackRuleCodeGenerationContext");
            // Binding by rule.Name, now the renamed name, to the scope saved at construction gives
            // a fallback that reads the same file or item as the primary rule.
            this.fallbackRule = catalog.BindToContext(rule.Name, this.file, this.itemType, this.itemName);
        }

        /// <summary>
        /// Binds the ConfigurationGeneral rule from a context's catalog to the given scope. A null
        /// catalog, as when the context is absent from the dictionary, yields a null rule instead
        /// of an exception, and the getters then rely on the fallback.
        /// </summary>
        private static IRule GetRule(IPropertyPagesCatalog catalog, string file, string itemType, string itemName)
        {
            if (catalog == null)
            {
                return null;
            }

            return catalog.BindToContext(ConfigurationGeneral.SchemaName, file, itemType, itemName);
        }

        /// <summary>
        /// A null file means project level. When the context is the project file itself, the
        /// binding targets the project; otherwise the context's file is used.
        /// </summary>
        private static string GetContextFile(IProjectPropertiesContext propertiesContext)
        {
            return propertiesContext.IsProjectFile ? null : propertiesContext.File;
        }
    }
}
