/*
 * Opens file scan details popups for a file item, either as a dialog or a single-result dialog.
 * The caller passes in the dictionary of already opened popups, keyed by Guid.
 */
using System;
using System.Collections.Generic;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Files;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services;

public interface IFeatureConfigAwareFileScanDetailsPopupProxy
{
    public void ShowDialog(FileDetailsItemModel fileDetailsViewModel, Dictionary<Guid, FileDetailsPopupBaseViewModel> openedFileDetailsPopups);

    public void ShowSingleResultDialog(FileDetailsItemModel fileDetailsViewModel, Dictionary<Guid, FileDetailsPopupBaseViewModel> openedFileDetailsPopups);
}
