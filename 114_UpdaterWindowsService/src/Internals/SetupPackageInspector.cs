/*
 * Decides how a setup file should be installed by reading its leading bytes. A compound-file
 * signature means MSI. An MZ executable header means a burn bundle or an Inno setup, depending on
 * the section table. Files that match neither, or can't be read, fall back to the extension, where
 * only .msi counts as MSI.
 */
using System;
using System.IO;
using System.Text;
using Melranex.Logging;
using Melranex.Logging.Abstractions;
using UpdaterWindowsService.Data;

namespace UpdaterWindowsService.Internals;

internal static class SetupPackageInspector
{
    private static readonly ILog Logger = LogProvider.GetCurrentClassLogger();

    /// <summary>
    /// Compared with the file's first eight bytes, and a match alone classifies the package as MSI.
    /// </summary>
    private static readonly byte[] CompoundFileMagic = { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };
    private static readonly byte[] BurnSectionName = Encoding.ASCII.GetBytes(".wixburn");

    // Arbitrary upper bound to reject corrupted or malicious PE headers without allocating from an attacker-controlled count.
    private const int MaxSectionCount = 96;
    private const int SectionHeaderSize = 40;
    // PE headers are fixed layout (24): "PE\0\0" signature followed by IMAGE_FILE_HEADER
    private const int CoffHeaderSize = 24;

    private const string MsiFileExtension = ".msi";

    public static SetupPackageType GetPackageType(string setupFile)
    {
        try
        {
            using var stream = File.Open(setupFile, FileMode.Open, FileAccess.Read, FileShare.Read);
            using var reader = new BinaryReader(stream);

            // ReadBytes returns fewer bytes for a short file, so a file under eight bytes fails
            // both tests and falls through to the extension check.
            var header = reader.ReadBytes(CompoundFileMagic.Length);
            if (StartsWith(header, CompoundFileMagic))
            {
                return SetupPackageType.Msi;
            }

            // MZ header is shared with PE executables, require MZ at offset 0 before inspecting the rest.
            if (header.Length >= 2 && header[0] == (byte)'M' && header[1] == (byte)'Z')
            {
                return HasBurnSection(reader) ? SetupPackageType.BurnBundle : SetupPackageType.InnoSetup;
            }
        }
        catch (Exception ex)
        {
            Logger.Error("Could not inspect setup package {setupFile}, falling back to the file extension", ex, setupFile);
        }

        // This is also reached when the file opened but matched neither signature, so a text file
        // named setup.msi is still reported as MSI.
        return GetPackageTypeFromExtension(setupFile);
    }

    private static SetupPackageType GetPackageTypeFromExtension(string setupFile)
    {
        return MsiFileExtension.Equals(Path.GetExtension(setupFile), StringComparison.OrdinalIgnoreCase)
            ? SetupPackageType.Msi
            : SetupPackageType.InnoSetup;
    }

    // WiX burn bundles keep a .wixburn section in their PE headers, which MSI and Inno packages lack.
    private static bool HasBurnSection(BinaryReader reader)
    {
        var stream = reader.BaseStream;
        // Reads the 32-bit little-endian offset stored at byte 60. A file shorter than 64 bytes
        // throws here, and GetPackageType catches that and falls back to the extension.
        stream.Seek(60, SeekOrigin.Begin);
        uint peHeaderOffset = reader.ReadUInt32();
        // This keeps a whole 24-byte header inside the file. In a 1000-byte file, for example, any
        // offset above 976 is rejected.
        if (peHeaderOffset == 0 || peHeaderOffset > stream.Length - CoffHeaderSize)
        {
            return false;
        }

        stream.Seek(peHeaderOffset, SeekOrigin.Begin);
        // The four bytes at the offset must equal the fixed signature value. Otherwise the MZ file
        // is reported as an Inno setup.
        if (reader.ReadUInt32() != 0x00004550)
        {
            return false;
        }

        // After the signature come a skipped 16-bit field, the 16-bit section count, 12 skipped
        // bytes, the 16-bit optional header size and one more skipped 16-bit field. Together with
        // the signature these are the 24 bytes of CoffHeaderSize.
        reader.ReadUInt16();
        ushort sectionCount = reader.ReadUInt16();
        stream.Seek(12, SeekOrigin.Current);
        ushort optionalHeaderSize = reader.ReadUInt16();
        reader.ReadUInt16();

        if (sectionCount > MaxSectionCount)
        {
            return false;
        }

        // Section headers follow the optional header. For example, with the PE header at 128 and a
        // 240-byte optional header, the first section header is at 392 and the third at 472.
        long firstSectionOffset = peHeaderOffset + CoffHeaderSize + optionalHeaderSize;
        for (int i = 0; i < sectionCount; i++)
        {
            long sectionOffset = firstSectionOffset + ((long)i) * SectionHeaderSize;
            // A section table that runs past the end of the file ends the search with false
            // instead of reading beyond it.
            if (sectionOffset + SectionHeaderSize > stream.Length)
            {
                return false;
            }

            stream.Seek(sectionOffset, SeekOrigin.Begin);
            // Exactly eight bytes of each 40-byte header are compared, matching the length of the
            // section name being looked for.
            var name = reader.ReadBytes(BurnSectionName.Length);
            if (StartsWith(name, BurnSectionName))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns false when data is shorter than the prefix, which covers reads cut short near the
    /// end of the file.
    /// </summary>
    private static bool StartsWith(byte[] data, byte[] prefix)
    {
        if (data.Length < prefix.Length)
        {
            return false;
        }

        for (int i = 0; i < prefix.Length; i++)
        {
            if (data[i] != prefix[i])
            {
                return false;
            }
        }

        return true;
    }
}
