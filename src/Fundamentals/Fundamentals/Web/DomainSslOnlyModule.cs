/*
 * Module that applies DomainSslOnlyProcessor's HTTPS redirect and HSTS header to every request.
 */
using Sitecore.Fundamentals.DependencyInjection;
using Sitecore.Fundamentals.Security.Web;

namespace Sitecore.Fundamentals.Web
{
  public sealed class DomainSslOnlyModule : BaseHttpModule
  {
    public DomainSslOnlyModule(IHttpContextProcessor httpContextProcessor) : base(httpContextProcessor)
    {
    }

    /// <summary>
    /// Lets ASP.NET create the module from configuration, reading the max-age setting once at that
    /// point.
    /// </summary>
    public DomainSslOnlyModule() : this(DomainSslOnlyProcessorFactory.Create())
    {
    }
  }
}
