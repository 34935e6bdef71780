using System.Diagnostics.CodeAnalysis;

namespace LorbeRel.Core.Interfaces.Application;

public interface IUrlValidator
{
    bool TryValidateUrl(string url, [NotNullWhen(true)] out Uri? validUrl);

    bool TryValidateTrustedUrl(string url, [NotNullWhen(true)] out Uri? validUrl);
}
