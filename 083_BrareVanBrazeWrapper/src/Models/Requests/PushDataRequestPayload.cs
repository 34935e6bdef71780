/*
 * Defines a request body that adds no members, so only inherited fields are serialized.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;
using BrareVan.BrazeWrapper.Models.Abstract;

namespace BrareVan.BrazeWrapper.Models.Requests;

internal record PushDataRequestPayload : BaseSdkRequestPayload;
