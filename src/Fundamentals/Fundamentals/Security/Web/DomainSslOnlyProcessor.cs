using System;
using System.Globalization;
using System.Net;
using System.Web;

namespace Sitecore.Fundamentals.Security.Web
{
  /// <summary>
  /// Sends the Strict-Transport-Security header on https requests and permanently redirects http
  /// ones; other schemes pass untouched.
  /// </summary>
  public class DomainSslOnlyProcessor : IHttpContextProcessor
  {
    #region Constants

    public const String StrictTransportSecurity = "Strict-Transport-Security";

    #endregion

    #region Private Members

    private readonly TimeSpan _maxAge;

    #endregion

    #region Constructors

    public DomainSslOnlyProcessor(TimeSpan maxAge)
    {
      _maxAge = maxAge;
    }

    #endregion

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

      var requestUrl = context.Request.Url;
      if (requestUrl == null)
      {
        throw new ArgumentException("Missing Request.Url property", nameof(context));
      }

      // Uri.Scheme is lower-case, so these exact comparisons match any casing in the request.
      switch (requestUrl.Scheme)
      {
        case "https":

          // Per RFC 6797 section 6.1 ( https://tools.ietf.org/html/rfc6797#section-6.1 ), the header must
          // follow the regex: Strict-Transport-Security = "Strict-Transport-Security" ":" [ directive ] *( ";" [ directive ] ), where directive is a name value pair.
          // And per RFC 6797, section 6.1.1 ( https://tools.ietf.org/html/rfc6797#section-6.1.1 ), max-age must follow the regex: max-age=delta-seconds
          // where delta-seconds is a string of 1+ decimal chars.
          String headerValue = String.Format(CultureInfo.InvariantCulture, "max-age={0}", _maxAge.TotalSeconds);
          // A factory-built max-age is whole seconds, so the default yields "max-age=31536000".
          context.Response.AddHeader(StrictTransportSecurity, headerValue);
          break;
        case "http":
          // Send the client to the https version of the url.
          var redirectUrl = String.Format(CultureInfo.InvariantCulture, "https://{0}{1}", requestUrl.Host, requestUrl.PathAndQuery);
          context.Response.Status = "301 Moved Permanently";
          context.Response.AddHeader(HttpResponseHeader.Location.ToString(), redirectUrl);
          // End stops the pipeline, so no later handler writes to the response.
          context.Response.End();
          break;
        default:
          break;
      }
    }

    #endregion
  }
}
