/*
 * Creates a uniquely named folder under the Windows Temp directory, replaces its access list with
 * two explicit rules, and deletes the whole tree on Dispose. Deletion goes through the link-aware
 * deleter, so a link placed inside is removed without touching its target.
 */
namespace BrareVan.Liberation.OS.FileSystem;

using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

public sealed class TemporaryFolder : IDisposable
{
    private const string TempFolderName = "Temp";

    public string Path { get; }

    public TemporaryFolder()
    {
        // Restrict permissions:
        // admin - full, user - RX only, to make sure that users can't modify the folder
        // https://learn.microsoft.com/en-us/dotnet/standard/io/how-to-set-and-get-security-permissions
        Path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), TempFolderName, Guid.NewGuid().ToString());
        DirectoryInfo info = Directory.CreateDirectory(Path);
        DirectorySecurity directorySecurity = info.GetAccessControl();
        // true blocks inherited rules and false discards the ones already copied, so only the two
        // rules added below apply.
        directorySecurity.SetAccessRuleProtection(true, false);
        var adminRule = CreateRule(FileSystemRights.FullControl, WellKnownSidType.BuiltinAdministratorsSid);
        var userRule = CreateRule(
            FileSystemRights.ListDirectory |
            FileSystemRights.ReadExtendedAttributes |
            FileSystemRights.ExecuteFile |
            FileSystemRights.ReadAttributes |
            FileSystemRights.ReadPermissions |
            FileSystemRights.Synchronize,
            WellKnownSidType.BuiltinUsersSid);
        directorySecurity.AddAccessRule(adminRule);
        directorySecurity.AddAccessRule(userRule);
        info.SetAccessControl(directorySecurity);
    }

    private static FileSystemAccessRule CreateRule(FileSystemRights rights, WellKnownSidType sidType)
    {
        // ContainerInherit and ObjectInherit with no propagation limits carry each rule to the
        // folder, every subfolder and every file.
        return new FileSystemAccessRule(
                    new SecurityIdentifier(sidType, null),
                    rights,
                    InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                    PropagationFlags.None,
                    AccessControlType.Allow);
    }

    public void Dispose()
    {
        // The returned count of removed entries is discarded here.
        ReparsePointAwareDeleter.DeleteDirectoryRecursively(Path);
    }
}
