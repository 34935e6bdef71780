/*
 * Modal window kept out of tab navigation and not marked as a dialog for UI Automation, whose
 * automation peer reports a localized control type taken from
 * GetCustomLocalizedTypeNameWithFallback on the owner, with the translated DialogTypeName text as
 * the fallback.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Input;
using BrareVan.UI.Aurora.Controls.Controls.Layout;
using BrareVan.UI.Aurora.Controls.Extensions;
using BrareVan.UI.Localization;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Common;

public class ThreatProtectionModal : Modal
{
    public ThreatProtectionModal()
    {
        AutomationProperties.SetIsDialog(this, false);
        KeyboardNavigation.SetIsTabStop(this, false);
    }

    protected override AutomationPeer OnCreateAutomationPeer()
        => new DialogAutomationPeer(this);

    private sealed class DialogAutomationPeer : WindowAutomationPeer
    {
        public DialogAutomationPeer(System.Windows.Window owner)
            : base(owner)
        { }

        protected override string GetLocalizedControlTypeCore()
        {
            var fallbackTypeName = TranslationManagerProvider
                .GetSingletonManager().Translate("DialogTypeName");

            return ExtendedAutomationProperties.GetCustomLocalizedTypeNameWithFallback(
                Owner, fallbackTypeName);
        }
    }
}
