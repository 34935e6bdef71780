using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Data;
using System.Windows.Interop;
using BrareVan.LorbeRel.Shell.ViewModels;
using Windows.Win32.Graphics.Dwm;

namespace BrareVan.LorbeRel.Shell.Views;

/// <summary>
/// The main window. It shows the shell's title bar, active screen and overlay; it follows the view
/// model's show/focus requests and reports focus changes; closing it hides it to the tray.
/// </summary>
public partial class ShellView : Window
{
    /// <summary> The view model says "no limit" with NaN, which WPF takes as infinity. </summary>
    public static readonly IValueConverter NoLimitConverter = new NaNToInfinity();

    public ShellView()
    {
        InitializeComponent();
        DataContextChanged += (_, _) => Attach(DataContext as ShellViewModel);
        SourceInitialized += (_, _) => RoundCorners();
    }

    private void Attach(ShellViewModel? vm)
    {
        if (vm is null)
        {
            return;
        }

        vm.ShowShellRequested = () =>
        {
            Show();
            if (WindowState == WindowState.Minimized)
            {
                WindowState = WindowState.Normal;
            }

            Activate();
        };
        vm.FocusAppRequested = () => Activate();
        vm.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName == nameof(ShellViewModel.ShowOverlayColor))
            {
                Dispatcher.BeginInvoke(() => OverlayColor.Visibility = vm.ShowOverlayColor ? Visibility.Visible : Visibility.Collapsed);
            }
        };
        Activated += async (_, _) => { vm.IsInForeground = true; await vm.WindowFocusChanged(); };
        Deactivated += async (_, _) => { vm.IsInForeground = false; await vm.WindowFocusChanged(); };
        Closing += (_, e) => HideToTray(vm, e);
    }

    private void HideToTray(ShellViewModel vm, CancelEventArgs e)
    {
        if (System.Windows.Application.Current?.ShutdownMode == ShutdownMode.OnExplicitShutdown)
        {
            e.Cancel = true;
            Hide();
            vm.HideShellWindow();
        }
    }

    private void RoundCorners()
    {
        var preference = (int)DWM_WINDOW_CORNER_PREFERENCE.DWMWCP_ROUND;
        // Fails harmlessly before Windows 11, which has no rounded corners.
        _ = DwmSetWindowAttribute(new WindowInteropHelper(this).Handle, DWMWINDOWATTRIBUTE.DWMWA_WINDOW_CORNER_PREFERENCE, ref preference, sizeof(int));
    }

    [DllImport("dwmapi.dll")]
    private static extern int DwmSetWindowAttribute(IntPtr hwnd, DWMWINDOWATTRIBUTE attribute, ref int value, int size);

    private sealed class NaNToInfinity : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is double d && double.IsNaN(d) ? double.PositiveInfinity : value;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => value;
    }
}
