/*
 * Starts the WPF diagnostics tool and wires its startup. Main prepares the sandbox assembly cache
 * and the logging configuration, builds an Autofac container from that configuration, and
 * initializes the bootstrapper before loading the application's XAML and entering the message
 * loop. AppBootstrapper then handles startup, unhandled dispatcher exceptions and the choice of
 * assemblies to scan. On startup it enforces a single running instance and restricts TLS versions.
 * It then routes log output to the log view model and displays the shell as the root view.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Windows;
using System.Windows.Threading;
using Autofac;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.DiagnosticsTool.Application.Configuration;
using BrareVan.LorbeRel.DiagnosticsTool.Application.Ioc.AutofacBootstrapping;
using BrareVan.LorbeRel.DiagnosticsTool.Application.Logging;
using BrareVan.LorbeRel.DiagnosticsTool.Application.ViewModels;
using BrareVan.Liberation.Configuration;
using BrareVan.Liberation.OS;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application
{
    public partial class App
    {
        /// <summary>
        /// Static so the bootstrapper stays referenced while Run blocks; it is assigned in Main
        /// before Run is called.
        /// </summary>
        private static AppBootstrapper _bootstrapper = default!;

        [STAThread]
        public static void Main()
        {
            SandboxAssembliesCache.Initialize(System.Reflection.Assembly.GetEntryAssembly()!, Process.GetCurrentProcess().MainModule?.FileName);

            var baseConfigurationBuilder = LogsConfigurator.CreateConfiguration();

            var application = new App();

            _bootstrapper = new AppBootstrapper(AppContainerBuilder.Build(baseConfigurationBuilder));

            _bootstrapper.Initialize();

            application.InitializeComponent();
            application.Run();
        }
    }

    public class AppBootstrapper : AutofacBootstrapper
    {
        private readonly ILogger<AppBootstrapper> _logger;

        /// <summary>
        /// Passed with the window title to the single-instance check.
        /// </summary>
        private const string WindowUniqueId = "{B85F6E48-A989-47E3-9092-D5C7466819DF}";
        private const string MainWindowTitle = "LorbeRel diagnostics";

        public AppBootstrapper(Autofac.IContainer appContainer) : base(appContainer)
        {
            _logger = appContainer.Resolve<ILogger<AppBootstrapper>>();
        }

        protected override void OnStartup(object sender, StartupEventArgs e)
        {
            base.OnStartup(sender, e);

            SingleInstanceHelper.EnsureSingleAppInstance(MainWindowTitle, WindowUniqueId);
            // Restricts ServicePointManager connections to TLS 1.2 or 1.3.
            System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;

            EnableLogging();

            Resolve<ShellViewModel>();

            // The returned task is not awaited, so OnStartup returns while the root view may still
            // be opening.
            DisplayRootViewForAsync<ShellViewModel>();
        }

        private void EnableLogging()
        {
            LogsConfigurator.SetMethodCallTarget(Resolve<LogViewModel>());
        }

        /// <summary>
        /// Views and view models are looked up in these two assemblies: this one and the one
        /// defining DiagnosticsWarningViewModel.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<System.Reflection.Assembly> SelectAssemblies()
        {
            return
            [
                System.Reflection.Assembly.GetExecutingAssembly(),
                System.Reflection.Assembly.GetAssembly(typeof(DiagnosticsWarningViewModel))!
            ];
        }

        protected override void OnUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            base.OnUnhandledException(sender, e);

            _logger.LogError(e.Exception, "Unhandled exception occurred");

            // Marking the exception handled keeps the dispatcher from rethrowing it, so the window
            // stays open after the error is logged.
            e.Handled = true;
        }
    }
}
