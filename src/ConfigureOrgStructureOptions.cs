/*
 * Copies the THandler instance resolved from the service provider into
 * OrgStructureOptions.RefreshedEventHandler each time the options are configured.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

namespace OrgStructure
{
    internal class ConfigureOrgStructureOptions<THandler> : IConfigureOptions<OrgStructureOptions>
        where THandler : class, IOrganizationRefreshedEventHandler
    {
        private IServiceProvider _serviceProvider;

        public ConfigureOrgStructureOptions(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        public void Configure(OrgStructureOptions options)
        {
            // GetRequiredService throws if THandler is not registered; SetRefreshHandler registers
            // it as transient, so every Configure run resolves a new instance.
            var orgRefreshedHandler = _serviceProvider.GetRequiredService<THandler>();

            options.RefreshedEventHandler = orgRefreshedHandler;
        }
    }
}
