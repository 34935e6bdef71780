/*
 * Judges a meshnet return status as success or not, with an optional message box for the given
 * error type.
 */
using BrareVan.LorbeRel.Meshnet.App.Models;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;

namespace BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.ErrorInformer;

internal interface IMeshnetErrorInformer
{
    bool ValidateIfSuccess(MeshnetReturnStatus returnStatus, MeshnetErrorType errorType, bool showMessageBox = true);
}
