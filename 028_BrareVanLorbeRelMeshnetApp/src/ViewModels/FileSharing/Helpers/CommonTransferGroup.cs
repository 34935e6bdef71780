/*
 * Holds one heading for grouping transfers in a bound view, raising change notifications through
 * Caliburn.Micro's PropertyChangedBase. The key is fixed at construction. Name, IsExpandable and
 * Type can be set only in an object initializer, while IsExpanded stays writable so the view can
 * toggle it.
 */
using Caliburn.Micro;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Helpers;

internal class CommonTransferGroup : PropertyChangedBase, ITransferGroup
{
    private readonly string _name;
    private bool _isExpanded;
    private readonly bool _isExpandable;
    private readonly TransferGroupType _type;

    /// <summary>
    /// Defaults are an empty name, expandable, collapsed and the default TransferGroupType, and an
    /// initializer can override them.
    /// </summary>
    public CommonTransferGroup(string key)
    {
        Key = key;
        _name = string.Empty;
        _isExpandable = true;
    }
    
    public string Key { get; }
    
    public string Name
    {
        get => _name;
        init
        {
            // The comparison is ordinal, so names that differ only in case still count as a change
            // and notify.
            if (string.Equals(_name, value, StringComparison.Ordinal))
            {
                return;
            }

            _name = value;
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
    
    public bool IsExpandable
    {
        get => _isExpandable;
        init
        {
            if (_isExpandable == value)
            {
                return;
            }

            _isExpandable = value;
            NotifyOfPropertyChange();
        }
    }
    
    public TransferGroupType Type
    {
        get => _type;
        init
        {
            if (_type == value)
            {
                return;
            }

            _type = value;
            NotifyOfPropertyChange();
        }
    }
}
