/*
 * Groups the fixed snake_case strings that name screens (Views) and clickable UI items (ItemName),
 * so every analytics event spells each identifier the same way.
 */
namespace BrareVan.TelriRen.Shared.Analytics
{
    public class AnalyticsConsts
    {
        /// <summary>
        /// Screen identifiers: each value is the constant's name in lower case, with underscores
        /// between the words.
        /// </summary>
        public class Views
        {
            public const string InstallationSelectionView = "installation_selection_view";
            public const string InstallationView = "installation_view";
            public const string FinalView = "final_view";
            public const string WelcomeView = "welcome_view";
        }

        /// <summary>
        /// Item identifiers: most values follow their names, but OpenInstallationComponents ends in
        /// "_list" and both Contact constants put "support" before the product word, so renaming a
        /// constant does not change what is sent.
        /// </summary>
        public class ItemName
        {
            public const string CancelInstallation = "cancel_installation";
            public const string CloseInstaller = "close_installer";
            public const string LaunchLorbeRel = "launch_lorberel";
            public const string OpenInstallationComponents = "open_installation_components_list";
            public const string StartInstallation = "start_installation";
            public const string RalreRaExtensionCheckbox = "ralrera_extension_checkbox";
            public const string LorbeRelExtensionCheckbox = "lorberel_extension_checkbox";
            public const string ContactLorbeRelSupport = "contact_support_lorberel";
            public const string ContactRalreRaSupport = "contact_support_ralrera";
        }
    }
}
