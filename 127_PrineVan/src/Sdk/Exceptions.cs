namespace PrineVan.ExceptionTypes
{
    public class PrineVanException(string message) : Exception(message);
}

namespace PrineVan
{
    /// <summary>
    /// A failed native call, with its Result.
    /// </summary>
    public class NgException(string message, Result result) : ExceptionTypes.PrineVanException(message)
    {
        public Result Result { get; } = result;

        public static void ThrowOnNgError(Result result, string message)
        {
            if (result != Result.Success)
            {
                throw new NgException($"{message} because {result}", result);
            }
        }

        public static void ThrowFailure(string message) => throw new NgException(message, Result.Fail);
    }
}

namespace PrineVan.Utils
{
    internal static class Platform
    {
        public static bool IsWindows => OperatingSystem.IsWindows();
    }
}
