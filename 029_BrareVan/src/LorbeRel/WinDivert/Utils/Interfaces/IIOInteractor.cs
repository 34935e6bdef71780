namespace LorbeRel.WinDivert.Utils.Interfaces
{
    /// <summary>
    /// File-system calls used by WinDivertLocator to build and check the driver path.
    /// </summary>
    public interface IIOInteractor
    {
        bool FileExists(string path);
        string Combine(string path1, string path2);
    }
}
