/*
 * Async handler shape: takes a request and cancellation token, returns a response.
 */
#nullable enable 
namespace BrareVan.Communication.Pipes;

public delegate Task<TResponse> GetResponse<in TRequest, TResponse>(TRequest request, CancellationToken token);
