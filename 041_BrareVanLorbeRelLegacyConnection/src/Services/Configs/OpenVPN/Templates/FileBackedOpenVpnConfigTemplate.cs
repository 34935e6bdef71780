/*
 * Keeps a per-flag copy of a downloaded template on disk. Read returns the stored file when it
 * exists; otherwise it fetches from the inner template, saves the result and returns it. Write
 * always fetches and overwrites. Both turn access and I/O errors into LorbeRelCoreException, the
 * type that sends OpenVpnConfig.Build to its bundled fallback.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using LorbeRel.Core.Errors;
using LorbeRel.Resources.Properties;
using LorbeRel.Shared;
using BrareVan.LorbeRel.LegacyConnection.Services.Configs.OpenVPN.Templates.Common;

namespace BrareVan.LorbeRel.LegacyConnection.Services.Configs.OpenVPN.Templates;

internal sealed class FileBackedOpenVpnConfigTemplate : IOpenVpnConfigTemplate
{
    private readonly OpenVpnConfigFlags _flags;
    private readonly IOpenVpnConfigTemplate _template;

    public FileBackedOpenVpnConfigTemplate(OpenVpnConfigFlags flags, IOpenVpnConfigTemplate template)
    {
        _flags = flags;
        _template = template;
    }

    public async Task<string> Read()
    {
        try
        {
            // An existing file is returned without checking its age; only Write replaces it.
            if (File.Exists(TemplatePathProvider.Value(_flags)))
            {
                return await ReadTemplateFromFile();
            }

            // Download failures surface as LorbeRelCoreException from the inner template and are
            // not caught here.
            return await WriteTemplateToFile();
        }
        catch (UnauthorizedAccessException ex)
        {
            throw new LorbeRelCoreException(Translations.CouldNotReadTemplateFile, ex);
        }
        catch (IOException ex)
        {
            throw new LorbeRelCoreException(Translations.CouldNotReadTemplateFile, ex);
        }
    }

    /// <summary>
    /// Unlike Read, this ignores any existing file and always asks the inner template for fresh
    /// content. The update timer reaches it through FileBackedCachedOpenVpnConfigTemplate.Update.
    /// </summary>
    public async Task<string> Write()
    {
        try
        {
            return await WriteTemplateToFile();
        }
        catch (UnauthorizedAccessException ex)
        {
            throw new LorbeRelCoreException(Translations.CouldNotWriteTemplateFile, ex);
        }
        catch (IOException ex)
        {
            throw new LorbeRelCoreException(Translations.CouldNotWriteTemplateFile, ex);
        }
    }

    private async Task<string> WriteTemplateToFile()
    {
        // The fetch happens before the file is created, so a failed download leaves any existing
        // file untouched; CreateText truncates only when it runs.
        var templateContent = await _template.Read();
        // The template folder may not exist yet, so its path is passed to EnsureDirectoryExists
        // before the file is created.
        Path.GetDirectoryName(TemplatePathProvider.Value(_flags))!.EnsureDirectoryExists();
        using StreamWriter fileWriter = File.CreateText(TemplatePathProvider.Value(_flags));
        await fileWriter.WriteAsync(templateContent);
        // The fetched text is returned instead of rereading the file, so the caller gets exactly
        // what was written.
        return templateContent;
    }

    private async Task<string> ReadTemplateFromFile()
    {
        using StreamReader templateReader = File.OpenText(TemplatePathProvider.Value(_flags));
        return await templateReader.ReadToEndAsync();
    }
}
