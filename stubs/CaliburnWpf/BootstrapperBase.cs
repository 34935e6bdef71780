// Stands in for Caliburn.Micro.Platform's BootstrapperBase: hooks a WPF Application, wires IoC and shows the root view.
using System.Reflection;
using System.Windows;
using System.Windows.Threading;

namespace Caliburn.Micro;

public abstract class BootstrapperBase
{
    private readonly bool _useApplication;
    private bool _initialized;

    protected BootstrapperBase(bool useApplication = true)
    {
        _useApplication = useApplication;
    }

    protected Application? Application { get; private set; }

    public void Initialize()
    {
        if (_initialized) return;
        _initialized = true;

        PlatformProvider.Current = new XamlPlatformProvider();
        foreach (var assembly in SelectAssemblies().Where(a => !AssemblySource.Instance.Contains(a)))
        {
            AssemblySource.Instance.Add(assembly);
        }

        IoC.GetInstance = GetInstance;
        IoC.GetAllInstances = GetAllInstances;
        IoC.BuildUp = BuildUp;
        Configure();

        if (_useApplication && System.Windows.Application.Current is { } application)
        {
            Application = application;
            application.Startup += OnStartup;
            application.Exit += OnExit;
            application.DispatcherUnhandledException += OnUnhandledException;
        }
    }

    protected virtual void Configure() { }

    protected virtual IEnumerable<Assembly> SelectAssemblies() => [Assembly.GetEntryAssembly()!];

    protected virtual object GetInstance(Type service, string key) => Activator.CreateInstance(service)!;

    protected virtual IEnumerable<object> GetAllInstances(Type service) => [Activator.CreateInstance(service)!];

    protected virtual void BuildUp(object instance) { }

    protected virtual void OnStartup(object sender, StartupEventArgs e) { }

    protected virtual void OnExit(object sender, EventArgs e) { }

    protected virtual void OnUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e) { }

    protected Task DisplayRootViewForAsync<TViewModel>(IDictionary<string, object>? settings = null)
        => IoC.Get<IWindowManager>().ShowWindowAsync(IoC.GetInstance(typeof(TViewModel), null), null, settings);
}
