/*
 * Asynchronous step that processes a request command to set its headers.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;

namespace BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Headers;

internal interface IRequestHeaderSetter
{
    Task Process(HttpRequestCommand requestCommand);
}
