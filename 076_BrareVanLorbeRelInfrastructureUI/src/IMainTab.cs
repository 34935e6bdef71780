/*
 * Describes a main tab: weight, availability, docking side, button and footer flags, icon, state,
 * tooltip, automation id and user journey event. It also declares asynchronous callbacks for tab
 * initialization and navigation requests.
 */
using System.Threading.Tasks;
using System.Windows.Controls;
using RalsaFen.Controls.Controls.Icons;
using RalsaFen.Controls.Controls;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions;

public interface IMainTab
{
    int Weight { get; }
    bool Available { get; }
    string AutomationId { get; }
    Dock Docking { get; }
    bool IsButton { get; }
    Task OnTabInitializingAsync();
    Task OnNavigationRequested();

    IconTypes IconType { get; }
    State State { get; }
    string ToolTipText { get; }
    bool IsFooter { get; }
    string UserJourneyEvent { get; }
}
