/*
 * Returns a ValidationResult synchronously for a given ValidationRequest.
 */
namespace BrareVan.LorbeRel.Shell.Abstractions.Navigation.Validation;

public interface INavigationValidator
{
    ValidationResult CanNavigate(ValidationRequest request);
}
