/*
 * Implements group transaction control by passing each call straight to the injected NDivert
 * wrapper, one wrapper call per method, with no state or checks of its own. The driver handle
 * arrives with every call, so nothing about the driver is kept between calls.
 */
using BrareVan.Drivers.NDivert.Wrapper;
using BrareVan.Liberation.NDivert.DriverManagement;

namespace BrareVan.Liberation.NDivert.Actions
{
    internal interface ITransactionControl
    {
        void BeginTransaction(DriverSafeHandle driverHandle);
        void CommitTransaction(DriverSafeHandle driverHandle);
        void AbortTransaction(DriverSafeHandle driverHandle);
        void GroupReset(DriverSafeHandle driverHandle);
    }

    internal class NDivertTransactionControl : ITransactionControl
    {
        private readonly INDivertWrapper _nDivertWrapper;

        /// <summary>
        /// The wrapper is stored without a null check, so a null wrapper only fails with a
        /// NullReferenceException on the first forwarded call.
        /// </summary>
        public NDivertTransactionControl(INDivertWrapper nDivertWrapper)
        {
            _nDivertWrapper = nDivertWrapper;
        }

        public void BeginTransaction(DriverSafeHandle driverHandle)
        {
            _nDivertWrapper.GroupBeginTransaction(driverHandle);
        }

        public void CommitTransaction(DriverSafeHandle driverHandle)
        {
            _nDivertWrapper.GroupCommitTransaction(driverHandle);
        }

        public void AbortTransaction(DriverSafeHandle driverHandle)
        {
            _nDivertWrapper.GroupAbortTransaction(driverHandle);
        }

        public void GroupReset(DriverSafeHandle driverHandle)
        {
            _nDivertWrapper.GroupReset(driverHandle);
        }
    }
}
