/*
 * Declares a contract that builds a Uri from an HTTP request command.
 */
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;

namespace BrareVan.LorbeRel.Infrastructure.Http.Url;

internal interface IUriBuilder
{
    Uri Build(HttpRequestCommand command);
}
