/*
 * Pairs a value with an id, source process id and source pipe name.
 */
using System;

namespace BrareVan.Communication.Pipes.PubSub
{
    internal record struct MarkedValue<T>(Guid Id, int SourceProcessID, string SourcePipeName, T Value)
    {
    }
}
