/*
 * Creates combined service scopes and typed instance locators for a given runtime Type.
 */
using System;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Instance;

namespace BrareVan.LorbeRel.Shell.Abstractions;

public interface IAppServiceProvider
{
    ICombinedServiceScope CreateScope();

    IInstanceLocator<T> CreateInstanceLocator<T>(Type type);
}
