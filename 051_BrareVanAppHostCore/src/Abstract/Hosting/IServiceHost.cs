/*
 * Application host contract extended with Stop; IDisposable already comes through
 * IApplicationHost.
 */
namespace BrareVan.AppHost.Core.Abstract.Hosting;

internal interface IServiceHost : IApplicationHost, IDisposable
{
    void Stop();
}
