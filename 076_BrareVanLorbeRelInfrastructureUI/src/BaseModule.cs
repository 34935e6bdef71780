/*
 * Gives modules a base in which Configure hands the builder's service collection to
 * ConfigureServices, and AfterContainerBuilt hands the built provider to ConfigureContainer; the
 * three startup and shutdown hooks default to already completed tasks.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions
{
    public abstract class BaseModule : IModule, IModuleLifetime
    {
        /// <summary>
        /// Uses the runtime subclass's simple type name, so classes with the same name in different
        /// namespaces get the same Id.
        /// </summary>
        public virtual string Id => GetType().Name;

        public Assembly[] GetAssemblies()
        {
            return new[] { GetType().Assembly };
        }

        public abstract void InitializeLayout(ILayoutManager layoutManager);

        public abstract void ConfigureServices(IServiceCollection services);

        public abstract void ConfigureContainer(IServiceProvider container);

        public virtual void Configure(IModuleConfigurationBuilder builder) => ConfigureServices(builder.Services);

        public virtual void AfterContainerBuilt(IServiceProvider provider) => ConfigureContainer(provider);

        public virtual Task OnBeforeStartup()
        {
            return Task.CompletedTask;
        }

        public virtual Task OnAfterStartup()
        {
            return Task.CompletedTask;
        }

        public virtual Task OnShutDown()
        {
            return Task.CompletedTask;
        }
    }
}
