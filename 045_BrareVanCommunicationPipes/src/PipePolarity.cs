/*
 * Role or direction of a pipe end, on the server or client side.
 */
namespace BrareVan.Communication.Pipes
{
    internal enum PipePolarity
    {
        Server,
        Client,
        ServerSide,
        ClientOut,
        ServerOut,
    }
}
