/*
 * Contract that turns a given Uri into its localized Uri counterpart.
 */
using System;

namespace BrareVan.LorbeRel.Monitor.Interfaces;
#nullable enable

internal interface ILocalizedUrlProvider
{
    Uri Localize(Uri url);
}
