/*
 * Factory contract creating a client pipe stream for a given name.
 */
using System.IO.Pipes;

namespace BrareVan.Communication.Pipes.Factory
{
    internal interface ICreateClientStream
    {
        PipeClientStream Create(string name);
    }
}
