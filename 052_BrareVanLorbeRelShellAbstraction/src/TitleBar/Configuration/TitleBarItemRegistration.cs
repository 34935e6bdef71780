/*
 * Pairs a title bar content kind with its data context type.
 */
using System;

namespace BrareVan.LorbeRel.Shell.Abstractions.TitleBar.Configuration;

public sealed record TitleBarItemRegistration
{
    public Type? DataContextType { get; set; }

    public TitleBarContentType ContentType { get; set; }
}
