using System;
using System.Threading;
using LorbeRel.WinDivert.Utils.Exceptions;
using LorbeRel.WinDivert.Utils.Interfaces;

namespace LorbeRel.WinDivert.Utils
{
    /// <summary>
    /// The cross-process lock is a named system mutex together with a timestamp value under HKLM;
    /// _padlock only orders threads sharing this object. The new driver location stays in place after the action.
    /// </summary>
    public class InstanceSafeWinDivertInteractor : IInstanceSafeWinDivertInteractor
    {
        private const string RegistryPath = "SOFTWARE\\DraviRel\\InstalledProducts\\LorbeRel";
        private const string LockKey = "WindivertLock";
        private readonly object _padlock = new object();
        private readonly TimeSpan _maxSpanForUnlock;
        private readonly IWinDivertLocator _divertLocator;
        private readonly IRegistryInteractor _registryInteractor;
        private readonly IServiceInteractor _serviceInteractor;

        public InstanceSafeWinDivertInteractor() : this(new WinDivertLocator(), new RegistryInteractor(), new ServiceInteractor()) { }

        public InstanceSafeWinDivertInteractor(IWinDivertLocator divertLocator, IRegistryInteractor registryInteractor, IServiceInteractor serviceInteractor)
        {
            _maxSpanForUnlock = TimeSpan.FromSeconds(10);
            _divertLocator = divertLocator;
            _registryInteractor = registryInteractor;
            _serviceInteractor = serviceInteractor;
        }

        public void ExecuteAction(Action act, string driverLocation)
        {
            try
            {
                lock (_padlock)
                {
                    BrareVan.CaldeTo.Utils.WinDivertLockMutex.RunExclusive(() =>
                    {
                        while (LockedForOtherInstances())
                        {
                            Thread.Sleep(100);
                        }

                        PreExecute(driverLocation);
                    });
                    act();
                    // Not reached if act throws; the lock then expires after 10 seconds.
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
                    BrareVan.CaldeTo.Utils.WinDivertLockMutex.RunExclusive(() =>
                    {
                        while (LockedForOtherInstances())
                        {
                            Thread.Sleep(100);
                        }

                        LockForOtherInstances();
                    });

                    _serviceInteractor.StopDevice(_divertLocator.ServiceName);

                    // Runs only after the service has stopped. It writes an empty string rather
                    // than deleting the value.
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
            // SetValue stores the DateTime as text, which is parsed back here in the current
            // culture. Example: a lock set 4 s ago blocks, one set 11 s ago is ignored. Seconds is
            // the component, not the total, so the span must stay under a minute.
            return DateTime.TryParse(_registryInteractor.LocalMachineGet(RegistryPath, LockKey, DateTime.UtcNow.AddSeconds(_maxSpanForUnlock.Seconds * -2)).ToString(), out var time) && DateTime.UtcNow - time <= _maxSpanForUnlock;
        }
    }
}
