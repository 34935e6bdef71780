/*
 * Implements ITalbeZoWrapper by forwarding each call to TalbeZoControlDll and throwing on negative
 * results via ThrowIfError.
 */
using System.Diagnostics.CodeAnalysis;

using BrareVan.TalbeZo.API.Exceptions;

namespace BrareVan.TalbeZo.API.Wrapper
{
    [ExcludeFromCodeCoverage]
    public class TalbeZoWrapper : ITalbeZoWrapper
    {
        public void Start(params string[] args)
        {
            // A null params array becomes an empty one, so the native call receives a count of
            // zero.
            string[] resultArgs = args ?? Array.Empty<string>();
            TalbeZoControlDll.TalbeZoStart((uint)resultArgs.Length, resultArgs)
                .ThrowIfError();
        }

        public void Stop()
        {
            TalbeZoControlDll.TalbeZoStop()
                .ThrowIfError();
        }

        public bool isStarted()
        {
            // Negative results throw; zero means started, and any positive code returns false.
            return TalbeZoControlDll.TalbeZoStarted()
                .ThrowIfError() == 0;
        }
    }
}
