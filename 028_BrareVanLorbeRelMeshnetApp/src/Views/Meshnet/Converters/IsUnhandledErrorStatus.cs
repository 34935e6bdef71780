/*
 * Converts a transfer finish status to true when it is not one of three handled outcomes.
 */
using System;
using System.Globalization;
using BrareVan.MelranexDrop.Entities.Sessions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Converters;

namespace BrareVan.LorbeRel.Meshnet.App.Views.Meshnet.Converters;

internal class IsUnhandledErrorStatus : ValueConverter<TransferFinishStatus, bool>
{
    /// <summary>
    /// Every unlisted status falls to the discard arm and gives true; for example, PermissionDenied
    /// gives false.
    /// </summary>
    protected override bool CoreConvert(TransferFinishStatus value, Type targetType, object parameter, CultureInfo culture) =>
        value switch
        {
            TransferFinishStatus.PermissionDenied => false,
            TransferFinishStatus.ConnectionClosedByPeer => false,
            TransferFinishStatus.Finalized => false,
            _ => true
        };
}
