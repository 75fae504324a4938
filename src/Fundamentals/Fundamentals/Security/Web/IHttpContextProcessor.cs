/*
 * Contract for handlers run at the start of each request.
 */
using System.Web;

namespace Sitecore.Fundamentals.Security.Web
{
  public interface IHttpContextProcessor
  {
    void BeginRequest(HttpContextBase context);
  }
}
