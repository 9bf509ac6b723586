// Stand-in for the Visual Studio project system (Microsoft.VisualStudio.ProjectSystem), which NuGet does
// not serve here. What both debugger API generations share: the configured project, read from an
// MSBuild-style project file, and the properties API over it.
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.Build.Framework.XamlTypes;
using Microsoft.VisualStudio.ProjectSystem.Properties;
using Microsoft.VisualStudio.ProjectSystem.VS;

namespace Microsoft.VisualStudio.ProjectSystem
{
    /// <summary>
    /// One configuration of a project, with the properties that the children of its PropertyGroup
    /// elements set.
    /// </summary>
    public class ConfiguredProject
    {
        public ConfiguredProject(string projectFile)
        {
            var unevaluated = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var evaluated = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            XDocument project = XDocument.Load(projectFile);
            foreach (XElement property in project.Root.Elements().Where(e => e.Name.LocalName == "PropertyGroup").SelectMany(g => g.Elements()))
            {
                // In file order, as MSBuild does: $(Name) sees only the properties defined before it,
                // then the environment; a later definition replaces an earlier one.
                string name = property.Name.LocalName;
                unevaluated[name] = property.Value;
                evaluated[name] = Regex.Replace(property.Value, @"\$\(([^()$]+)\)", m =>
                    evaluated.TryGetValue(m.Groups[1].Value, out string value) ? value : Environment.GetEnvironmentVariable(m.Groups[1].Value) ?? string.Empty);
            }
            var catalogs = new PropertyPagesCatalogProvider(new ProjectPropertyValues(unevaluated, evaluated));
            this.Services = new ConfiguredProjectServices(catalogs, catalogs);
        }

        public ConfiguredProjectServices Services { get; }
    }

    public class ConfiguredProjectServices
    {
        internal ConfiguredProjectServices(AdditionalRuleDefinitionsService additionalRuleDefinitions, PropertyPagesCatalogProvider propertyPagesCatalog)
        {
            this.AdditionalRuleDefinitions = additionalRuleDefinitions;
            this.PropertyPagesCatalog = propertyPagesCatalog;
        }

        public AdditionalRuleDefinitionsService AdditionalRuleDefinitions { get; }

        public PropertyPagesCatalogProvider PropertyPagesCatalog { get; }
    }

    /// <summary>
    /// The project capabilities that an export applies to.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = false)]
    public sealed class AppliesToAttribute : Attribute
    {
        public AppliesToAttribute(string appliesTo)
        {
            this.AppliesTo = appliesTo;
        }

        public string AppliesTo { get; }
    }

    /// <summary>
    /// Exports a debug launch provider, of either API generation, under the debugger name that a
    /// project's debugger rule names.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ExportDebuggerAttribute : ExportAttribute
    {
        public ExportDebuggerAttribute(string debuggerName)
            : base("DebugLaunchProvider")
        {
            this.DebuggerName = debuggerName;
        }

        public string DebuggerName { get; }
    }
}

namespace Microsoft.VisualStudio.ProjectSystem.Properties
{
    public interface IRule
    {
        string File { get; }

        string ItemType { get; }

        string ItemName { get; }

        /// <summary>The property of this name, an <see cref="IEvaluatedProperty"/>.</summary>
        object GetProperty(string propertyName);
    }

    public interface IEvaluatedProperty
    {
        Task<string> GetEvaluatedValueAtEndAsync();

        Task<string> GetUnevaluatedValueAtEndAsync();
    }

    public interface IPropertyPagesCatalog
    {
        /// <summary>The rule of this schema bound to the file and item, or null when the catalog has no such schema.</summary>
        IRule BindToContext(string schemaName, string file, string itemType, string itemName);
    }

    /// <summary>
    /// Names the embedded rule file that describes a debugger's property page.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ExportPropertyXamlRuleDefinitionAttribute : Attribute
    {
        public ExportPropertyXamlRuleDefinitionAttribute(string xamlResourceAssemblyName, string xamlResourceStreamName, string context)
        {
            this.XamlResourceAssemblyName = xamlResourceAssemblyName;
            this.XamlResourceStreamName = xamlResourceStreamName;
            this.Context = context;
        }

        public string XamlResourceAssemblyName { get; }

        public string XamlResourceStreamName { get; }

        public string Context { get; }
    }

