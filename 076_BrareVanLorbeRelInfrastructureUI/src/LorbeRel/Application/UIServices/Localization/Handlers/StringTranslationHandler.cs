using System.ComponentModel;
using System.Windows.Markup;

namespace LorbeRel.Application.UIServices.Localization.Handlers;

/// <summary>
/// Source of a string binding: Value is the translation of the key and is raised again when the language changes.
/// </summary>
public class StringTranslationHandler : TranslationHandlerBase, INotifyPropertyChanged
{
    private readonly string _key;

    public StringTranslationHandler(IProvideValueTarget target, string key)
        : base(target)
    {
        _key = key;
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    public object Value => TranslationManager.Translate(_key);

    protected override void OnLanguageChanged()
        => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
}
