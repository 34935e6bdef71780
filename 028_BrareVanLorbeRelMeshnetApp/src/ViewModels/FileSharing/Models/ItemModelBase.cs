/*
 * Base for nodes of a transfer tree, holding the parent, name, item type and the view state for
 * expansion, checking and enabling. Each property raises a change notification only when its value
 * differs. The constructor writes the fields directly, so building a node raises no notifications,
 * and parent, name and type have private setters.
 */
using Caliburn.Micro;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Models;

internal abstract class ItemModelBase : PropertyChangedBase
{
    private ItemModelBase? _parent;
    private string _name;
    private ItemType _itemType;
    /// <summary>
    /// IsExpanded and IsEnabled start false and IsChecked starts null until a caller sets them.
    /// </summary>
    private bool _isExpanded;
    /// <summary>
    /// Null is a third state beside true and false; the == check treats it as distinct, so moving
    /// to or from null notifies.
    /// </summary>
    private bool? _isChecked;
    private bool _isEnabled;
    
    protected ItemModelBase(ItemModelBase? parent, string name, ItemType itemType)
    {
        _parent = parent;
        _name = name;
        _itemType = itemType;
    }
    
    public ItemModelBase? Parent
    {
        get => _parent;
        private set
        {
            if (Equals(_parent, value))
            {
                return;
            }

            _parent = value;
            NotifyOfPropertyChange();
        }
    }

    public string Name
    {
        get => _name;
        private set
        {
            if (string.Equals(_name, value, StringComparison.Ordinal))
            {
                return;
            }

            _name = value;
            NotifyOfPropertyChange();
        }
    }

    public ItemType ItemType
    {
        get => _itemType;
        private set
        {
            if (_itemType == value)
            {
                return;
            }

            _itemType = value;
            NotifyOfPropertyChange();
        }
    }

    public bool IsExpanded
    {
        get => _isExpanded;
        set
        {
            if (_isExpanded == value)
            {
                return;
            }

            _isExpanded = value;
            NotifyOfPropertyChange();
        }
    }

    public bool? IsChecked
    {
        get => _isChecked;
        set
        {
            if (_isChecked == value)
            {
                return;
            }

            _isChecked = value;
            NotifyOfPropertyChange();
        }
    }

    public bool IsEnabled
    {
        get => _isEnabled;
        set
        {
            if (_isEnabled == value)
            {
                return;
            }

            _isEnabled = value;
            NotifyOfPropertyChange();
        }
    }
}
