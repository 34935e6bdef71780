/*
 * Names the four text parts of a meshnet dialog.
 */
namespace BrareVan.LorbeRel.Meshnet.App.Models;

internal enum MeshnetTranslatedDescriptionType
{
    Header,
    Description,
    ButtonText,
    CancelButton
}
