/*
 * Clears or rebuilds the file-sharing context menu from the given devices and executable location.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;

namespace BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet;

internal interface IFileSharingContextMenu
{
    Task DeleteAll();
    Task ResetContextMenu(MeshnetDevice[] devices, string exeLocation);
}
