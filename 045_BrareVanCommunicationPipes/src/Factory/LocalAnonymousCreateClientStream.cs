/*
 * Creates asynchronous two-way clients for a named pipe on the local machine, requesting only
 * anonymous impersonation from the server.
 */
using System.IO.Pipes;
using System.Security.Principal;


namespace BrareVan.Communication.Pipes.Factory
{
    internal class LocalAnonymousCreateClientStream : ICreateClientStream
    {
        public PipeClientStream Create(string name) =>
            new(new NamedPipeClientStream(".", name,
                PipeDirection.InOut, PipeOptions.Asynchronous, TokenImpersonationLevel.Anonymous),
                name);
    }
}
