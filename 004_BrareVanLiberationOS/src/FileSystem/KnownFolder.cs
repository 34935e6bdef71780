/*
 * Names six folders that callers can request by symbolic value.
 */
namespace BrareVan.Liberation.OS.FileSystem;

public enum KnownFolder
{
    Contacts,
    Downloads,
    Favorites,
    Links,
    SavedGames,
    SavedSearches,
}
