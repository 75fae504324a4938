/*
 * Registers both HTTP processors as scoped IHttpContextProcessor services, each built by its
 * factory, so the domain processor re-reads its max-age setting in each new scope.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using Sitecore.Fundamentals.Security.Web;

namespace Sitecore.Fundamentals.DependencyInjection
{
  public class ServicesConfigurator :  Sitecore.DependencyInjection.IServicesConfigurator
  {
    public void Configure(IServiceCollection serviceCollection)
    {
      if (serviceCollection == null)
      {
        throw new ArgumentNullException(nameof(serviceCollection));
      }

      // Both entries share one service type, so resolving a single IHttpContextProcessor gives the
      // last one, SslOnlyProcessor, while an enumerable gives both in order.
      serviceCollection.AddScoped<IHttpContextProcessor, DomainSslOnlyProcessor>(provider => DomainSslOnlyProcessorFactory.Create());
      serviceCollection.AddScoped<IHttpContextProcessor, SslOnlyProcessor>(provider => SslOnlyProcessorFactory.Create());
    }
  }
}
