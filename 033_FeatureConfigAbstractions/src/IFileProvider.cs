/*
 * Contract that asynchronously fetches a named file's bytes and its last-modified time.
 */
using System.Threading;
using System.Threading.Tasks;
using FeatureConfig.Abstractions.Contracts;

namespace FeatureConfig.Abstractions;

public interface IFileProvider
{
    Task<FileDownloadResult> GetAsync(string fileName, CancellationToken ct);
}
