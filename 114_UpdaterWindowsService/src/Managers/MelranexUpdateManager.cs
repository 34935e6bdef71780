/*
 * Keeps one product manager per product subkey found under the registry products key, and routes
 * requests for those products from an IPC server and a periodic timer. Start builds the managers
 * from the registry, publishes the combined diagnostics consent, and runs on-startup updates and
 * file cleanup. It then starts the timer and opens the IPC endpoint last. IPC handlers, timer
 * ticks and session-expiry events share the ProductsManagers dictionary and may rescan the
 * registry, so an entry can be added or removed between a lookup and its use. Stop halts the timer
 * and disposes the IPC server.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using BrareVan.Validation.Certificates;
using BrareVan.Validation.FileSigning;
using Melranex.Logging;
using Melranex.Logging.Abstractions;
using BrareVan.Communication.Ipc.Annotations;
using BrareVan.Communication.Ipc.Core;
using BrareVan.Communication.UpdateService.Data.Json;
using BrareVan.Communication.UpdateService.Utils;
using BrareVan.Liberation.OS.InstalledProducts;
using UpdaterWindowsService.Data;
using UpdaterWindowsService.Grpc;
using UpdaterWindowsService.Interfaces;
using UpdaterWindowsService.Interfaces.CrashReporting;
using UpdaterWindowsService.Interfaces.Data;
using UpdaterWindowsService.Interfaces.Internals;
using UpdaterWindowsService.Interfaces.Registry;
using UpdaterWindowsService.Internals;
using UpdaterWindowsService.Internals.IO;

namespace UpdaterWindowsService.Managers
{
    internal class MelranexUpdateManager : IMelranexUpdateManager
    {
        private static readonly ILog Logger = LogProvider.GetCurrentClassLogger();

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so ticks run alongside IPC
        /// handlers.
        /// </summary>
        private readonly Timer _timer;
        private readonly ICrashReporter _crashReporter;
        private readonly IProductInstaller _productInstaller;
        private readonly IProcessCache _processCache;
        private IUpdateServiceIpcServer _ipcServer;
        private readonly IRegistryManager _registryManager;
        private readonly Diagnostics.IDiagnosticsState _diagnosticsState;
        /// <summary>
        /// Keyed by product name. It is a concurrent dictionary because timer ticks, IPC handlers
        /// and session-expiry events all read and change it from different threads.
        /// </summary>
        protected readonly ConcurrentDictionary<string, IProductManager> ProductsManagers = new ConcurrentDictionary<string, IProductManager>();

        public MelranexUpdateManager(
            ICrashReporter crashReporter,
            IProductInstaller productInstaller,
            IProcessCache processCache,
            IRegistryManager registryManager,
            Diagnostics.IDiagnosticsState diagnosticsState)
        {
            _crashReporter = crashReporter;
            _productInstaller = productInstaller;
            _processCache = processCache;
            _registryManager = registryManager;
            _diagnosticsState = diagnosticsState;
            // AutoReset stays at its default of true, so the timer keeps firing after each tick.
            _timer = new Timer
            {
                Interval = Constants.UpdateCheckingInterval.TotalMilliseconds
            };
            _timer.Elapsed += OnTimer;
        }

        public void Start()
        {
            // Clearing and rebuilding first means the consent, startup-update and cleanup steps
            // all see the current registry set.
            InitializeProductManagers();
            UpdateDiagnosticsConsent();
            RunProductUpdateOnStartup();
            CleanUpOldFiles();
            if (!_timer.Enabled)
            {
                _timer.Start();
            }
            // The server is created after the managers exist, so the first incoming requests
            // already find a populated dictionary.
            InitializeProductServer();
            Logger.Debug("Service started");
        }

        private void InitializeProductServer()
        {
            // A fresh GUID goes into the endpoint name on each call, so every Start opens a new
            // endpoint.
            _ipcServer = GetUpdateServiceIpcServer(MakeNewIpcEndpointName());

            _ipcServer.OnGetLatestRelease = HandleOnGetLatestRelease;
            _ipcServer.OnRegisterProduct = HandleOnRegisterProduct;
            _ipcServer.OnCheckForProductUpdates = HandleOnCheckForProductUpdates;
            _ipcServer.OnProductHeartbeat = HandleOnProductHeartbeat;
            _ipcServer.SessionExpired += OnProductSessionExpired;
        }
        public void Stop()
        {
            if (_timer.Enabled)
            {
                _timer.Stop();
            }

            (_ipcServer as IDisposable)?.Dispose();
            // After Stop, a new server exists only if Start runs again.
            _ipcServer = null;
            Logger.Debug("Service stopped");
        }

        private async Task<RpcResult<GetLatestReleaseResponse>> HandleOnGetLatestRelease(RpcSession session, GetLatestReleaseMessage message)
        {
            // A product name that is still unknown after a registry rescan fails with
            // InvalidArgument, not ProductNotRegistered.
            if (!CheckIfProductExists(message.Name))
            {
                return RpcResult<GetLatestReleaseResponse>.Failure(ErrorCode.InvalidArgument);
            }
            // A null channel skips validation and is passed on as it is. A non-null invalid
            // channel fails with ProductNotFound.
            if (message.Channel != null &&
                !IsChannelValid(message.Name, message.Channel))
            {
                return RpcResult<GetLatestReleaseResponse>.Failure(ErrorCode.ProductNotFound);
            }

            Logger.Info("Product {Name} has requested for latest release info", message.Name);

            // A concurrent rescan can remove the manager after the existence check, which is why
            // null is checked here.
            ProductsManagers.TryGetValue(message.Name, out IProductManager productManager);
            if (productManager == null)
            {
                return RpcResult<GetLatestReleaseResponse>.Failure(ErrorCode.ProductNotRegistered);
            }

            // The session is not verified here, unlike in the update-check and heartbeat handlers.
            return await productManager.GetLatestRelease(message.Channel);
        }

        private async Task<RpcResult> HandleOnRegisterProduct(RpcSession session, ProductRegistrationMessageV3 message)
        {
            if (!CheckIfProductExists(message.Name))
            {
                return RpcResult.Failure(ErrorCode.InvalidArgument);
            }
            // Unlike the other handlers, the channel is checked even when it is null.
            if (!IsChannelValid(message.Name, message.Channel))
            {
                return RpcResult.Failure(ErrorCode.ProductNotFound);
            }

            Logger.Info("Product {Name} has registered with the service", message.Name);

            ProductsManagers.TryGetValue(message.Name, out IProductManager productManager);
            if (productManager == null)
            {
                return RpcResult.Failure(ErrorCode.ProductNotRegistered);
            }

            // The session is handed to the product manager. Its VerifySession later decides
            // whether check and heartbeat calls from that session are accepted.
            return await productManager.RegisterProduct(session, message);
        }

        private async Task<RpcResult> HandleOnCheckForProductUpdates(RpcSession session, CheckForProductUpdatesMessage message)
        {
            if (!CheckIfProductExists(message.Name))
            {
                return RpcResult.Failure(ErrorCode.InvalidArgument);
            }
            if (message.Channel != null && !IsChannelValid(message.Name, message.Channel))
            {
                return RpcResult.Failure(ErrorCode.ProductNotFound);
            }

            Logger.Info("Product {Name} check for updates, manual: {IsManual}", message.Name, message.IsManual);

            ProductsManagers.TryGetValue(message.Name, out IProductManager productManager);
            // Both a missing manager and a session the manager rejects produce
            // ProductNotRegistered.
            if (productManager == null || !productManager.VerifySession(session))
            {
                return RpcResult.Failure(ErrorCode.ProductNotRegistered);
            }

            return await productManager.RunUpdateCheck(message.IsManual, message.Channel);
        }

        /// <summary>
        /// Checks the product and the session only. It changes no state here and returns an already
        /// completed task.
        /// </summary>
        private Task<RpcResult> HandleOnProductHeartbeat(RpcSession session, SimpleProductRequestMessage message)
        {
            if (!CheckIfProductExists(message.Name))
            {
                return RpcResult.Failure(ErrorCode.InvalidArgument).AsTask();
            }

            ProductsManagers.TryGetValue(message.Name, out IProductManager productManager);
            if (productManager == null || !productManager.VerifySession(session))
            {
                return RpcResult.Failure(ErrorCode.ProductNotRegistered).AsTask();
            }

            return RpcResult.Success().AsTask();
        }

        /// <summary>
        /// Adapter that lets the Task-returning OnTimer serve as an Elapsed handler. The exceptions
        /// it can raise in its loop are caught inside OnTimer.
        /// </summary>
        private async void OnTimer(object sender, ElapsedEventArgs args)
        {
            await OnTimer();
        }

        private void OnProductSessionExpired(object sender, ProductSessionExpiredArgs e)
        {
            if (!ProductsManagers.ContainsKey(e.ProductName))
            {
                return;
            }

            Logger.Info("Product session expired: {Name}/{SessionToken}", e.ProductName, e.Session.Token);

            // The entry can disappear between ContainsKey and this lookup, so the null check below
            // is still needed.
            ProductsManagers.TryGetValue(e.ProductName, out IProductManager productManager);
            if (productManager != null)
            {
                productManager.SessionExpired(e.Session);
            }
        }

        private void InitializeProductManagers()
        {
            ProductsManagers.Clear();
            ScanRegistryForProducts();
        }

        protected virtual async Task OnTimer()
        {
            Logger.Debug("Timer event triggered");
            // Each tick rescans the registry and recomputes consent before polling, so products
            // installed or removed since the last tick are reflected.
            ScanRegistryForProducts();
            UpdateDiagnosticsConsent();

            try
            {
                // Products are checked one after another, and each check is awaited before the
                // next. An exception ends the loop for this tick, so the remaining products wait
                // for the next tick.
                foreach (var pair in ProductsManagers)
                {
                    var productManager = pair.Value;
                    var product = productManager.Product;
                    Logger.Debug("Product name: {name}/{version}", product.Name, product.Version);
                    Logger.Debug("Poll url: {feedUri}", product.FeedUri);
                    Logger.Debug("Install path: {installLocation}", product.InstallLocation);

                    if (!product.RequiresUpdateCheck())
                    {
                        Logger.Debug("Product doesn't need update check yet.");
                        continue;
                    }

                    // Passes false as the manual flag and no channel, the same values a client
                    // request carries when it omits a channel.
                    await productManager.RunUpdateCheck(false, null);
                }
            }
            catch (Exception e)
            {
                Logger.Error("Error while running timer loop: ", e);
                _crashReporter.ReportException(e);
            }
        }

        private void UpdateDiagnosticsConsent()
        {
            // All is true only when every product consents, and it is also true when there are no
            // products. For example, consents of true and false give false.
            var diagnosticsAccepted =
                ProductsManagers.All(product => product.Value.Product.DiagnosticsConsent);
            _diagnosticsState.UpdateDiagnosticsConsent(diagnosticsAccepted);
        }

        protected virtual void RunProductUpdateOnStartup()
        {
            Logger.Debug("On-startup product update check.");

            try
            {
                foreach (var pair in ProductsManagers)
                {
                    var productManager = pair.Value;
                    var product = productManager.Product;
                    if (!product.UpdateOnReboot) 
                        continue;

                    Logger.Debug("Product name: {name}/{version}", product.Name, product.Version);
                    Logger.Debug("Poll url: {feedUri}", product.FeedUri);
                    Logger.Debug("Install path: {product.InstallLocation}", product.InstallLocation);

                    // Wait blocks Start until each startup update finishes. A failure surfaces as
                    // an AggregateException, is caught below, and skips the remaining products.
                    productManager.RunOnStartupUpdate().Wait();
                }
            }
            catch (Exception e)
            {
                Logger.Error("Error while running timer loop:", e);
                _crashReporter.ReportException(e);
            }
        }

        private static bool IsChannelValid(string productName, string channel)
        {
            var valid = UpdateChannelValidator.IsValid(channel);
            if (!valid)
            {
                Logger.Warn("Product {Name} sent an invalid update channel, rejecting request", productName);
            }
            return valid;
        }

        private void TryAddOrUpdateProduct(string productName, IDictionary<string, object> productValues)
        {
            try
            {
                var productData = Product.ReadFromRegistry(productValues, _registryManager);

                // The subkey name must equal the Name read from its values. On a mismatch, no
                // manager is added or updated.
                if (productName != productData.Name)
                {
                    Logger.Debug("Product name mismatch: {productName} / {name}", productName, productData.Name);
                    return;
                }

                // A new product gets a new manager. An existing one keeps the same manager
                // instance, and only its product data is refreshed.
                if (!ProductsManagers.TryGetValue(productData.Name, out IProductManager productManager))
                {
                    Logger.Debug("Adding {name} to product managers dictionary", productData.Name);
                    ProductsManagers.TryAdd(productData.Name, GetProductManager(productData));
                }
                else
                {
                    Logger.Debug("{name} exists in product managers dictionary, updating data.", productData.Name);
                    productManager.UpdateProductData(productData, false);
                }
            }
            catch (Exception e)
            {
                Logger.Error("Error while reading product data:", e);
                // The exception is reported with the product name and swallowed, so the scan goes
                // on with the other keys.
                _crashReporter.ReportException(e, productName);
            }
        }

        private void CleanUpNonExistingProducts(IList<string> products)
        {
            // Keys returns a snapshot, so removing entries inside the loop is allowed. For
            // example, with A and B in the registry and A, B and C in the dictionary, only C is
            // removed.
            foreach (var productId in ProductsManagers.Keys)
            {
                if (products.Contains(productId))
                {
                    continue;
                }

                Logger.Debug("{product} does not exists in registry, removing product manager.", productId);
                ProductsManagers.TryRemove(productId, out IProductManager _);
            }
        }

        private void CleanUpOldFiles()
        {
            // Cleanup receives every currently known product together with a file certificate
            // verifier.
            var cleaner = new ProductUpdateCleanupManager(new FileIO(), FileCertificateVerificator.Create());
            cleaner.Cleanup(ProductsManagers.Select(c => c.Value.Product));
        }

        private bool CheckIfProductExists(string name)
        {
            if (ProductsManagers.ContainsKey(name))
            {
                return true;
            }

            // A product installed after startup is found on its first request, without waiting for
            // the next timer tick.
            ScanRegistryForProducts();
            if (!ProductsManagers.ContainsKey(name))
            {
                Logger.Error("Product named {name} has no product manager associated with it", name);
                return false;
            }

            return true;
        }

        protected virtual void ScanRegistryForProducts()
        {
            Logger.Debug("Scanning registry for installed products...");
            var products = new List<string>();
            var keyNames = _registryManager.GetSubKeys(Product.ProductsKey);
            // Returning before CleanUpNonExistingProducts means an empty products key leaves
            // existing managers in place.
            if (keyNames.Length == 0)
            {
                Logger.Debug("No products found!");
                return;
            }

            Logger.Debug("{count} product(s) found.", keyNames.Length);
            foreach (var keyName in keyNames)
            {
                // The key name is recorded even if reading its product fails, so a manager already
                // stored under that name is not removed by the cleanup below.
                products.Add(keyName);
                TryAddOrUpdateProduct(keyName, _registryManager.GetValues(Product.ProductsKey, keyName));
            }

            CleanUpNonExistingProducts(products);
        }

        private static string MakeNewIpcEndpointName()
        {
            return $"DraviRel\\MelranexUpdate\\{IpcTools.EndpointFromSession(Guid.NewGuid())}";
        }

        protected virtual IProductManager GetProductManager(Product product)
        {
            // Each product gets its own manager, built with a fixed CertificateInfo and the shared
            // crash reporter.
            return new ProductManager(product, new CertificateInfo("6c8460c71705a019f5f78af957a57e55d564fb3a", "lorberel s.a.", "2.5.4.15"), _crashReporter);
        }

        /// <summary>
        /// The factory methods are virtual, so a subclass can supply its own managers and IPC
        /// server.
        /// </summary>
        protected virtual IUpdateServiceIpcServer GetUpdateServiceIpcServer(string channel)
        {
            return new UpdateServiceIpcServer(channel, _processCache);
        }
    }
}
