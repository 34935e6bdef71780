/*
 * Lists named pipes whose names start with Melranex by enumerating the local pipe namespace. It
 * returns their full paths in one Markdown code block, or an italic notice when none exist.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Diagnostics.Internal.Abstract;

namespace BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs;

public class GrpcPipesDiagnostics : IDiagnostics
{
    public Task<IEnumerable<string>> Output()
    {
        var grpcPipes = Directory.EnumerateFiles(@"\\.\pipe\", "Melranex*", SearchOption.TopDirectoryOnly).ToArray();
        IEnumerable<string> output = grpcPipes is [] ? [("No named pipes found".ToMarkdownItalic()!)] : [string.Join(Environment.NewLine, grpcPipes).ToMarkdownCodeBlock()];

        return Task.FromResult(output);
    }
}
