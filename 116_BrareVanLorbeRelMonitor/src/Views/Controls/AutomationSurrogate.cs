/*
 * Decorator whose automation peer hides its visual children from UI Automation and reports itself
 * as a custom element with an empty localized type. It appears in the control and content views
 * only when an automation name is set on it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Monitor.Views.Controls;

internal class AutomationSurrogate : Decorator, INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;

    public override UIElement Child => base.Child;

    protected override AutomationPeer OnCreateAutomationPeer() => new AutomationSurrogatePeer(this);

    private sealed class AutomationSurrogatePeer(AutomationSurrogate owner) : FrameworkElementAutomationPeer(owner)
    {
        private bool HasName => !string.IsNullOrEmpty(System.Windows.Automation.AutomationProperties.GetName(Owner));

        /// <summary>
        /// Returning null gives this element no children in the automation tree.
        /// </summary>
        protected override List<AutomationPeer> GetChildrenCore() => null;

        protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.Custom;

        protected override string GetLocalizedControlTypeCore() => string.Empty;

        protected override string GetClassNameCore() => nameof(AutomationSurrogate);

        /// <summary>
        /// Without an automation name, the element is left out of both the control and the content
        /// views.
        /// </summary>
        protected override bool IsControlElementCore() => HasName;

        protected override bool IsContentElementCore() => HasName;
    }
}
