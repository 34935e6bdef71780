namespace BrareVan.LorbeRel.JalnoTec
{
    /// <summary>
    /// Transport breaker for encrypted-DNS activation. Open means callers may attempt the
    /// native stack.
    /// </summary>
    public interface IJalnoTecGate
    {
        /// <summary>
        /// When closed, callers should use the classic path instead of the native stack.
        /// </summary>
        bool IsOpen { get; }

        void RecordTransportFailure();

        void RecordSuccess();

        void RecordPanic();

        /// <summary>
        /// Unlike the per-event Record methods, this latches the gate with a reason.
        /// </summary>
        void LatchPermanently(string reason);
    }
}
