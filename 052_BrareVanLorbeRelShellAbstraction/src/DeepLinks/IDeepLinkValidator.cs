/*
 * Contract that asynchronously checks a DeepLink and returns a ValidationResult.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Shell.Abstractions.DeepLinks;

public interface IDeepLinkValidator
{
    Task<ValidationResult> Validate(DeepLink deepLink);
}
