using System;
using System.Threading;
using LorbeRel.WinDivert.Utils.Exceptions;
using LorbeRel.WinDivert.Utils.Interfaces;

namespace LorbeRel.WinDivert.Utils
{
    /// <summary>
    /// Obsolete variant: points ImagePath at the new folder only while the action runs, then writes
    /// the previous value back. It uses the same registry lock value as
    /// InstanceSafeWinDivertInteractor.
    /// </summary>
    public class InstanceSafeWinDivertExecutor : IInstanceSafeWinDivertExecutor
    {
        private const string RegistryPath = "SOFTWARE\\DraviRel\\InstalledProducts\\LorbeRel";
        private const string LockKey = "WindivertLock";
        private readonly object _padlock = new object();
        private readonly TimeSpan _spanForUnlock;
        private readonly IWinDivertLocator _divertLocator;
        private readonly IRegistryInteractor _registryInteractor;

        private string _originalLocation;

        public InstanceSafeWinDivertExecutor() : this(new WinDivertLocator(), new RegistryInteractor()) { }

        public InstanceSafeWinDivertExecutor(IWinDivertLocator divertLocator, IRegistryInteractor registryInteractor)
        {
            _spanForUnlock = TimeSpan.FromSeconds(10);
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
                    BrareVan.CaldeTo.Utils.WinDivertLockMutex.RunExclusive(() =>
                    {
                        // Polls every 100 ms while another instance holds a lock younger than 10
                        // seconds.
                        while (LockedForOtherInstances())
                        {
                            Thread.Sleep(100);
                        }

                        PreExecute(driverLocation);
                    });
                    act();
                    // Skipped if act throws. The lock value then blocks other instances until it
                    // is 10 seconds old.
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
            // A missing value defaults to now minus 20 seconds, so it reads as unlocked.
            return DateTime.TryParse(_registryInteractor.LocalMachineGet(RegistryPath, LockKey, DateTime.UtcNow.AddSeconds(_spanForUnlock.Seconds * -2)).ToString(), out var time) && DateTime.UtcNow - time <= _spanForUnlock;
        }
    }
}
