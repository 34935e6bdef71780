/*
 * Immutable record struct that pairs a transfer Guid and a file identifier with a basePath string.
 */
using System;

namespace BrareVan.MelranexDrop.Core.MelranexDropEvents;

internal record struct FilePendingEvent(Guid TransferId, string FileId, string basePath);
