/*
 * Hands Caliburn.Micro's instance lookups, multi-instance lookups and property injection to a
 * container built beforehand, and disposes that container when the application exits, which ends
 * its singletons and runs their disposal callbacks.
 */
using Autofac;
using Caliburn.Micro;
using System;
using System.Collections.Generic;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.Ioc.AutofacBootstrapping;
public class AutofacBootstrapper : BootstrapperBase
{
    public AutofacBootstrapper(IContainer appContainer)
        : base(true)
    {
        Container = appContainer;
    }

    protected IContainer Container { get; }

    protected override sealed object GetInstance(Type service, string key)
    {
        // A null key means an unnamed lookup by type; any other key goes to a named lookup.
        return key == null
            ? Container.Resolve(service)
            : Container.ResolveNamed(key, service);
    }

    protected override sealed IEnumerable<object> GetAllInstances(Type service)
    {
        // Resolving IEnumerable of the service returns every registration for it, or an empty
        // sequence when there are none.
        return Container.Resolve(typeof(IEnumerable<>).MakeGenericType(service)) as IEnumerable<object>;
    }

    protected override sealed void BuildUp(object instance)
    {
        Container.InjectProperties(instance);
    }

    protected override void OnExit(object sender, EventArgs e)
    {
        Container.Dispose();
    }

    protected T Resolve<T>()
    {
        return Container.Resolve<T>();
    }
}
