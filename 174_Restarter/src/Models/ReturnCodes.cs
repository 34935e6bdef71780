/*
 * Process exit codes shared by both restart paths; Program starts from UnknownError and overwrites
 * it.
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
