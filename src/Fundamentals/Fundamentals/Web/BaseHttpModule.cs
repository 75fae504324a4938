/*
 * Base for ASP.NET modules that pass each request's start to an injected IHttpContextProcessor.
 * The constructor requires a non-null processor, Init hooks the application's BeginRequest event,
 * and the handler wraps the live HttpContext in an HttpContextWrapper so the processor works
 * against HttpContextBase.
 */
using System;
using System.Web;
using Sitecore.Fundamentals.Security.Web;

namespace Sitecore.Fundamentals.Web
{
  public abstract class BaseHttpModule : IHttpModule
  {

    #region Constructor

    protected BaseHttpModule(IHttpContextProcessor httpContextProcessor)
    {
      if (httpContextProcessor == null)
      {
        throw new ArgumentNullException(nameof(httpContextProcessor));
      }

      HttpContextProcessor = httpContextProcessor;
    }

    #endregion

    #region Properties

    protected IHttpContextProcessor HttpContextProcessor { get; }

    #endregion

    #region IHttpModule Implementation

    public virtual void Init(HttpApplication context)
    {
      if (context == null)
      {
        throw new ArgumentNullException(nameof(context));
      }

      // ASP.NET may call Init on several HttpApplication instances, and each one gets this
      // handler.
      context.BeginRequest += Context_BeginRequest;
    }

    public virtual void Dispose()
    {
    }

    #endregion

    #region Private Methods

    private void Context_BeginRequest(Object sender, EventArgs e)
    {
      // The sender is the HttpApplication raising BeginRequest, and casting it gives the current
      // request's context.
      var httpContext = ((HttpApplication)sender).Context;
      HttpContextProcessor.BeginRequest(new HttpContextWrapper(httpContext));
    }

    #endregion
  }
}
