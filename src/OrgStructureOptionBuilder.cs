/*
 * Fluent builder that records org-structure settings on the service collection. Most methods add a
 * Configure callback for OrgStructureOptions, and the rest register view builders or the refresh
 * handler. Every method returns the same builder, so calls can be chained. The options system runs
 * Configure callbacks in registration order when the options are first built, so a later
 * ConnectToHost or ConnectToLocalhost overwrites the Host set by an earlier one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using OrgStructure.Common.Extensions;
using OrgStructure.Model;
using OrgStructure.Search;

namespace OrgStructure
{
    public class OrgStructureOptionBuilder
    {
        private readonly IServiceCollection _serviceCollection;

        public OrgStructureOptionBuilder(IServiceCollection services)
        {
            _serviceCollection = services;
        }

        public OrgStructureOptionBuilder ConnectToHost(Uri hostUrl)
        {
            _serviceCollection.Configure<OrgStructureOptions>(x =>
            {
                x.Host = hostUrl;
            });

            return this;
        }

        public OrgStructureOptionBuilder ConnectToLocalhost(int port)
        {
            _serviceCollection.Configure<OrgStructureOptions>(x =>
            {
                x.Host = new Uri($"http://localhost:{port}/");
            });

            return this;
        }

        public OrgStructureOptionBuilder SetRefreshTimeout(TimeSpan timeout)
        {
            // Timeouts under a minute, including zero and negative ones, are raised to one minute;
            // for example, 30 seconds becomes 60 seconds, while 90 seconds is kept as is.
            if (timeout.TotalSeconds < 60)
                timeout = TimeSpan.FromMinutes(1);

            _serviceCollection.Configure<OrgStructureOptions>(x =>
            {
                x.CacheRefreshTimeout = timeout;
            });

            return this;
        }

        public OrgStructureOptionBuilder EnableSearchView()
        {
            _serviceCollection.AddSingleton<IOrganizationViewBuilder, SearchOrganizationViewBuilder>();

            return this;
        }

        public OrgStructureOptionBuilder SetViewBuilders(IEnumerable<IOrganizationViewBuilder> builders)
        {
            // Distinct removes equal builders only within this call, so a second call with the
            // same instance registers it again; each is added as an IOrganizationViewBuilder
            // singleton.
            builders.Distinct().ForEach(x => _serviceCollection.AddSingleton(x));

            return this;
        }

        public OrgStructureOptionBuilder SetViewBuilder<TBuilder>()
            where TBuilder : class, IOrganizationViewBuilder
        {
            _serviceCollection.AddSingleton<IOrganizationViewBuilder, TBuilder>();

            return this;
        }

        public OrgStructureOptionBuilder LoadFromFile(string filePath)
        {
            _serviceCollection.Configure<OrgStructureOptions>(x =>
            {
                x.OrgStructureFilePath = filePath;
            });

            return this;
        }

        public OrgStructureOptionBuilder RegisterRelation<TRelation>(Guid relationTypeId)
            where TRelation : Relation
        {
            _serviceCollection.Configure<OrgStructureOptions>(x =>
            {
                // Dictionary.Add throws ArgumentException when the options are built if the same
                // relationTypeId was registered twice.
                x.RegisteredRelationsById.Add(relationTypeId, typeof(TRelation));
            });

            return this;
        }

        public OrgStructureOptionBuilder SetRefreshHandler<THandler>()
            where THandler : class, IOrganizationRefreshedEventHandler
        {
            // The handler must be in the container so that ConfigureOrgStructureOptions can
            // resolve it and copy it into RefreshedEventHandler.
            _serviceCollection.AddTransient<THandler>();
            _serviceCollection.ConfigureOptions(typeof(ConfigureOrgStructureOptions<THandler>));

            return this;
        }
    }
}
