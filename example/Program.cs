// Does Sitecore's part for ServicesConfigurator: builds the service container from it, and runs each
// IHttpContextProcessor it registers on a System.Web request for the URL given.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Web;
using Microsoft.Extensions.DependencyInjection;
using Sitecore.Fundamentals.DependencyInjection;
using Sitecore.Fundamentals.Security.Web;

namespace Sitecore.Fundamentals.Example
{
  public static class Program
  {
    public static void Main(String[] args)
    {
      var services = new ServiceCollection();
      // Configure must fill the collection before BuildServiceProvider, since the provider sees
      // only the registrations present when it is built.
      new ServicesConfigurator().Configure(services);

      using (var scope = services.BuildServiceProvider().CreateScope())
      {
        // GetServices yields every registered IHttpContextProcessor in registration order,
        // resolved from the scope so disposable ones end with it.
        foreach (var processor in scope.ServiceProvider.GetServices<IHttpContextProcessor>())
        {
          // A new context per processor keeps one processor's status and headers out of the next
          // one's output; args[0] is the URL, so running with no argument throws.
          var context = new Context(new HttpContext(new HttpRequest("", args[0], ""), new HttpResponse(new StringWriter())));
          processor.BeginRequest(context);
          Console.WriteLine("{0}: {1}", processor.GetType().Name, context.Response.Status);
          foreach (String name in context.Response.Headers)
          {
            Console.WriteLine("  {0}: {1}", name, context.Response.Headers[name]);
          }
        }
      }
    }

    private class Context : HttpContextWrapper
    {
      public Context(HttpContext context) : base(context)
      {
        // Built once, so the processor and the loop in Main reach the same Response and therefore
        // the same recorded headers.
        Response = new Response(context.Response);
      }

      public override HttpResponseBase Response { get; }
    }

    // Keeps the headers added, as HttpResponse.Headers needs IIS's integrated pipeline.
    private class Response : HttpResponseWrapper
    {
      public Response(HttpResponse response) : base(response)
      {
      }

      public override NameValueCollection Headers { get; } = new NameValueCollection();

      public override void AddHeader(String name, String value)
      {
        // Recorded for Main to print, then passed on so the underlying HttpResponse gets the
        // header too.
        Headers.Add(name, value);
        base.AddHeader(name, value);
      }
    }
  }
}
