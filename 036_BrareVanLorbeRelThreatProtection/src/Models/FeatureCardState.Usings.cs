using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Converters;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Models;
