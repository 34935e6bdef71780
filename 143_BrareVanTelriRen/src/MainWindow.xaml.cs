/*
 * Closing the window is always cancelled. Instead, the view model's secondary button command is
 * queued on the dispatcher, so the close button acts like the secondary button.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using RalsaFen.Controls.Controls.Window;
using Application = System.Windows.Application;

namespace BrareVan.TelriRen;

public partial class MainWindow : MelranexWindow
{
    public MainWindow() => InitializeComponent();

    protected override void OnClosing(CancelEventArgs e)
    {
        e.Cancel = true;
        if (DataContext is MainViewModel viewModel)
        {
            Dispatcher.BeginInvoke(() =>
            {
                    viewModel.SecondaryButtonCommand.Execute(null);
                });
        }
    }
}
