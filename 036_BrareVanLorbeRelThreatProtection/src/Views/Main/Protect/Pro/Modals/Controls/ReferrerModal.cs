/*
 * Defines a lookless templated control for a referrer dialog whose visual tree comes from a
 * default style keyed to its own type. Title and Description are read-only outputs. Any change to
 * IsBlocked, or to the blocked or unblocked title or description, reruns one callback that copies
 * the matching pair into them. The remaining properties hold texts, alt texts, commands and an
 * item list for bindings. When the template is applied, the part named PART_ActionButton becomes
 * the focused element of the host window.
 */
namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Main.Protect.Pro.Modals.Controls;

using Models;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BrareVan.UI.Aurora.Controls.Shared;

public sealed class ReferrerModal : Control
{
    /// <summary>
    /// The template must give its button this name for OnApplyTemplate to focus it; a missing part,
    /// or one that is not a Button, is skipped without error.
    /// </summary>
    private const string ActionButton = "PART_ActionButton";

    /// <summary>
    /// Defaults to null; nothing in this class reads it.
    /// </summary>
    public static readonly DependencyProperty ReferrerProperty = DependencyProperty.Register(nameof(Referrer), typeof(Referrer), typeof(ReferrerModal), new PropertyMetadata(default(Referrer)));

    /// <summary>
    /// Selects which of the paired texts feed Title and Description. The callback fires only on an
    /// actual change, so setting this to false while it is already false leaves both outputs as
    /// they were.
    /// </summary>
    public static readonly DependencyProperty IsBlockedProperty = DependencyProperty.Register(
        nameof(IsBlocked), typeof(bool), typeof(ReferrerModal), new PropertyMetadata(false, OnBlockedTextSourceChanged));

    public static readonly DependencyProperty BlockedTitleProperty = DependencyProperty.Register(
        nameof(BlockedTitle), typeof(string), typeof(ReferrerModal), new PropertyMetadata(default(string), OnBlockedTextSourceChanged));

    public static readonly DependencyProperty UnblockedTitleProperty = DependencyProperty.Register(
        nameof(UnblockedTitle), typeof(string), typeof(ReferrerModal), new PropertyMetadata(default(string), OnBlockedTextSourceChanged));

    /// <summary>
    /// The key is private, so only this class can write Title. Callers read it through
    /// TitleProperty or the getter, and calling SetValue on TitleProperty directly throws.
    /// </summary>
    private static readonly DependencyPropertyKey TitlePropertyKey = DependencyProperty.RegisterReadOnly(
        nameof(Title), typeof(string), typeof(ReferrerModal), new PropertyMetadata(default(string)));
    public static readonly DependencyProperty TitleProperty = TitlePropertyKey.DependencyProperty;

    public static readonly DependencyProperty BlockedDescriptionProperty = DependencyProperty.Register(
        nameof(BlockedDescription), typeof(string), typeof(ReferrerModal), new PropertyMetadata(default(string), OnBlockedTextSourceChanged));

    public static readonly DependencyProperty UnblockedDescriptionProperty = DependencyProperty.Register(
        nameof(UnblockedDescription), typeof(string), typeof(ReferrerModal), new PropertyMetadata(default(string), OnBlockedTextSourceChanged));

    /// <summary>
    /// Follows the same read-only pattern as Title and is written only by
    /// OnBlockedTextSourceChanged.
    /// </summary>
    private static readonly DependencyPropertyKey DescriptionPropertyKey = DependencyProperty.RegisterReadOnly(
        nameof(Description), typeof(string), typeof(ReferrerModal), new PropertyMetadata(default(string)));
    public static readonly DependencyProperty DescriptionProperty = DescriptionPropertyKey.DependencyProperty;

    public static readonly DependencyProperty BlockActionTextProperty = DependencyProperty.Register(
        nameof(BlockActionText), typeof(string), typeof(ReferrerModal), new PropertyMetadata(default(string)));

    public static readonly DependencyProperty UnblockActionTextProperty = DependencyProperty.Register(
        nameof(UnblockActionText), typeof(string), typeof(ReferrerModal), new PropertyMetadata(default(string)));

    public static readonly DependencyProperty UnblockActionVariantProperty = DependencyProperty.Register(
        nameof(UnblockActionVariant), typeof(Variant), typeof(ReferrerModal), new PropertyMetadata(default(Variant)));

