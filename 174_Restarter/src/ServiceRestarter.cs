/*
 * Restarts a Windows service through ServiceController by stopping it and then starting it, each
 * step waiting up to the timeout for the target status. Any exception in either step, including a
 * timeout while waiting, is caught and mapped to that step's return code. Log discards its
 * messages, so failures show only as codes.
 */
using System;
using System.ServiceProcess;
using Restarter.Models;

namespace Restarter
{
    public static class ServiceRestarter
    {
        private static void Log(string message)
        {
        }

        public static int Restart(Arguments args)
        {
            // An unknown service name surfaces when Status is read inside TryStopping, which then
            // returns false.
            var serviceController = new ServiceController(args.Name);
            if (!TryStopping(serviceController, args.Timeout))
            {
                return ReturnCodes.ErrorStoppingProcess;
            }

            if (!TryStarting(serviceController, args.Timeout))
            {
                return ReturnCodes.ErrorStartingProcess;
            }

            return ReturnCodes.Ok;
        }

        private static bool TryStopping(ServiceController serviceController, TimeSpan timeSpan)
        {
            try
            {
                Log("Stopping service");
                // Stop is sent only to a service that is not already stopped; a stopped one goes
                // straight to the wait.
                if (serviceController.Status != ServiceControllerStatus.Stopped)
                {
                    Log("Stopping service");
                    serviceController.Stop();
                }
                
                Log("Waiting for service to be stopped");
                serviceController.WaitForStatus(ServiceControllerStatus.Stopped, timeSpan);
                Log("Service successfully stopped");
            }
            catch (Exception e)
            {
                Log($"Failed to stop service. Exception: {e}");
                return false;
            }

            return true;
        }

        private static bool TryStarting(ServiceController serviceController, TimeSpan timeSpan)
        {
            try
            {
                Log("Starting service");
                // Start is called unconditionally, and WaitForStatus throws if Running is not
                // reached within the timeout.
                serviceController.Start();
                
                Log("Waiting for service to be started");
                serviceController.WaitForStatus(ServiceControllerStatus.Running, timeSpan);
                Log("Service successfully started");
            }
            catch (Exception e)
            {
                Log($"Failed to start service. Exception: {e}");
                return false;
            }

            return true;
        }
    }
}
