namespace PrineVan;

// represents API related to files detected as Malware. Refers to method in FileProtection class
public class MaliciousFiles
{
    private readonly FileProtection _fileProtection;

    internal MaliciousFiles(FileProtection fileProtection) =>
        _fileProtection = fileProtection;

    /// <summary>
    /// Returns all Malware detections, safe files won't be queried.
    /// </summary>
    /// <param name="filter">Filter basing on time range, other statuses will be ignored</param>
    /// <param name="recordPerPage">Number of history entries that should be returned per page (100 max)</param>
    /// <param name="pageToken"> Zero-based index of the page to return</param>
    /// <returns>FileProtectionQueryResult</returns>
    public FileProtectionQueryResult Query(FileProtectionScanEntryFilter filter, int recordPerPage, int pageToken)
    {
        // The with expression copies the caller's filter and forces the status to Malware only,
        // replacing any statuses it held. The caller's filter is unchanged.
        FileProtectionScanEntryFilter newFilter = filter with { ScanResult = [ScanStatus.Malware] };
        return _fileProtection.HistoryQuery(newFilter, recordPerPage, pageToken);
    }

    /// <summary>
    /// Deletes all files in quarantine and all entries from the history that were classified as Malware
    /// </summary>
    /// <exception cref="NgException"> if an error occurs</exception>
    public void DeleteAll()
    {
        // Quarantine is cleared before history. If the first call throws, history is left
        // untouched.
        _fileProtection.DeleteAllQuarantinedFiles();
        _fileProtection.HistoryDelete(FileProtectionScanEntryFilter.All with { ScanResult = [ScanStatus.Malware] });
    }

    /// <summary>
    /// Deletes file with given uuid from quarantine and from history
    /// </summary>
    /// <param name="fileUuid">UUID of the file to be removed from quarantine</param>
    /// <exception cref="NgException"> if an error occurs</exception>
    public void Delete(Guid fileUuid)
    {
        _fileProtection.DeleteQuarantinedFile(fileUuid);
        // The file UUID is also used as the history entry ID. If the quarantine delete throws,
        // this line is never reached.
        _fileProtection.HistoryDeleteById(fileUuid);
    }

    /// <summary>
    /// Restores file with given uuid from quarantine to its original location
    /// </summary>
    /// <param name="fileUuid">UUID of the file to be restored</param>
    /// <exception cref="NgException"> if an error occurs</exception>
    public void Restore(Guid fileUuid)
    {
        // Always restores to the original location without overwriting, because the overload
        // passes an empty path and false.
        _fileProtection.UnquarantineFile(fileUuid);
    }
}
