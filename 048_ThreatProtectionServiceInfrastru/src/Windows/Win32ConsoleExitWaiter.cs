/*
 * Lets the service run attached to a console. It attaches to the parent's console or allocates a
 * new one, registers a console control handler and stores a callback. When any control signal
 * arrives, Handler runs the callback and then ends the process with exit code -1. If a new console
 * was allocated, the setup method blocks until a line is read and then detaches from the console.
 */
using NLog;
using System;
using System.Runtime.InteropServices;
using Logger = NLog.Logger;

namespace ThreatProtectionService.Infrastructure.Windows
{
    public static class Win32ConsoleExitWaiter
    {
        //Inorder to insert a breakpoint in start up code
        //There is a need to capture the output back thus instead of service we host it as Console Application

        private static Logger _log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Passing this value to AttachConsole selects the console of the parent process.
        /// </summary>
        private const uint AttachParentProcess = 0xFFFFFFFF; // (DWORD)-1
        private delegate bool EventHandler(CtrlType sig);
        private static EventHandler _handler; // To protect the handler from being garbage collected
        private static Action _callBackAction;

        /// <summary>
        /// Numeric values must match the codes Windows passes to the control handler.
        /// </summary>
        private enum CtrlType
        {
            CTRL_C_EVENT = 0,
            CTRL_BREAK_EVENT = 1,
            CTRL_CLOSE_EVENT = 2,
            CTRL_LOGOFF_EVENT = 5,
            CTRL_SHUTDOWN_EVENT = 6
        }

        [DllImport("kernel32", EntryPoint = "AllocConsole")]
        private static extern bool AllocConsole();

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool AttachConsole(uint dwProcessId);

        [DllImport("kernel32.dll", ExactSpelling = true, SetLastError = true)]
        private static extern bool FreeConsole();

        [DllImport("Kernel32")]
        private static extern bool SetConsoleCtrlHandler(EventHandler handler, bool add);

        private static bool Handler(CtrlType ctrType)
        {
            _log.Info($"Handled console exit command {ctrType}. Invoking exit callback");
            Console.WriteLine("Inside Win32ExitAwaiter Invoking exit callback...");
            _callBackAction?.Invoke();
            _log.Info("Service console handler actions completed");

            // Environment.Exit does not return, so the process ends right after the callback and
            // the return below is never reached.
            Environment.Exit(-1);
            return true;
        }

        public static bool CreateConsoleWindowWithExitCallBack(Action callback)
        {
            Console.WriteLine("Inside Win32ExitAwaiter...");
            // Stored before the handler is registered, so a signal that arrives immediately
            // already finds the callback.
            _callBackAction = callback;
            var createdConsole = false;
            // A new console is allocated only when attaching fails, for example when the parent
            // has no console.
            if (!AttachConsole(unchecked(AttachParentProcess)))
            {
                AllocConsole();
                createdConsole = true;
                _log.Info("Created new service console");
            }

            _handler += Handler;
            SetConsoleCtrlHandler(_handler, true);

            if (createdConsole)
            {
                Console.WriteLine("Inside Win32ExitAwaiter waiting for a line...");
                // Blocks the calling thread until a line is entered in the new console. After that
                // the console is released, and false is returned in both branches.
                Console.ReadLine();
                FreeConsole();
            }
            else
            {
                _log.Info("Used existing console process");
            }

            return false;
        }
    }
}
