/*
 * Picks the template for each device list item: a device model whose IsEmpty is true gets
 * InfoItemTemplate, and any other device model gets DeviceTemplate.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Meshnet.App.Views.Meshnet.Common;

using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Models;

internal class MeshnetDeviceModelTemplateSelector : DataTemplateSelector
{
    public DataTemplate InfoItemTemplate { get; set; }
    public DataTemplate DeviceTemplate { get; set; }

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        if (container is not FrameworkElement presenter || item is null)
        {
            return base.SelectTemplate(item, container) ?? throw new InvalidOperationException();
        }

        // The IsEmpty case must stay above the plain type case, or the plain case would match
        // first. A null result throws, whether it comes from an unset template property or from
        // the base selector.
        return (item switch
        {
            MeshnetDeviceModel { IsEmpty: true } => InfoItemTemplate,
            MeshnetDeviceModel => DeviceTemplate,
            _ => base.SelectTemplate(item, container)
        }) ?? throw new InvalidOperationException();
    }
}
