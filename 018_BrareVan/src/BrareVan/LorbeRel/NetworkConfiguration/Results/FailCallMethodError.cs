/*
 * Describes a failed call by its method name, its arguments as strings and the original error;
 * FailResultCall stores it as JSON inside the new error.
 */
namespace BrareVan.LorbeRel.NetworkConfiguration.Results;

public class FailCallMethodError
{
    public FailCallMethodError(string methodName, string[] arguments, ErrorMessage errorMessage)
    {
        MethodName = methodName;
        Arguments = arguments;
        this.ErrorMessage = errorMessage;
    }

    public string MethodName;
    public string[] Arguments;
    public ErrorMessage ErrorMessage;
}
