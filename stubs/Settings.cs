// Stand-in for Sitecore's Sitecore.Configuration.Settings: reads the site's appSettings (web.config).
using System;
using System.Configuration;

namespace Sitecore.Configuration
{
  public static class Settings
  {
    public static String GetSetting(String name, String defaultValue)
    {
      // Reads appSettings, unlike Sitecore, which reads its own settings section.
      return ConfigurationManager.AppSettings[name] ?? defaultValue;
    }
  }
}
