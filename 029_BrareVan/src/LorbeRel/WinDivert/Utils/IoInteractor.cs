using System.IO;
using LorbeRel.WinDivert.Utils.Interfaces;

namespace LorbeRel.WinDivert.Utils
{
    /// <summary>
    /// Thin wrapper over File.Exists and Path.Combine behind IIOInteractor.
    /// </summary>
    public class IoInteractor : IIOInteractor
    {
        public bool FileExists(string path)
        {
            return File.Exists(path);
        }

        public string Combine(string path1, string path2)
        {
            return Path.Combine(path1, path2);
        }
    }
}
