/*
 * Lists well-known user folders that can be referred to by name.
 */
#nullable enable

namespace BrareVan.MelranexDrop.Utilities;

public enum KnownFolder
{
    Contacts,
    Downloads,
    Favorites,
    Links,
    SavedGames,
    SavedSearches
}
