/*
 * Describes a dialog button whose label comes from a delegate that runs again on every read of
 * Content. Enum-based labels are therefore resolved through GetEnumValue each time.
 */
using BrareVan.UI.Localization.Extensions;
using System;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;

public class DialogButton
{
    public string Content => GetContent();
    public string AltText { get; set; } = string.Empty;

    public Func<DialogArgs, Task>? Callback { get; init; }

    private Func<string> GetContent { get; }

    public DialogButton(string content, Func<DialogArgs, Task>? callback = null)
        : this(() => content, callback) { }

    public DialogButton(Enum content, Func<DialogArgs, Task>? callback = null)
        : this(() => content.GetEnumValue(), callback) { }

    private DialogButton(Func<string> getContent, Func<DialogArgs, Task>? callback = null)
    {
        GetContent = getContent;
        Callback = callback;
        // AltText is still empty at this point, so it always starts as the label text read now. It
        // can be replaced later through its setter.
        AltText = string.IsNullOrWhiteSpace(AltText) ? GetContent() : AltText;
    }
    
    /// <summary>
    /// Each access returns a new instance.
    /// </summary>
    public static DialogButton Empty => new(string.Empty);

    public static DialogButton Close => new(ButtonOptionKeys.Close);
}
