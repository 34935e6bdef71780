/*
 * Settings MediatRCourier reads when awaiting the tasks its subscribers return.
 */
namespace BrareVan.Communication.InProcess.Courier;

internal sealed class CourierOptions
{
    public bool CaptureThreadContext { get; set; }
    public bool UseTaskWhenAll { get; set; }
}
