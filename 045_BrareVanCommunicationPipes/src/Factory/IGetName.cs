/*
 * Contract supplying a pipe name on each call to GetNextName.
 */
namespace BrareVan.Communication.Pipes.Factory
{
    internal interface IGetName
    {
        string GetNextName();
    }
}
