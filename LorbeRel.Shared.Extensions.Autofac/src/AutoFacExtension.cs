using System;
using Autofac;
using Autofac.Builder;

namespace LorbeRel.Shared.Extensions.Autofac;

public static class AutoFacExtension
{
    /// <summary>
    /// Every registration made through the returned builder is marked SingleInstance.
    /// </summary>
    public static FluentContainerBuilder Singletons(this ContainerBuilder builder)
    {
        return new FluentContainerBuilder(builder, isSingleton: true);
    }

    /// <summary>
    /// No lifetime is set, so Autofac's default applies: a new instance for each resolve.
    /// </summary>
    public static FluentContainerBuilder Transients(this ContainerBuilder builder)
    {
        return new FluentContainerBuilder(builder, isSingleton: false);
    }

    /// <summary>
    /// Pipe servers (IServe&lt;T&gt; implementations) are singletons exposed as themselves and under all
    /// their interfaces, so the pipe host finds them by their IServe contract.
    /// </summary>
    public static FluentContainerBuilder PipeServers(this ContainerBuilder builder)
    {
        return new FluentContainerBuilder(builder, isSingleton: true, exposeAll: true);
    }

    /// <summary>
    /// Entry point for chaining module registrations on the same ContainerBuilder.
    /// </summary>
    public static ModuleBuilder Modules(this ContainerBuilder builder)
    {
        return new ModuleBuilder(builder);
    }
}

internal static class ContainerSetup
{
    /// <summary>
    /// Applies the options to one registration. setup runs first, so the flags applied after it can
    /// add further services to what setup configured. The lifetime is applied last.
    /// </summary>
    internal static void BuilderAndInterfaces<TImpl>
        (IRegistrationBuilder<TImpl, ConcreteReflectionActivatorData, SingleRegistrationStyle> registrationBuilder,
            bool asImplementedInterfaces, bool asSelf, bool autoActivated,
            Action<IRegistrationBuilder<TImpl, ConcreteReflectionActivatorData, SingleRegistrationStyle>>? setup, bool isSingleton)
    {
        setup?.Invoke(registrationBuilder);
        if (asImplementedInterfaces)
        {
            registrationBuilder.AsImplementedInterfaces();
        }

        if (asSelf)
        {
            registrationBuilder.AsSelf();
        }

        if (autoActivated)
        {
            registrationBuilder.AutoActivate();
        }

        if (isSingleton)
        {
            registrationBuilder.SingleInstance();
        }
    }

    /// <summary>
    /// Same steps as BuilderAndInterfaces, but for instance and delegate registrations, which use
    /// SimpleActivatorData.
    /// </summary>
    public static void BuilderAndInterfacesSimple<TInterface>
        (IRegistrationBuilder<TInterface, SimpleActivatorData, SingleRegistrationStyle> registrationBuilder,
            bool asImplementedInterfaces, bool asSelf, bool autoActivated,
            Action<IRegistrationBuilder<TInterface, SimpleActivatorData, SingleRegistrationStyle>>? setup, bool isSingleton)
    {
        setup?.Invoke(registrationBuilder);
        if (asImplementedInterfaces)
        {
            registrationBuilder.AsImplementedInterfaces();
        }

        if (asSelf)
        {
            registrationBuilder.AsSelf();
        }

        if (autoActivated)
        {
            registrationBuilder.AutoActivate();
        }

        if (isSingleton)
        {
            registrationBuilder.SingleInstance();
        }
    }
}

