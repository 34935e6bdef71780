/*
 * Picks the icon template for a diagnostics step from its CurrentDiagnosticsState. Each of the
 * three enum values maps to the template assigned to the matching property.
 */
using System.Windows;
using System.Windows.Controls;
using BrareVan.LorbeRel.DiagnosticsTool.Application.ViewModels.Enums;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.Views.Templates
{
    public class DiagnosticsIconDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate? Executing { get; set; }
        public DataTemplate? Complete { get; set; }
        public DataTemplate? Failed { get; set; }

        public override DataTemplate? SelectTemplate(object item, DependencyObject container)
        {
            // Any item that is not a CurrentDiagnosticsState, including null, gets no template.
            if (item is not CurrentDiagnosticsState state)
            {
                return null;
            }

            // Unlisted enum values, and properties never assigned, also return null, for example
            // Failed with no Failed template set.
            return state switch
            {
                CurrentDiagnosticsState.Executing => Executing,
                CurrentDiagnosticsState.Complete => Complete,
                CurrentDiagnosticsState.Failed => Failed,
                _ => null
            };
        }
    }
}
