// Stands in for MAUI's Android handlers: the application, the window and each page get a handler with no native
// view behind it, and a MauiContext whose services also answer DisplayAlert as the phone's alert dialog.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Handlers;

namespace Phone;

sealed class AppHandler() : ElementHandler<IApplication, object>(new PropertyMapper<IApplication, AppHandler>())
{
    protected override object CreatePlatformElement() => new object();
}

sealed class WindowHandler() : ElementHandler<IWindow, object>(new PropertyMapper<IWindow, WindowHandler>())
{
    protected override object CreatePlatformElement() => new object();
}

sealed class PageHandler() : ViewHandler<IView, object>(new PropertyMapper<IView, PageHandler>())
{
    protected override object CreatePlatformView() => new object();
}

// The app's services, plus the alert dialog MAUI asks for under its DisplayAlert key.
sealed class PhoneServices(IServiceProvider app, Func<Page, AlertArguments, Task<bool>> alert) : IServiceProvider, IKeyedServiceProvider
{
    const string AlertKey = "Microsoft.Maui.Controls.DisplayAlert";

    public object GetService(Type serviceType) => app.GetService(serviceType);

    public object GetKeyedService(Type serviceType, object serviceKey) =>
        AlertKey.Equals(serviceKey) && serviceType == typeof(Func<Page, AlertArguments, Task<bool>>)
            ? alert
            : (app as IKeyedServiceProvider)?.GetKeyedService(serviceType, serviceKey);

    public object GetRequiredKeyedService(Type serviceType, object serviceKey) =>
        GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException($"No service for {serviceType} under '{serviceKey}'.");
}

// An alert on the screen, waiting for the user's tap.
sealed record Alert(string Title, string Message, string Accept, string Cancel, TaskCompletionSource<bool> Answer);
