/*
 * Value-type record pairing a transfer Guid and file identifier with a long byte count.
 */
using System;

namespace BrareVan.MelranexDrop.Core.MelranexDropEvents;

internal record struct VerifyChecksumProgressEvent(Guid TransferId, string FileId, long BytesChecksummed);
