/*
 * Binding source for a fixed key: Value returns the key's current translation, and on a language
 * change a PropertyChanged for Value makes bindings read it again.
 */
using System.ComponentModel;

namespace BrareVan.UI.Localization.Internal
{
    internal class StringTranslationHandler : TranslationHandlerBase, INotifyPropertyChanged
    {
        private readonly string _key;

        public StringTranslationHandler(string key)
        {
            _key = key;
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        public object Value
            => TranslationManager.Translate(_key);

        protected override void OnLanguageChanged()
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
    }
}
