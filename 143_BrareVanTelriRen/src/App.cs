/*
 * Defines the WPF application class. The static entry point hands the command-line arguments to
 * MelranexApp and stores its return value as the process exit code, and startup forces software
 * rendering before the base startup raises the Startup event.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Melranex.Common.Classes;
using Melranex.Common.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.Liberation.Configuration;
using Melranex.Common.Remoting;
using BrareVan.TelriRen.Execution.Startup;
using BrareVan.TelriRen.Helpers;
using BrareVan.TelriRen.Shared;
using BrareVan.TelriRen.Shared.CrashReporting;
using BrareVan.TelriRen.Shared.Logging;
using System.Windows.Interop;

namespace BrareVan.TelriRen;

public partial class App : Application
{
    protected override void OnStartup(StartupEventArgs e)
    {
        // Software rendering applies to the whole process, not only to this window.
        RenderOptions.ProcessRenderMode = RenderMode.SoftwareOnly;
        base.OnStartup(e);
    }

    [STAThread]
    public static void Main(string[] args)
    {
        // No updater host loads the installer here, so the start runs the installer's own entry.
        Environment.ExitCode = new MelranexApp().Main(args);
    }
}
