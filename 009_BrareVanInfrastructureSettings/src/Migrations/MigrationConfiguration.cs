/*
 * Describes one migration: its id, the source file path, the section to read and a list of mapper
 * factories. Path can be set directly, or found by scanning a directory for the newest JSON file
 * or for the highest version-named subfolder that holds a given file. Every setter returns the
 * same instance so calls chain, and a later path setter overwrites an earlier one.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace BrareVan.Infrastructure.Settings.Migrations
{
    public class MigrationConfiguration
    {
        public MigrationConfiguration(Guid id)
        {
            Id = id;
            Mappers = new List<Func<IMigrationKeyMapper>>();
        }

        public string Path { get; private set; }
        public string Section { get; private set; }
        public Guid Id { get; private set; }
        /// <summary>
        /// These are factories, not instances, so MapKeys&lt;T&gt; creates a new mapper each time
        /// one is requested, while MapKeys(mapper) always hands back the same object.
        /// </summary>
        internal List<Func<IMigrationKeyMapper>> Mappers { get; }

        public MigrationConfiguration WithId(Guid id)
        {
            Id = id;
            return this;
        }

        public MigrationConfiguration FromPath(string path)
        {
            Path = path;
            return this;
        }

        /// <summary>
        /// Finds the json file with the latest last write date in a given directory
        /// </summary>
        public MigrationConfiguration FromLatestJsonFile(string directoryPath)
        {
            // A missing directory leaves Path as it was, whereas an existing directory with no
            // JSON files sets Path to an empty string.
            if (!Directory.Exists(directoryPath))
            {
                return this;
            }

            var chosenFile = string.Empty;
            var lastWriteTime = DateTime.MinValue;

            foreach (var path in Directory.EnumerateFiles(directoryPath, "*.json"))
            {
                var currentFileLastWriteTime = File.GetLastWriteTimeUtc(path);
                // Strictly greater, so when timestamps are equal the first file enumerated is
                // kept.
                if (currentFileLastWriteTime > lastWriteTime)
                {
                    chosenFile = path;
                    lastWriteTime = currentFileLastWriteTime;
                }
            }

            Path = chosenFile;
            return this;
        }

        /// <summary>
        /// Finds a versioned (<see cref="System.Version"/>) folder which has the given filename and selects the one with the latest version.
        /// </summary>
        public MigrationConfiguration FromLatestVersionedDirectory(string directoryPath, string filename)
        {
            if (!Directory.Exists(directoryPath))
            {
                return this;
            }

            // new Version() is 0.0, so a folder named 0.0 is never picked, but 0.0.1 or 1.0 can
            // be.
            var latestVersion = new Version();
            string? latestVersionFolder = null;
            foreach (var versionedDirectory in Directory.GetDirectories(directoryPath))
            {
                var directoryName = new DirectoryInfo(versionedDirectory).Name;
                // Names that aren't versions, such as logs, are skipped, and only folders newer
                // than the best so far are checked. Parts compare numerically, so among 1.2, 1.10
                // and 1.9 the winner is 1.10.
                if (!Version.TryParse(directoryName, out var version) || version <= latestVersion)
                {
                    continue;
                }

                var settingsFilePath = System.IO.Path.Combine(versionedDirectory, filename);
                // A newer folder without the file doesn't change the choice: if 2.0 lacks it and
                // 1.5 has it, the file in 1.5 is used.
                if (!File.Exists(settingsFilePath))
                {
                    continue;
                }

                latestVersion = version;
                latestVersionFolder = settingsFilePath;
            }

            // Holds the chosen file's full path, or null when no folder qualifies, unlike the JSON
            // scan, which falls back to an empty string.
            Path = latestVersionFolder;
            return this;
        }

        public MigrationConfiguration FromSection(string section)
        {
            Section = section;
            return this;
        }

        public MigrationConfiguration MapKeys<T>() where T : IMigrationKeyMapper, new()
        {
            Mappers.Add(() => new T());
            return this;
        }

        public MigrationConfiguration MapKeys(IMigrationKeyMapper mapper)
        {
            Mappers.Add(() => mapper);
            return this;
        }

        public MigrationConfiguration MapAllKeys()
        {
            return MapKeys(new AllKeyMapper());
        }
    }
}
