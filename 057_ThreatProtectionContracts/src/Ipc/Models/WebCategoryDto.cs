/*
 * Category entry that GetCategories returns, with its id and enabled flag.
 */
namespace ThreatProtection.Contracts.Ipc.Models;

public struct WebCategoryDto
{
    public int Id { get; set; }
    public string Category { get; set; }
    public bool Enabled { get; set; }
}
