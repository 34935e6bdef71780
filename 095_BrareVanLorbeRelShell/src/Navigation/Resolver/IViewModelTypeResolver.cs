/*
 * Maps a name to a Type; the nullable return allows unmatched names.
 */
using System;

namespace BrareVan.LorbeRel.Shell.Navigation.Resolver;

internal interface IViewModelTypeResolver
{
    public Type? GetType(string name);
}
