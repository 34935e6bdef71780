/*
 * Restarts a named service through the controller returned by ServiceControllers.Open. It stops
 * the service unless it is already stopped and waits for Stopped, then starts it and waits for
 * Running. Both waits are bounded by the argument timeout. Each step logs its progress and turns
 * exceptions into a false result, which Restart maps to a return code. Restart stores the logger
 * in a static field that the helpers use, so it must be set first.
 */
using System.ServiceProcess;
using Restarter.Models;
using ServiceControl;

namespace Restarter
{
    public static class ServiceRestarter
    {
        private static SimpleLogger _logger = new SimpleLogger("");

        public static int Restart(Arguments args, SimpleLogger logger)
        {
            _logger = logger;
            IServiceController serviceController;
            try
            {
                serviceController = ServiceControllers.Open(args.Name);
            }
            catch (Exception ex)
            {
                // A failure to open the service is reported as a stop failure.
                _logger.Log($"Failed to stop service. Exception: {ex}");
                return ReturnCodes.ErrorStoppingProcess;
            }

            if (!TryStopping(serviceController, args.Timeout))
                return ReturnCodes.ErrorStoppingProcess;

            // Start is attempted only after the stop step succeeded.
            if (!TryStarting(serviceController, args.Timeout))
                return ReturnCodes.ErrorStartingProcess;

            return ReturnCodes.Ok;
        }

        private static bool TryStopping(IServiceController serviceController, TimeSpan timeSpan)
        {
            try
            {
                _logger.Log("Stopping service");
                // An already stopped service is not sent Stop, but the wait below still runs.
                if (serviceController.Status != ServiceControllerStatus.Stopped)
                {
                    _logger.Log("Stopping service");
                    serviceController.Stop();
                }

                _logger.Log("Waiting for service to be stopped");
                serviceController.WaitForStatus(ServiceControllerStatus.Stopped, timeSpan);
                _logger.Log("Service successfully stopped");
            }
            catch (Exception ex)
            {
                _logger.Log($"Failed to stop service. Exception: {ex}");
                return false;
            }

            return true;
        }

        private static bool TryStarting(IServiceController serviceController, TimeSpan timeSpan)
        {
            try
            {
                _logger.Log("Starting service");
                serviceController.Start();

                _logger.Log("Waiting for service to be started");
                serviceController.WaitForStatus(ServiceControllerStatus.Running, timeSpan);
                _logger.Log("Service successfully started");
            }
            catch (Exception ex)
            {
                _logger.Log($"Failed to start service. Exception: {ex}");
                return false;
            }

            return true;
        }
    }
}
