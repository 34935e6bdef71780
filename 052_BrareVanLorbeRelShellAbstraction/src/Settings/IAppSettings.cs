/*
 * Reads a settings object of type T, and saves changes that a callback applies to one.
 */
using System;

namespace BrareVan.LorbeRel.Shell.Abstractions.Settings;

public interface IAppSettings
{
    T Get<T>();

    void Save<T>(Action<T> modifyAction);
}
