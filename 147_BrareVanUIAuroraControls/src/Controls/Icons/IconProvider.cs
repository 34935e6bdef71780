/*
 * A resource dictionary that, on construction, loads the icon resources from this assembly's
 * packaged Icons.xaml through an absolute pack URI.
 */
using System;
using System.Windows;

namespace BrareVan.UI.Aurora.Controls.Controls.Icons;

public sealed class IconProvider : ResourceDictionary
{
    internal const string IconDictionaryPath = "pack://application:,,,/BrareVan.UI.Aurora.Controls;component/Styles/Icons/Icons.xaml";

    public IconProvider() => Source = new Uri(IconDictionaryPath, UriKind.Absolute);
}
