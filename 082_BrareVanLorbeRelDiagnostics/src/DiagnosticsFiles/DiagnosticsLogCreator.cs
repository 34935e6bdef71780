/*
 * Produces the diagnostics report files: it asks the provider for a report plan, runs every
 * section of the main file and of each companion file at the same time, renders each file's
 * Markdown text and writes the files into the destination folder. A failing section becomes text
 * inside its file. A failed write is logged and dropped, so Files returns the full paths of only
 * the files that were written.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Diagnostics.DiagnosticsFiles.Reporting;
using BrareVan.LorbeRel.Diagnostics.Internal.Abstract;
using BrareVan.LorbeRel.Diagnostics.Tracing;

namespace BrareVan.LorbeRel.Diagnostics.DiagnosticsFiles;

internal class DiagnosticsLogCreator : IDiagnosticsFiles
{
    private readonly ILogger<DiagnosticsLogCreator> _logger;
    private readonly IDiagnosticsProvider _diagnosticsProvider;
    private readonly string _destinationFolder;

    public DiagnosticsLogCreator(
        ILoggerFactory loggerFactory,
        IDiagnosticsProvider diagnosticsProvider,
        string destinationFolder)
    {
        _logger = loggerFactory.CreateLogger<DiagnosticsLogCreator>();
        _diagnosticsProvider = diagnosticsProvider;
        _destinationFolder = destinationFolder;
    }

    public async Task<IEnumerable<string>> Files()
    {
        var plan = _diagnosticsProvider.CreateReportPlan();

        // Each companion file gets the main file's name so its content can refer back to it; the
        // tasks start when Task.WhenAll enumerates this sequence.
        var companionFileTasks = plan.CompanionFiles.Select(async companionFile =>
            await CollectCompanionReportFile(companionFile, plan.MainFile.FileName));

        // Prepending puts the main file first, so the result array holds the main file and then
        // the companions in plan order, while the sections of all files are collected
        // concurrently.
        var mainAndCompanionOutputFiles = await Task.WhenAll(companionFileTasks.Prepend(CollectMainReportFile(plan)));

        // A failed write comes back as an empty string and is filtered out next, so one unwritable
        // file does not stop the others from being written.
        var writtenFilesFullPaths = await Task.WhenAll(mainAndCompanionOutputFiles.Select(WriteReportFile));
        return writtenFilesFullPaths.Where(path => !string.IsNullOrEmpty(path)).ToArray();
    }

    private async Task<OutputFile> CollectMainReportFile(ReportPlan plan)
    {
        var mainFile = plan.MainFile;
        var sections = await CollectSections(plan.MainFile);

        return new OutputFile(
            mainFile.FileName,
            ReportContentBuilder.BuildMainFileContent(mainFile, sections, plan.CompanionFiles));
    }

    private async Task<OutputFile> CollectCompanionReportFile(FilePlan filePlan, string mainFileName)
    {
        var sections = await CollectSections(filePlan);

        return new OutputFile(
            filePlan.FileName,
            ReportContentBuilder.BuildCompanionFileContent(filePlan, sections, mainFileName));
    }

    private async Task<ExecutedSection[]> CollectSections(FilePlan filePlan)
    {
        // Every section of the file runs concurrently, and the resulting array keeps the plan's
        // section order.
        return await Task.WhenAll(filePlan.Sections.Select(CollectSection));
    }

    private async Task<ExecutedSection> CollectSection(SectionPlan section)
    {
        // The diagnostics class name labels both the timing and any error log entry.
        var diagnosticsName = section.Diagnostics.GetType().Name;
        var body = await _logger.Time(
            diagnosticsName,
            CollectSectionBody,
            diagnosticsName,
            section.Diagnostics.Output);

        return new ExecutedSection(section.Title, body);
    }

    private async Task<string> CollectSectionBody(
        string diagnosticsName,
        System.Func<Task<IEnumerable<string>>> diagnostics)
    {
        try
        {
            var result = await diagnostics.Invoke();
            // Lines are joined with the platform newline and trailing whitespace is trimmed, so
            // the lines "a", "b" and "" become "a", a newline, then "b".
            return string.Join(System.Environment.NewLine, result).TrimEnd();
        }
        catch (System.Exception e)
        {
            _logger.LogError(e, "Collecting the {DiagnosticsName} section failed", diagnosticsName);
            return "**Collection failed:** " + e.Message +
                System.Environment.NewLine + System.Environment.NewLine +
                e.ToString().ToMarkdownCodeBlock();
        }
    }

    private async Task<string> WriteReportFile(OutputFile file)
    {
        var destination = Path.Combine(_destinationFolder, file.Name);
        try
        {
            await File.WriteAllTextAsync(destination, file.Content);
            return destination;
        }
        catch(System.Exception e)
        {
            _logger.LogError(e, "Failed to create {FullPath}", destination);
        }
        // An empty string marks a failed write for Files to drop.
        return string.Empty;
    }
}
