namespace LorbeRel.Core.Interfaces.FileInteraction;

public interface IDirectoryPathProvider
{
    string GetProgramDataPath();
}
