/*
 * Resolve middleware that subscribes any resolved instance implementing a generic IHandle
 * interface to the event aggregator on the published thread. It ties the matching unsubscribe to
 * disposal of the lifetime scope the resolve ran in.
 */
using Autofac;
using Autofac.Core.Resolving.Pipeline;
using Caliburn.Micro;
using System;
using System.Linq;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.Ioc.ResolutionMiddleware;
public class HandleResolvingMiddleWare : IResolveMiddleware
{
    public void Execute(ResolveRequestContext context, Action<ResolveRequestContext> next)
    {
        // next runs first so that the instance exists before it is inspected and subscribed.
        next(context);
        if (context == null || !IsIHandle(context.Instance))
        {
            return;
        }

        var scope = context.Resolve<Autofac.ILifetimeScope>();
        var aggregator = context.Resolve<IEventAggregator>();
        aggregator.SubscribeOnPublishedThread(context.Instance);

        DisposableAction disposableAction = new(() =>
        {
            aggregator.Unsubscribe(context.Instance);
        });

        scope.Disposer.AddInstanceForDisposal(disposableAction);
    }

    public PipelinePhase Phase => PipelinePhase.RegistrationPipelineStart;

    private static bool IsIHandle(object instance)
    {
        if (instance == null)
        {
            return false;
        }

        // GetInterfaces includes interfaces inherited from base types, so handlers declared on a
        // base class also match.
        return instance.GetType().GetInterfaces().Any(i =>
        {
            return i.IsGenericType &&
                   i.GetGenericTypeDefinition() == typeof(IHandle<>);
        });
    }
}
