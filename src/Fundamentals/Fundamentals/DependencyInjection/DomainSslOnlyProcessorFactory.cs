/*
 * Builds a DomainSslOnlyProcessor whose HSTS max-age, in seconds, comes from the Sitecore setting
 * Sitecore.Fundamentals.TLS.HSTS.MaxAge, falling back to 31536000 (365 × 86400, one year).
 */
using System;
using System.Globalization;
using Sitecore.Fundamentals.Security.Web;
using Sitecore.Configuration;

namespace Sitecore.Fundamentals.DependencyInjection
{
  internal static class DomainSslOnlyProcessorFactory
  {
    public static DomainSslOnlyProcessor Create()
    {
      var defaultMaxAge = 31536000;
      double maxAgeValue;
      // NumberStyles.Integer rejects decimals, so a value like 3600.5 fails parsing and the
      // default is used.
      if (!Double.TryParse(
        Settings.GetSetting("Sitecore.Fundamentals.TLS.HSTS.MaxAge", defaultMaxAge.ToString(CultureInfo.InvariantCulture)),
        NumberStyles.Integer,
        CultureInfo.InvariantCulture,
        out maxAgeValue))
      {
        maxAgeValue = defaultMaxAge;
      }

      return new DomainSslOnlyProcessor(TimeSpan.FromSeconds(maxAgeValue));
    }
  }
}
