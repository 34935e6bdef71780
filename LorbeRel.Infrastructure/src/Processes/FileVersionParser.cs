namespace LorbeRel.Infrastructure.Processes;

public class FileVersionParser : IFileVersionParser
{
}
