/*
 * Implements the ticketing operations as HTTP calls to the Zendesk REST API through one injected
 * HttpClient. Each call POSTs or PUTs a body, then calls EnsureSuccessStatusCode so a non-success
 * status throws HttpRequestException. Create and upload then deserialize the response JSON into
 * the matching DTO.
 */
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using BrareVan.HelpDesk.Zendesk.Contracts.Tags;
using BrareVan.HelpDesk.Zendesk.Contracts.Ticket;
using BrareVan.HelpDesk.Zendesk.Contracts.Upload;

namespace BrareVan.HelpDesk.Zendesk;

public class ZendeskApi : IHelpDesk
{
    #region Private members

    private readonly HttpClient _client;

    #endregion

    #region Constructors

    /// <summary>
    /// Request paths are relative, so the client must have a BaseAddress.
    /// </summary>
    public ZendeskApi(HttpClient client)
    {
        _client = client;
    }

    #endregion

    #region Interface methods

    public async Task<CreatedTicketResponseDto?> CreateTicket(NewTicketRequestDto request)
    {
        HttpContent content = GetStringHttpContent(request);
        HttpResponseMessage response = await _client.PostAsync("/api/v2/requests.json", content);

        response.EnsureSuccessStatusCode();

        var responseContent = await response.Content.ReadAsStringAsync();
        return JsonSerializer.Deserialize<CreatedTicketResponseDto>(responseContent);
    }

    /// <summary>
    /// Disposing the StreamContent at method end also disposes the passed stream, so it cannot be
    /// read again afterwards.
    /// </summary>
    public async Task<UploadResponseDto?> UploadFile(Stream file, string fileName)
    {
        using HttpContent httpContent = GetAttachmentHttpContent(file);
        // A null name becomes an empty query value; others are percent-escaped, so "my file.pdf"
        // is sent as my%20file.pdf.
        HttpResponseMessage response = await _client.PostAsync($"/api/v2/uploads.json?filename={Uri.EscapeDataString(fileName ?? string.Empty)}", httpContent);

        response.EnsureSuccessStatusCode();

        var responseContent = await response.Content.ReadAsStringAsync();
        return JsonSerializer.Deserialize<UploadResponseDto>(responseContent);
    }

    public async Task<bool> AddTagsToTicket(int ticketId, TagsDto tags)
    {
        HttpContent content = GetStringHttpContent(tags);
        HttpResponseMessage response = await _client.PutAsync($"/api/v2/tickets/{ticketId}/tags.json", content);

        response.EnsureSuccessStatusCode();
        // Only ever returns true; a failed request throws instead.
        return true;
    }

    #endregion

    #region Private members

    /// <summary>
    /// Serializes any DTO with default JsonSerializer options and labels it application/json.
    /// </summary>
    private static HttpContent GetStringHttpContent(object request)
    {
        return new StringContent(JsonSerializer.Serialize(request))
        {
            Headers = { ContentType = MediaTypeHeaderValue.Parse("application/json") },
        };
    }

    private static HttpContent GetAttachmentHttpContent(Stream attachment)
    {
        return new StreamContent(attachment)
        {
            Headers = { ContentType = MediaTypeHeaderValue.Parse("application/binary") },
        };
    }

    #endregion
}
