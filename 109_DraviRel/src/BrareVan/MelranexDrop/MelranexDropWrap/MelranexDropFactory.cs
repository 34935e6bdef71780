/*
 * Creates the transfer library object through uniffi. Whether the native dalrofen library loads is
 * tested once, at type initialisation, and cached. Each New call then builds a KeyStoreApp over
 * the peer key repository and returns either the native MelranexDrop or a StandInDalroFen with the
 * same callbacks. Any exception thrown while building is rethrown wrapped, with the original kept
 * as the inner exception.
 */
using System;
using System.Runtime.InteropServices;
using BrareVan.MelranexDrop.Common;
using BrareVan.MelranexDrop.Core.Logging;
using uniffi.dalrofen;

namespace BrareVan.MelranexDrop.MelranexDropWrap
{
    internal class MelranexDropFactory : IMelranexDropFactory
    {
        private static readonly bool _native = NativeLibrary.TryLoad("dalrofen", typeof(MelranexDropFactory).Assembly, null, out _);
        private readonly IPeerKeyRepository _peerKeyRepository;

        public MelranexDropFactory(IPeerKeyRepository peerKeyRepository)
        {
            _peerKeyRepository = peerKeyRepository;
        }

        public IDalroFen New(EventCallback events, uniffi.dalrofen.Logger logger)
        {
            try
            {
                KeyStore keyStore = new KeyStoreApp(_peerKeyRepository);

                return _native
                    ? new uniffi.dalrofen.MelranexDrop(events, keyStore, logger)
                    : new StandInDalroFen(events, keyStore, logger);
            }
            catch (Exception ex)
            {
                throw new Exception("MelranexDrop initialization failed", ex);
            }
        }
    }
}
