/*
 * Asynchronously renders the tree under a root path as lines, optionally keeping only files the
 * predicate accepts.
 */
namespace BrareVan.LorbeRel.Diagnostics.Internal.Abstract;

public interface IFileTreePrettyPrinter
{
    public Task<string[]> Print(string rootPath);

    public Task<string[]> Print(string rootPath, Predicate<string> fileFilter);
}
