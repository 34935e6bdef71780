using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

#nullable enable

namespace LorbeRel.Service.Settings.Diagnostics;

/// <summary>
/// Diagnostics for a SQLite database that cannot be opened: reports the
/// state of its directory and, for the database file and its -wal/-shm
/// companions, existence and whether a read-write or read-only open succeeds.
/// </summary>
internal static class SqliteOpenDiagnostics
{
    /// <summary>
    /// These are the Win32 codes ERROR_SHARING_VIOLATION (32) and ERROR_LOCK_VIOLATION (33),
    /// compared against the low 16 bits of an HResult.
    /// </summary>
    private const int ErrorSharingViolation = 0x20;
    private const int ErrorLockViolation = 0x21;

    /// <summary>
    /// Builds the evidence line: directory existence, a directory create
    /// probe, and an open probe per DB file (plus -wal/-shm), each naming
    /// the Win32 error on failure.
    /// </summary>
    public static string Probe(string databasePath)
    {
        try
        {
            var directory = Path.GetDirectoryName(databasePath);

            // SQLite in WAL mode keeps the companion files beside the database, and a lock on
            // either of them can block the open.
            var files = new[] { databasePath, databasePath + "-wal", databasePath + "-shm" };
            var entries = new string?[files.Length];
            foreach (var (file, i) in files.Select((x, i) => (x, i)))
            {
                entries[i] = Describe(file);
            }
            // The directory entry always comes first. The file entries follow in the order:
            // database, -wal, -shm.
            var parts = new[] { $"directoryExists={DescribeDirectory(directory)} | " +
                $"dirCreateProbe={ProbeDirectoryCreate(directory)}"}.Concat(entries);

            return string.Join(" | ", parts.Where(x => x is not null));
        }
        catch (Exception ex)
        {
            // Diagnostics must never throw into the failing open path, so any error becomes part
            // of the text instead.
            return "diagnostics failed: " + ex.GetType().Name + ": " + ex.Message;
        }
    }

    private static string Describe(string file)
    {
        var name = Path.GetFileName(file);
        if (!File.Exists(file))
        {
            return name + "=" + DescribeMissing(file);
        }

        // Every open in this class allows read, write and delete sharing, so the probe itself does
        // not cause a sharing violation.
        if (TryOpen(file, FileAccess.ReadWrite, out var rwDetail))
        {
            return name + "=RW-OK";
        }

        // The holder lookup runs only after a read-write failure, to keep the cost of the Restart
        // Manager off the success path.
        var entry = new List<string?>{ name + "=RW-FAIL (" + rwDetail + ")" };

        // Processes holding the file. Best-effort: empty on clean miss or any failure.
        var holders = FileHoldingProcessLookup.GetProcessesHoldingFile(file);
        entry.Add(holders.Count > 0
            ? "held by " + string.Join(", ", holders)
            : "no holder reported");

        if (TryOpen(file, FileAccess.Read, out var roDetail))
        {
            // Read-only access alone is reported as insufficient, because recovering the WAL needs
            // to write.
            entry.Add("RO-OK (read-only only; WAL recovery would fail)");
        }
        else
        {
            entry.Add("RO-FAIL (" + roDetail + ")");
        }

        return string.Join("; ", entry);
    }

    private static string DescribeMissing(string file)
    {
        try
        {
            // An open that still succeeds means the file appeared meanwhile;
            // otherwise the failure kind tells delete-pending, denied, etc.
            using var handle = new FileStream(file, FileMode.Open, FileAccess.Read,
                FileShare.Read | FileShare.Write | FileShare.Delete);
            return "missing (but open succeeded - transient)";
        }
        catch (FileNotFoundException)
        {
            return "missing (name free)";
        }
        catch (DirectoryNotFoundException)
        {
            return "missing (directory missing)";
        }
        catch (UnauthorizedAccessException)
        {
            // E.g. ERROR_ACCESS_DENIED 5 while pending delete.
            return "missing (OPEN DENIED - delete-pending or file ACL)";
        }
        catch (IOException ex)
        {
            // The low 16 bits hold the Win32 code. For example, an HResult of 0x80070020 gives 32.
            return $"missing (I/O error Win32={ex.HResult & 0xffff})";
        }
    }

    private static string DescribeDirectory(string? directory)
    {
        if (directory is null)
        {
            return "unknown";
        }

        // Directory.Exists returns false on denial as well, so separate a
        // denial from a genuinely absent directory.
        if (Directory.Exists(directory))
        {
            return "True";
        }

        try
        {
            // Readable attributes of a directory point to an access problem;
            // a non-directory at the path is reported as such.
            var attributes = File.GetAttributes(directory);
            // A path that Directory.Exists rejects but that has directory attributes suggests the
            // listing was denied rather than that the path is missing.
            return attributes.HasFlag(FileAttributes.Directory)
                ? "True (attributes only)"
                : "path is a file, not a directory";
        }
        catch (FileNotFoundException)
        {
            return "False";
        }
        catch (DirectoryNotFoundException)
        {
            return "False";
        }
        catch (UnauthorizedAccessException)
        {
            return "ACCESS DENIED (permission/ACL)";
        }
        catch (IOException ex)
        {
            return $"I/O error (Win32={ex.HResult & 0xffff})";
        }
    }

    private static string ProbeDirectoryCreate(string? directory)
    {
        if (directory is null)
        {
            return "skipped (no directory)";
        }

        // Creates a temporary file that is deleted on close to test whether
        // the directory accepts new files.
        var probe = Path.Combine(directory, $"lorberel-diag-{Guid.NewGuid():N}.tmp");
        // CreateNew together with a unique GUID name cannot clobber an existing file, and
        // DeleteOnClose removes the probe even if the process later fails.
        try
        {
            using var handle = new FileStream(probe, FileMode.CreateNew, FileAccess.Write,
                FileShare.None, 1, FileOptions.DeleteOnClose);
            return "create-OK";
        }
        catch (DirectoryNotFoundException)
        {
            return "directory missing";
        }
        catch (UnauthorizedAccessException)
        {
            return "CREATE DENIED (permission/ACL)";
        }
        catch (IOException ex)
        {
            return $"I/O error (Win32={ex.HResult & 0xffff})";
        }
    }

    private static bool TryOpen(string file, FileAccess access, out string detail)
    {
        try
        {
            using var handle = new FileStream(file, FileMode.Open, access,
                FileShare.Read | FileShare.Write | FileShare.Delete);
            detail = "ok";
            return true;
        }
        catch (UnauthorizedAccessException)
        {
            detail = "ACCESS DENIED (permission/ACL)";
            return false;
        }
        catch (IOException ex)
        {
            // Win32 in the low 16 bits of the HResult.
            var win32 = ex.HResult & 0xffff;
            // Only the sharing and lock violations get named text; any other I/O failure shows its
            // raw code.
            detail = win32 switch
            {
                ErrorSharingViolation => "SHARING_VIOLATION (another process holds the file open without sharing)",
                ErrorLockViolation => "LOCK_VIOLATION",
                _ => $"I/O error (Win32={win32})",
            };
            return false;
        }
    }
}
