/*
 * Record struct carrying only the transfer Guid and file identifier, with value-based equality.
 */
using System;

namespace BrareVan.MelranexDrop.Core.MelranexDropEvents;

internal record struct FinalizeChecksumFinishedEvent(Guid TransferId, string FileId);
