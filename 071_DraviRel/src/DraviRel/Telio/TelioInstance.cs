/*
 * Wraps a native Telio object held in Instance behind the task-based ITelio interface. Instance
 * must be assigned, for example with one from CreateNewTelio, before any other member is used,
 * since each method calls straight through to it. The async wrappers contain no awaits, so each
 * runs its call synchronously and returns a completed task, with any exception surfacing through
 * that task. GetDeviceIndex and GetDeviceName add LUID-to-index translation and fall back instead
 * of throwing.
 */
using System;
using System.Threading.Tasks;
using DraviRel.Telio.Common;
using DraviRel.Telio.Entities;
using DraviRel.Telio.Entities.TelioFeatures;
using DraviRel.Telio.Utilities;

namespace DraviRel.Telio
{
    public abstract class TelioInstance : ITelio
    {
        private ITelio _telioImplementation;
        public Telio Instance { get; set; }
        /// <summary>
        /// Callbacks default to no-ops so they can be invoked before a caller assigns them.
        /// </summary>
        public Action<TelioLogLevel, string> OnLogAction { get; set; } = (_, _) => { };
        public Action<TelioNodeEvent> OnEventAction { get; set; } = _ => { };
        public Action<TelioRelayEvent> OnRelayAction { get; set; } = _ => { };
        public Action<TelioErrorEvent> OnErrorAction { get; set; } = _ => { };

        protected TelioInstance()
        {}

        /// <summary>
        /// Serialises the feature builder into the JSON config the Telio constructor takes, and
        /// passes the event and log delegates through unchanged.
        /// </summary>
        public static Telio CreateNewTelio(TelioFeaturesBuilder telioFeatures,
            Telio.EventDelegate onEvent,
            TelioLogLevel logLevel,
            Telio.LoggerDelegate onTelioLog)
        {
            return new Telio(telioFeatures.BuildJsonConfig(),
                onEvent,
                logLevel,
                onTelioLog);
        }

        public async Task<TelioResult> ConnectToExitNode(string publicKey, string allowedIps, string endpoint)
        {
            return Instance.ConnectToExitNode(publicKey, allowedIps, endpoint);
        }

        public async Task<TelioResult> DisconnectFromExitNode(string currentConnectedPublicKey)
        {
            return Instance.DisconnectFromExitNode(currentConnectedPublicKey);
        }

        public async Task<TelioResult> DisconnectFromExitNodes()
        {
            return Instance.DisconnectFromExitNodes();
        }

        public async Task<TelioResult> SetMeshnet(string meshnetCfg)
        {
            return Instance.SetMeshnet(meshnetCfg);
        }

        public async Task<TelioResult> SetMeshnetOff()
        {
            return Instance.SetMeshnetOff();
        }

        public async Task<TelioResult> Stop()
        {
            return Instance.Stop();
        }

        public async Task Dispose()
        {
            Instance.Dispose();
        }

        public async Task<string> GenerateSecretKey()
        {
            return Instance.GenerateSecretKey();
        }

        public async Task<string> GeneratePublicKey(string privateKey)
        {
            return Instance.GeneratePublicKey(privateKey);
        }

        public async Task<TelioResult> SetPrivateKey(string privateKey)
        {
            return Instance.SetPrivateKey(privateKey);
        }

        /// <summary>
        /// Returns -1 when reading the LUID throws or the conversion reports a nonzero status;
        /// otherwise it returns the interface index cast to int.
        /// </summary>
        public async Task<int> GetDeviceIndex()
        {
            uint tunnelIndex = 0;

            try
            {
                ulong luid = Instance.GetAdapterLuid();


                // luid is passed by ref as the converter's signature requires, and a nonzero
                // return is treated as failure.
                if (WinPlatform.ConvertInterfaceLuidToIndex(ref luid, out tunnelIndex) != 0)
                {
                    return -1;
                }
            }
            catch (System.Exception)
            {
                return -1;
            }

            return (int) tunnelIndex;
        }

        /// <summary>
        /// Resolves the adapter's LUID to an interface index and then to a name through WmiDns. Any
        /// failure along the way returns fallbackName, which is also passed on as that lookup's own
        /// default.
        /// </summary>
        public async Task<string> GetDeviceName(string fallbackName)
        {
            string result = fallbackName;

            try
            {
                ulong luid = Instance.GetAdapterLuid();

                uint tunnelIndex;
                if (WinPlatform.ConvertInterfaceLuidToIndex(ref luid, out tunnelIndex) != 0)
                {
                    return fallbackName;
                }

                result = WmiDns.InterfaceIndexToName(tunnelIndex, fallbackName);
            }
            catch
            {
                result = fallbackName;
            }

            return result;
        }

        public async Task<ulong> GetDeviceLuid()
        {
            return Instance.GetAdapterLuid();
        }

        public async Task<string> GetPrivateKey()
        {
            return Instance.GetPrivateKey();
        }

        public async Task<TelioResult> Start(string privateKey, TelioAdapterType adapter)
        {
            return Instance.Start(privateKey, adapter);
        }
    }
}
