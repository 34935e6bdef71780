/*
 * Kinds of file-sharing entries: file, folder or session.
 */
namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Models;

internal enum ItemType
{
    File,
    Folder,
    Session
}
