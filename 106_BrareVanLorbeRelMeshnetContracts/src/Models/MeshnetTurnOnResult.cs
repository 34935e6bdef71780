/*
 * An immutable outcome of turning meshnet on. It can only be built through the Success and Error
 * factories or a subclass, because the constructor is protected. Error sets TurnOnStatus to Error
 * with the given message, code and extra info. Success leaves the message and extra info empty and
 * the code at 0.
 */
namespace BrareVan.LorbeRel.Meshnet.Contracts.Models;

public class MeshnetTurnOnResult
{
    protected MeshnetTurnOnResult(MeshnetReturnStatus status,
                                  string errorMessage = "",
                                  int errorCode = 0,
                                  string additionalErrorInfo = "")
    {
        TurnOnStatus = status;
        ErrorMessage = errorMessage;
        ErrorCode = errorCode;
        AdditionalErrorInfo = additionalErrorInfo;
    }

    public string ErrorMessage { get; }
    public int ErrorCode { get; }
    public MeshnetReturnStatus TurnOnStatus { get; }
    public string AdditionalErrorInfo { get; }

    public static MeshnetTurnOnResult Error(
        string errorMessage,
        int errorCode = 0,
        string additionalErrorInfo = "")
        => new(MeshnetReturnStatus.Error,
               errorMessage,
               errorCode,
               additionalErrorInfo);

    public static MeshnetTurnOnResult Success()
        => new(MeshnetReturnStatus.Success);
}
