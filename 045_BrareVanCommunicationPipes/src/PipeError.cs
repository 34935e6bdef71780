/*
 * Collects the PipeException instances raised for one request, along with the pipe name, the
 * message type and whether the pipe was reachable when the error was created. Construction and
 * each added exception are reported to PipeTrace under the request ID. LastException, ForeignInfo
 * and ServerException are recomputed from the list on every access.
 */
using BrareVan.Communication.Pipes.Info;
using BrareVan.Communication.Pipes.Trace;
using BrareVan.Communication.PipeTypes.Trust;

namespace BrareVan.Communication.Pipes;

public sealed class PipeError
{
    private readonly Guid _requestID;
    private readonly PipePublicName? _pipeName;
    private readonly PipeAvailability _wasPipeAvailable;
    private readonly TypeInformation _type;
    private readonly List<PipeException> _exceptions = [];

    internal PipeError(Guid requestID, PipePublicName pipeName, TypeInformation type)
    {
        _requestID = requestID;
        _pipeName = pipeName;
        // Availability is sampled once, at construction, not when the error is read later.
        _wasPipeAvailable = pipeName.IsAvailable() ? PipeAvailability.Available : PipeAvailability.NotAvailable;
        _type = type;
        PipeTrace.Log.PipeError(_requestID, _type.GetTypeHash(), _wasPipeAvailable);
    }

    internal PipeError(Guid requestID, TypeInformation type)
    {
        _requestID = requestID;
        // With no pipe name there is nothing to check, so the state is NoCheck and PipeName stays
        // null.
        _wasPipeAvailable = PipeAvailability.NoCheck;
        _type = type;
        PipeTrace.Log.PipeError(_requestID, _type.GetTypeHash(), _wasPipeAvailable);
    }

    public PipePublicName? PipeName => _pipeName;
    public PipeAvailability WasPipeAvailable => _wasPipeAvailable;
    public TypeInformation TypeInfo => _type;
    public ProcessLogInfo[] ForeignInfo => _exceptions.Where(e => e.ForeignInfo != null).Select(e => e.ForeignInfo!).ToArray();
    /// <summary>
    /// Never null: an empty list yields a fresh PipeInvalidOperationException.
    /// </summary>
    public PipeException LastException => _exceptions.LastOrDefault() ?? new PipeInvalidOperationException("No exception information present in PipeError.");
    public IReadOnlyList<PipeException> AllExceptions => _exceptions.AsReadOnly();
    public PipeServerException? ServerException => _exceptions.OfType<PipeServerException>().FirstOrDefault();

    /// <summary>
    /// Returns the same instance so calls can be chained.
    /// </summary>
    internal PipeError Add(PipeException ex)
    {
        _exceptions.Add(ex);
        PipeTrace.Log.PipeErrorException(_requestID, ex.GetTypeHash());
        return this;
    }

    public static PipeError? UnitToNull(Unit _) => null;
    public static PipeError PassThrough(PipeError err) => err;
}
