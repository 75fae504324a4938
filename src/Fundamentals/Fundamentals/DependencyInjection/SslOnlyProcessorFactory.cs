/*
 * Creates a new SslOnlyProcessor on each call, with no settings read.
 */
using Sitecore.Fundamentals.Security.Web;

namespace Sitecore.Fundamentals.DependencyInjection
{
  internal static class SslOnlyProcessorFactory
  {
    public static SslOnlyProcessor Create()
    {
      return new SslOnlyProcessor();
    }
  }
}
