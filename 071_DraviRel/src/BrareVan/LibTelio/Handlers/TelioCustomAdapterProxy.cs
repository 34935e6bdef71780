/*
 * Adapts a public ITelioCustomAdapter so it can serve as the uniffi.telio TelioCustomAdapter
 * callback. SendUapiCmd translates in both directions. It maps the incoming uniffi command into
 * Entities types, passes it to the wrapped adapter, and maps the returned Entities response back
 * into uniffi types. Start and Stop are forwarded unchanged. The mapping helpers are static and
 * stateless, so the wrapped adapter is the only state.
 */
using System;
using System.Linq;
using BrareVan.LibTelio.Common;
using BrareVan.LibTelio.Entities;
using uniffi.telio;

namespace BrareVan.LibTelio.Handlers
{
    internal class TelioCustomAdapterProxy : TelioCustomAdapter
    {
        private ITelioCustomAdapter member;

        public TelioCustomAdapterProxy(ITelioCustomAdapter adapter)
        {
            member = adapter;
        }

        public uniffi.telio.WgResponse SendUapiCmd(uniffi.telio.WgCmd cmd)
        {
            var wgCmd = MapToPublicWgCmd(cmd);
            var response = member.SendUapiCmd(wgCmd);
            return MapToInternalWgResponse(response);
        }

        public void Start()
        {
            member.Start();
        }

        public void Stop()
        {
            member.Stop();
        }

        private static Entities.WgCmd MapToPublicWgCmd(uniffi.telio.WgCmd cmd)
        {
            // Get carries no data; Set carries a device that is converted deeply. Any other
            // command variant throws ArgumentOutOfRangeException instead of reaching the adapter.
            return cmd switch
            {
                uniffi.telio.WgCmd.Get => new Entities.WgCmd.Get(),
                uniffi.telio.WgCmd.Set set => new Entities.WgCmd.Set(MapToPublicWgDevice(set.device)),
                _ => throw new ArgumentOutOfRangeException(nameof(cmd)),
            };
        }

        private static Entities.WgDevice MapToPublicWgDevice(uniffi.telio.WgDevice device)
        {
            // Peers are converted one by one into a new array, keeping their order.
            return new Entities.WgDevice(
                device.privateKey,
                device.listenPort,
                device.fwmark,
                device.replacePeers,
                Array.ConvertAll(device.peers.ToArray(), MapToPublicWgPeer));
        }

        private static Entities.WgPeer MapToPublicWgPeer(uniffi.telio.WgPeer peer)
        {
            return new Entities.WgPeer(
                peer.publicKey,
                peer.endpoint,
                peer.ipAddresses.ToArray(),
                peer.persistentKeepaliveInterval,
                peer.allowedIps.ToArray(),
                peer.rxBytes,
                peer.timeSinceLastRxMs,
                peer.txBytes,
                peer.timeSinceLastHandshakeMs,
                peer.presharedKey);
        }

        private static uniffi.telio.WgResponse MapToInternalWgResponse(Entities.WgResponse response)
        {
            // Only Errno and Interface are carried back. A null Interface stays null, so an
            // error-only response needs no interface data.
            return new uniffi.telio.WgResponse(response.Errno, response.Interface is not null ? MapToInternalWgInterface(response.Interface) : null);
        }

        private static uniffi.telio.WgInterface MapToInternalWgInterface(Entities.WgInterface @interface)
        {
            // The peer dictionary is rebuilt with the same keys. Each value is converted to a
            // uniffi peer.
            return new uniffi.telio.WgInterface(
                @interface.PrivateKey,
                @interface.ListenPort,
                @interface.FwMark,
                @interface.Peers.ToDictionary(
                    k => k.Key,
                    v => MapToInternalWgPeer(v.Value)));
        }

        private static uniffi.telio.WgPeer MapToInternalWgPeer(Entities.WgPeer peer)
        {
            // The address arrays become new lists because the uniffi constructor takes List
            // values.
            return new uniffi.telio.WgPeer(
                peer.PublicKey,
                peer.Endpoint,
                peer.IpAddresses.ToList(),
                peer.PersistentKeepaliveInterval,
                peer.AllowedIps.ToList(),
                peer.RxBytes,
                peer.TimeSinceLastRxMs,
                peer.TxBytes,
                peer.TimeSinceLastHandshakeMs,
                peer.PresharedKey);
        }
    }
}
