/*
 * Registers startup-step infrastructure in an Autofac container: the options, a planner, a
 * sequential scheduler and a step thread executor wrapped in logging and tracing decorators. The
 * AddStep overloads register delegate-based executors that, whenever they are resolved, pull every
 * registered step of their type, the decorated thread executor and a logger from the container.
 * Those executors can therefore only be resolved once AddStartupSteps, or equivalent
 * registrations, and a logger factory are in the container.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Startup.Executors;
using BrareVan.LorbeRel.Startup.Logging;
using BrareVan.LorbeRel.Startup.Ordering;

namespace BrareVan.LorbeRel.Startup.Autofac
{
    public static class StartupStepsContainerBuilderExtensions
    {
        public static ContainerBuilder AddStartupSteps(this ContainerBuilder builder, Action<StartupStepsOptions>? configure = null)
        {
            // Apply configuration
            var options = new StartupStepsOptions();
            // The callback runs before anything is registered, so the scheduler type and verbose
            // flag it sets decide which registrations follow.
            if (configure != null)
                configure(options);

            // Register the options instance itself
            builder.RegisterInstance(options);

            // Strategy
            builder.RegisterInstance(WeightBasedStepExecutionPlanner.Instance)
                .As<IStepExecutionPlanner>();

            // Sequential scheduler selection
            if (options.SequentialStepSchedulerType is null)
            {
                builder.RegisterType<ThreadPoolSequentialStepScheduler>()
                    .As<ISequentialStepScheduler>();
            }
            else
            {
                // The custom type must implement ISequentialStepScheduler and have dependencies
                // the container can supply.
                builder.RegisterType(options.SequentialStepSchedulerType)
                    .As<ISequentialStepScheduler>();
            }

            // Step thread executor and its decorators
            builder.RegisterType<StepThreadExecutor>().As<IStepThreadExecutor>();

            // Autofac wraps decorators in registration order, so the resolved executor is Trace,
            // then ErrorLogging, then optional Logging, then AbnormalTime around
            // StepThreadExecutor, with tracing outermost.
            builder.RegisterDecorator(typeof(AbnormalTimeLoggingStepThreadExecutor), typeof(IStepThreadExecutor));
            // When the flag is off this layer is absent, and the other decorators keep their
            // relative order.
            if (options.VerboseStepLogging)
                builder.RegisterDecorator(typeof(LoggingStepThreadExecutor), typeof(IStepThreadExecutor));
            builder.RegisterDecorator(typeof(ErrorLoggingStepThreadExecutor), typeof(IStepThreadExecutor));
            builder.RegisterDecorator(typeof(TraceStepThreadExecutor), typeof(IStepThreadExecutor));

            return builder;
        }

        public static ContainerBuilder RegisterStepExecutor<TExecutor, TStep>(this ContainerBuilder builder)
            where TExecutor : BaseStepExecutor<TStep>
            where TStep : class
        {
            // Registered as its concrete type and as the step executor interfaces it implements,
            // so it can be resolved by either.
            builder.RegisterType<TExecutor>().AsSelf().AsImplementedInterfaces();
            return builder;
        }

        public static ContainerBuilder AddStep<TStep>(this ContainerBuilder builder,
            Func<TStep, Task> execute)
            where TStep : class
        {
            // The adapter discards the cancellation token, so this delegate cannot observe
            // cancellation.
            return AddStep<TStep>(builder, (step, _) => execute(step));
        }

        public static ContainerBuilder AddStep<TStep>(this ContainerBuilder builder,
            Func<TStep, CancellationToken, Task> execute)
            where TStep : class
        {
            // The lambda runs on each resolution, so the executor sees whichever TStep
            // registrations exist when it is built.
            builder.Register(context =>
            {
                // Autofac returns an empty sequence rather than failing when no TStep is
                // registered.
                var steps = context.Resolve<System.Collections.Generic.IEnumerable<TStep>>();
                var stepThreadExecutor = context.Resolve<IStepThreadExecutor>();
                var logger = context.Resolve<ILogger<DelegateStepExecutor<TStep>>>();
                return new DelegateStepExecutor<TStep>(steps, stepThreadExecutor, logger, execute);
            })
            .As<IStepExecutor<TStep>>();

            return builder;
        }

        public static ContainerBuilder AddStep<TStep, TArg>(this ContainerBuilder builder,
            Func<TStep, TArg, Task> execute)
            where TStep : class
        {
            // As with the single-type overload, the token is dropped before the delegate is
            // called.
            return AddStep<TStep, TArg>(builder, (step, arg, _) => execute(step, arg));
        }

        public static ContainerBuilder AddStep<TStep, TArg>(this ContainerBuilder builder,
           Func<TStep, TArg, CancellationToken, Task> execute)
            where TStep : class
        {
            // This registers under IStepExecutor<TStep, TArg>, so it does not clash with the
            // argument-less executor for the same step type.
            builder.Register(context =>
            {
                var steps = context.Resolve<System.Collections.Generic.IEnumerable<TStep>>();
                var stepThreadExecutor = context.Resolve<IStepThreadExecutor>();
                var logger = context.Resolve<ILogger<DelegateStepExecutor<TStep, TArg>>>();
                return new DelegateStepExecutor<TStep, TArg>(steps, stepThreadExecutor, logger, execute);
            })
            .As<IStepExecutor<TStep, TArg>>();

            return builder;
        }

    }
}
