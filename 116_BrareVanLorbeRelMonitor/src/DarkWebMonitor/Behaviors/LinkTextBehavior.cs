/*
 * Attached properties that turn a translation string tagged with {link}...{/link} into TextBlock
 * inlines. A change to Text, LinkCommand or LinkAutomationId rebuilds the host's inlines.
 * TaggedLinkText.Parse splits the text into plain Runs and a Link button wrapped in an
 * InlineUIContainer. The Link reads its command and automation ID from the same host, so once all
 * three are set, the order they were set in does not change the result. The host's automation name
 * gets the text with its tags removed, so it reads as one sentence.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using BrareVan.LorbeRel.Monitor.DarkWebMonitor.Common;
using BrareVan.UI.Aurora.Controls.Controls.Buttons;
using BrareVan.UI.Aurora.Controls.Shared;

namespace BrareVan.LorbeRel.Monitor.DarkWebMonitor.Behaviors;

/// <summary>
/// Renders a translated string containing <c>{link}</c>/<c>{/link}</c> tags as
/// mixed text and an actionable <see cref="Link"/> inline within a
/// <see cref="TextBlock"/>. Set via the <see cref="TextProperty"/> attached property.
/// </summary>
public static class LinkTextBehavior
{
    /// <summary>
    /// All three properties share one change callback, so a change to any of them rebuilds
    /// everything from the current Text value.
    /// </summary>
    public static readonly DependencyProperty TextProperty =
        DependencyProperty.RegisterAttached("Text", typeof(string), typeof(LinkTextBehavior),
            new PropertyMetadata(null, OnInlineSourceChanged));

    /// <summary>
    /// The command is read only when the Link is built, so a later change reaches the control
    /// through a rebuild that creates a new Link.
    /// </summary>
    public static readonly DependencyProperty LinkCommandProperty =
        DependencyProperty.RegisterAttached("LinkCommand", typeof(ICommand), typeof(LinkTextBehavior),
            new PropertyMetadata(null, OnInlineSourceChanged));

    public static readonly DependencyProperty LinkAutomationIdProperty =
        DependencyProperty.RegisterAttached("LinkAutomationId", typeof(string), typeof(LinkTextBehavior),
            new PropertyMetadata(null, OnInlineSourceChanged));

    public static void SetText(DependencyObject element, string? value)
        => element.SetValue(TextProperty, value);

    public static string? GetText(DependencyObject element)
        => (string?)element.GetValue(TextProperty);

    public static void SetLinkCommand(DependencyObject element, ICommand? value)
        => element.SetValue(LinkCommandProperty, value);

    public static ICommand? GetLinkCommand(DependencyObject element)
        => (ICommand?)element.GetValue(LinkCommandProperty);

    public static void SetLinkAutomationId(DependencyObject element, string? value)
        => element.SetValue(LinkAutomationIdProperty, value);

    public static string? GetLinkAutomationId(DependencyObject element)
        => (string?)element.GetValue(LinkAutomationIdProperty);

    /// <summary>
    /// Rebuilds the TextBlock contents from scratch. Hosts other than TextBlock are ignored, and a
    /// text set back to null clears the old contents.
    /// </summary>
    private static void OnInlineSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not TextBlock host)
        {
            return;
        }

        if (GetText(host) is not { } source)
        {
            // A command or automation ID set before Text arrives does nothing here. Only a Text
            // change from non-null to null clears the old inlines and the automation name.
            if (e.Property == TextProperty && e.OldValue is not null)
            {
                host.Inlines.Clear();
                host.ClearValue(AutomationProperties.NameProperty);
            }

            return;
        }

        // Every callback rebuilds, so clearing first is required. Without it, each property change
        // would append another copy of the text.
        host.Inlines.Clear();

        foreach (var segment in TaggedLinkText.Parse(source))
        {
            host.Inlines.Add(segment.IsLink
                ? CreateLinkInline(host, segment.Text)
                : new Run(segment.Text));
        }

        // For example, "Read {link}more{/link} here" gives the Runs "Read " and " here" around a
        // Link "more", and the name "Read more here".
        AutomationProperties.SetName(host, TaggedLinkText.Strip(source));
    }

    private static Inline CreateLinkInline(TextBlock host, string text)
    {
        var link = new Link
        {
            Text = text,
            Variant = Variant.link,
            Command = GetLinkCommand(host),
        };

        // Override both font properties with the design's actionable link tokens.
        link.SetResourceReference(TextBlock.FontSizeProperty, "FontSizeMd");
        link.SetResourceReference(TextBlock.FontWeightProperty, "FontWeightMedium");

        var automationId = GetLinkAutomationId(host);
        // A null automation ID leaves the Link's own value untouched.
        if (automationId is not null)
        {
            AutomationProperties.SetAutomationId(link, automationId);
        }

        // Baseline alignment keeps the embedded control's text in line with the surrounding Runs.
        return new InlineUIContainer(link)
        {
            BaselineAlignment = BaselineAlignment.Baseline,
        };
    }
}
