/*
 * Turns a TextBlock's attached Text, which may hold one {link}…{/link} span, into inlines: plain
 * Runs, plus a LinkButton hosted in an InlineUIContainer. A change to any of the three attached
 * properties runs the same rebuild, which reads the other two from the host, so they can be set in
 * any order. The host's automation name is set to the text without tags. Targets that are not
 * TextBlocks are ignored.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using BrareVan.LorbeRel.Monitor.Common;
using BrareVan.UI.Aurora.Controls.Controls.Buttons;
using BrareVan.UI.Aurora.Controls.Shared;

namespace BrareVan.LorbeRel.Monitor.Behaviors;

public static class LinkTextBehavior
{
    public static readonly DependencyProperty TextProperty =
        DependencyProperty.RegisterAttached(
            "Text",
            typeof(string),
            typeof(LinkTextBehavior),
            new PropertyMetadata(null, OnInlineSourceChanged));

    public static readonly DependencyProperty LinkCommandProperty =
        DependencyProperty.RegisterAttached(
            "LinkCommand",
            typeof(ICommand),
            typeof(LinkTextBehavior),
            new PropertyMetadata(null, OnInlineSourceChanged));

    public static readonly DependencyProperty LinkAutomationIdProperty =
        DependencyProperty.RegisterAttached(
            "LinkAutomationId",
            typeof(string),
            typeof(LinkTextBehavior),
            new PropertyMetadata(null, OnInlineSourceChanged));

    public static void SetText(DependencyObject element, string? value) => element.SetValue(TextProperty, value);

    public static string? GetText(DependencyObject element) => (string?)element.GetValue(TextProperty);

    public static void SetLinkCommand(DependencyObject element, ICommand? value) =>
        element.SetValue(LinkCommandProperty, value);

    public static ICommand? GetLinkCommand(DependencyObject element) =>
        (ICommand?)element.GetValue(LinkCommandProperty);

    public static void SetLinkAutomationId(DependencyObject element, string? value) =>
        element.SetValue(LinkAutomationIdProperty, value);

    public static string? GetLinkAutomationId(DependencyObject element) =>
        (string?)element.GetValue(LinkAutomationIdProperty);

    private static void OnInlineSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not TextBlock host)
        {
            return;
        }

        // With no Text, content is cleared only when Text itself went from a value to null; a
        // command or id change while Text is null leaves the inlines alone.
        if (GetText(host) is not { } source)
        {
            if (e.Property == TextProperty && e.OldValue is not null)
            {
                host.Inlines.Clear();
                host.ClearValue(AutomationProperties.NameProperty);
            }

            return;
        }

        // Clearing first makes each rebuild replace the earlier inlines instead of appending to
        // them.
        host.Inlines.Clear();
        foreach (var segment in TaggedLinkText.Parse(source))
        {
            host.Inlines.Add(segment.IsLink
                ? CreateLinkInline(host, segment.Text)
                : new Run(segment.Text));
        }

        // Screen readers get the untagged text, e.g. "See {link}docs{/link}" gives "See docs".
        AutomationProperties.SetName(host, TaggedLinkText.Strip(source));
    }

    private static Inline CreateLinkInline(TextBlock host, string text)
    {
        // The command is read at build time; a later LinkCommand change rebuilds the inlines, so
        // the new button picks it up.
        var link = new LinkButton { Content = text, Variant = Variant.Accent, Command = GetLinkCommand(host) };
        link.SetResourceReference(TextBlock.FontSizeProperty, "FontSizeMd");
        link.SetResourceReference(TextBlock.FontWeightProperty, "FontWeightMedium");

        // Only the link button gets the id, and nothing is set when it is null.
        if (GetLinkAutomationId(host) is { } automationId)
        {
            AutomationProperties.SetAutomationId(link, automationId);
        }

        // Baseline alignment keeps the button's text on the same line as the surrounding runs.
        return new InlineUIContainer(link) { BaselineAlignment = BaselineAlignment.Baseline };
    }
}
