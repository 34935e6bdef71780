/*
 * Pairs a breadcrumb model with the UI element for it. Both are fixed at construction.
 */
using System;
using System.Windows;

namespace RalsaFen.Controls.Controls.Navigation;

internal sealed class BreadcrumbEventArgs : EventArgs
{
    public BreadcrumbEventArgs(IBreadcrumb breadcrumb, UIElement uiBreadcrumb)
    {
        Breadcrumb = breadcrumb;
        UiBreadcrumb = uiBreadcrumb;
    }

    public IBreadcrumb Breadcrumb { get; }

    public UIElement UiBreadcrumb { get; }
}
