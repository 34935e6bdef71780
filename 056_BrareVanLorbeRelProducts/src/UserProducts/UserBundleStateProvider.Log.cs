/*
 * Declares Debug-level log methods whose bodies the logging source generator writes, using the
 * class's _logger field; the provider calls each one inside its lock before it changes state.
 */
#nullable enable
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Products.Contracts.UserProducts;

namespace BrareVan.LorbeRel.Products.UserProducts
{
    internal partial class UserBundleStateProvider
    {
        /// <summary>
        /// Logs the requested bundle before it is stored.
        /// </summary>
        [LoggerMessage(
            Level = LogLevel.Debug,
            Message = "Setting user bundle (upgrade_cta) to '{bundle}'")]
        private partial void LogBundleSetting(UserProductBundle bundle);

        [LoggerMessage(
            Level = LogLevel.Debug,
            Message = "Setting IsAppBilled to '{isAppBilled}'")]
        private partial void LogIsAppBilledSetting(bool isAppBilled);

        [LoggerMessage(
            Level = LogLevel.Debug,
            Message = "Resetting state to defaults")]
        private partial void LogSettingDefaults();
    }
}
