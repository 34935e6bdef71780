/*
 * Wraps the moose.worker.Worker library behind the IWorkerStarter interface and turns each numeric
 * result into a WorkerResult. Only StartWorker calls DllLoader.Init, which loads mooseworker.dll
 * from the folder holding this assembly before Worker.Start runs. Every returned code goes through
 * WorkerResultHelper.ParseResult, so a code the enum does not define comes back as Unknown.
 * StartWorker and StopWorker turn exceptions from the library into WrapperCaughtException, while
 * the setters let them reach the caller.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.IO;
using moose.worker;

namespace BrareVan.FendaTo.Worker
{
    internal class Constants
    {
        public const string FendaToVersion = "10.0.1";
    }

    public static class DllLoader
    {
        [DllImport("kernel32.dll")]
        static extern IntPtr LoadLibrary(string dllToLoad);

        /// <summary>
        /// Looks for the DLL next to the given assembly. CodeBase is a URI, so it is turned into a
        /// local path before its directory is taken. LoadLibrary returns a zero handle when the
        /// load fails, and that case is raised as a TypeInitializationException carrying the full
        /// file name.
        /// </summary>
        public static void Init(Assembly assembly, string dllName)
        {
            string assemblyDirectory = Path.GetDirectoryName(new Uri(assembly.CodeBase).LocalPath);
            String fileName = Path.Combine(assemblyDirectory, dllName);
            if (LoadLibrary(fileName) == IntPtr.Zero)
            {
                throw new TypeInitializationException(fileName, null);
            }
        }
    }
    /// <summary>
    /// Members mirror the numeric codes returned by the library, plus two wrapper-only codes at the
    /// top of the int range.
    /// </summary>
    public enum WorkerResult
    {
        Success = 0,
        UnableToObtainLock = 1,
        AlreadyStarted = 2,
        SQLiteConnectionError = 5,
        GetContextError = 10,
        InputError = 11,
        VersionIncompatibilityError = 12,
        JobFailed = 13,
        InvalidDatabasePath = 14,
        ContextMapError = 15,
        SuccessDatabaseDeletedDueToCorruption = 101,

        // Wrapper's custom Codes:
        WrapperCaughtException = 2147483646, // Error caught in wrapper
        /// <summary>
        /// Equal to int.MaxValue, and also returned by ParseResult for any code the enum does not
        /// define.
        /// </summary>
        Unknown = 2147483647,
    };

    internal static class WorkerResultHelper
    {
        /// <summary>
        /// The value is cast to int before the IsDefined check because the enum's underlying type
        /// is int. For example, 101 maps to SuccessDatabaseDeletedDueToCorruption, while 3 is not
        /// defined and yields Unknown.
        /// </summary>
        public static WorkerResult ParseResult(long libResponse)
        {
            if (Enum.IsDefined(typeof(WorkerResult), (int)libResponse))
                return (WorkerResult)libResponse;
            return WorkerResult.Unknown;
        }
    }
    public interface IWorkerStarter
    {
        WorkerResult StartWorker(string databaseLocation,
            string endpoint,
            bool sendEvents,
            uint singleInterval,
            uint sequenceInterval,
            uint batchingLimit,
            bool compression);
        WorkerResult StopWorker();
        WorkerResult SetSendEvents(bool sendEvents);
        WorkerResult SetEndpointDomain(string domain);
        WorkerResult SetErrorListener(SendErrorListener listener);
        WorkerResult SetSendLog(SentEventListener listener);
        public void SetTemporaryFileDirectory(string path);

        WorkerResult TestOnlySetOptIn(bool optIn);
        WorkerResult TestOnlySetSelfAnalytics(uint intervalMs, string environment);
    }
    public class WorkerStarter : IWorkerStarter
    {
        public WorkerResult StartWorker(string databaseLocation,
            string endpoint,
            bool sendEvents,
            uint singleInterval,
            uint sequenceInterval,
            uint batchingLimit,
            bool compression)
        {
            // Called outside the try, so a failed load escapes as TypeInitializationException
            // instead of becoming WrapperCaughtException.
            DllLoader.Init(typeof(WorkerStarter).Assembly, "mooseworker.dll");
            try
            {
                // Arguments follow the library call's own order, with sendEvents placed after the
                // two intervals, unlike this method's parameter order.
                return WorkerResultHelper.ParseResult(moose.worker.Worker.Start(
                    databaseLocation,
                    endpoint,
                    singleInterval,
                    sequenceInterval,
                    sendEvents,
                    batchingLimit,
                    compression));
            }
            catch (Exception)
            {
                return WorkerResult.WrapperCaughtException;
            }
        }

        public WorkerResult StopWorker()
        {
            try
            {
                return WorkerResultHelper.ParseResult(moose.worker.Worker.Stop());
            }
            catch (Exception)
            {
                return WorkerResult.WrapperCaughtException;
            }
        }

        public WorkerResult SetSendEvents(bool sendEvents)
        {
            return WorkerResultHelper.ParseResult(moose.worker.Worker.SetSendEvents(sendEvents));
        }

        public WorkerResult SetEndpointDomain(string domain)
        {
            return WorkerResultHelper.ParseResult(moose.worker.Worker.SetEndpointDomain(domain));
        }

        public WorkerResult SetErrorListener(SendErrorListener listener)
        {
            return WorkerResultHelper.ParseResult(moose.worker.Worker.SetErrorListener(listener));
        }

        public WorkerResult SetSendLog(SentEventListener listener)
        {
            return WorkerResultHelper.ParseResult(moose.worker.Worker.SetSendLog(listener));
        }

        /// <summary>
        /// Returns no result code, so neither success nor failure is reported through WorkerResult
        /// here.
        /// </summary>
        public void SetTemporaryFileDirectory(string path)
        {
            moose.worker.Worker.SetTemporaryFileDirectory(path);
        }

        public WorkerResult TestOnlySetOptIn(bool optIn)
        {
            return WorkerResultHelper.ParseResult(moose.worker.Worker.TestOnlySetOptIn(optIn));
        }

        public WorkerResult TestOnlySetSelfAnalytics(uint intervalMs, string environment)
        {
            return WorkerResultHelper.ParseResult(moose.worker.Worker.TestOnlySetSelfAnalytics(
                intervalMs, environment));
        }
    }
}
