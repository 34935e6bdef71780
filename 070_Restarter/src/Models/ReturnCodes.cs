/*
 * Exit codes that Main returns: zero on success, positive values for argument, stop or start
 * failures, and minus one otherwise.
 */
namespace Restarter.Models
{
    public static class ReturnCodes
    {
        public const int UnknownError = -1;
        public const int Ok = 0;
        public const int InvalidArguments = 1;
        public const int ErrorStoppingProcess = 2;
        public const int ErrorStartingProcess = 3;
    }
}
