// Stand-in for Sitecore's Sitecore.DependencyInjection.IServicesConfigurator.
using Microsoft.Extensions.DependencyInjection;

namespace Sitecore.DependencyInjection
{
  public interface IServicesConfigurator
  {
    void Configure(IServiceCollection serviceCollection);
  }
}
