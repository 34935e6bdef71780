/*
 * Base view model for a product hub tile, holding the display data the view binds to and raising
 * PropertyChanged on each assignment. Position, IsInternal, IsStateVisible and IconType are
 * init-only, so subclasses fix them during construction. IsAvailable, Title, Subtitle and IsOn can
 * change later and notify the view each time. OnClickCommand can be set only by subclasses.
 */
using System.ComponentModel;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using BrareVan.LorbeRel.Products.Models;

namespace BrareVan.LorbeRel.Products.ProductHub.ViewModels.Features;

/// <summary>
/// Base ViewModel class for product feature
/// </summary>
internal class Feature : Screen
{
    private bool _isAvailable;
    private readonly bool _isInternal;
    private readonly int _position;
    private ProductTranslationKeys _title;
    /// <summary>
    /// Text that describes the product feature subtitle
    /// </summary>
    private ProductTranslationKeys _subtitle;
    /// <summary>
    /// Defines if ON/OFF state is displayed
    /// </summary>
    private readonly bool _isStateVisible;
    private bool _isOn;
    private readonly FeatureIconType _iconType;
    private IAsyncRelayCommand _onClickCommand;

    public bool IsAvailable
    {
        get => _isAvailable;
        // The notification is raised on every set, even when the value is unchanged.
        set
        {
            _isAvailable = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsAvailable)));
        }
    }

    public bool IsInternal
    {
        get => _isInternal;
        // The setter is init-only, so it can be assigned only while the object is being created,
        // as the subclass constructors do.
        init
        {
            _isInternal = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsInternal)));
        }
    }

    public int Position
    {
        get => _position;
        init
        {
            _position = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Position)));
        }
    }

    public ProductTranslationKeys Title
    {
        get => _title;
        set
        {
            _title = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Title)));
        }
    }

    public ProductTranslationKeys Subtitle
    {
        get => _subtitle;
        set
        {
            _subtitle = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Subtitle)));
        }
    }

    public bool IsStateVisible
    {
        get => _isStateVisible;
        init
        {
            _isStateVisible = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsStateVisible)));
        }
    }

    public bool IsOn
    {
        get => _isOn;
        set
        {
            _isOn = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsOn)));
        }
    }

    public FeatureIconType IconType
    {
        get => _iconType;
        init
        {
            _iconType = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IconType)));
        }
    }

    public IAsyncRelayCommand OnClickCommand
    {
        // The ! suppresses the nullable warning; the value is whatever a subclass assigned, as
        // both feature view models here do in their constructors.
        get => _onClickCommand!;
        protected set 
        { 
            _onClickCommand = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(OnClickCommand)));
        }
    }
}
