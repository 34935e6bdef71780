/*
 * Exposes a RequestClose event whose handlers return an awaitable Task.
 */
using System;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;

public interface ICanRequestClose
{
    event AsyncEventHandler<EventArgs> RequestClose;
}
