/*
 * Re-runs an existing binding on a target property when the language changes, so that its
 * converter produces text for the new language.
 */
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Threading;

namespace BrareVan.UI.Localization.Internal;

internal class BindingTranslationHandler : TranslationHandlerBase
{
    private readonly DependencyObject _dependencyObject;
    private readonly DependencyProperty _dependencyProperty;

    public BindingTranslationHandler(IProvideValueTarget target)
    {
        _dependencyObject = (DependencyObject)target.TargetObject;
        _dependencyProperty = (DependencyProperty)target.TargetProperty;
    }

    protected override void OnLanguageChanged()
    {
        // LanguageChanged is raised on whichever thread set the language, so the refresh is
        // marshalled synchronously to the object's UI thread.
        if (!_dependencyObject.Dispatcher.CheckAccess())
        {
            _dependencyObject.Dispatcher.Invoke(RefreshBinding);
            return;
        }
        
        RefreshBinding();
    }

    private void RefreshBinding()
        => BindingOperations.GetBindingExpression(_dependencyObject, _dependencyProperty)
            ?.UpdateTarget();
}
