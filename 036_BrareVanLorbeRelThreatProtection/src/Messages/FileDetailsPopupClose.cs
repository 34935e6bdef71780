/*
 * UI event carrying the Guid Id of a file details popup.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Messages;

public record struct FileDetailsPopupClose(Guid Id) : IUiEvent;
