/*
 * Record struct adding a long BytesChecksummed count to the transfer and file identifiers.
 */
using System;

namespace BrareVan.MelranexDrop.Core.MelranexDropEvents;

internal record struct FinalizeChecksumProgressEvent(Guid TransferId, string FileId, long BytesChecksummed);
