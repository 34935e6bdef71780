/*
 * Same members as WebCategoryDto, but neither converts to the other.
 */
namespace ThreatProtection.Contracts.Ipc.Models;

public struct UrlCategoryDto
{
    public int Id { get; set; }
    public string Category { get; set; }
    public bool Enabled { get; set; }
}
