/*
 * Defines what a main screen tab exposes to its host: weight, availability, docking, button or
 * footer placement, icon, state and tooltip, plus async initialization and navigation hooks.
 */
using Caliburn.Micro;
using RalsaFen.Controls.Controls;
using RalsaFen.Controls.Controls.Icons;
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions;

public interface IMainScreenTab : IActivate, IDeactivate
{
    int Weight { get; }
    bool Available { get; }
    string AutomationId { get; }
    Dock Docking { get; }

    bool IsButton { get; }

    bool IsFooter { get; }

    Task OnTabInitializingAsync();

    Task OnNavigationRequested();

    IconTypes IconType { get; }

    State State { get; }

    string ToolTipText { get; }
}
