using System.Text.Json.Serialization;
using BrareVan.HelpDesk.Zendesk.Contracts.Upload;

/// <summary>
/// default json deserializer convert json on this object and stored it in memory
/// so user can you that data
///
/// Request Example:
///   curl https://{subdomain}.zendesk.com/api/v2/uploads.json \
///     -H "Content-Type: application/binary" \
///     --data-binary @Filename.dat -X POST -v -u {email_address}:{password} --verbose
///
/// Response Example:
///   {
///     "upload": {
///        "token": "4mRCUrBBHAqk3X8KKlGyj4ZBE",
///        "attachment": {
///           "id": 498483,
///           "file_name": "Test.pdf",
///           "content_url": "https://company.zendesk.com/attachments/token/4mRCUrBBHAqk3X8KKlGyj4ZBE/?name=Test.pdf",
///           "mapped_content_url": "https://company.zendesk.com/attachments/token/4mRCUrBBHAqk3X8KKlGyj4ZBE/?name=mapped-Test.pdf",
///           "content_type": "application/pdf",
///           "size": 37276,
///           "width": null,
///           "height": null,
///           "inline": false,
///           "deleted": false,
///           "thumbnails": []
///        },
///        "attachments": [
///          {
///             "id": 498483,
///             "file_name": "Test.pdf",
///             "content_url": "https://company.zendesk.com/attachments/token/4mRCUrBBHAqk3X8KKlGyj4ZBE/?name=Test.pdf",
///             "mapped_content_url": "https://company.zendesk.com/attachments/token/4mRCUrBBHAqk3X8KKlGyj4ZBE/?name=mapped-Test.pdf",
///             "content_type": "application/pdf",
///             "size": 37276,
///             "width": null,
///             "height": null,
///             "inline": false,
///             "deleted": false,
///             "thumbnails": []
///          }
///        ]
///   }
/// }
/// </summary>
namespace BrareVan.HelpDesk.Zendesk.Contracts.Upload;
/// <summary>
/// Wraps the "upload" object; its token is what the ticket comment lists so the file is attached to
/// the new ticket. The Upload property is nullable, so a body without "upload" deserializes with it
/// set to null.
/// </summary>
public class UploadResponseDto
{
    [JsonPropertyName("upload")]
    public UploadResponse? Upload { get; set; }
}
