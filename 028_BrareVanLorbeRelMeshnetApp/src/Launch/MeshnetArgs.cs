/*
 * Declares the command-line verb "meshnet" (alias "m") and splits its --send values into an
 * optional peer name and a path.
 */
using System.Collections.Generic;
using System.Linq;
using CommandLine;
using JetBrains.Annotations;

namespace BrareVan.LorbeRel.Meshnet.App.Launch
{
    [Verb("meshnet", false, new[] { "m" }, HelpText = "Invokes meshnet related commands.")]
    public class MeshnetArgs
    {
        public MeshnetArgs([NotNull] IEnumerable<string> sendInfo, bool moreDevices)
        {
            SendInfo = sendInfo;
            MoreDevices = moreDevices;
        }

        [Option("send", Min = 1, Max = 2,
             HelpText = "File or folder to be sent. optionally prefixed with <melranex-name> ")]
        public IEnumerable<string> SendInfo { get; }

        // Exactly two --send values means the first names a peer: for --send peer1 C:\a.txt,
        // MagicDNS is "peer1" and FullPath is "C:\a.txt". With one value, MagicDNS is null and
        // FullPath is that value; with none, FullPath is null.
        [CanBeNull]
        public string MagicDNS
        {
            get
            {
                if (!IsMagicDnsSupplied())
                    return null;

                return SendInfo.First();
            }
        }
        [CanBeNull]
        public string FullPath
        {
            get
            {
                if (!IsMagicDnsSupplied())
                    return SendInfo.FirstOrDefault();

                return SendInfo.ElementAt(1);
            }
        }

        private bool IsMagicDnsSupplied()
        {
            return SendInfo.Count() == 2;
        }

        [Option("more-devices", Required = false, HelpText = "Show all devices ")]
        public bool MoreDevices { get; }

        public override string ToString()
        {
            // A null part prints as empty quotes.
            return $"send: '{MagicDNS}' '{FullPath}'";
        }
    }
}
