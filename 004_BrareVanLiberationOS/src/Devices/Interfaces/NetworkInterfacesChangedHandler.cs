/*
 * Callback signature for NetworkInterfacesChanged, which receives the current interface
 * collection.
 */
using System.Collections.Generic;
using System.Net.NetworkInformation;

namespace BrareVan.Liberation.OS.Devices.Interfaces;
public delegate void NetworkInterfacesChangedHandler(IReadOnlyCollection<NetworkInterface> networkInterfaces);
