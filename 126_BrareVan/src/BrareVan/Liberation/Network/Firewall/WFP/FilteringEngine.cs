/*
 * Drives a Windows Filtering Platform engine session: it opens an engine, registers one provider
 * and a set of sublayers, adds permit or block filters built from protocol, port, address and
 * executable conditions, and removes everything stamped with this provider's key. BeginTransaction
 * opens the engine and wraps it in a Transaction, and the caller passes that handle to Initialize,
 * the AddFilter overloads or Clear. The caller marks the work with Success before Dispose to
 * commit it; otherwise Dispose aborts it. All methods share the identifiers, which supply the
 * provider key and sublayer GUIDs, and the persistence flag. Initialize adds the provider before
 * the sublayers that carry its key, and Clear removes filters, then sublayers, then the provider,
 * in reverse order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Vanara.InteropServices;
using Vanara.PInvoke;
using static Vanara.Extensions.SafeAllocatedMemoryHandleExtensions;
using Errata = PInvoke.Errata;

namespace BrareVan.Liberation.Network.Firewall.WFP
{
    internal class FilteringEngine
    {
        /// <summary>
        /// Supplies the provider key, provider name and twelve sublayer GUIDs; every ownership test
        /// during filter and sublayer enumeration compares against its ProviderKey.
        /// </summary>
        private IWFPIdentifiers _identifiers;
        /// <summary>
        /// When true, the provider, sublayers and filters are created with their persistent flags;
        /// otherwise their flags are zero or none.
        /// </summary>
        private bool _persistentRules;

        public FilteringEngine(IWFPIdentifiers identifiers, bool persistentRules = false)
        {
            _identifiers = identifiers;
            _persistentRules = persistentRules;
        }

        /// <summary>
        /// Opens a session against the local engine (null server name) using WinNT authentication
        /// and a fresh random session key; any result other than S_OK throws a WFPException
        /// carrying the API name and code.
        /// </summary>
        protected FwpUClnt.SafeHFWPENG CreateEngine()
        {
            FwpUClnt.FWPM_SESSION0 session = new FwpUClnt.FWPM_SESSION0
            {
                sessionKey = Guid.NewGuid(),
                flags = 0,
            };

            var res = (HRESULT)Errata.FwpUClnt.FwpmEngineOpen0(
                null,
                Rpc.RPC_C_AUTHN.RPC_C_AUTHN_WINNT,
                IntPtr.Zero,
                session,
                out var engine);
            if (HRESULT.S_OK != res) throw new WFPException(nameof(Errata.FwpUClnt.FwpmEngineOpen0), res);

            return engine;
        }

        /// <summary>
        /// The provider is added first because every sublayer added next is stamped with its key;
        /// both steps accept one extra result code besides S_OK without throwing, so calling this
        /// again over existing objects does not necessarily fail.
        /// </summary>
        public void Initialize(FwpUClnt.SafeHFWPENG engineHandle)
        {
            AddProvider(engineHandle);

            AddSubLayers(engineHandle);
        }

        /// <summary>
        /// Objects that reference others go first: filters point at sublayers and the provider, and
        /// sublayers point at the provider, so the provider is deleted last.
        /// </summary>
        public void Clear(FwpUClnt.SafeHFWPENG engineHandle)
        {
            ClearFilters(engineHandle);
            ClearSubLayers(engineHandle);
            DeleteProvider(engineHandle);
        }

        #region Create conditions

        /// <summary>
        /// Builds an equality condition on the IP protocol field; the enum is narrowed to a byte,
        /// so IPPROTO_TCP (6) becomes the uint8 value 6.
        /// </summary>
        private Errata.FwpUClnt.FWPM_FILTER_CONDITION0 CreateConditionProtocol(Ws2_32.IPPROTO protocol)
        {
            Errata.FwpUClnt.FWPM_FILTER_CONDITION0 condition = new Errata.FwpUClnt.FWPM_FILTER_CONDITION0
            {
                matchType = FwpUClnt.FWP_MATCH_TYPE.FWP_MATCH_EQUAL,
                fieldKey = FwpUClnt.FWPM_CONDITION_IP_PROTOCOL,
                conditionValue = new Errata.FwpUClnt.FWP_CONDITION_VALUE0
                {
                    type = Errata.FwpUClnt.FWP_DATA_TYPE.FWP_UINT8,
                    uint8 = (byte)protocol,
                },
            };

            return condition;
        }

        /// <summary>
        /// The remote flag only selects the field key, remote port or local port; the port value is
        /// stored unchanged as a uint16.
        /// </summary>
        private Errata.FwpUClnt.FWPM_FILTER_CONDITION0 CreateConditionPort(bool remote, ushort port)
        {
            Errata.FwpUClnt.FWPM_FILTER_CONDITION0 condition = new Errata.FwpUClnt.FWPM_FILTER_CONDITION0
            {
                matchType = FwpUClnt.FWP_MATCH_TYPE.FWP_MATCH_EQUAL,
                fieldKey = remote ? FwpUClnt.FWPM_CONDITION_IP_REMOTE_PORT : FwpUClnt.FWPM_CONDITION_IP_LOCAL_PORT,
                conditionValue = new Errata.FwpUClnt.FWP_CONDITION_VALUE0
                {
                    type = Errata.FwpUClnt.FWP_DATA_TYPE.FWP_UINT16,
                    uint16 = port,
                },
            };

            return condition;
        }

        /// <summary>
        /// Address and mask are passed through exactly as the parser produced them, so any
        /// byte-order handling belongs to that parser.
        /// </summary>
        private Errata.FwpUClnt.FWPM_FILTER_CONDITION0 CreateConditionSubnetV4(bool remote, uint addr, uint mask)
        {
            FwpUClnt.FWP_V4_ADDR_AND_MASK addrAndMask = new FwpUClnt.FWP_V4_ADDR_AND_MASK
            {
                addr = addr,
                mask = mask,
            };

            Errata.FwpUClnt.FWPM_FILTER_CONDITION0 condition = new Errata.FwpUClnt.FWPM_FILTER_CONDITION0
            {
                matchType = FwpUClnt.FWP_MATCH_TYPE.FWP_MATCH_EQUAL,
                fieldKey = remote ? FwpUClnt.FWPM_CONDITION_IP_REMOTE_ADDRESS : FwpUClnt.FWPM_CONDITION_IP_LOCAL_ADDRESS,
                conditionValue = new Errata.FwpUClnt.FWP_CONDITION_VALUE0
                {
                    type = Errata.FwpUClnt.FWP_DATA_TYPE.FWP_V4_ADDR_MASK,
                    v4AddrMask = addrAndMask,
                },
            };

            return condition;
        }

        /// <summary>
        /// The IPv6 condition carries the 16-byte address array with a prefix length instead of a
        /// mask, unlike the IPv4 form.
        /// </summary>
        private Errata.FwpUClnt.FWPM_FILTER_CONDITION0 CreateConditionSubnetV6(bool remote, byte[] addr, byte prefix)
        {
            FwpUClnt.FWP_V6_ADDR_AND_MASK addrAndMask = new FwpUClnt.FWP_V6_ADDR_AND_MASK
            {
                addr = addr,
                prefixLength = prefix,
            };

            Errata.FwpUClnt.FWPM_FILTER_CONDITION0 condition = new Errata.FwpUClnt.FWPM_FILTER_CONDITION0
            {
                matchType = FwpUClnt.FWP_MATCH_TYPE.FWP_MATCH_EQUAL,
                fieldKey = remote ? FwpUClnt.FWPM_CONDITION_IP_REMOTE_ADDRESS : FwpUClnt.FWPM_CONDITION_IP_LOCAL_ADDRESS,
                conditionValue = new Errata.FwpUClnt.FWP_CONDITION_VALUE0
                {
                    type = Errata.FwpUClnt.FWP_DATA_TYPE.FWP_V6_ADDR_MASK,
                    v6AddrMask = addrAndMask,
                },
            };

            return condition;
        }

        /// <summary>
        /// A lazy iterator: a null array yields nothing, so a rule without protocols contributes no
        /// protocol condition.
        /// </summary>
        private IEnumerable<Errata.FwpUClnt.FWPM_FILTER_CONDITION0> CreateConditionsProtocol(Ws2_32.IPPROTO[] values)
        {
            if (null == values) yield break;

            foreach (var protocol in values)
                yield return CreateConditionProtocol(protocol);
        }

        /// <summary>
        /// Each string is classified in a fixed order: port first, then an address or subnet for
        /// the family chosen by v6. Because this is lazy, a string that matches neither throws
        /// ArgumentOutOfRangeException only when AddFilter's ToArray enumerates it, before any
        /// engine call.
        /// </summary>
        private IEnumerable<Errata.FwpUClnt.FWPM_FILTER_CONDITION0> CreateConditionsPortOrSubnet(bool v6, bool remote, string[] values)
        {
            if (null == values) yield break;

            foreach (var value in values)
            {
                // Any integer from 0 to 65535 is taken as a port even when v6 is set, so "443"
                // always becomes a port condition; "70000" fails here and falls through to address
                // parsing.
                if (ushort.TryParse(value, out ushort port))
                {
                    yield return CreateConditionPort(remote, port);
                    continue;
                }

                // With v6 false only the IPv4 parser is tried, so an IPv6 literal in an IPv4 rule
                // reaches the throw below.
                if (!v6 && Utils.TryParseAddressOrSubnetV4(value, out uint addrV4, out uint maskV4))
                {
                    yield return CreateConditionSubnetV4(remote, addrV4, maskV4);
                    continue;
                }

                if (v6 && Utils.TryParseAddressOrSubnetV6(value, out byte[]? addrV6, out byte prefixV6))
                {
                    yield return CreateConditionSubnetV6(remote, addrV6, prefixV6);
                    continue;
                }

                throw new ArgumentOutOfRangeException(nameof(values));
            }
        }

        /// <summary>
        /// Resolves the executable path to an application ID through FwpmGetAppIdFromFileName0 and
        /// wraps it as a byte-blob condition on the ALE app-ID field; any nonzero result throws.
        /// </summary>
        private Errata.FwpUClnt.FWPM_FILTER_CONDITION0 CreateConditionExecutable(string processFileName)
        {
            var res = (HRESULT)FwpUClnt.FwpmGetAppIdFromFileName0(processFileName, out var appId);

            if (res != (HRESULT)0)
                throw new WFPException("FwpmGetAppIdFromFileName0", res);

            Errata.FwpUClnt.FWP_BYTE_BLOB byteBlob = new Errata.FwpUClnt.FWP_BYTE_BLOB
            {
                data = new SafeByteArray(appId),
            };

            Errata.FwpUClnt.FWPM_FILTER_CONDITION0 condition = new Errata.FwpUClnt.FWPM_FILTER_CONDITION0
            {
                matchType = FwpUClnt.FWP_MATCH_TYPE.FWP_MATCH_EQUAL,
                fieldKey = FwpUClnt.FWPM_CONDITION_ALE_APP_ID,
                conditionValue = new Errata.FwpUClnt.FWP_CONDITION_VALUE0
                {
                    type = Errata.FwpUClnt.FWP_DATA_TYPE.FWP_BYTE_BLOB_TYPE,
                    byteBlob = byteBlob,
                },
            };

            return condition;
        }

        /// <summary>
        /// Each path is resolved only when enumerated, so a bad path throws from inside AddFilter's
        /// ToArray; a null array yields no conditions.
        /// </summary>
        private IEnumerable<Errata.FwpUClnt.FWPM_FILTER_CONDITION0> CreateConditionsExecutable(string[] processFileNames)
        {
            if (null == processFileNames)
                yield break;

            foreach (var processFileName in processFileNames)
                yield return CreateConditionExecutable(processFileName);
        }

        #endregion Conditions

        #region Filters

        /// <summary>
        /// Requests up to uint.MaxValue entries in one enumeration call and keeps only the keys of
        /// filters owned by this provider. The finally block destroys the enumeration handle when
        /// one was created, on both success and failure.
        /// </summary>
        private Guid[] GetFilterKeys(FwpUClnt.SafeHFWPENG engineHandle)
        {
            HANDLE enumHandle = HANDLE.NULL;
            try
            {
                var res = (HRESULT)Errata.FwpUClnt.FwpmFilterCreateEnumHandle0(engineHandle, IntPtr.Zero, out enumHandle);
                if (HRESULT.S_OK != res) throw new WFPException(nameof(Errata.FwpUClnt.FwpmFilterCreateEnumHandle0), res);

                res = (HRESULT)FwpUClnt.FwpmFilterEnum0(engineHandle, enumHandle, uint.MaxValue, out FwpUClnt.SafeFwpmMem entriesBuffer, out var entriesReturned);
                if (HRESULT.S_OK != res) throw new WFPException(nameof(FwpUClnt.FwpmFilterEnum0), res);

                var ret = new List<Guid>();

                var filters = entriesBuffer.ToArray<Errata.FwpUClnt.FWPM_FILTER0>(entriesReturned);
                foreach (var filter in filters)
                {
                    // Filters with no provider pointer are skipped before the key comparison, so
                    // filters from other providers or with none are never returned.
                    if (filter.providerKey != (GuidPtr)IntPtr.Zero && (Guid?)filter.providerKey == _identifiers.ProviderKey)
                        ret.Add(filter.filterKey);
                }

                // Keys are copied into an array so the caller can delete filters after this method
                // has closed the enumeration handle.
                return ret.ToArray();
            }
            finally
            {
                if (!enumHandle.IsNull)
                {
                    HRESULT res = (HRESULT)FwpUClnt.FwpmFilterDestroyEnumHandle0(engineHandle, enumHandle);
                    if (HRESULT.S_OK != res) throw new WFPException(nameof(FwpUClnt.FwpmFilterDestroyEnumHandle0), res);
                }
            }
        }

        /// <summary>
        /// Besides S_OK, one specific result code is also accepted without throwing; any other code
        /// raises a WFPException.
        /// </summary>
        public void DeleteFilter(FwpUClnt.SafeHFWPENG engineHandle, Guid key)
        {
            var res = (HRESULT)FwpUClnt.FwpmFilterDeleteByKey0(engineHandle, key);
            if (HRESULT.S_OK != res && (HRESULT)0x80320003 != res)
            {
                throw new WFPException(nameof(FwpUClnt.FwpmFilterDeleteByKey0), res);
            }
        }

        /// <summary>
        /// All matching keys are collected first and then deleted one by one; if a delete fails,
        /// the remaining filters stay in place.
        /// </summary>
        public void ClearFilters(FwpUClnt.SafeHFWPENG engineHandle)
        {
            var keys = GetFilterKeys(engineHandle);
            foreach (var key in keys)
                DeleteFilter(engineHandle, key);
        }

        /// <summary>
        /// Inbound IPv4 shortcut: output false and v6 false select the ALE_AUTH_RECV_ACCEPT_V4
        /// layer.
        /// </summary>
        public void AddFilterInV4(FwpUClnt.SafeHFWPENG engineHandle, IWFPRuleIdentifier ruleId, bool permit, Ws2_32.IPPROTO[] protocols = null, string[] localRules = null, string[] remoteRules = null, string[] processExecutables = null)
        {
            AddFilter(engineHandle, ruleId, permit, false, false, protocols, localRules, remoteRules, processExecutables);
        }

        /// <summary>
        /// Outbound IPv4 shortcut: output true and v6 false select the ALE_AUTH_CONNECT_V4 layer.
        /// </summary>
        public void AddFilterOutV4(FwpUClnt.SafeHFWPENG engineHandle, IWFPRuleIdentifier ruleId, bool permit, Ws2_32.IPPROTO[] protocols = null, string[] localRules = null, string[] remoteRules = null, string[] processExecutables = null)
        {
            AddFilter(engineHandle, ruleId, permit, true, false, protocols, localRules, remoteRules, processExecutables);
        }

        public void AddFilter(
            FwpUClnt.SafeHFWPENG engineHandle,
            IWFPRuleIdentifier ruleId,
            bool permit,
            bool output,
            bool v6,
            Ws2_32.IPPROTO[] protocols = null,
            string[] localRules = null,
            string[] remoteRules = null,
            string[] processExecutables = null)
        {
            // A permit flag of true maps to FWP_ACTION_PERMIT and false to FWP_ACTION_BLOCK; no
            // other action is possible through this overload.
            FwpUClnt.FWP_ACTION_TYPE actionType = permit ? FwpUClnt.FWP_ACTION_TYPE.FWP_ACTION_PERMIT : FwpUClnt.FWP_ACTION_TYPE.FWP_ACTION_BLOCK;

            // Direction picks CONNECT (outbound) or RECV_ACCEPT (inbound), and v6 picks the
            // family; for example, output=true and v6=true give ALE_AUTH_CONNECT_V6.
            Guid layerKey = output
                ? v6
                    ? FwpUClnt.FWPM_LAYER_ALE_AUTH_CONNECT_V6
                    : FwpUClnt.FWPM_LAYER_ALE_AUTH_CONNECT_V4
                : v6
                    ? FwpUClnt.FWPM_LAYER_ALE_AUTH_RECV_ACCEPT_V6
                    : FwpUClnt.FWPM_LAYER_ALE_AUTH_RECV_ACCEPT_V4;

            // Conditions are concatenated in the order protocols, local rules, remote rules,
            // executables; all four null gives an empty array and a filter with no conditions.
            // ToArray runs every lazy builder here, outside the try, so parse errors and app-ID
            // failures propagate without AdditionalContent.
            Errata.FwpUClnt.FWPM_FILTER_CONDITION0[] conditions = Enumerable.Empty<Errata.FwpUClnt.FWPM_FILTER_CONDITION0>().ConcatSafe(CreateConditionsProtocol(protocols)).ConcatSafe(CreateConditionsPortOrSubnet(v6, false, localRules)).ConcatSafe(CreateConditionsPortOrSubnet(v6, true, remoteRules)).ConcatSafe(CreateConditionsExecutable(processExecutables)).ToArray();

            try
            {
                AddFilter(engineHandle, ruleId, actionType, layerKey, conditions);
            }
            catch (WFPException e)
            {
                // The rule's inputs are attached to the exception so that a failure reports which
                // rule caused it; null arrays appear as empty arrays.
                var additionalContent = PrepareData(ruleId, permit, output, v6, protocols, localRules, remoteRules, processExecutables);
                e.AdditionalContent = additionalContent;

                // A bare throw rethrows the same exception with its original stack trace and the
                // added content.
                throw;
            }
        }

        /// <summary>
        /// Builds and adds one filter. The filter key comes from the rule identifier, and the
        /// sublayer is derived from the layer, so a layer without a mapping throws before any
        /// engine call. Weight is a uint8 of 1 for permit and 0 for block, which gives permit
        /// filters the higher weight within a sublayer. The filter ID returned by the engine is
        /// discarded, and the struct is returned.
        /// </summary>
        internal Errata.FwpUClnt.FWPM_FILTER0 AddFilter(
            FwpUClnt.SafeHFWPENG engineHandle,
            IWFPRuleIdentifier ruleId,
            FwpUClnt.FWP_ACTION_TYPE actionType,
            Guid layerKey,
            Errata.FwpUClnt.FWPM_FILTER_CONDITION0[] conditions)
        {
            Errata.FwpUClnt.FWPM_FILTER0 filter = new Errata.FwpUClnt.FWPM_FILTER0
            {
                filterKey = ruleId.filterKey,
                layerKey = layerKey,
                subLayerKey = GetSubLayer(layerKey),
                flags = _persistentRules ? FwpUClnt.FWPM_FILTER_FLAG.FWPM_FILTER_FLAG_PERSISTENT : FwpUClnt.FWPM_FILTER_FLAG.FWPM_FILTER_FLAG_NONE,
                action = new Errata.FwpUClnt.FWPM_ACTION0
                {
                    type = actionType,
                    calloutKey = Guid.Empty,
                },
                weight = new Errata.FwpUClnt.FWP_VALUE0
                {
                    type = Errata.FwpUClnt.FWP_DATA_TYPE.FWP_UINT8,
                    uint8 = (byte)(FwpUClnt.FWP_ACTION_TYPE.FWP_ACTION_PERMIT == actionType ? 1 : 0),
                },
                displayData = new FwpUClnt.FWPM_DISPLAY_DATA0
                {
                    name = ruleId.name,
                    description = ruleId.description,
                },
            };
            // Stamps ownership; GetFilterKeys later matches on this key, so filters added here are
            // exactly those ClearFilters can find.
            filter.providerKey.Assign(_identifiers.ProviderKey);

            // The conditions are marshalled into a CoTaskMem buffer that the using declaration
            // frees when the method exits, so it only needs to live across the FwpmFilterAdd0
            // call.
            using var conditionsBuffer = SafeCoTaskMemHandle.CreateFromList(conditions);
            {
                filter.filterCondition = conditionsBuffer;
                // The count must match the buffer built from the same array; a zero-length array
                // gives zero conditions.
                filter.numFilterConditions = (uint)conditions.Length;

                var res = (HRESULT)Errata.FwpUClnt.FwpmFilterAdd0(engineHandle, filter, IntPtr.Zero, out var outputFilterId);
                if (HRESULT.S_OK != res) throw new WFPException(nameof(Errata.FwpUClnt.FwpmFilterAdd0), res);
                return filter;
            }
        }

        #endregion Filters

        #region Providers

        /// <summary>
        /// Registers the provider under the configured key and name, persistent when
        /// _persistentRules is set; one result code besides S_OK is tolerated.
        /// </summary>
        public void AddProvider(FwpUClnt.SafeHFWPENG engineHandle)
        {
            FwpUClnt.FWPM_PROVIDER0 provider = new FwpUClnt.FWPM_PROVIDER0
            {
                providerKey = _identifiers.ProviderKey,
                displayData = new FwpUClnt.FWPM_DISPLAY_DATA0
                {
                    name = _identifiers.ProviderName,
                },
                flags = _persistentRules ? FwpUClnt.FWPM_PROVIDER_FLAG.FWPM_PROVIDER_FLAG_PERSISTENT : 0,
            };

            var res = (HRESULT)FwpUClnt.FwpmProviderAdd0(engineHandle, provider, IntPtr.Zero);
            if (HRESULT.S_OK != res && (HRESULT)0x80320009 != res) throw new WFPException(nameof(FwpUClnt.FwpmProviderAdd0), res);
        }

        /// <summary>
        /// Deletes by the configured provider key; besides S_OK, one specific result code is also
        /// accepted without throwing.
        /// </summary>
        public void DeleteProvider(FwpUClnt.SafeHFWPENG engineHandle)
        {
            var res = (HRESULT)FwpUClnt.FwpmProviderDeleteByKey0(engineHandle, _identifiers.ProviderKey);
            if (HRESULT.S_OK != res && (HRESULT)0x80320005 != res)
            {
                throw new WFPException(nameof(FwpUClnt.FwpmProviderDeleteByKey0), res);
            }
        }

        #endregion Providers

        #region Sublayers

        /// <summary>
        /// A lazy iterator: the enumeration handle is created only when iteration starts, and the
        /// finally block destroys it when iteration ends or the enumerator is disposed. All entries
        /// are fetched in one call and materialized before any is yielded, and only sublayers whose
        /// provider key equals ours are returned.
        /// </summary>
        public IEnumerable<FwpUClnt.FWPM_SUBLAYER0> GetSubLayers(FwpUClnt.SafeHFWPENG engineHandle)
        {
            HANDLE enumHandle = HANDLE.NULL;
            try
            {
                var res = (HRESULT)Errata.FwpUClnt.FwpmSubLayerCreateEnumHandle0(engineHandle, IntPtr.Zero, out enumHandle);
                if (HRESULT.S_OK != res) throw new WFPException(nameof(Errata.FwpUClnt.FwpmSubLayerCreateEnumHandle0), res);

                res = (HRESULT)FwpUClnt.FwpmSubLayerEnum0(engineHandle, enumHandle, uint.MaxValue, out FwpUClnt.SafeFwpmMem entriesBuffer, out var entriesReturned);
                if (HRESULT.S_OK != res) throw new WFPException(nameof(FwpUClnt.FwpmSubLayerEnum0), res);

                var subLayers = entriesBuffer.ToArray<FwpUClnt.FWPM_SUBLAYER0>(entriesReturned);
                foreach (var subLayer in subLayers)
                {
                    // Entries with a null provider pointer are excluded before the comparison, the
                    // same rule used for filters.
                    if (subLayer.providerKey != (GuidPtr)IntPtr.Zero && (Guid?)subLayer.providerKey == _identifiers.ProviderKey)
                        yield return subLayer;
                }
            }
            finally
            {
                if (!enumHandle.IsNull)
                {
                    HRESULT res = (HRESULT)FwpUClnt.FwpmSubLayerDestroyEnumHandle0(engineHandle, enumHandle);
                    if (HRESULT.S_OK != res) throw new WFPException(nameof(FwpUClnt.FwpmSubLayerDestroyEnumHandle0), res);
                }
            }
        }

        /// <summary>
        /// Accepts S_OK or one other specific result code; any other code throws a WFPException.
        /// </summary>
        public void DeleteSubLayer(FwpUClnt.SafeHFWPENG engineHandle, Guid key)
        {
            var res = (HRESULT)FwpUClnt.FwpmSubLayerDeleteByKey0(engineHandle, key);
            if (HRESULT.S_OK != res && (HRESULT)0x80320007 != res)
            {
                throw new WFPException(nameof(FwpUClnt.FwpmSubLayerDeleteByKey0), res);
            }
        }

        /// <summary>
        /// Deletions run while the foreach is still inside the iterator, so the enumeration handle
        /// stays open until the loop finishes; they act on the snapshot already fetched.
        /// </summary>
        public void ClearSubLayers(FwpUClnt.SafeHFWPENG engineHandle)
        {
            var subLayers = GetSubLayers(engineHandle);
            foreach (var subLayer in subLayers)
                DeleteSubLayer(engineHandle, subLayer.subLayerKey);
        }

        /// <summary>
        /// Adds one sublayer for each GUID from GetAllSubLayers, named by the GUID's string form
        /// and stamped with the provider key, so GetSubLayers and ClearSubLayers can find it again.
        /// </summary>
        private void AddSubLayers(FwpUClnt.SafeHFWPENG engineHandle)
        {
            var subLayers = GetAllSubLayers();
            foreach (var subLayer in subLayers)
            {
                FwpUClnt.FWPM_SUBLAYER0 displaySubLayer = new FwpUClnt.FWPM_SUBLAYER0
                {
                    subLayerKey = subLayer,
                    displayData = new FwpUClnt.FWPM_DISPLAY_DATA0
                    {
                        name = subLayer.ToString(),
                    },
                    weight = 0xFFFF,
                    flags = _persistentRules ? FwpUClnt.FWPM_SUBLAYER_FLAG.FWPM_SUBLAYER_FLAG_PERSISTENT : 0,
                };
                displaySubLayer.providerKey.Assign(_identifiers.ProviderKey);
                var res = (HRESULT)FwpUClnt.FwpmSubLayerAdd0(engineHandle, displaySubLayer, IntPtr.Zero);
                // One result code besides S_OK is tolerated; the exception reports the name of
                // FwpmProviderAdd0 rather than the sublayer call.
                if (HRESULT.S_OK != res && (HRESULT)0x80320009 != res) throw new WFPException(nameof(FwpUClnt.FwpmProviderAdd0), res);
            }
        }

        /// <summary>
        /// Returns a fixed list of twelve GUIDs: the ALE connect and receive-accept sublayers plus
        /// the inbound and outbound transport sublayers and their discard variants, each in V4 and
        /// V6.
        /// </summary>
        public IEnumerable<Guid> GetAllSubLayers()
        {
            return new List<Guid>
            {
                _identifiers.SUBLAYER_ALE_AUTH_CONNECT_V4,
                _identifiers.SUBLAYER_ALE_AUTH_CONNECT_V6,
                _identifiers.SUBLAYER_ALE_AUTH_RECV_ACCEPT_V4,
                _identifiers.SUBLAYER_ALE_AUTH_RECV_ACCEPT_V6,
                _identifiers.SUBLAYER_INBOUND_TRANSPORT_V4,
                _identifiers.SUBLAYER_INBOUND_TRANSPORT_V6,
                _identifiers.SUBLAYER_OUTBOUND_TRANSPORT_V4,
                _identifiers.SUBLAYER_OUTBOUND_TRANSPORT_V6,
                _identifiers.SUBLAYER_INBOUND_TRANSPORT_V4_DISCARD,
                _identifiers.SUBLAYER_INBOUND_TRANSPORT_V6_DISCARD,
                _identifiers.SUBLAYER_OUTBOUND_TRANSPORT_V4_DISCARD,
                _identifiers.SUBLAYER_OUTBOUND_TRANSPORT_V6_DISCARD,
            };
        }

        /// <summary>
        /// Maps each of twelve layer GUIDs to its own sublayer by direct comparison; any other
        /// layer throws a plain Exception. The public AddFilter overload only passes the four ALE
        /// layers, but the internal overload accepts any layer key.
        /// </summary>
        public Guid GetSubLayer(Guid layerKey)
        {
            if (layerKey == FwpUClnt.FWPM_LAYER_ALE_AUTH_CONNECT_V4) return _identifiers.SUBLAYER_ALE_AUTH_CONNECT_V4;
            if (layerKey == FwpUClnt.FWPM_LAYER_ALE_AUTH_CONNECT_V6) return _identifiers.SUBLAYER_ALE_AUTH_CONNECT_V6;
            if (layerKey == FwpUClnt.FWPM_LAYER_ALE_AUTH_RECV_ACCEPT_V4) return _identifiers.SUBLAYER_ALE_AUTH_RECV_ACCEPT_V4;
            if (layerKey == FwpUClnt.FWPM_LAYER_ALE_AUTH_RECV_ACCEPT_V6) return _identifiers.SUBLAYER_ALE_AUTH_RECV_ACCEPT_V6;
            if (layerKey == FwpUClnt.FWPM_LAYER_INBOUND_TRANSPORT_V4) return _identifiers.SUBLAYER_INBOUND_TRANSPORT_V4;
            if (layerKey == FwpUClnt.FWPM_LAYER_INBOUND_TRANSPORT_V6) return _identifiers.SUBLAYER_INBOUND_TRANSPORT_V6;
            if (layerKey == FwpUClnt.FWPM_LAYER_OUTBOUND_TRANSPORT_V4) return _identifiers.SUBLAYER_OUTBOUND_TRANSPORT_V4;
            if (layerKey == FwpUClnt.FWPM_LAYER_OUTBOUND_TRANSPORT_V6) return _identifiers.SUBLAYER_OUTBOUND_TRANSPORT_V6;
            if (layerKey == FwpUClnt.FWPM_LAYER_INBOUND_TRANSPORT_V4_DISCARD) return _identifiers.SUBLAYER_INBOUND_TRANSPORT_V4_DISCARD;
            if (layerKey == FwpUClnt.FWPM_LAYER_INBOUND_TRANSPORT_V6_DISCARD) return _identifiers.SUBLAYER_INBOUND_TRANSPORT_V6_DISCARD;
            if (layerKey == FwpUClnt.FWPM_LAYER_OUTBOUND_TRANSPORT_V4_DISCARD) return _identifiers.SUBLAYER_OUTBOUND_TRANSPORT_V4_DISCARD;
            if (layerKey == FwpUClnt.FWPM_LAYER_OUTBOUND_TRANSPORT_V6_DISCARD) return _identifiers.SUBLAYER_OUTBOUND_TRANSPORT_V6_DISCARD;

            throw new Exception($"Sublayer not found for {layerKey}");
        }
        #endregion

        /// <summary>
        /// Each call opens a new engine session; the handle is returned through the out parameter
        /// for the filter and sublayer calls and is owned by the Transaction, which disposes it.
        /// </summary>
        public Transaction BeginTransaction(out FwpUClnt.SafeHFWPENG engineHandle)
        {
            engineHandle = CreateEngine();
            return new Transaction(engineHandle);
        }

        /// <summary>
        /// Builds the diagnostic dictionary attached to a failed filter; null arrays are replaced
        /// with empty ones, so only ruleId can be null among the values.
        /// </summary>
        internal static Dictionary<string, object> PrepareData(
            IWFPRuleIdentifier ruleId,
            bool permit,
            bool output,
            bool v6,
            Ws2_32.IPPROTO[] protocols,
            string[] localRules,
            string[] remoteRules,
            string[] processExecutables)
        {
            var additionalContent = new Dictionary<string, object>
            {
                { "ruleId", ruleId },
                { "permit", permit },
                { "output", output },
                { "v6", v6 },
                { "protocols", protocols ?? Array.Empty<Ws2_32.IPPROTO>() },
                { "localRules", localRules ?? Array.Empty<string>() },
                { "remoteRules", remoteRules ?? Array.Empty<string>() },
                { "processExecutables", processExecutables ?? Array.Empty<string>() },
            };

            return additionalContent;
        }

        /// <summary>
        /// Wraps a single engine transaction. The constructor begins the transaction, and Dispose
        /// commits it when Success was called and aborts it otherwise. The engine handle is
        /// disposed in both cases, so the handle is unusable after the transaction ends.
        /// </summary>
        public class Transaction : IDisposable
        {
            private readonly FwpUClnt.SafeHFWPENG _engineHandle;
            private bool _transactionCreated;
            private bool _transactionSuccessful;

            public Transaction(FwpUClnt.SafeHFWPENG engineHandle)
            {
                _engineHandle = engineHandle;

                var res = (HRESULT)FwpUClnt.FwpmTransactionBegin0(_engineHandle, 0);
                if (HRESULT.S_OK != res) throw new WFPException(nameof(FwpUClnt.FwpmTransactionBegin0), res);

                // Set only after the begin call succeeds; if the begin fails, the constructor
                // throws and no commit or abort is attempted.
                _transactionCreated = true;
            }

            /// <summary>
            /// Safety net when Dispose is never called: the work is committed or aborted according
            /// to _transactionSuccessful, and any failure result is ignored on this path.
            /// </summary>
            ~Transaction()
            {
                Dispose(false);
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            protected virtual void Dispose(bool disposing)
            {
                if (_transactionCreated)
                {
                    if (_transactionSuccessful)
                    {
                        var res = (HRESULT)FwpUClnt.FwpmTransactionCommit0(_engineHandle);
                        // Commit failures throw only from an explicit Dispose; from the finalizer
                        // (disposing false) the result is discarded.
                        if (disposing && HRESULT.S_OK != res) throw new WFPException(nameof(FwpUClnt.FwpmTransactionCommit0), res);
                    }
                    else
                    {
                        var res = (HRESULT)FwpUClnt.FwpmTransactionAbort0(_engineHandle);
                        // Abort is the default outcome, so any code path that skips Success
                        // discards every change made on this handle.
                        if (disposing && HRESULT.S_OK != res) throw new WFPException(nameof(FwpUClnt.FwpmTransactionAbort0), res);
                    }
                    // Cleared so that a second Dispose does not commit or abort again.
                    _transactionCreated = false;
                }

                // The handle is disposed on every Dispose, whether the transaction committed or
                // aborted.
                _engineHandle.Dispose();
            }

            /// <summary>
            /// Must be called before Dispose for the changes to be committed; calling it again has
            /// no further effect.
            /// </summary>
            public void Success()
            {
                _transactionSuccessful = true;
            }
        }
    }
}
