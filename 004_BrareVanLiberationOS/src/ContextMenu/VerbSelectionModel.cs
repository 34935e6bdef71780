/*
 * Selection models; ContextMenu writes Player's name as the MultiSelectModel registry value.
 */
using System;

namespace BrareVan.Liberation.OS.ContextMenu;

internal enum VerbSelectionModel
{
    Default,
    Single,
    Player,
    Document,
}
