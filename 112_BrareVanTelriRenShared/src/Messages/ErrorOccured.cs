/*
 * MediatR notification carrying a callback on a WPF window for its primary button.
 */
using MediatR;
using System;
using System.Windows;

namespace BrareVan.TelriRen.Shared.Messages;

public sealed record ErrorOccured(Action<Window> PrimaryButtonAction) : INotification
{
    public Action<Window> PrimaryButtonAction = PrimaryButtonAction;
}
