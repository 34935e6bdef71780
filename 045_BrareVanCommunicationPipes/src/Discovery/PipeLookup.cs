/*
 * Fixed list of pipe names to search, given at construction. GetPipeNamesObserved returns that
 * same array instance, so every caller shares it.
 */
using System.IO.Pipes;
using System.Security.Principal;

namespace BrareVan.Communication.Pipes.Discovery
{
    public sealed class PipeLookup : IPipeLookup
    {
        private readonly PipePublicName[] pipeNamesObserved;

        public PipeLookup(PipePublicName[] pipeNamesObserved)
        {
            this.pipeNamesObserved = pipeNamesObserved;
        }

        public PipePublicName[] GetPipeNamesObserved()
        {
            return this.pipeNamesObserved;
        }
    }
}
