/*
 * Refreshes the binding on one target property whenever the application language changes, so that
 * its converter runs again and produces text in the new language.
 */
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace LorbeRel.Application.UIServices.Localization.Handlers;

public class BindingTranslationHandler : TranslationHandlerBase
{
    private readonly DependencyObject _dependencyObject;
    private readonly DependencyProperty _dependencyProperty;

    public BindingTranslationHandler(IProvideValueTarget target)
        : base(target)
    {
        _dependencyObject = (DependencyObject)target.TargetObject;
        _dependencyProperty = (DependencyProperty)target.TargetProperty;
    }

    protected override void OnLanguageChanged()
    {
        // Language changes can be raised off the UI thread, and a binding may only be touched on
        // the thread that owns the target object, so the refresh is sent there synchronously.
        if (!_dependencyObject.Dispatcher.CheckAccess())
        {
            _dependencyObject.Dispatcher.Invoke(RefreshBinding);
            return;
        }

        RefreshBinding();
    }

    private void RefreshBinding()
    {
        // UpdateTarget pulls the source value through the converter again. When the binding has
        // been removed from the property, there is no expression and nothing happens.
        BindingOperations.GetBindingExpression(_dependencyObject, _dependencyProperty)?.UpdateTarget();
    }
}