/// <summary>
/// A readonly struct that only wraps the shared ContainerBuilder. Copies returned from Add still
/// write into the same builder, so chaining works.
/// </summary>
public readonly struct FluentContainerBuilder
{
    private readonly ContainerBuilder _builder;
    private readonly bool _isSingleton;
    private readonly bool _exposeAll;

    public FluentContainerBuilder(ContainerBuilder builder, bool isSingleton, bool exposeAll = false)
    {
        _builder = builder;
        _isSingleton = isSingleton;
        _exposeAll = exposeAll;
    }

    /// <summary>
    /// Switches the rest of the chain to singleton registrations.
    /// </summary>
    public FluentContainerBuilder Singletons() => new(_builder, isSingleton: true);

    public FluentContainerBuilder Transients() => new(_builder, isSingleton: false);

    /// <summary>
    /// The callers' modules name the same three switches in several ways: each alias is folded into
    /// asImplementedInterfaces, asSelf or autoActivate here. generateInterfaceProxy exposes the
    /// component as itself and all its interfaces (as the IServiceCollection set-up of the same
    /// components does); generateNotStartable keeps it from being activated at build time.
    /// </summary>
    private (bool Interfaces, bool Self, bool AutoActivate) Fold(bool asImplementedInterfaces, bool asSelf, bool autoActivate,
        bool asSingletonImplementedInterfaces, bool isShared, bool exposeDisposable, bool isManuallyInitialized,
        bool registerAsSelf, bool generateInterfaceProxy, bool generateNotStartable,
        bool makeEagerInitialized, bool makeAutoActivate, bool isAutoActivated, bool enableAutoActivation,
        bool eager, bool isLoaded, bool registerAsImmediateDependency) =>
        (_exposeAll || asImplementedInterfaces || asSingletonImplementedInterfaces || isShared || exposeDisposable
            || isManuallyInitialized || generateInterfaceProxy,
         _exposeAll || asSelf || registerAsSelf || generateInterfaceProxy,
         !generateNotStartable && (autoActivate || makeEagerInitialized || makeAutoActivate || isAutoActivated
            || enableAutoActivation || eager || isLoaded || registerAsImmediateDependency));

    /// <summary>
    /// Registers TImpl as TInterface. The flags can expose it further, as all its interfaces or as
    /// itself.
    /// </summary>
    public FluentContainerBuilder Add<TImpl, TInterface>(
        Action<IRegistrationBuilder<TImpl, ConcreteReflectionActivatorData, SingleRegistrationStyle>>?
            setup = null,
        bool asImplementedInterfaces = false,
        bool asSelf = false,
        bool autoActivate = false,
        bool asSingletonImplementedInterfaces = false, bool isShared = false, bool exposeDisposable = false,
        bool isManuallyInitialized = false, bool registerAsSelf = false, bool generateInterfaceProxy = false,
        bool generateNotStartable = false, bool makeEagerInitialized = false, bool makeAutoActivate = false,
        bool isAutoActivated = false, bool enableAutoActivation = false, bool eager = false, bool isLoaded = false,
        bool registerAsImmediateDependency = false, bool isSingleInstance = false)
        where TImpl : TInterface
    {
        var (interfaces, self, activate) = Fold(asImplementedInterfaces, asSelf, autoActivate,
            asSingletonImplementedInterfaces, isShared, exposeDisposable, isManuallyInitialized, registerAsSelf,
            generateInterfaceProxy, generateNotStartable, makeEagerInitialized, makeAutoActivate, isAutoActivated,
            enableAutoActivation, eager, isLoaded, registerAsImmediateDependency);
        ContainerSetup.BuilderAndInterfaces(
            _builder.RegisterType<TImpl>().As<TInterface>(),
            interfaces, self, activate, setup, _isSingleton || isSingleInstance);
        return this;
    }

    /// <summary>
    /// Exposes one component under both interfaces. In singleton mode both resolve to the same
    /// instance.
    /// </summary>
    public FluentContainerBuilder Add<TImpl, TInterface, TInterface2>(
        Action<IRegistrationBuilder<TImpl, ConcreteReflectionActivatorData, SingleRegistrationStyle>>?
            setup = null,
        bool asImplementedInterfaces = false,
        bool asSelf = false,
        bool autoActivate = false,
        bool asSingletonImplementedInterfaces = false, bool isShared = false, bool exposeDisposable = false,
        bool isManuallyInitialized = false, bool registerAsSelf = false, bool generateInterfaceProxy = false,
        bool generateNotStartable = false, bool makeEagerInitialized = false, bool makeAutoActivate = false,
        bool isAutoActivated = false, bool enableAutoActivation = false, bool eager = false, bool isLoaded = false,
        bool registerAsImmediateDependency = false)
        where TImpl : TInterface, TInterface2
    {
        var (interfaces, self, activate) = Fold(asImplementedInterfaces, asSelf, autoActivate,
            asSingletonImplementedInterfaces, isShared, exposeDisposable, isManuallyInitialized, registerAsSelf,
            generateInterfaceProxy, generateNotStartable, makeEagerInitialized, makeAutoActivate, isAutoActivated,
            enableAutoActivation, eager, isLoaded, registerAsImmediateDependency);
        ContainerSetup.BuilderAndInterfaces(
            _builder.RegisterType<TImpl>().As<TInterface>().As<TInterface2>(),
            interfaces, self, activate, setup, _isSingleton);
        return this;
    }

    /// <summary>
    /// Without asSelf or asImplementedInterfaces, Autofac's RegisterType defaults to exposing TImpl
    /// as itself.
    /// </summary>
    public FluentContainerBuilder Add<TImpl>(
        Action<IRegistrationBuilder<TImpl, ConcreteReflectionActivatorData, SingleRegistrationStyle>>?
            setup = null,
        bool asImplementedInterfaces = false,
        bool asSelf = false,
        bool autoActivate = false,
        bool asSingletonImplementedInterfaces = false, bool isShared = false, bool exposeDisposable = false,
        bool isManuallyInitialized = false, bool registerAsSelf = false, bool generateInterfaceProxy = false,
        bool generateNotStartable = false, bool makeEagerInitialized = false, bool makeAutoActivate = false,
        bool isAutoActivated = false, bool enableAutoActivation = false, bool eager = false, bool isLoaded = false,
        bool registerAsImmediateDependency = false)
        where TImpl : class
    {
        var (interfaces, self, activate) = Fold(asImplementedInterfaces, asSelf, autoActivate,
            asSingletonImplementedInterfaces, isShared, exposeDisposable, isManuallyInitialized, registerAsSelf,
            generateInterfaceProxy, generateNotStartable, makeEagerInitialized, makeAutoActivate, isAutoActivated,
            enableAutoActivation, eager, isLoaded, registerAsImmediateDependency);
        // A registration without an interface is always exposed as its own type too; exposing its
        // interfaces must not hide it from callers that take the class.
        ContainerSetup.BuilderAndInterfaces(
            _builder.RegisterType<TImpl>(),
            interfaces, true, activate, setup, _isSingleton);
        return this;
    }

    /// <summary>
    /// The instance is built by the caller. isSingleton is passed on as well.
    /// </summary>
    public FluentContainerBuilder AddInstance<TImpl>(TImpl instance,
        Action<IRegistrationBuilder<TImpl, SimpleActivatorData, SingleRegistrationStyle>>? setup = null,
        bool asImplementedInterfaces = false,
        bool asSelf = false,
        bool autoActivate = false)
        where TImpl : class
    {
        ContainerSetup.BuilderAndInterfacesSimple(
            _builder.RegisterInstance<TImpl>(instance).As<TImpl>(),
            asImplementedInterfaces || _exposeAll, asSelf || _exposeAll, autoActivate, setup, _isSingleton);
        return this;
    }

    /// <summary>
    /// The factory receives IComponentContext, so it can resolve other services. It runs once in
    /// singleton mode and on every resolve in transient mode.
    /// </summary>
    public FluentContainerBuilder AddContext<TInterface>(
        Func<IComponentContext, TInterface> func,
        bool asImplementedInterfaces = false,
        bool asSelf = false,
        bool autoActivate = false,
        Action<IRegistrationBuilder<TInterface, SimpleActivatorData, SingleRegistrationStyle>>? setup = null)
        where TInterface : class
    {
        ContainerSetup.BuilderAndInterfacesSimple(
            _builder.Register(func).As<TInterface>(),
            asImplementedInterfaces || _exposeAll, asSelf || _exposeAll, autoActivate, setup, _isSingleton);
        return this;
    }
}

public readonly struct ModuleBuilder
{
    private readonly ContainerBuilder _builder;

    public ModuleBuilder(ContainerBuilder builder)
    {
        _builder = builder;
    }

    /// <summary>
    /// The new() constraint lets Autofac create the module itself.
    /// </summary>
    public ModuleBuilder Add<TModule>() where TModule : global::Autofac.Core.IModule, new()
    {
        _builder.RegisterModule<TModule>();
        return this;
    }
}