    /// <summary>
    /// The block and unblock commands are stored separately; nothing here chooses between them by
    /// IsBlocked, unlike the title and description.
    /// </summary>
    public static readonly DependencyProperty BlockActionCommandProperty = DependencyProperty.Register(
        nameof(BlockActionCommand), typeof(ICommand), typeof(ReferrerModal), new PropertyMetadata(default(ICommand)));

    public static readonly DependencyProperty UnblockActionCommandProperty = DependencyProperty.Register(
        nameof(UnblockActionCommand), typeof(ICommand), typeof(ReferrerModal), new PropertyMetadata(default(ICommand)));

    public Referrer Referrer
    {
        get => (Referrer)GetValue(ReferrerProperty);
        set => SetValue(ReferrerProperty, value);
    }

    public bool IsBlocked
    {
        get => (bool)GetValue(IsBlockedProperty);
        set => SetValue(IsBlockedProperty, value);
    }

    public string BlockedTitle
    {
        get => (string)GetValue(BlockedTitleProperty);
        set => SetValue(BlockedTitleProperty, value);
    }

    public string UnblockedTitle
    {
        get => (string)GetValue(UnblockedTitleProperty);
        set => SetValue(UnblockedTitleProperty, value);
    }

    /// <summary>
    /// Stays null until one of the five source properties first changes, because nothing computes
    /// it at construction. Setting only UnblockedTitle is enough to fill it, since IsBlocked
    /// defaults to false.
    /// </summary>
    public string Title => (string)GetValue(TitleProperty);

    public string Description => (string)GetValue(DescriptionProperty);

    public string BlockedDescription
    {
        get => (string)GetValue(BlockedDescriptionProperty);
        set => SetValue(BlockedDescriptionProperty, value);
    }

    public string UnblockedDescription
    {
        get => (string)GetValue(UnblockedDescriptionProperty);
        set => SetValue(UnblockedDescriptionProperty, value);
    }

    public string BlockActionText
    {
        get => (string)GetValue(BlockActionTextProperty);
        set => SetValue(BlockActionTextProperty, value);
    }

    public string UnblockActionText
    {
        get => (string)GetValue(UnblockActionTextProperty);
        set => SetValue(UnblockActionTextProperty, value);
    }

    public Variant UnblockActionVariant
    {
        get => (Variant)GetValue(UnblockActionVariantProperty);
        set => SetValue(UnblockActionVariantProperty, value);
    }

    public ICommand BlockActionCommand
    {
        get => (ICommand)GetValue(BlockActionCommandProperty);
        set => SetValue(BlockActionCommandProperty, value);
    }

    public ICommand UnblockActionCommand
    {
        get => (ICommand)GetValue(UnblockActionCommandProperty);
        set => SetValue(UnblockActionCommandProperty, value);
    }

