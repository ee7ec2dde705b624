/*
 * Registers the organization-structure client in dependency injection: options, a shared client
 * cache, the local and remote executors, the refresh-signal subscription and request handlers
 * found by reflection. The executor chosen depends on the options at resolution time, not at
 * registration. Handler, request and pipeline types are discovered by scanning the assembly that
 * holds the local executor. The caller's configuration runs last, on a builder that is also
 * returned.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using OrgStructure.Common.DTOs;
using OrgStructure.Common.Extensions;
using OrgStructure.Common.Requests;
using OrgStructure.SignalR;
using Solo.Butler.ConfidentialClient;

namespace OrgStructure.Extensions;

public static class ServiceCollectionExtensions
{
  public static OrgStructureOptionBuilder AddOrgStructureApi(this IServiceCollection self, Action<OrgStructureOptionBuilder> configure = null)
  {
    SetOptions(self);
    self.AddSingleton<OrganizationClientCache>();
    // The factory hands out the same singleton cache each time, so consumers can defer resolving
    // it.
    self.AddSingleton<Func<OrganizationClientCache>>(sp => 
      sp.GetRequiredService<OrganizationClientCache>);

    AddExecutors(self);

    // The SignalR subscriber needs a token provider; without one registered, live refresh is off.
    self.AddSingleton<IOrganizationRefreshSignalSubscriber>(sp =>
      sp.GetService<IClientCredentialsTokenProvider>() is null
        ? new NoopOrganizationRefreshSignalSubscriber()
        : ActivatorUtilities.CreateInstance<SignalROrganizationRefreshSignalSubscriber>(sp));
    // The hosted service is added whether live refresh is on or off; when it is off, the
    // subscriber it gets is the no-op one.
    self.AddHostedService<OrganizationRefreshSignalRHostedService>();

    AddRequestDescriptors(self, typeof(LocalOrgStructureExecutor).Assembly);
    self.AddSingleton<RequestResolver>()
        .AddSingleton<RequestPipelineResolver>()
        .AddTransient<ApiRequestExecutor>();

    // Configuration runs after the defaults, so any service it registers again is added later and
    // wins when a single instance is resolved.
    var builder = new OrgStructureOptionBuilder(self);
    configure?.Invoke(builder);

    return builder;
  }

  private static void AddExecutors(IServiceCollection self)
  {
    // One state instance is shared by every transient local executor.
    self.AddSingleton<LocalOrganizationState>();
    self.AddTransient<LocalOrgStructureExecutor>();
    // The client factory resolves this handler each time it builds a handler chain, so it is
    // registered as transient.
    self.AddTransient<OrganizationRefreshSignalRAuthHandler>();

    self.AddHttpClient<RemoteOrgStructureExecutor>((sp, client) =>
      {
        var options = sp.GetRequiredService<IOptions<OrgStructureOptions>>().Value;
        client.BaseAddress = new Uri(options.Host ?? new Uri("localhost"), "api/");
        client.DefaultRequestHeaders.Add(RequestHeaders.ClientVersion, typeof(OrgStructureOptions).Assembly.GetName().Version.ToString(3));
      })
      .AddHttpMessageHandler<OrganizationRefreshSignalRAuthHandler>()
      .ConfigurePrimaryHttpMessageHandler(_ => new HttpClientHandler()
      {
        UseDefaultCredentials = true,
        AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate,
      });

    // A non-blank local file path takes precedence over Host; with neither set, resolving the
    // executor throws InvalidOperationException.
    self.AddTransient<IOrgStructureExecutor>(provider =>
    {
      // Resolves the plain options object that SetOptions registers from IOptions.
      var options = provider.GetRequiredService<OrgStructureOptions>();

      if (!options.OrgStructureFilePath.IsNullOrWhiteSpace())
      {
        return provider.GetRequiredService<LocalOrgStructureExecutor>();
      }
      else if (options.Host != null)
      {
        return provider.GetRequiredService<RemoteOrgStructureExecutor>();
      }

      throw new InvalidOperationException("Не указан host web сервиса для загрузки структуры организации");
    });

    // Each call to the factory runs the selection above again and returns a new executor.
    self.AddTransient<Func<IOrgStructureExecutor>>(sp => sp.GetRequiredService<IOrgStructureExecutor>);
  }

  private static void SetOptions(IServiceCollection self)
  {
    self.AddOptions<OrgStructureOptions>();
    self.AddSingleton(x => x.GetRequiredService<IOptions<OrgStructureOptions>>().Value);
  }

  /// <summary>
  /// Scans the assembly for concrete, non-generic classes implementing the handler, request and
  /// pipeline contracts and registers them all as transient.
  /// </summary>
  private static void AddRequestDescriptors(this IServiceCollection self, Assembly assembly)
  {
    var handlerContractType = typeof(IRequestHandler);
    
    var types = assembly.GetTypes().ToList();
    
    var requestDescriptors = types
    .Where(x => x.GetInterfaces().Contains(handlerContractType))
    .Where(x => !x.IsAbstract)
    .Where(x => x.IsClass)
    .Where(x => !x.IsGenericType)
    .Select(x =>
    {
      // Single throws when a handler implements none or more than one of the two generic handler
      // interfaces; the first type argument is the request type.
      var requestType = x.GetInterfaces()
          .Where(t => t.IsGenericType)
          .Single(t => t.GetGenericTypeDefinition() == typeof(IRequestHandler<>) ||
                       t.GetGenericTypeDefinition() == typeof(IRequestHandler<,>))
          .GetGenericArguments()[0];

      return new RequestDescriptor
             {
               RequestName = requestType.Name,
               RequestType = requestType,
               HandlerType = x
             };
    }).ToList();

    // Each descriptor is registered as a singleton instance; its handler is registered both under
    // the handler contract and as itself.
    requestDescriptors.ForEach(x =>
    {
      self.Add(new ServiceDescriptor(typeof(RequestDescriptor), x));
      self.Add(new ServiceDescriptor(handlerContractType, x.HandlerType, ServiceLifetime.Transient));
      self.Add(new ServiceDescriptor(x.HandlerType, x.HandlerType, ServiceLifetime.Transient));
    });

    var requestContractType = typeof(IRequestDTO);

    // Union also brings in request types named by handlers, even ones declared in other
    // assemblies, without duplicates.
    types.Union(requestDescriptors.Select(x => x.RequestType))
        .Where(x => x.GetInterfaces().Contains(requestContractType))
        .Where(x => !x.IsAbstract)
        .Where(x => x.IsClass)
        .Where(x => !x.IsGenericType)
        .ForEach(x =>
        {
          self.Add(new ServiceDescriptor(x, x, ServiceLifetime.Transient));
          self.Add(new ServiceDescriptor(requestContractType, x, ServiceLifetime.Transient));
        });

    var pipelineContractType = typeof(IRequestPipeline);

    // A pipeline must implement exactly one generic pipeline interface, or Single throws; its type
    // argument is the request it applies to.
    types.Where(x => x.GetInterfaces().Contains(pipelineContractType))
        .Where(x => !x.IsAbstract)
        .Where(x => x.IsClass)
        .Where(x => !x.IsGenericType)
        .Select(x => new
        {
          RequestType = x.GetInterfaces()
                        .Single(t => t.IsGenericType && t.GetGenericTypeDefinition() ==
                                     typeof(IRequestPipeline<>)).GetGenericArguments()[0],
          PipelineType = x
        }
        ).Select(x => new RequestPipelineDescriptor
                      {
                        RequestType = x.RequestType,
                        PipelineType = x.PipelineType
                      }
        ).ForEach(x =>
        {
          self.Add(new ServiceDescriptor(x.PipelineType, x.PipelineType, ServiceLifetime.Transient));
          self.Add(new ServiceDescriptor(typeof(RequestPipelineDescriptor), x));
        });
  }
}
