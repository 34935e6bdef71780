/*
 * Base for option classes, each naming its own configuration section.
 */
namespace BrareVan.LorbeRel.Connection.Contracts;

public abstract class BaseOptions
{
    public abstract string SectionName { get; }

    public int ExpiredBufferSeconds { get; set; } = 10;
}
