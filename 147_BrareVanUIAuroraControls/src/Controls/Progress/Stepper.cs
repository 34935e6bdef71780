/*
 * Keeps one boolean per step saying whether that step has been reached, and rebuilds the whole set
 * when ItemsSource or CurrentItem changes and when the template is applied.
 * RefreshStepReachedFlags takes a snapshot of the items, works out the step count and the current
 * index, resizes the shared flag collection in place, and then marks every step up to the current
 * index as reached.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace BrareVan.UI.Aurora.Controls.Controls.Progress;

public sealed class Stepper : Control
{
    /// <summary>
    /// Indicates minimal number of steps
    /// </summary>
    private const int MinTotalSteps = 2;

    /// <summary>
    /// Indicates mininmal step number starting from 0
    /// </summary>
    private const int MinCurrentStep = 0;

    /// <summary>
    /// This collection is changed in place and never replaced, so anything bound to
    /// StepReachedFlags keeps the same instance and gets per-item change notifications.
    /// </summary>
    private readonly ObservableCollection<bool> _stepReachedFlags = new();

    /// <summary>
    /// Decides if step is reached i.e. should be main color.
    /// </summary>
    public IReadOnlyList<bool> StepReachedFlags => _stepReachedFlags;

    /// <summary>
    /// Identifies the <see cref="ItemsSource"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
        nameof(ItemsSource),
        typeof(IEnumerable),
        typeof(Stepper),
        new PropertyMetadata(null, OnItemsSourceChanged));

    /// <summary>
    /// Identifies the <see cref="CurrentItem"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty CurrentItemProperty = DependencyProperty.Register(
        nameof(CurrentItem),
        typeof(object),
        typeof(Stepper),
        new PropertyMetadata(null, OnCurrentItemChanged));

    static Stepper()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(Stepper), new FrameworkPropertyMetadata(typeof(Stepper)));
    }

    /// <summary>
    /// Gets or sets an enumerable collection used to generate the content of the control.
    /// </summary>
    public IEnumerable? ItemsSource
    {
        get => (IEnumerable?)GetValue(ItemsSourceProperty);
        set => SetValue(ItemsSourceProperty, value);
    }
    /// <summary>
    /// Gets or sets the current item.
    /// </summary>
    public object? CurrentItem
    {
        get => GetValue(CurrentItemProperty);
        set => SetValue(CurrentItemProperty, value);
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        // The flags are also rebuilt here, so a template applied after the properties were set
        // still starts with a filled collection.
        RefreshStepReachedFlags();
    }

    private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is Stepper stepper)
        {
            stepper.RefreshStepReachedFlags();
        }
    }

    private static void OnCurrentItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is Stepper stepper)
        {
            stepper.RefreshStepReachedFlags();
        }
    }

    private void RefreshStepReachedFlags()
    {
        // A null ItemsSource counts as empty. The items are copied into a list so that counting
        // and IndexOf do not enumerate the source again.
        var items = (ItemsSource?.Cast<object>()
                ?? new List<object>()).ToList();

        // There are always at least two steps, even with zero or one item; one item still gives
        // two flags.
        int totalSteps = Math.Max(MinTotalSteps, items.Count);
        int currentIndex = CalculateCurrentStepIndex(items);

        AdjustFlagCollectionSize(totalSteps);
        UpdateStepReachedFlags(currentIndex);
    }

    private int CalculateCurrentStepIndex(IList<object> items)
    {
        // With no current item or no items, step 0 is treated as current, so the first step always
        // shows as reached.
        if (CurrentItem is null || items.Count <= 0)
        {
            return MinCurrentStep;
        }

        // IndexOf compares with Equals and returns the first match, so a duplicate item resolves
        // to its earliest step. An item that is not found gives -1 and falls back to step 0.
        int itemIndex = items.IndexOf(CurrentItem);

        return itemIndex < 0
            ? MinCurrentStep
            : Math.Max(MinCurrentStep, itemIndex);
    }

    private void AdjustFlagCollectionSize(int totalSteps)
    {
        // A positive delta trims flags from the end and a negative delta appends false flags; 5
        // flags and 3 steps removes the last two and keeps the indices of the rest.
        int sizeDelta = _stepReachedFlags.Count - totalSteps;

        if (sizeDelta > 0)
        {
            for (int i = 0; i < sizeDelta; i++)
            {
                _stepReachedFlags.RemoveAt(_stepReachedFlags.Count - 1);
            }
        }
        else if (sizeDelta < 0)
        {
            for (int i = 0; i < -sizeDelta; i++)
            {
                _stepReachedFlags.Add(false);
            }
        }
    }

    private void UpdateStepReachedFlags(int currentIndex)
    {
        // Keeps the index within the flag range. With 4 flags and current index 1, the flags
        // become true, true, false, false.
        int clampedCurrentIndex = Math.Max(
            MinCurrentStep,
            Math.Min(currentIndex, _stepReachedFlags.Count - 1));

        for (int step = 0; step < _stepReachedFlags.Count; step++)
        {
            bool isReached = step <= clampedCurrentIndex;
            // Only entries whose value changes are written, so unchanged steps raise no replace
            // notification.
            if (!_stepReachedFlags[step].Equals(isReached))
            {
                _stepReachedFlags[step] = isReached;
            }
        }
    }
}
