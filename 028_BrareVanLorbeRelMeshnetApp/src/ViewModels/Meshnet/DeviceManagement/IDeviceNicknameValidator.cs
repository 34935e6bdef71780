/*
 * Validates a possibly null device nickname asynchronously, returning one NicknameValidationError,
 * where None means no error.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.DeviceManagement;

internal interface IDeviceNicknameValidator
{
    Task<NicknameValidationError> GetError(string? nickname);
}

internal enum NicknameValidationError
{
    None,
    StartsOrEndsWithHyphen,
    DoubleHyphens,
    ContainsIllegalCharacters,
    TooLong,
    AlreadyExists,
    CollidesWithDnsRecord
}
