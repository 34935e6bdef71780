/*
 * Renders Markdown report text. The main file gets a title header, then a contents list that links
 * each section by anchor and each companion file by file name, then the sections. A companion file
 * gets the same header, a link back to the main report, and its own sections.
 */
using System.Globalization;
using System.Reflection;
using System.Text;
using BrareVan.LorbeRel.Diagnostics.DiagnosticsFiles.Reporting;

namespace BrareVan.LorbeRel.Diagnostics.DiagnosticsFiles;

internal static class ReportContentBuilder
{
    public static string BuildMainFileContent(
        FilePlan plan,
        ExecutedSection[] sections,
        FilePlan[] companionFiles)
    {
        var fileContent = new StringBuilder();
        AppendHeader(fileContent, plan.Title);
        AppendTableOfContents(fileContent, sections, companionFiles);
        AppendSections(fileContent, sections);

        // Trimming and appending one newline makes the file end with exactly one line break,
        // whatever AppendParagraph left behind.
        return fileContent.ToString().TrimEnd() + Environment.NewLine;
    }

    public static string BuildCompanionFileContent(
        FilePlan plan,
        ExecutedSection[] sections,
        string mainFileName)
    {
        var fileContent = new StringBuilder();
        AppendHeader(fileContent, plan.Title);
        fileContent.AppendParagraph($"[Main report]({mainFileName})");
        AppendSections(fileContent, sections);

        return fileContent.ToString().TrimEnd() + Environment.NewLine;
    }

    private static void AppendHeader(StringBuilder fileContent, string title)
    {
        // Local time is written with its offset, for example (UTC+02:00), so readers can convert
        // it. The version comes from the executing assembly, which is this library.
        var now = DateTimeOffset.Now;
        fileContent
            .AppendParagraph($"# {title}")
            .AppendParagraph($"Generated: {now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)} (UTC{now:zzz})")
            .AppendParagraph($"Version: {Assembly.GetExecutingAssembly().GetName().Version}");
    }

    private static void AppendTableOfContents(
        StringBuilder fileContent,
        ExecutedSection[] sections,
        FilePlan[] companionFiles)
    {
        fileContent.AppendParagraph("## Contents");

        foreach (ExecutedSection section in sections)
        {
            // Each anchor comes from ToMarkdownAnchor applied to the title, matching the ##
            // heading that AppendSections writes for the same section.
            fileContent.AppendLine($"- [{section.Title}](#{section.Title.ToMarkdownAnchor()})");
        }

        foreach (FilePlan companionFile in companionFiles)
        {
            fileContent.AppendLine($"- [{companionFile.Title}]({companionFile.FileName})");
        }

        // The blank line closes the list before the first section heading.
        fileContent.AppendLine();
    }

    private static void AppendSections(StringBuilder fileContent, ExecutedSection[] sections)
    {
        foreach (ExecutedSection section in sections)
        {
            fileContent
                .AppendParagraph($"## {section.Title}")
                .AppendParagraph(section.Body);
        }
    }
}
