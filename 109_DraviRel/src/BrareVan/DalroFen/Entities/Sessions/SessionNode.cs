using BrareVan.DalroFen.Core;

namespace BrareVan.DalroFen.Entities.Sessions;

/// <summary>
/// Represents a node in session hierarchy tree.
/// </summary>
public class SessionNode
{
    /// <summary>
    /// Gets or sets the unique node ID.
    /// </summary>
    public string Id { get; set; }

    /// <summary>
    /// Gets or sets the relative path of this node.
    /// </summary>
    internal string Path { get; set; }

    /// <summary>
    /// Gets or sets the node name.
    /// </summary>
    public string FileName { get; set; }

    /// <summary>
    /// Gets or sets the full path to the node.
    /// </summary>
    public string FullPath { get; set; } = "";

    /// <summary>
    /// Gets or sets the number of bytes transferred for this node and its children.
    /// </summary>
    public long Downloaded { get; set; }

    /// <summary>
    /// Gets or sets the total size of this node and its children.
    /// </summary>
    public long Size { get; set; }

    /// <summary>
    /// Gets or sets the status of this node.
    /// </summary>
    public SessionNodeStatus State { get; set; }

    /// <summary>
    /// Gets or sets node progress state.
    /// </summary>
    public SessionNodeProgressState ProgressState { get; set; }

    /// <summary>
    /// Gets or sets node error.
    /// </summary>
    public TransferFinishStatus ErrorId { get; set; }

    /// <summary>
    /// Gets or sets a collection of child nodes.
    /// </summary>
    public SessionNode[] Children { get; set; } = [];

    /// <summary>
    /// Gets or sets the description of the node error.
    /// </summary>
    public string DetailedError { get; set; } = "";

    /// <summary>
    /// Gets the child node at the specified index.
    /// </summary>
    public SessionNode this[int childIndex] => Children[childIndex];

    /// <summary>
    /// Used for folder and placeholder nodes: nothing downloaded, state None, no error.
    /// </summary>
    public SessionNode(string path, string fileName, string id, long size)
        : this(path, fileName, id, size, 0, SessionNodeStatus.None, null)
    {
    }

    public SessionNode(string path, string fileName, string id, long size, long downloaded,
        SessionNodeStatus state, long? statusCode)
    {
        this.Path = path;
        this.FileName = fileName;
        this.Id = id;
        this.Size = size;
        this.Downloaded = downloaded;
        this.State = state;
        // A null status code leaves ErrorId at its default 0, which is Finalized, and
        // DetailedError empty.
        if (statusCode.HasValue)
        {
            ErrorId = (TransferFinishStatus)statusCode;
            DetailedError = ErrorId.ToDescription();
        }
    }

    public override string ToString() => this.ToJson();
}
