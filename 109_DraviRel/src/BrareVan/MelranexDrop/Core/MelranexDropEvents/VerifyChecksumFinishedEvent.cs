/*
 * Value-type record pairing a transfer's Guid with a file's string identifier; equality compares
 * both fields.
 */
using System;

namespace BrareVan.MelranexDrop.Core.MelranexDropEvents;

internal record struct VerifyChecksumFinishedEvent(Guid TransferId, string FileId);
