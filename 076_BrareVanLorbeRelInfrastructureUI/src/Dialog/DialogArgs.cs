/*
 * Carries the button that closed a dialog interaction and optional extra data. Accepted is true
 * only for the Yes button.
 */
using System;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;

public class DialogArgs
{
    private object? _additionalData;

    public DialogArgs(ButtonIndex clickedButton) => ClickedButton = clickedButton;

    public ButtonIndex ClickedButton { get; }
    public bool Accepted => ClickedButton == ButtonIndex.Yes;

    /// <summary>
    /// Replaces any previously stored data.
    /// </summary>
    public void SetAdditionalData(object data) => _additionalData = data;

    /// <summary>
    /// Throws InvalidOperationException if nothing was stored, and InvalidCastException if the
    /// stored data is of another type.
    /// </summary>
    public T GetResult<T>()
    {
        if (_additionalData is null)
        {
            throw new InvalidOperationException("No additional data provided.");
        }

        return _additionalData is T obj
            ? obj
            : throw new InvalidCastException($"Additional data is not of type '{typeof(T).Name}'");
    }

}
