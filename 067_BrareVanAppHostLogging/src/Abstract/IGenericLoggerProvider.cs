using Microsoft.Extensions.Logging;
using System;

namespace BrareVan.AppHost.Logging.Abstract;

/// <summary>
/// Interface for generic logger provider
/// </summary>
internal interface IGenericLoggerProvider : ILoggerProvider
{
    /// <summary>
    /// Creates a new <see cref="T:Microsoft.Extensions.Logging.ILogger`1"/>.
    /// </summary>
    /// <returns>The <see cref="T:Microsoft.Extensions.Logging.ILogger`1"/>.</returns>
    ILogger<T> CreateLogger<T>();

    /// <summary>
    /// Creates a new <see cref="T:Microsoft.Extensions.Logging.ILogger`1"/>.
    /// </summary>
    /// <param name="source">Source object</param>
    /// <returns>The <see cref="T:Microsoft.Extensions.Logging.ILogger`1"/>.</returns>
    /// <exception cref="ArgumentNullException">Thrown when <paramref name="source"/> is null</exception>
    ILogger<T> CreateLogger<T>(T source);
}