    /// <summary>
    /// The project's properties, as written and as evaluated; a property the project does not set
    /// is empty.
    /// </summary>
    internal class ProjectPropertyValues
    {
        private readonly IReadOnlyDictionary<string, string> unevaluated;
        private readonly IReadOnlyDictionary<string, string> evaluated;

        internal ProjectPropertyValues(IReadOnlyDictionary<string, string> unevaluated, IReadOnlyDictionary<string, string> evaluated)
        {
            this.unevaluated = unevaluated;
            this.evaluated = evaluated;
        }

        internal string Unevaluated(string name) => this.unevaluated.TryGetValue(name, out string value) ? value : string.Empty;

        internal string Evaluated(string name) => this.evaluated.TryGetValue(name, out string value) ? value : string.Empty;
    }

    internal class ProjectProperty : IEvaluatedProperty
    {
        private readonly ProjectPropertyValues properties;
        private readonly string name;

        internal ProjectProperty(ProjectPropertyValues properties, string name)
        {
            this.properties = properties;
            this.name = name;
        }

        public Task<string> GetEvaluatedValueAtEndAsync() => Task.FromResult(this.properties.Evaluated(this.name));

        public Task<string> GetUnevaluatedValueAtEndAsync() => Task.FromResult(this.properties.Unevaluated(this.name));
    }

    /// <summary>
    /// A rule bound to the project: it gives every property it is asked for.
    /// </summary>
    internal class ProjectRule : IRule
    {
        private readonly ProjectPropertyValues properties;

        internal ProjectRule(ProjectPropertyValues properties, string file, string itemType, string itemName)
        {
            this.properties = properties;
            this.File = file;
            this.ItemType = itemType;
            this.ItemName = itemName;
        }

        public string File { get; }

        public string ItemType { get; }

        public string ItemName { get; }

        public object GetProperty(string propertyName) => new ProjectProperty(this.properties, propertyName);
    }

    /// <summary>
    /// Binds the schemas it knows to the project; with no list of schemas it knows every one.
    /// </summary>
    internal class PropertyPagesCatalog : IPropertyPagesCatalog
    {
        private readonly ProjectPropertyValues properties;
        private readonly ICollection<string> schemas;

        internal PropertyPagesCatalog(ProjectPropertyValues properties, ICollection<string> schemas)
        {
            this.properties = properties;
            this.schemas = schemas;
        }

        public IRule BindToContext(string schemaName, string file, string itemType, string itemName)
        {
            if (this.schemas != null && !this.schemas.Contains(schemaName))
            {
                return null;
            }
            return new ProjectRule(this.properties, file, itemType, itemName);
        }
    }
}

namespace Microsoft.VisualStudio.ProjectSystem.Designers
{
    public interface IProjectPropertiesContext
    {
        bool IsProjectFile { get; }

        string File { get; }

        string ItemType { get; }

        string ItemName { get; }
    }
}

namespace Microsoft.VisualStudio.ProjectSystem.VS
{
    /// <summary>
    /// Rule definitions added in code, kept per context for the memory-only catalogs.
    /// </summary>
    public class AdditionalRuleDefinitionsService
    {
        protected readonly Dictionary<string, HashSet<string>> rulesByContext = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);

        public void AddRuleDefinition(Rule ruleDefinition, string context)
        {
            if (!this.rulesByContext.TryGetValue(context, out HashSet<string> rules))
            {
                this.rulesByContext[context] = rules = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            }
            rules.Add(ruleDefinition.Name);
        }
    }

    /// <summary>
    /// The project's catalogs: "Project", where every schema binds to the project, and a
    /// memory-only catalog per context, of the rule definitions added to that context.
    /// </summary>
    public class PropertyPagesCatalogProvider : AdditionalRuleDefinitionsService
    {
        private readonly ProjectPropertyValues properties;

        internal PropertyPagesCatalogProvider(ProjectPropertyValues properties)
        {
            this.properties = properties;
        }

        public Task<IImmutableDictionary<string, IPropertyPagesCatalog>> GetNamedCatalogsAsync()
        {
            IImmutableDictionary<string, IPropertyPagesCatalog> catalogs = ImmutableDictionary<string, IPropertyPagesCatalog>.Empty
                .Add("Project", new PropertyPagesCatalog(this.properties, null));
            return Task.FromResult(catalogs);
        }

        public IPropertyPagesCatalog GetMemoryOnlyCatalog(string context)
        {
            this.rulesByContext.TryGetValue(context, out HashSet<string> rules);
            return new PropertyPagesCatalog(this.properties, rules ?? new HashSet<string>());
        }
    }
}
