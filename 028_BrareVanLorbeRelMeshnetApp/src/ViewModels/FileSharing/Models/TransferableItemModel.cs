/*
 * Models one transfer entry as a tree node with children, progress, status and metadata for the
 * file-sharing views. Mutable progress fields notify only on real changes. Identity data is fixed
 * at creation: path, file id, direction and names through the constructor, and CreatedAt, Peer and
 * Device through an object initializer. TransferGroupHelper reads CreatedAt, Peer, Device,
 * Direction and TransferStatus to place the item under a heading.
 */
using BrareVan.MelranexDrop.Entities.Sessions;
using BrareVan.LorbeRel.Meshnet.App.Collections;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Models;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Models;

internal class TransferableItemModel : ItemModelBase
{
    private long _size;
    private long _transferred;
    private SessionNodeStatus _transferStatus;
    private SessionNodeProgressState _progressState;
    private TransferFinishStatus _errorStatus;
    private Guid _sessionId;
    private DateTime _updated;
    private readonly DateTime _createdAt;
    private readonly string _peer;
    private int _filesCount;
    private readonly MeshnetDeviceModel? _device;

    /// <summary>
    /// Parent is typed as TransferableItemModel so the tree holds nodes of this one type. sessionId
    /// is passed by readonly reference.
    /// </summary>
    public TransferableItemModel(
        TransferableItemModel? parent,
        in Guid sessionId,
        string name,
        string? fileId,
        string fullPath,
        ItemType itemType,
        InOut direction,
        string? email,
        string? melranexName)
        : base(parent, name, itemType)
    {
        // Starts with no children. The collection is get-only, so callers add to it rather than
        // replace it.
        Children = [];
        _sessionId = sessionId;
        // Updated starts at the current UTC time, while CreatedAt stays at its default unless an
        // initializer sets it.
        _updated = DateTime.UtcNow;

        FullPath = fullPath;
        FileId = fileId;
        Direction = direction;
        EmailPart = email;
        MelranexName = melranexName;
    }

    public EnhancedObservableCollection<TransferableItemModel> Children { get; }

    public long Size
    {
        get => _size;
        set
        {
            if (_size == value)
            {
                return;
            }

            _size = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Tracked separately from Size; neither setter checks that Transferred stays within Size or
    /// above zero.
    /// </summary>
    public long Transferred
    {
        get => _transferred;
        set
        {
            if (_transferred == value)
            {
                return;
            }

            _transferred = value;
            NotifyOfPropertyChange();
        }
    }

    public SessionNodeStatus TransferStatus
    {
        get => _transferStatus;
        set
        {
            if (_transferStatus == value)
            {
                return;
            }

            _transferStatus = value;
            NotifyOfPropertyChange();
        }
    }

    public SessionNodeProgressState ProgressState
    {
        get => _progressState;
        set
        {
            if (_progressState == value)
            {
                return;
            }

            _progressState = value;
            NotifyOfPropertyChange();
        }
    }

    public TransferFinishStatus ErrorStatus
    {
        get => _errorStatus;
        set
        {
            if (_errorStatus == value)
            {
                return;
            }

            _errorStatus = value;
            NotifyOfPropertyChange();
        }
    }

    public Guid SessionId
    {
        get => _sessionId;
        private set
        {
            if (_sessionId == value)
            {
                return;
            }

            _sessionId = value;
            NotifyOfPropertyChange();
        }
    }

    public DateTime Updated
    {
        get => _updated;
        set
        {
            if (_updated.Equals(value))
            {
                return;
            }

            _updated = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Init-only with a readonly field. TransferGroupHelper uses it to pick a date heading and to
    /// advance a device group's UpdatedAt.
    /// </summary>
    public DateTime CreatedAt
    {
        get => _createdAt;
        init
        {
            if (_createdAt.Equals(value))
            {
                return;
            }

            _createdAt = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Required, so every initializer must supply it. When Device is null, it becomes the key of
    /// the item's incoming group.
    /// </summary>
    public required string Peer
    {
        get => _peer;
        init
        {
            if (string.Equals(_peer, value, StringComparison.Ordinal))
            {
                return;
            }

            _peer = value;
            NotifyOfPropertyChange();
        }
    }

    public int FilesCount
    {
        get => _filesCount;
        set
        {
            if (_filesCount == value)
            {
                return;
            }

            _filesCount = value;
            NotifyOfPropertyChange();
        }
    }

    public string? FullPath { get; }
    public string? FileId { get; }
    public InOut Direction { get; }
    public string? EmailPart { get; }
    public string? MelranexName { get; }

    /// <summary>
    /// Left null, the item can't land in the pending-incoming heading, and its incoming group is
    /// keyed by Peer instead.
    /// </summary>
    public MeshnetDeviceModel? Device
    {
        get => _device;
        init
        {
            if (_device == value)
            {
                return;
            }

            _device = value;
            NotifyOfPropertyChange();
        }
    }
}
