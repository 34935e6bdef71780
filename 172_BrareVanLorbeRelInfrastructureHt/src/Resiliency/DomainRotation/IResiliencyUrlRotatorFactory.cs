/*
 * Declares two interchangeable ways to obtain a resiliency URL rotator: a parameterless delegate
 * and a factory interface.
 */
using BrareVan.LorbeRel.Http.Resiliency.Url;

namespace BrareVan.LorbeRel.Infrastructure.Http.Resiliency.DomainRotation
{
    internal delegate IResiliencyUrlRotator ResiliencyUrlRotatorCreator();

    internal interface IResiliencyUrlRotatorFactory
    {
        IResiliencyUrlRotator Create();
    }
}
