/*
 * Holds the details of an API request and its response as settable properties; each string starts
 * empty rather than null, and ResponseCode starts at zero.
 */
using moose.bridalia;

namespace BrareVan.FendaTo.BridaLia.Models;

public class ApiRequestParameters
{
    public string Limits { get; set; } = string.Empty;
    public string Offset { get; set; } = string.Empty;
    public string RequestFields { get; set; } = string.Empty;
    public string RequestFilters { get; set; } = string.Empty;
    public string ResponseSummary { get; set; } = string.Empty;
    public string TransferProtocol { get; set; } = string.Empty;
    public int ResponseCode { get; set; }
}
