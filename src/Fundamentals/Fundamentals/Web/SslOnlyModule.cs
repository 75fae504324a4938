/*
 * Module that redirects every plain-http request to https through SslOnlyProcessor.
 */
using Sitecore.Fundamentals.DependencyInjection;
using Sitecore.Fundamentals.Security.Web;

namespace Sitecore.Fundamentals.Web
{
  public sealed class SslOnlyModule : BaseHttpModule
  {
    public SslOnlyModule(IHttpContextProcessor httpContextProcessor) : base(httpContextProcessor)
    {
    }

    /// <summary>
    /// Lets ASP.NET create the module from configuration, with a new processor.
    /// </summary>
    public SslOnlyModule() : this(SslOnlyProcessorFactory.Create())
    {
    }
  }
}
