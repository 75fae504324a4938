/*
 * Checks the SSL-only modules, their processors and ServicesConfigurator with xUnit. Each module's
 * processor is read by reflection from BaseHttpModule's non-public HttpContextProcessor property.
 * It is then run on a real System.Web context for an http or https URL, and the response status
 * and headers are compared. The HSTS case runs in a new AppDomain whose configuration file holds
 * the max-age setting, and its results come back as strings through SetData and GetData.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using Microsoft.Extensions.DependencyInjection;
using Sitecore.Fundamentals.DependencyInjection;
using Sitecore.Fundamentals.Security.Web;
using Sitecore.Fundamentals.Web;
using Xunit;

namespace Sitecore.Fundamentals.Tests
{
  public class FundamentalsTests
  {
    #region Behaviour

    [Fact]
    public void SslOnlyModule_RedirectsHttp_LeavesHttpsAlone()
    {
      var processor = ProcessorOf(new SslOnlyModule());

      var http = Run(processor, "http://example.com/a/b?x=1");
      Assert.Equal("301 Moved Permanently", http.Status);
      Assert.Equal("https://example.com/a/b?x=1", http.Headers["Location"]);

      var https = Run(processor, "https://example.com/a/b?x=1");
      Assert.Equal("200 OK", https.Status);
      Assert.Null(https.Headers["Location"]);
    }

    /// <summary>
    /// A missing setting and the non-integer 1.5 are both expected to give the same default
    /// max-age, while 600 is used as given.
    /// </summary>
    [Theory]
    [InlineData(null, "31536000")]
    [InlineData("1.5", "31536000")]
    [InlineData("600", "600")]
    public void DomainSslOnlyModule_AddsHstsOnHttps_RedirectsHttp(String setting, String maxAge)
    {
      // An AppDomain whose config file holds the setting, as web.config does.
      var config = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "hsts" + setting + ".config");
      // With no setting the file is an empty configuration, so the key is absent; a null setting
      // also names the file hsts.config.
      File.WriteAllText(config, setting == null ? "<configuration/>" : "<configuration><appSettings><add key='Sitecore.Fundamentals.TLS.HSTS.MaxAge' value='" + setting + "'/></appSettings></configuration>");
      // ConfigurationFile makes AppSettings in the new domain read this file, and the shared
      // ApplicationBase lets that domain load the test assembly.
      var domain = AppDomain.CreateDomain(config, null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
      domain.DoCallBack(RunDomainSslOnlyModule);

      Assert.Equal("200 OK max-age=" + maxAge, domain.GetData("https"));
      // The trailing space stands for the absent Strict-Transport-Security header, because
      // concatenating null adds nothing, so plain http gets a redirect but no HSTS header.
      Assert.Equal("301 Moved Permanently https://example.com/a/b?x=1 ", domain.GetData("http"));
    }

    [Fact]
    public void ServicesConfigurator_RegistersBothProcessors()
    {
      var services = new ServiceCollection();
      new ServicesConfigurator().Configure(services);

      using (var scope = services.BuildServiceProvider().CreateScope())
      {
        var processors = scope.ServiceProvider.GetServices<IHttpContextProcessor>().Select(processor => processor.GetType());
        // Assert.Equal compares the sequences in order, so this also fixes the registration order,
        // with the domain processor first.
        Assert.Equal(new[] { typeof(DomainSslOnlyProcessor), typeof(SslOnlyProcessor) }, processors);
      }
    }

    #endregion

    #region Error Paths

    [Fact]
    public void NullArgumentsAndMissingRequestOrUrl_Throw()
    {
      Assert.Throws<ArgumentNullException>(() => new SslOnlyModule(null));
      Assert.Throws<ArgumentNullException>(() => new SslOnlyModule().Init(null));
      Assert.Throws<ArgumentNullException>(() => new ServicesConfigurator().Configure(null));
      Assert.Throws<ArgumentNullException>(() => new SslOnlyProcessor().BeginRequest(null));
      Assert.Throws<ArgumentNullException>(() => new DomainSslOnlyProcessor(TimeSpan.Zero).BeginRequest(null));
      // A context whose Request is null gives ArgumentException for both processors, while a
      // request with a null Url gives it only for the domain processor.
      Assert.Throws<ArgumentException>(() => new SslOnlyProcessor().BeginRequest(new FakeContext(null)));
      Assert.Throws<ArgumentException>(() => new DomainSslOnlyProcessor(TimeSpan.Zero).BeginRequest(new FakeContext(null)));
      Assert.Throws<ArgumentException>(() => new DomainSslOnlyProcessor(TimeSpan.Zero).BeginRequest(new FakeContext(new FakeRequest())));

      // SslOnlyProcessor lets a request without a Url pass.
      new SslOnlyProcessor().BeginRequest(new FakeContext(new FakeRequest()));
    }

    #endregion

    #region Helpers

    /// <summary>
    /// Runs inside the child domain, so the module reads that domain's configuration; the status
    /// and headers are joined into strings to pass back.
    /// </summary>
    private static void RunDomainSslOnlyModule()
    {
      var processor = ProcessorOf(new DomainSslOnlyModule());
      var https = Run(processor, "https://example.com/a/b?x=1");
      var http = Run(processor, "http://example.com/a/b?x=1");
      AppDomain.CurrentDomain.SetData("https", https.Status + " " + https.Headers["Strict-Transport-Security"]);
      AppDomain.CurrentDomain.SetData("http", http.Status + " " + http.Headers["Location"] + " " + http.Headers["Strict-Transport-Security"]);
    }

    // The processor that the constructor ASP.NET calls hands to BaseHttpModule.
    private static IHttpContextProcessor ProcessorOf(BaseHttpModule module)
    {
      // If the property is renamed, GetProperty returns null and GetValue throws
      // NullReferenceException.
      var property = typeof(BaseHttpModule).GetProperty("HttpContextProcessor", BindingFlags.Instance | BindingFlags.NonPublic);
      return (IHttpContextProcessor)property.GetValue(module);
    }

    private static HttpResponseBase Run(IHttpContextProcessor processor, String url)
    {
      // Each call builds a fresh context, so the https and http runs share no status or headers.
      var context = new HttpContextWrapper(new HttpContext(new HttpRequest("", url, ""), new HttpResponse(new StringWriter())));
      processor.BeginRequest(context);
      return context.Response;
    }

    /// <summary>
    /// Only Request is overridden; the other HttpContextBase members throw NotImplementedException.
    /// </summary>
    private class FakeContext : HttpContextBase
    {
      private readonly HttpRequestBase _request;

      public FakeContext(HttpRequestBase request)
      {
        _request = request;
      }

      public override HttpRequestBase Request => _request;
    }

    private class FakeRequest : HttpRequestBase
    {
      public override Uri Url => null;
    }

    #endregion
  }
}
