/*
 * Forces HTTPS by answering any plain-http request with a 301 redirect to the same host, path and
 * query under https, then ending the response. Requests that are https or use another scheme, or
 * whose Url is null, pass through untouched, and no Strict-Transport-Security header is added.
 */
using System;
using System.Globalization;
using System.Net;
using System.Web;

namespace Sitecore.Fundamentals.Security.Web
{
  public class SslOnlyProcessor : IHttpContextProcessor
  {
    #region IHttpContextProcessor Implementation

    public void BeginRequest(HttpContextBase context)
    {
      if (context == null)
      {
        throw new ArgumentNullException(nameof(context));
      }

      if (context.Request == null)
      {
        throw new ArgumentException("Missing Request property", nameof(context));
      }

      if (context.Request.Url != null && context.Request.Url.Scheme == "http")
      {
        // Send the client to the https version of the url.
        var redirectUrl = String.Format(CultureInfo.InvariantCulture, "https://{0}{1}", context.Request.Url.Host, context.Request.Url.PathAndQuery);
        // A 301 marks the move as permanent, so clients may cache the redirect.
        context.Response.Status = "301 Moved Permanently";
        context.Response.AddHeader(HttpResponseHeader.Location.ToString(), redirectUrl);
        context.Response.End();
      }
    }

    #endregion
  }
}
