using System.Threading.Tasks;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Messages;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using LorbeRel.Core.Interfaces;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.FileProtection;

public interface IFileProtectionEventHandler
{
    Task HandleAsync(FileActivityEvent @event);
}
