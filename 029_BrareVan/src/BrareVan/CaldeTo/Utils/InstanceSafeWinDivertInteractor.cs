/*
 * Guards changes to the driver location across threads and instances with the same registry lock
 * value and 10-second expiry as InstanceSafeWinDivertExecutor. ExecuteAction waits for the lock,
 * takes it, points the locator at a new directory, runs the action and releases the lock, leaving
 * the new location in place. RemoveWinDivert takes the same lock, stops the locator's service and
 * clears its location before releasing.
 */
using System;
using System.Threading;
using BrareVan.CaldeTo.Utils.Exceptions;
using BrareVan.CaldeTo.Utils.Interfaces;

namespace BrareVan.CaldeTo.Utils
{
    public class InstanceSafeWinDivertInteractor : IInstanceSafeWinDivertInteractor
    {
        private const string RegistryPath = @"SOFTWARE\DraviRel\InstalledProducts\LorbeRel";
        private const string LockKey = "WindivertLock";
        private readonly TimeSpan _maxSpanForUnlock = TimeSpan.FromSeconds(10);
        private readonly object _padlock;
        private readonly IWinDivertLocator _divertLocator;
        private readonly IRegistryInteractor _registryInteractor;
        private readonly IServiceInteractor _serviceInteractor;

        public InstanceSafeWinDivertInteractor(IWinDivertLocator divertLocator, IRegistryInteractor registryInteractor, IServiceInteractor serviceInteractor)
        {
            _padlock = new object();
            _divertLocator = divertLocator;
            _registryInteractor = registryInteractor;
            _serviceInteractor = serviceInteractor;
        }

        public InstanceSafeWinDivertInteractor()
          : this(new WinDivertLocator(), new RegistryInteractor(), new ServiceInteractor())
        { }

        /// <summary>
        /// The wait and lock write run inside RunExclusive; the action and release run after it,
        /// still under _padlock, so this instance's other threads wait for the whole call. Any
        /// exception is rethrown wrapped in WinDivertActionException.
        /// </summary>
        public void ExecuteAction(Action act, string driverLocation)
        {
            try
            {
                lock (_padlock)
                {
                    WinDivertLockMutex.RunExclusive(() =>
                    {
                        while (LockedForOtherInstances())
                        {
                            Thread.Sleep(100);
                        }

                        PreExecute(driverLocation);
                    });
                    act();
                    // Unlike the executor, nothing is restored: the location set by PreExecute
                    // stays in the registry after the call.
                    PostExecute();
                }
            }
            catch (Exception e)
            {
                throw new WinDivertActionException("Failure executing win divert action", e);
            }
        }

        public void RemoveWinDivert()
        {
            try
            {
                lock (_padlock)
                {
                    WinDivertLockMutex.RunExclusive(() =>
                    {
                        while (LockedForOtherInstances())
                        {
                            Thread.Sleep(100);
                        }

                        // The check and the lock write run under the named mutex, so two processes
                        // cannot both pass the check.
                        LockForOtherInstances();
                    });
                    // The service is stopped before its location is emptied; with the default
                    // locator this sets the CaldeTo10 ImagePath to an empty string.
                    _serviceInteractor.StopDevice(_divertLocator.ServiceName);
                    _divertLocator.RestoreLocation(string.Empty);
                    UnlockForOtherInstances();
                }                
            }
            catch (Exception e)
            {
                throw new WinDivertActionException("Failure removing WinDivert", e);
            }
        }

        private void PreExecute(string driverLocation)
        {
            LockForOtherInstances();
            // The prior location returned here is discarded.
            _divertLocator.StoreNewLocation(driverLocation);
        }

        private void PostExecute()
        {
            UnlockForOtherInstances();
        }

        private void LockForOtherInstances()
        {
            _registryInteractor.LocalMachineCreateKey(RegistryPath, LockKey, DateTime.UtcNow);
        }

        private void UnlockForOtherInstances()
        {
            _registryInteractor.LocalMachineDeleteKey(RegistryPath, LockKey);
        }

        private bool LockedForOtherInstances()
        {
            bool success = DateTime.TryParse(
                _registryInteractor.LocalMachineGet(RegistryPath, LockKey, DateTime.UtcNow.AddSeconds(_maxSpanForUnlock.Seconds * -2)).ToString(),
                out DateTime timestamp);

            if (!success)
               return false;

            var lockDuration = DateTime.UtcNow - timestamp;
            return _maxSpanForUnlock >= lockDuration;
        }
    }
}
