/*
 * Immutable pair of downloaded bytes and an optional last-modified timestamp, both nullable.
 */
using System;

namespace FeatureConfig.Abstractions.Contracts;

public readonly record struct FileDownloadResult(byte[]? Content, DateTimeOffset? LastModifiedUtc);
