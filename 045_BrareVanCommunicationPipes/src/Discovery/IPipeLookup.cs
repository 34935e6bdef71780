/*
 * Lookup contract returning the public pipe names currently observed.
 */
namespace BrareVan.Communication.Pipes.Discovery
{
    public interface IPipeLookup
    {
        PipePublicName[] GetPipeNamesObserved();
    }

}
