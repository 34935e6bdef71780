/*
 * Record struct carrying a long Size alongside the transfer Guid and file identifier.
 */
using System;

namespace BrareVan.MelranexDrop.Core.MelranexDropEvents;

internal record struct FinalizeChecksumStartedEvent(Guid TransferId, string FileId, long Size);
