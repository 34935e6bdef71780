/*
 * Exception recorded on a pipe that the client closed with a dispose message.
 */
namespace BrareVan.Communication.Pipes.Server;

internal class PipeDisposedOnClientException(string message) : Exception(message);
