namespace BrareVan.Communication.Pipes.Post;

/// <summary>
/// Posts data to a server without waiting for a result.
/// </summary>
public interface IPostSource
{
    Task<Result<Unit, PipeError>> PostTuple<TRequest, TResult>(Guid requestID, TRequest data, PipePublicName? pipeName = null, CancellationToken ct = default);
}