    /// <summary>
    /// Bindings to this property default to two-way, so changes to it flow back to the bound source
    /// without Mode=TwoWay in the binding.
    /// </summary>
    public static readonly DependencyProperty IsDetailsExpandedProperty = DependencyProperty.Register(
        nameof(IsDetailsExpanded), typeof(bool), typeof(ReferrerModal), new FrameworkPropertyMetadata(default(bool), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    public bool IsDetailsExpanded
    {
        get => (bool)GetValue(IsDetailsExpandedProperty);
        set => SetValue(IsDetailsExpandedProperty, value);
    }

    /// <summary>
    /// An untyped sequence with a null default; this class places no constraint on its element
    /// type.
    /// </summary>
    public static readonly DependencyProperty ItemsProperty = DependencyProperty.Register(
        nameof(Items), typeof(IEnumerable), typeof(ReferrerModal), new PropertyMetadata(default(IEnumerable)));

    public static readonly DependencyProperty ItemsAltTextProperty = DependencyProperty.Register(
        nameof(ItemsAltText), typeof(string), typeof(ReferrerModal), new PropertyMetadata(default(string)));

    public static readonly DependencyProperty ItemSwitchStateCommandProperty = DependencyProperty.Register(
        nameof(ItemSwitchStateCommand), typeof(ICommand), typeof(ReferrerModal), new PropertyMetadata(default(ICommand)));

    public static readonly DependencyProperty BlockItemTextProperty = DependencyProperty.Register(
        nameof(BlockItemText), typeof(string), typeof(ReferrerModal), new PropertyMetadata(default(string)));

    public static readonly DependencyProperty UnblockItemTextProperty = DependencyProperty.Register(
        nameof(UnblockItemText), typeof(string), typeof(ReferrerModal), new PropertyMetadata(default(string)));

    public static readonly DependencyProperty ItemBlockedAltTextProperty = DependencyProperty.Register(
        nameof(ItemBlockedAltText), typeof(string), typeof(ReferrerModal), new PropertyMetadata(default(string)));

    public static readonly DependencyProperty ItemUnblockedAltTextProperty = DependencyProperty.Register(
        nameof(ItemUnblockedAltText), typeof(string), typeof(ReferrerModal), new PropertyMetadata(default(string)));

    public static readonly DependencyProperty BlockedAltTextProperty = DependencyProperty.Register(
        nameof(BlockedAltText), typeof(string), typeof(ReferrerModal), new PropertyMetadata(default(string)));

    public static readonly DependencyProperty UnblockedAltTextProperty = DependencyProperty.Register(
        nameof(UnblockedAltText), typeof(string), typeof(ReferrerModal), new PropertyMetadata(default(string)));

    public IEnumerable Items
    {
        get => (IEnumerable)GetValue(ItemsProperty);
        set => SetValue(ItemsProperty, value);
    }

    public string ItemsAltText
    {
        get => (string)GetValue(ItemsAltTextProperty);
        set => SetValue(ItemsAltTextProperty, value);
    }

    public ICommand ItemSwitchStateCommand
    {
        get => (ICommand)GetValue(ItemSwitchStateCommandProperty);
        set => SetValue(ItemSwitchStateCommandProperty, value);
    }

    public string BlockItemText
    {
        get => (string)GetValue(BlockItemTextProperty);
        set => SetValue(BlockItemTextProperty, value);
    }

    public string UnblockItemText
    {
        get => (string)GetValue(UnblockItemTextProperty);
        set => SetValue(UnblockItemTextProperty, value);
    }

    public string ItemBlockedAltText
    {
        get => (string)GetValue(ItemBlockedAltTextProperty);
        set => SetValue(ItemBlockedAltTextProperty, value);
    }

    public string ItemUnblockedAltText
    {
        get => (string)GetValue(ItemUnblockedAltTextProperty);
        set => SetValue(ItemUnblockedAltTextProperty, value);
    }

    public string BlockedAltText
    {
        get => (string)GetValue(BlockedAltTextProperty);
        set => SetValue(BlockedAltTextProperty, value);
    }

    public string UnblockedAltText
    {
        get => (string)GetValue(UnblockedAltTextProperty);
        set => SetValue(UnblockedAltTextProperty, value);
    }

    /// <summary>
    /// Points the default style lookup at ReferrerModal, so theme resources must supply a style for
    /// this type; without one the control gets no template and renders nothing.
    /// </summary>
    static ReferrerModal() =>
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ReferrerModal), new FrameworkPropertyMetadata(typeof(ReferrerModal)));

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        // FindName searches the applied template's namescope and returns null when no element has
        // that name; the pattern match then fails and nothing is focused.
        if (Template.FindName(ActionButton, this) is Button actionButton)
        {
            // GetWindow returns null while the control is not hosted in a Window. Focus is then
            // left unchanged, and nothing here retries later.
            var window = Window.GetWindow(this);
            if (window is not null)
            {
                // Makes the button the focused element of the window's focus scope, and keyboard
                // focus follows it when that scope is active.
                FocusManager.SetFocusedElement(window, actionButton);
            }
        }
    }

    /// <summary>
    /// A shared change callback for IsBlocked and the four blocked and unblocked texts; it ignores
    /// e and recomputes both outputs from current values. For example, with BlockedTitle "Blocked",
    /// UnblockedTitle "Allowed" and IsBlocked false, Title is "Allowed". Setting IsBlocked to true
    /// makes it "Blocked", and a later edit of UnblockedTitle reruns the callback but keeps
    /// "Blocked".
    /// </summary>
    private static void OnBlockedTextSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // The cast holds because the callback is registered only on properties owned by
        // ReferrerModal.
        var modal = (ReferrerModal)d;

        // Writing through the private keys gets past the read-only registration. A null source
        // text passes straight through, so Title becomes null when the selected variant is unset.
        modal.SetValue(TitlePropertyKey, modal.IsBlocked ? modal.BlockedTitle : modal.UnblockedTitle);
        modal.SetValue(DescriptionPropertyKey, modal.IsBlocked ? modal.BlockedDescription : modal.UnblockedDescription);
    }
}
