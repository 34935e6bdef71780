/*
 * Options for a bug report dialog, held as an immutable record with a single type string.
 */
using System.Diagnostics.CodeAnalysis;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog.Common;

[SuppressMessage("Usage", "CA2225:Operator overloads have named alternates", Justification = "Common dialog options")]
public sealed record BugReportDialogOptions(string Type) : ICommonDialogOptions;
