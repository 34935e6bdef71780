/*
 * Declares a text sanitizer that either edits a StringBuilder in place or returns a new string.
 * Also provides a logger factory that gives every category the same SelfLogger, ignores added
 * providers and does nothing when disposed.
 */
using System;

namespace BrareVan.Infrastructure.Logging.Sanitization
{
    internal interface ITextSanitizer
    {
        void Sanitize(System.Text.StringBuilder sb);
        string Sanitize(string value);
    }
}

namespace BrareVan.Infrastructure.Logging.Audit.SelfLogger
{
    internal class SelfLogLoggerFactory : Microsoft.Extensions.Logging.ILoggerFactory
    {
        /// <summary>
        /// The process-wide instance is created lazily on first access to Instance.
        /// </summary>
        private static readonly Lazy<Microsoft.Extensions.Logging.ILoggerFactory> _factory = new(() => new SelfLogLoggerFactory());

        private readonly Lazy<Microsoft.Extensions.Logging.ILogger> _logger =
            new(() => new SelfLogger());

        public static Microsoft.Extensions.Logging.ILoggerFactory Instance => _factory.Value;

        public Microsoft.Extensions.Logging.ILogger CreateLogger(string categoryName)
        {
            // categoryName is ignored, so each caller of this factory instance gets the same
            // logger object.
            return _logger.Value;
        }

        public void AddProvider(Microsoft.Extensions.Logging.ILoggerProvider provider)
        {
        }

        public void Dispose()
        {
        }
    }
}
