using System;
using System.Collections.Generic;

namespace BrareVan.MelranexDrop
{
    /// <summary>
    /// Data needed to accept transfer.
    /// </summary>
    public readonly struct AcceptTransferInfo
    {
        /// <summary>
        /// Transfer id to accepts files for.
        /// </summary>
        public Guid Id { get; }

        /// <summary>
        /// File identifiers to accept in transfer.
        /// </summary>
        public string[] FileIds { get; }

        /// <summary>
        /// Descriptive file id's hash set.
        /// </summary>
        public HashSet<string> FileIdSet { get; }

        /// <summary>
        /// new AcceptTransferInfo() throws at runtime, but default(AcceptTransferInfo) skips this
        /// constructor and leaves FileIds and FileIdSet null.
        /// </summary>
        [Obsolete("use proper constructor instead")]
        public AcceptTransferInfo() => throw new NotImplementedException();

        /// <summary>
        /// Initializes a new instance of the <see cref="AcceptTransferInfo"/> struct.
        /// </summary>
        /// <param name="id">Transfer identifiers.</param>
        /// <param name="fileIds">File identifiers to accept from transfer.</param>
        public AcceptTransferInfo(Guid id, string[] fileIds)
        {
            Id = id;
            FileIds = fileIds;
            // Duplicate ids collapse here, so FileIdSet.Count can be less than FileIds.Length. A
            // null fileIds throws.
            FileIdSet = new HashSet<string>(fileIds);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // For example "<id>: (a, b)", or "<id>: (no files)" when the array is empty.
            return $"{Id}: ({(FileIds.Length > 0 ? string.Join(", ", FileIds) : "no files")})";
        }
    }
}
