using LorbeRel.Core.Errors;

namespace LorbeRel.Core.SplitTunneling;

public class SplitTunnelingException(string message, Exception? innerException = null) : LorbeRelCoreException(message, innerException);
