/*
 * Tab screens inherit the screen-shown analytics call and add a title, an icon, a reset command
 * and a selection analytics call.
 */
using RalsaFen.Controls.Controls.Icons;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using System.Windows.Input;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main
{

    public interface ISendAnalytics
    {
        void SendScreenShownAnalytics();
    }

    public interface ITab : ISendAnalytics
    {
        /// <summary>
        /// The title is a translation key, not display text.
        /// </summary>
        ThreatProtectionTranslationKeys Title { get; set; }
        IconTypes Icon { get; set; }

        ICommand ResetDefaultScreenCommand { get; }

        void SendSelectionAnalytics(SelectionOrigin origin);
    }
}
