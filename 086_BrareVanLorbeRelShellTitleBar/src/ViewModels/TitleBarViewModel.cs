/*
 * Conducts the title bar items as children that are all active at once, and exposes each item's
 * view by content type for the title bar view to place. The zone is initialised once, in the
 * constructor, and every item is then attached to this conductor. The variant and background
 * change only through the two setter methods. Each raises a change notification only when the new
 * value differs from the old one.
 */
using System.ComponentModel;
using System.Windows;
using Caliburn.Micro;
using BrareVan.LorbeRel.Shell.Abstractions.TitleBar;
using BrareVan.LorbeRel.Shell.TitleBar.Zone;
using BrareVan.UI.Aurora.Controls.Controls.Layout;

namespace BrareVan.LorbeRel.Shell.TitleBar.ViewModels;

/// <summary>
/// With an AllActive conductor, every conducted item is active while the conductor is active.
/// </summary>
internal class TitleBarViewModel : Conductor<TitleBarContentViewModel>.Collection.AllActive, ITitleBarViewModel
{
    private static readonly TopBarVariant _defaultTopBarVariant = TopBarVariant.Full;

    private readonly ITitleBarZone _zone;
    private TopBarVariant _currentTopBarVariant = _defaultTopBarVariant;
    private string _topBarBackground;

    public TitleBarViewModel(ITitleBarZone zone)
    {
        _zone = zone;
        InitializeZone();
    }

    /// <summary>
    /// Each accessor takes the first zone item of its content type, so later items of the same type
    /// are ignored. When no item matches, the accessor returns null.
    /// </summary>
    public object? TextInputDataContext =>
        _zone.Items.FirstOrDefault(i => i.ContentType == TitleBarContentType.TextInput)?.View?.DataContext;
    
    public FrameworkElement? TextInput =>
        _zone.Items.FirstOrDefault(i => i.ContentType == TitleBarContentType.TextInput)?.View;

    public FrameworkElement? LeftButton =>
       _zone.Items.FirstOrDefault(i => i.ContentType == TitleBarContentType.LeftButton)?.View;

    public FrameworkElement? RightButton =>
        _zone.Items.FirstOrDefault(i => i.ContentType == TitleBarContentType.RightButton)?.View;
    
    public TopBarVariant CurrentTopBarVariant
    {
        get => _currentTopBarVariant;
        private set
        {
            if (_currentTopBarVariant == value)
            {
                return;
            }
            
            _currentTopBarVariant = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(CurrentTopBarVariant)));
        }
    }

    public string TopBarBackground
    {
        get => _topBarBackground;
        private set
        {
            // The comparison is ordinal, so "#FFFFFF" and "#ffffff" count as different values and
            // raise a notification. Two nulls count as equal.
            if (string.Equals(_topBarBackground, value, StringComparison.Ordinal))
            {
                return;
            }
            _topBarBackground = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(TopBarBackground)));
        }
    }

    private void InitializeZone()
    {
        _zone.Initialize();
        foreach (var item in _zone.Items)
        {
            // ConductWith ties each item's activation and deactivation to this conductor's
            // lifecycle.
            item.ConductWith(this);
        }
    }

    public void SetTopBarVariant(TopBarVariant variant)
    {
        CurrentTopBarVariant = variant;
    }

    public void SetTopBarBackground(string backgroundColor)
    {
        TopBarBackground = backgroundColor;
    }
}
