/*
 * Builds native drop instances for callers through IMelranexDropFactory. Each instance is wired to
 * a new KeyStoreApp over the shared peer key repository.
 */
using DraviRel.MelranexDrop.Client.Common;
using System;
using uniffi.dalrofen;

namespace DraviRel.MelranexDrop.Client.MelranexDropWrap
{
    class MelranexDropFactory : IMelranexDropFactory
    {
        private readonly IPeerKeyRepository _peerKeyRepository;

        public MelranexDropFactory(IPeerKeyRepository peerKeyRepository)
        {
            _peerKeyRepository = peerKeyRepository;
        }

        public uniffi.dalrofen.MelranexDrop New(EventCallback events, Logger logger)
        {
            try {
                KeyStore keyStoreApp = new KeyStoreApp(_peerKeyRepository);
                return new uniffi.dalrofen.MelranexDrop(events, keyStoreApp, logger);
            }
            catch (Exception ex) {
                // Any construction failure is rethrown as a plain Exception. Its message is the
                // original's full ToString, stack trace included, but the original type is not
                // kept and no inner exception is attached.
                throw new Exception(ex.ToString());
            }
        }
    }
}
