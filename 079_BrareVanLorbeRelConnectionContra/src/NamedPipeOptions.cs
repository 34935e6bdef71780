/*
 * Options for the Authentication:NamedPipe section; validation fails unless a pipe name is
 * supplied.
 */
using System.ComponentModel.DataAnnotations;

namespace BrareVan.LorbeRel.Connection.Contracts;

public class NamedPipeOptions : BaseOptions
{
    public override string SectionName => "Authentication:NamedPipe";

    [Required(ErrorMessage = "Pipe name is required")]
    public required string PipeName { get; set; }
}
