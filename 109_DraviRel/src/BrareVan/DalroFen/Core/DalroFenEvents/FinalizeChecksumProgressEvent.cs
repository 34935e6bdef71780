using System;

namespace BrareVan.DalroFen.Core.DalroFenEvents;

/// <summary>
/// BytesChecksummed is a long, so counts beyond int.MaxValue bytes stay representable.
/// </summary>
internal record struct FinalizeChecksumProgressEvent(Guid TransferId, string FileId, long BytesChecksummed);
