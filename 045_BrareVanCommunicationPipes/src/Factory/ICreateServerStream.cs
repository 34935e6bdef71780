/*
 * Factory contract creating server pipe streams, with separate methods for public and private
 * names.
 */
using System.IO.Pipes;

namespace BrareVan.Communication.Pipes.Factory
{
    internal interface ICreateServerStream
    {
        PipeServerStream CreatePublic(string name);

        PipeServerStream CreatePrivate(string name);
    }
}
