// Helpers the module's view models and converters import from the desktop application's
// LorbeRel.Application.Extensions namespace (157 carries the same file-name helpers).
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;

namespace LorbeRel.Application.Extensions
{
    internal static class FileNameExtensions
    {
        public static string ToStringOrEmpty(this object? value) => value?.ToString() ?? string.Empty;

        public static string ToExtensionSafe(this string fileName) => Safe(() => System.IO.Path.GetExtension(fileName));

        public static string ToFileNameWithoutExtension(this string fileName) => System.IO.Path.GetFileNameWithoutExtension(fileName);

        public static string ToFileNameWithoutExtensionSafe(this string fileName) => Safe(() => System.IO.Path.GetFileNameWithoutExtension(fileName));

        private static string Safe(Func<string> part)
        {
            try
            {
                return part();
            }
            catch (ArgumentException)
            {
                return string.Empty;
            }
        }
    }

    internal static class ConductorExtensions
    {
        /// <summary>
        /// Keeps a one-active conductor showing an item: whenever it is activated with no active
        /// item, it activates <paramref name="defaultItem"/> (or its first item).
        /// </summary>
        public static void EnableActiveItemSynchronization<T>(this Conductor<T>.Collection.OneActive conductor, T? defaultItem = null)
            where T : class
        {
            conductor.Activated += async (_, _) =>
            {
                if (conductor.ActiveItem is null && (defaultItem ?? (conductor.Items.Count > 0 ? conductor.Items[0] : null)) is { } item)
                {
                    await conductor.ActivateItemAsync(item, CancellationToken.None);
                }
            };
        }

        public static void EnableActiveItemSynchronization(this Conductor<Screen>.Collection.OneActive conductor, Screen? defaultItem = null)
            => conductor.EnableActiveItemSynchronization<Screen>(defaultItem);
    }
}

namespace LorbeRel.Shared
{
    internal static class CapitalizeExtensions
    {
        public static string Capitalize(this string value) =>
            string.IsNullOrEmpty(value) ? value : char.ToUpper(value[0], System.Globalization.CultureInfo.CurrentCulture) + value[1..];
    }
}

namespace BrareVan.LorbeRel.Shell.Abstractions.Navigation
{
    using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;

    internal static class MeshnetNavigatorExtensions
    {
        public static Task NavigateToFileSharing(this INavigator navigator, CancellationToken ct = default)
            => navigator.Navigate(ShellNavigatorExtensions.Main + "/fileSharing", ct);

        public static Task NavigateToMeshnet(this INavigator navigator, CancellationToken ct = default)
            => navigator.Navigate(ShellNavigatorExtensions.Main + "/meshnet", ct);
    }
}
