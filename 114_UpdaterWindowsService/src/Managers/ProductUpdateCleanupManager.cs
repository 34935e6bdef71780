/*
 * Deletes leftover setup files for each product. It looks in the product's download path or, when
 * that is null or empty, in a per-product folder under local application data. A file is removed
 * only when the certificate verifier accepts its signature.
 */
using Melranex.Logging.Abstractions;
using System;
using System.Collections.Generic;
using System.IO;
using UpdaterWindowsService.Interfaces.Data;
using UpdaterWindowsService.Interfaces.Internals;
using UpdaterWindowsService.Interfaces.Internals.IO;
using static Melranex.Logging.LogProvider;

namespace UpdaterWindowsService.Managers
{
    public class ProductUpdateCleanupManager
    {
        private static readonly ILog Logger = GetCurrentClassLogger();

        private readonly IFileIO _fileIo;
        private readonly ICertificateVerificator _certificateVerificator;

        public ProductUpdateCleanupManager(IFileIO fileIo, ICertificateVerificator certificateVerificator)
        {
            _fileIo = fileIo;
            _certificateVerificator = certificateVerificator;
        }

        public void Cleanup(IEnumerable<IProduct> products)
        {
            Logger.Debug("Cleaning old setup files");

            foreach (var product in products)
            {
                if (string.IsNullOrEmpty(product.DownloadSavePath))
                {
                    CleanUpDefaultDirectory(product);
                }
                else
                {
                    CleanupDirectory(product.DownloadSavePath);
                }
            }
        }

        private void CleanUpDefaultDirectory(IProduct product)
        {
            // For a product named Foo this is the LocalApplicationData folder joined with Foo;
            // GetOldSetupFiles decides which files in it count as old.
            var updatePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), product.Name);

            CleanupDirectory(updatePath);
        }

        private void CleanupDirectory(string productDownloadSavePath)
        {
            // Nothing here catches exceptions, so a failure while listing, verifying or deleting
            // one file ends Cleanup for every remaining product.
            foreach (var file in _fileIo.GetOldSetupFiles(productDownloadSavePath!))
            {
                // Files that fail verification stay on disk.
                if (!_certificateVerificator.VerifyFileSignature(file))
                {
                    Logger.Debug("Skipping {file}, most likely not one of ours", file);
                    continue;
                }

                _fileIo.Delete(file);
                Logger.Debug("Deleted {file}", file);
            }
        }
    }
}
