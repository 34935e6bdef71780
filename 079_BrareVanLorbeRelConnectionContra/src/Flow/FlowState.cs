using BrareVan.LorbeRel.Connection.Contracts.Models;

namespace BrareVan.LorbeRel.Connection.Contracts.Flow;

/// <summary>
/// The flow is a combination of providers that are used to establish a connection that meets the requirements
/// specified in the settings.
///
/// This is an enum that describes the state of the flow
/// </summary>
public class FlowState(Guid id, string name) : BaseEnum(id, name)
{
    /// <summary>
    /// Default state of the flow. Either no connection started or has preparations to connect pending
    /// </summary>
    public static readonly FlowState Init = new(Guid.Empty, nameof(Init));

    /// <summary>
    /// Connection is being established
    /// </summary>
    public static readonly FlowState Connecting = new(Guid.Parse("c077ec71-5711-87e6-b010-11fef8dacee8"), nameof(Connecting));

    /// <summary>
    /// Connection is established, and the tunnel is active.
    /// </summary>
    public static readonly FlowState Connected = new(Guid.Parse("c077ec71-63b9-8db6-b020-b2ec91ae8f24"), nameof(Connected));

    /// <summary>
    /// Active tunnel is shutting down.
    /// </summary>
    public static readonly FlowState Disconnecting = new(Guid.Parse("c077ec71-7b23-83b8-b030-3904144ebf5f"), nameof(Disconnecting));

    /// <summary>
    /// Connection isn't active or following has been established and connection has been Disconnected.
    /// </summary>
    public static readonly FlowState Disconnected = new(Guid.Parse("c077ec71-039e-86e2-b040-e6fc7610eb94"), nameof(Disconnected));

    /// <summary>
    /// One or more providers is failing to connect, therefore sequence is in retrying state.
    /// </summary>
    public static readonly FlowState Retrying = new(Guid.Parse("c077ec71-3963-87d8-b080-87ff6f953ce2"), nameof(Retrying));

    /// <summary>
    /// All providers have tried to connect without success, the connection is considered to failed.
    /// </summary>
    public static readonly FlowState Failed = new(Guid.Parse("c077ec71-5ecf-8043-b090-b293b9c61ef1"), nameof(Failed));
}
