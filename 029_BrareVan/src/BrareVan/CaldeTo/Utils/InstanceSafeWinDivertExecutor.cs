/*
 * Runs a caller's action while the IWinDivertLocator points the driver at a given directory, then
 * puts the previous location back. A per-instance lock keeps threads apart, and a timestamped
 * LocalMachine registry value keeps separate instances apart. A caller polls until no fresh lock
 * value exists, writes its own, swaps in the new path, runs the action, restores the old path and
 * deletes the value.
 */
using System;
using System.Threading;
using BrareVan.CaldeTo.Utils.Exceptions;
using BrareVan.CaldeTo.Utils.Interfaces;

namespace BrareVan.CaldeTo.Utils
{
    public class InstanceSafeWinDivertExecutor : IInstanceSafeWinDivertExecutor
    {
        private const string RegistryPath = @"SOFTWARE\DraviRel\InstalledProducts\LorbeRel";
        private const string LockKey = "WindivertLock";
        private readonly TimeSpan _spanForUnlock = TimeSpan.FromSeconds(10);
        private readonly IWinDivertLocator _divertLocator;
        private readonly IRegistryInteractor _registryInteractor;
        private readonly object _padlock = new object();
        /// <summary>
        /// Prior location from StoreNewLocation, written back by PostExecute; holding _padlock
        /// across both stops another thread of this instance from overwriting it in between.
        /// </summary>
        private string _originalLocation;

        public InstanceSafeWinDivertExecutor()
            : this(new WinDivertLocator(), new RegistryInteractor())
        { }

        public InstanceSafeWinDivertExecutor(
            IWinDivertLocator divertLocator,
            IRegistryInteractor registryInteractor)
        {
            _divertLocator = divertLocator;
            _registryInteractor = registryInteractor;
        }

        [Obsolete("Method will store current reg value execute action and restore value back. This flow was changed")]
        public void Execute(Action act, string driverLocation)
        {
            try
            {
                lock (_padlock)
                {
                    WinDivertLockMutex.RunExclusive(() =>
                    {
                        // Polls every 100 ms until the lock value is missing, unparsable or more
                        // than 10 seconds old.
                        while (LockedForOtherInstances())
                        {
                            Thread.Sleep(100);
                        }

                        PreExecute(driverLocation);
                    });
                    act();
                    PostExecute();
                }
                
            }
            catch (Exception e)
            {
                throw new WinDivertActionException("Failure executing caldeto action", e);
            }
        }

        private void PreExecute(string driverLocation)
        {
            LockForOtherInstances();
            _originalLocation = _divertLocator.StoreNewLocation(driverLocation);
        }

        private void PostExecute()
        {
            // The old path is restored before the lock is released, so a waiter that takes the
            // lock next sets its own path after this restore, not before it.
            _divertLocator.RestoreLocation(_originalLocation);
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
            // A missing value falls back to 20 seconds ago (the Seconds part of 10 s times -2),
            // which reads as an expired lock.
            bool success = DateTime.TryParse(
                _registryInteractor.LocalMachineGet(RegistryPath, LockKey, DateTime.UtcNow.AddSeconds(_spanForUnlock.Seconds * -2)).ToString(),
                out DateTime timestamp);

            if (!success)
                return false;

            var lockDuration = DateTime.UtcNow - timestamp;
            // A value older than 10 seconds counts as free, so one never deleted stops blocking
            // after that. Written 3 s ago gives locked; 12 s ago gives free.
            return _spanForUnlock >= lockDuration;
        }
    }
}
