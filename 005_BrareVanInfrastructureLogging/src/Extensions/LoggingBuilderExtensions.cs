/*
 * Creates a fresh LoggingConfigurationBuilder and lets the caller's callback fill it in. It then
 * applies the result to the ILoggingBuilder and returns that builder for chaining.
 */
using System;
using Microsoft.Extensions.Logging;

namespace BrareVan.Infrastructure.Logging.Extensions;

public static class LoggingBuilderExtensions
{
    public static ILoggingBuilder AddLorbeRel(
        this ILoggingBuilder builder,
        Action<LoggingConfigurationBuilder> configure)
    {
        var configurationBuilder = new LoggingConfigurationBuilder();
        // The callback must finish before Build, because Build reads what the callback configured.
        configure(configurationBuilder);

        configurationBuilder.Build(builder);

        return builder;
    }
}
