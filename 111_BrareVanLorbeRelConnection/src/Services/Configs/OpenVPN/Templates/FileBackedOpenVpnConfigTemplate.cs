/*
 * Keeps a local copy of a template at the path given by TemplatePathProvider. Read returns the
 * saved file when it exists; otherwise it fetches from the wrapped template, saves the content and
 * returns it. Write always fetches and overwrites. Both turn I/O and access errors into a
 * LorbeRelCoreException, with a read or a write message.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using LorbeRel.Core.Errors;
using LorbeRel.Resources.Properties;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Connection.Services.Configs.OpenVPN.Templates
{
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
                // A missing file triggers a download that is saved for later reads. Access and I/O
                // errors become LorbeRelCoreException so the caller's fallback applies.
                return File.Exists(Common.TemplatePathProvider.Value(_flags))
                    ? await ReadTemplateFromFile()
                    : await WriteTemplateToFile();
            }
            catch (UnauthorizedAccessException x)
            {
                throw new LorbeRelCoreException(Translations.CouldNotReadTemplateFile, x);
            }
            catch (IOException x)
            {
                throw new LorbeRelCoreException(Translations.CouldNotReadTemplateFile, x);
            }
        }

        public async Task<string> Write()
        {
            try
            {
                // Used by FileBackedCachedOpenVpnConfigTemplate.Update to refresh the saved copy
                // whether or not it already exists.
                return await WriteTemplateToFile();
            }
            catch (UnauthorizedAccessException x)
            {
                throw new LorbeRelCoreException(Translations.CouldNotWriteTemplateFile, x);
            }
            catch (IOException x)
            {
                throw new LorbeRelCoreException(Translations.CouldNotWriteTemplateFile, x);
            }
        }

        private async Task<string> WriteTemplateToFile()
        {
            // The content is fetched before the directory and file are created, so a failed
            // download leaves the existing file untouched.
            var templateContent = await _template.Read();
            PathExtensions.EnsureDirectoryExists(Path.GetDirectoryName(Common.TemplatePathProvider.Value(_flags)));

            // CreateText truncates any existing file. The method returns the fetched string, not
            // content read back from disk.
            using var fileWriter = File.CreateText(Common.TemplatePathProvider.Value(_flags));
            await fileWriter.WriteAsync(templateContent);

            return templateContent;
        }

        private async Task<string> ReadTemplateFromFile()
        {
            // While the file exists, it is returned as it is, even if empty, and no download
            // happens.
            using var templateReader = File.OpenText(Common.TemplatePathProvider.Value(_flags));
            return await templateReader.ReadToEndAsync();
        }
    }
}
