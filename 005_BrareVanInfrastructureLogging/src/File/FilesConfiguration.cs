/*
 * Collects several file configurations under one root folder. At Build, each gets its own
 * sub-logger, after the sources claimed by final files are subtracted from it. UsePath must be
 * called before Build.
 */
using System;
using System.Collections.Generic;
using BrareVan.Infrastructure.Logging.File.Extensions;
using Serilog;

namespace BrareVan.Infrastructure.Logging.File;

public class FilesConfiguration : ILoggerConfiguration
{
    private readonly List<FileConfiguration> _fileConfigurations = [];
    private string? _rootPath;

    public FilesConfiguration UsePath(string path)
    {
        _rootPath = path;
        return this;
    }

    public FilesConfiguration ToFile(Action<FileConfiguration> configure)
    {
        var fileConfiguration = new FileConfiguration();
        configure(fileConfiguration);
        _fileConfigurations.Add(fileConfiguration);
        return this;
    }

    public void Build(LoggerConfiguration configuration, IServiceProvider serviceProvider)
    {
        // Throws when UsePath was never called, before any file is configured.
        if (_rootPath == null)
        {
            throw new ArgumentNullException(nameof(_rootPath));
        }

        foreach (var fileConfiguration in _fileConfigurations)
        {
            // ExcludeFinalSinks runs inside the callback, so it sees every file added before
            // Build, including ones added after this entry.
            configuration.WriteTo.Logger(logger =>
                fileConfiguration.ExcludeFinalSinks(_fileConfigurations).Build(logger, _rootPath));
        }
    }
}
