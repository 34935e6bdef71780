/*
 * Serializable, mutable holder of an adapter description and interface type, with an Empty value
 * and an IsEmpty test.
 */
using System;
using System.Net.NetworkInformation;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Models.NetworkAdapter
{
    [Serializable]
    public class NetworkAdapterTypeInformation
    {
        public string Description { get; set; }
        public NetworkInterfaceType Type { get; set; }

        public NetworkAdapterTypeInformation(string description, NetworkInterfaceType type)
        {
            Description = description;
            Type = type;
        }

        /// <summary>
        /// Builds a new instance on each access, so test with IsEmpty, not by reference.
        /// </summary>
        public static NetworkAdapterTypeInformation Empty => new(string.Empty, NetworkInterfaceType.Unknown);

        public bool IsEmpty()
        {
            // A null description also counts as empty, but any Type other than Unknown makes it
            // non-empty.
            return string.IsNullOrEmpty(Description) && Type == NetworkInterfaceType.Unknown;
        }
    }
}
