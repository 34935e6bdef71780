/*
 * Pauses running storyboards in an element's subtree while its window is inactive and resumes them
 * when the window is activated. Setting PauseWhenWindowInactive to true attaches a Controller to
 * the element. The Controller follows the element's Loaded and Unloaded events to hook its current
 * window's Activated and Deactivated events. On deactivation it walks the visual tree, collecting
 * storyboards from template and style triggers plus any storyboard registered from code. It pauses
 * the ones that are running and remembers them so it can resume them later.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace BrareVan.UI.Aurora.Controls;

/// <summary>
/// Eliminates GPU usage caused by infinite animations when their window is not active.
///
/// Attach <see cref="PauseWhenWindowInactiveProperty"/> to a
/// <see cref="System.Windows.Controls.Control"/> containing infinite animations.
/// </summary>
public static class WindowAnimationPauser
{
    private const int DefaultFrameRate = 30;

    public static readonly DependencyProperty PauseWhenWindowInactiveProperty =
        DependencyProperty.RegisterAttached(
            "PauseWhenWindowInactive",
            typeof(bool),
            typeof(WindowAnimationPauser),
            new PropertyMetadata(false, OnPauseWhenWindowInactiveChanged));

    /// <summary>
    /// Per-element slot holding the Controller. It is private, so only this class creates or
    /// removes it.
    /// </summary>
    private static readonly DependencyProperty ControllerProperty =
        DependencyProperty.RegisterAttached(
            "Controller",
            typeof(Controller),
            typeof(WindowAnimationPauser));

    /// <summary>
    /// Attached state holder for the storyboard being driven by the
    /// imperative-code path that replaced the <c>EventTrigger</c> in templates.
    /// <see cref="GetStoryboards"/> collects this so the storyboard is still
    /// paused/resumed along with the rest of the control.
    /// </summary>
    internal static readonly DependencyProperty CodeStoryboardProperty =
        DependencyProperty.RegisterAttached(
            "CodeStoryboard",
            typeof(Storyboard),
            typeof(WindowAnimationPauser));

    public static bool GetPauseWhenWindowInactive(DependencyObject element)
    {
        return (bool)element.GetValue(PauseWhenWindowInactiveProperty);
    }

    public static void SetPauseWhenWindowInactive(DependencyObject element, bool value)
    {
        element.SetValue(PauseWhenWindowInactiveProperty, value);
    }

    /// <summary>
    /// Registers <paramref name="storyboard"/> with <paramref name="element"/>
    /// so the pauser can include it in subsequent
    /// <see cref="GetStoryboards"/> calls. Does not start the storyboard.
    /// </summary>
    internal static void SetCodeStoryboard(DependencyObject element, Storyboard storyboard)
    {
        // Replaces any storyboard registered earlier on the element; Collect picks it up at the
        // next pause.
        element.SetValue(CodeStoryboardProperty, storyboard);
    }

    private static void OnPauseWhenWindowInactiveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not FrameworkElement element)
        {
            return;
        }

        // True creates and stores a Controller. False detaches the stored one, so its handlers and
        // window hooks are removed and its paused storyboards resume.
        if (e.NewValue is true)
        {
            element.SetValue(ControllerProperty, new Controller(element));
        }
        else if (element.GetValue(ControllerProperty) is Controller controller)
        {
            controller.Detach();
            element.ClearValue(ControllerProperty);
        }
    }

    /// <summary>
    /// Collects every storyboard declared on the subtree rooted at
    /// <paramref name="root"/> (triggers + visual/logical children) along with
    /// the element it applies to, so pause/resume can target the right clock.
    /// </summary>
    private static IEnumerable<(Storyboard Storyboard, FrameworkElement Owner)> GetStoryboards(FrameworkElement root)
    {
        var storyboards = new List<(Storyboard, FrameworkElement)>();
        Collect(root, storyboards);
        return storyboards;
    }

    /// <summary>
    /// Walks the visual tree depth-first. Each FrameworkElement contributes its template, style and
    /// code storyboards, paired with itself as owner, and then every visual child is visited.
    /// </summary>
    private static void Collect(DependencyObject node, List<(Storyboard, FrameworkElement)> results)
    {
        if (node is FrameworkElement element)
        {
            var found = new List<Storyboard>();

            // Only controls have templates, while style triggers can come from any
            // FrameworkElement.
            if (element is System.Windows.Controls.Control control && control.Template is { } template)
            {
                CollectFromTriggers(template.Triggers, found);
            }

            if (element.Style is { } style)
            {
                CollectFromTriggers(style.Triggers, found);
            }

            // Storyboards driven imperatively (instead of via an EventTrigger)
            // are registered through CodeStoryboardProperty.
            if (element.GetValue(CodeStoryboardProperty) is Storyboard codeStoryboard)
            {
                found.Add(codeStoryboard);
            }

            // The same storyboard can appear on several elements, and each pairing is kept because
            // pause and resume act per owner.
            foreach (var sb in found)
            {
                results.Add((sb, element));
            }
        }

        // Children come from VisualTreeHelper, so elements that are only in the logical tree are
        // not visited.
        var count = VisualTreeHelper.GetChildrenCount(node);
        for (var i = 0; i < count; i++)
        {
            Collect(VisualTreeHelper.GetChild(node, i), results);
        }
    }

    private static void CollectFromTriggers(TriggerCollection triggers, List<Storyboard> storyboards)
    {
        // Enter and exit actions of property, data and multi triggers are scanned, as well as the
        // actions of event triggers; other trigger types are ignored.
        foreach (var triggerBase in triggers)
        {
            switch (triggerBase)
            {
                case Trigger trigger:
                    CollectFromActions(trigger.EnterActions, storyboards);
                    CollectFromActions(trigger.ExitActions, storyboards);
                    break;
                case MultiTrigger multiTrigger:
                    CollectFromActions(multiTrigger.EnterActions, storyboards);
                    CollectFromActions(multiTrigger.ExitActions, storyboards);
                    break;
                case DataTrigger dataTrigger:
                    CollectFromActions(dataTrigger.EnterActions, storyboards);
                    CollectFromActions(dataTrigger.ExitActions, storyboards);
                    break;
                case MultiDataTrigger multiDataTrigger:
                    CollectFromActions(multiDataTrigger.EnterActions, storyboards);
                    CollectFromActions(multiDataTrigger.ExitActions, storyboards);
                    break;
                case EventTrigger eventTrigger:
                    CollectFromActions(eventTrigger.Actions, storyboards);
                    break;
            }
        }
    }

    private static void CollectFromActions(TriggerActionCollection actions, List<Storyboard> storyboards)
    {
        foreach (var action in actions)
        {
            // Only BeginStoryboard actions that have a storyboard count, and a storyboard already
            // in the list is not added twice.
            if (action is BeginStoryboard { Storyboard: { } storyboard } && !storyboards.Contains(storyboard))
            {
                storyboards.Add(storyboard);
            }
        }
    }

    /// <summary>
    /// A per-element worker that owns the window subscription and the list of storyboards it
    /// paused, so resuming touches only what it paused.
    /// </summary>
    private sealed class Controller
    {
        private readonly FrameworkElement _element;
        private Window? _window;

        /// <summary>
        /// Storyboard and owner pairs paused by this Controller, cleared on every resume.
        /// </summary>
        private readonly List<(Storyboard Storyboard, FrameworkElement Owner)> _paused = new();

        public Controller(FrameworkElement element)
        {
            _element = element;
            // Weak handlers let the element be collected even while this Controller listens to it.
            WeakEventManager<FrameworkElement, RoutedEventArgs>.AddHandler(_element, nameof(FrameworkElement.Loaded), OnLoaded);
            WeakEventManager<FrameworkElement, RoutedEventArgs>.AddHandler(_element, nameof(FrameworkElement.Unloaded), OnUnloaded);

            // An element that is already loaded is attached now instead of waiting for Loaded.
            if (_element.IsLoaded)
            {
                Attach();
            }
        }

        /// <summary>
        /// Removes the element and window handlers; DetachWindow also resumes anything this
        /// Controller paused.
        /// </summary>
        public void Detach()
        {
            WeakEventManager<FrameworkElement, RoutedEventArgs>.RemoveHandler(_element, nameof(FrameworkElement.Loaded), OnLoaded);
            WeakEventManager<FrameworkElement, RoutedEventArgs>.RemoveHandler(_element, nameof(FrameworkElement.Unloaded), OnUnloaded);
            DetachWindow();
        }

        private void OnLoaded(object? sender, RoutedEventArgs e) => Attach();

        private void OnUnloaded(object? sender, RoutedEventArgs e) => DetachWindow();

        private void Attach()
        {
            // The window is looked up again on each load, since the element may now be in another
            // window.
            AttachWindow(Window.GetWindow(_element));

            // If the window is already inactive when the element loads, its animations are paused
            // at once, because no Deactivated event will come for that state.
            if (_window is { IsActive: false })
            {
                PauseAll();
            }
        }

        private void AttachWindow(Window? window)
        {
            // The same window, or null in both, means the handlers are already in place, so
            // nothing is registered again.
            if (_window == window)
            {
                return;
            }

            // Switching windows unhooks the old one first, which also resumes any paused
            // storyboards.
            DetachWindow();
            _window = window;
            if (_window == null)
            {
                return;
            }

            WeakEventManager<Window, EventArgs>.AddHandler(_window, nameof(Window.Activated), OnWindowActivated);
            WeakEventManager<Window, EventArgs>.AddHandler(_window, nameof(Window.Deactivated), OnWindowDeactivated);
        }

        private void DetachWindow()
        {
            if (_window == null)
            {
                return;
            }

            WeakEventManager<Window, EventArgs>.RemoveHandler(_window, nameof(Window.Activated), OnWindowActivated);
            WeakEventManager<Window, EventArgs>.RemoveHandler(_window, nameof(Window.Deactivated), OnWindowDeactivated);
            _window = null;

            // Leaving a window resumes paused storyboards, so they are not left frozen on an
            // unloaded or moved element.
            ResumeAll();
        }

        private void OnWindowActivated(object? sender, EventArgs e) => ResumeAll();
        private void OnWindowDeactivated(object? sender, EventArgs e) => PauseAll();

        private void PauseAll()
        {
            // The storyboard set is rebuilt on every pause, picking up templates and children
            // added since the last one.
            foreach (var entry in GetStoryboards(_element))
            {
                var storyboard = entry.Storyboard;
                var owner = entry.Owner;
                // Stopped storyboards are skipped, and pairs already paused are not paused again.
                // For example, two Deactivated events with no Activated between them pause each
                // pair once.
                if (IsRunning(storyboard, owner) && !_paused.Contains((storyboard, owner)))
                {
                    storyboard.Pause(owner);
                    _paused.Add((storyboard, owner));
                }
            }
        }

        private void ResumeAll()
        {
            foreach (var entry in _paused)
            {
                // A storyboard that was stopped while paused is not resumed, but its entry is
                // still dropped by the Clear below.
                if (IsRunning(entry.Storyboard, entry.Owner))
                {
                    entry.Storyboard.Resume(entry.Owner);
                }
            }

            _paused.Clear();
        }

        private static bool IsRunning(Storyboard storyboard, FrameworkElement owner)
        {
            try
            {
                // Any clock state other than Stopped counts as running, including Filling.
                return storyboard.GetCurrentState(owner) != ClockState.Stopped;
            }
            catch (InvalidOperationException)
            {
                // An InvalidOperationException from the state query is treated as not running, so
                // the pair is neither paused nor resumed.
                return false;
            }
        }
    }
}
