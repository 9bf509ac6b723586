/*
 * Hands the debug launch provider rule objects built from the MEF-injected configured project.
 * Every call awaits a fresh catalog dictionary, so results reflect the catalogs at that moment.
 */
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using Microsoft.VisualStudio.ProjectSystem;

namespace LandeNia.Rules
{
    /// <summary>
    /// The project's rules that the debug launch provider reads, bound to its configured project.
    /// </summary>
    [Export]
    internal class RuleProperties
    {
        private readonly ConfiguredProject configuredProject;

        [ImportingConstructor]
        public RuleProperties(ConfiguredProject configuredProject)
        {
            this.configuredProject = configuredProject;
        }

        internal async Task<RemoteRtxBaseDm> GetRemoteRtxBaseDmPropertiesAsync()
        {
            // The constructor runs only after the catalogs arrive, so the returned object's rule
            // is already bound.
            return new RemoteRtxBaseDm(await this.configuredProject.Services.PropertyPagesCatalog.GetNamedCatalogsAsync());
        }

        internal async Task<ConfigurationGeneral> GetConfigurationGeneralPropertiesAsync()
        {
            return new ConfigurationGeneral(this.configuredProject, await this.configuredProject.Services.PropertyPagesCatalog.GetNamedCatalogsAsync());
        }
    }
}
