/*
 * Lets XAML build a localized text from a DarkWebMonitorTranslationKeys value, an optional format
 * string, or a binding.
 */
using System.Windows.Data;
using BrareVan.LorbeRel.DarkWebMonitor.Enums;
using BrareVan.UI.Localization;

namespace BrareVan.LorbeRel.DarkWebMonitor.Extensions;

internal class TranslateExtension : ResourceTranslateExtension
{
	public TranslateExtension(DarkWebMonitorTranslationKeys key, string stringFormat)
	{
		Key = key.ToString();
		StringFormat = stringFormat;
	}
	public TranslateExtension()
	{
		// With no key given, Key stays null until XAML sets it.
		Key = null;
	}
	public TranslateExtension(DarkWebMonitorTranslationKeys key)
	{
		Key = key.ToString();
	}

	/// <summary>
	/// The binding is handed to the base class, and Key is left unset.
	/// </summary>
	public TranslateExtension(Binding binding)
	: base(binding)
	{

	}
}
