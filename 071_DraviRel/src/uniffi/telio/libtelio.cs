/*
 * Immutable settings records, each paired with a converter that writes the record to a big-endian
 * byte stream and reads it back one field at a time. A converter's Write, Read and AllocationSize
 * walk the fields in the same fixed order. Each field goes to a per-type converter reached through
 * that converter's shared INSTANCE field, and nested or optional fields go through converters for
 * those types. A caller sizes a buffer with AllocationSize and fills it with Write, and the other
 * side rebuilds the record with Read. The three methods must stay in step: adding, removing or
 * reordering a field in one but not the others shifts every later field.
 */
using System.Collections.Generic;

namespace uniffi.telio {


    /// <summary>
    /// Six tuning values grouped into one record. The ulong fields are stored exactly as given, so
    /// any unit or range check belongs to the code that reads them. The record's synthesized
    /// equality compares all six backing fields.
    /// </summary>
    internal record FeatureNurse {
        private readonly ulong _heartbeatInterval;
        private readonly ulong _initialHeartbeatInterval;
        private readonly FeatureQoS? _qos;
        private readonly bool _enableRelayConnData;
        private readonly bool _enableNatTraversalConnData;
        private readonly ulong _stateDurationCap;

        /// <summary>
        /// Each property pairs a getter with an init accessor. Values can be set by the
        /// constructor, an object initializer or a with expression, and cannot change afterwards.
        /// </summary>
        public ulong heartbeatInterval {
            get => _heartbeatInterval;
            init => _heartbeatInterval = value;
        }
        public ulong initialHeartbeatInterval {
            get => _initialHeartbeatInterval;
            init => _initialHeartbeatInterval = value;
        }
        public FeatureQoS? qos {
            get => _qos;
            init => _qos = value;
        }
        public bool enableRelayConnData {
            get => _enableRelayConnData;
            init => _enableRelayConnData = value;
        }
        public bool enableNatTraversalConnData {
            get => _enableNatTraversalConnData;
            init => _enableNatTraversalConnData = value;
        }
        public ulong stateDurationCap {
            get => _stateDurationCap;
            init => _stateDurationCap = value;
        }

        
        /// <summary>
        /// The parameters are in the same order as the arguments Read passes. No value is checked
        /// or defaulted, and a null qos is stored as it is.
        /// </summary>
        public FeatureNurse(ulong heartbeatInterval, ulong initialHeartbeatInterval, FeatureQoS? qos, bool enableRelayConnData, bool enableNatTraversalConnData, ulong stateDurationCap
        ) {
            _heartbeatInterval = heartbeatInterval;
            _initialHeartbeatInterval = initialHeartbeatInterval;
            _qos = qos;
            _enableRelayConnData = enableRelayConnData;
            _enableNatTraversalConnData = enableNatTraversalConnData;
            _stateDurationCap = stateDurationCap;
            
        }

        /// <summary>
        /// Supports positional deconstruction such as var (a, b, c, d, e, f) = nurse. The out
        /// parameters follow constructor order, so the values can be passed straight back into the
        /// constructor.
        /// </summary>
        public void Deconstruct(out ulong heartbeatInterval, out ulong initialHeartbeatInterval, out FeatureQoS? qos, out bool enableRelayConnData, out bool enableNatTraversalConnData, out ulong stateDurationCap) {
            heartbeatInterval = this.heartbeatInterval;
            initialHeartbeatInterval = this.initialHeartbeatInterval;
            qos = this.qos;
            enableRelayConnData = this.enableRelayConnData;
            enableNatTraversalConnData = this.enableNatTraversalConnData;
            stateDurationCap = this.stateDurationCap;
        }
        
        
    }
    /// <summary>
    /// Stream layout is heartbeatInterval, initialHeartbeatInterval, qos, enableRelayConnData,
    /// enableNatTraversalConnData, stateDurationCap. Read, Write and AllocationSize all depend on
    /// this order.
    /// </summary>
    internal class FfiConverterTypeFeatureNurse: FfiConverterRustBuffer<FeatureNurse> {
        /// <summary>
        /// A single shared converter. Code in this file reaches every converter through its
        /// INSTANCE field, and this one is exposed the same way.
        /// </summary>
        public static FfiConverterTypeFeatureNurse INSTANCE = new FfiConverterTypeFeatureNurse();

        /// <summary>
        /// C# evaluates constructor arguments from left to right, so each Read call takes the next
        /// field from the stream in declaration order. Swapping two lines would load one field's
        /// bytes into another field.
        /// </summary>
        public override FeatureNurse Read(BigEndianStream stream) {
            return new FeatureNurse(
                FfiConverterUInt64.INSTANCE.Read(stream),
                FfiConverterUInt64.INSTANCE.Read(stream),
                FfiConverterOptionalTypeFeatureQoS.INSTANCE.Read(stream),
                FfiConverterBoolean.INSTANCE.Read(stream),
                FfiConverterBoolean.INSTANCE.Read(stream),
                FfiConverterUInt64.INSTANCE.Read(stream)
            );
        }

        /// <summary>
        /// The size is the sum of each field's size as reported by its converter for this value. If
        /// a UInt64 reports 8 and a Boolean reports 1, the fixed part is 8 + 8 + 1 + 1 + 8 = 26,
        /// plus whatever the optional QoS converter reports for qos.
        /// </summary>
        public override int AllocationSize(FeatureNurse value) {
            return 
                FfiConverterUInt64.INSTANCE.AllocationSize(value.heartbeatInterval) +
                FfiConverterUInt64.INSTANCE.AllocationSize(value.initialHeartbeatInterval) +
                FfiConverterOptionalTypeFeatureQoS.INSTANCE.AllocationSize(value.qos) +
                FfiConverterBoolean.INSTANCE.AllocationSize(value.enableRelayConnData) +
                FfiConverterBoolean.INSTANCE.AllocationSize(value.enableNatTraversalConnData) +
                FfiConverterUInt64.INSTANCE.AllocationSize(value.stateDurationCap);
        }

        /// <summary>
        /// Writes in exactly the order Read consumes. No field names are written, so the reader
        /// relies only on position.
        /// </summary>
        public override void Write(FeatureNurse value, BigEndianStream stream) {
            FfiConverterUInt64.INSTANCE.Write(value.heartbeatInterval, stream);
            FfiConverterUInt64.INSTANCE.Write(value.initialHeartbeatInterval, stream);
            FfiConverterOptionalTypeFeatureQoS.INSTANCE.Write(value.qos, stream);
            FfiConverterBoolean.INSTANCE.Write(value.enableRelayConnData, stream);
            FfiConverterBoolean.INSTANCE.Write(value.enableNatTraversalConnData, stream);
            FfiConverterUInt64.INSTANCE.Write(value.stateDurationCap, stream);
        }
    }



    /// <summary>
    /// Holds a list of PathType and one optional PathType. Record equality compares the priority
    /// field by reference, because List&lt;T&gt; does not override Equals. Two records built from
    /// separate lists with the same items are therefore unequal, and a with expression gives the
    /// copy the same list instance.
    /// </summary>
    internal record FeaturePaths {
        private readonly List<PathType> _priority;
        private readonly PathType? _force;

        /// <summary>
        /// The list itself is returned, not a copy. Items added or removed through priority after
        /// construction show up in every record that shares the list, and Write sends them.
        /// </summary>
        public List<PathType> priority {
            get => _priority;
            init => _priority = value;
        }
        public PathType? force {
            get => _force;
            init => _force = value;
        }

        
        /// <summary>
        /// Stores the caller's list without copying it, and a null list is not rejected here.
        /// </summary>
        public FeaturePaths(List<PathType> priority, PathType? force
        ) {
            _priority = priority;
            _force = force;
            
        }

        public void Deconstruct(out List<PathType> priority, out PathType? force) {
            priority = this.priority;
            force = this.force;
        }
        
        
    }
    internal class FfiConverterTypeFeaturePaths: FfiConverterRustBuffer<FeaturePaths> {
        public static FfiConverterTypeFeaturePaths INSTANCE = new FfiConverterTypeFeaturePaths();

        /// <summary>
        /// Reads the sequence first and the optional force value second. Write and AllocationSize
        /// keep the same two-step order.
        /// </summary>
        public override FeaturePaths Read(BigEndianStream stream) {
            return new FeaturePaths(
                FfiConverterSequenceTypePathType.INSTANCE.Read(stream),
                FfiConverterOptionalTypePathType.INSTANCE.Read(stream)
            );
        }

        /// <summary>
        /// Adds the size the sequence converter reports for this list to the size the optional
        /// converter reports for this force value.
        /// </summary>
        public override int AllocationSize(FeaturePaths value) {
            return 
                FfiConverterSequenceTypePathType.INSTANCE.AllocationSize(value.priority) +
                FfiConverterOptionalTypePathType.INSTANCE.AllocationSize(value.force);
        }

        public override void Write(FeaturePaths value, BigEndianStream stream) {
            FfiConverterSequenceTypePathType.INSTANCE.Write(value.priority, stream);
            FfiConverterOptionalTypePathType.INSTANCE.Write(value.force, stream);
        }
    }



    /// <summary>
    /// Four keepalive values, of which only direct is required. The other three are
    /// Nullable&lt;uint&gt;, so null marks a value as absent rather than zero. A record with vpn =
    /// 0 is not equal to one with vpn = null.
    /// </summary>
    internal record FeaturePersistentKeepalive {
        private readonly uint? _vpn;
        private readonly uint _direct;
        private readonly uint? _proxying;
        private readonly uint? _stun;

        public uint? vpn {
            get => _vpn;
            init => _vpn = value;
        }
        public uint direct {
            get => _direct;
            init => _direct = value;
        }
        public uint? proxying {
            get => _proxying;
            init => _proxying = value;
        }
        public uint? stun {
            get => _stun;
            init => _stun = value;
        }

        
        public FeaturePersistentKeepalive(uint? vpn, uint direct, uint? proxying, uint? stun
        ) {
            _vpn = vpn;
            _direct = direct;
            _proxying = proxying;
            _stun = stun;
            
        }

        public void Deconstruct(out uint? vpn, out uint direct, out uint? proxying, out uint? stun) {
            vpn = this.vpn;
            direct = this.direct;
            proxying = this.proxying;
            stun = this.stun;
        }
        
        
    }
    internal class FfiConverterTypeFeaturePersistentKeepalive: FfiConverterRustBuffer<FeaturePersistentKeepalive> {
        public static FfiConverterTypeFeaturePersistentKeepalive INSTANCE = new FfiConverterTypeFeaturePersistentKeepalive();

        /// <summary>
        /// The reads go optional, plain, optional, optional. direct is the only field read without
        /// an optional wrapper, so its second position here must match the second Write call.
        /// </summary>
        public override FeaturePersistentKeepalive Read(BigEndianStream stream) {
            return new FeaturePersistentKeepalive(
                FfiConverterOptionalUInt32.INSTANCE.Read(stream),
                FfiConverterUInt32.INSTANCE.Read(stream),
                FfiConverterOptionalUInt32.INSTANCE.Read(stream),
                FfiConverterOptionalUInt32.INSTANCE.Read(stream)
            );
        }

        /// <summary>
        /// If a UInt32 reports 4, direct always adds 4. Each nullable field adds whatever
        /// FfiConverterOptionalUInt32 reports for null or for a value, so the total can differ
        /// between records.
        /// </summary>
        public override int AllocationSize(FeaturePersistentKeepalive value) {
            return 
                FfiConverterOptionalUInt32.INSTANCE.AllocationSize(value.vpn) +
                FfiConverterUInt32.INSTANCE.AllocationSize(value.direct) +
                FfiConverterOptionalUInt32.INSTANCE.AllocationSize(value.proxying) +
                FfiConverterOptionalUInt32.INSTANCE.AllocationSize(value.stun);
        }

        /// <summary>
        /// Same field order as Read: vpn, direct, proxying, stun.
        /// </summary>
        public override void Write(FeaturePersistentKeepalive value, BigEndianStream stream) {
            FfiConverterOptionalUInt32.INSTANCE.Write(value.vpn, stream);
            FfiConverterUInt32.INSTANCE.Write(value.direct, stream);
            FfiConverterOptionalUInt32.INSTANCE.Write(value.proxying, stream);
            FfiConverterOptionalUInt32.INSTANCE.Write(value.stun, stream);
        }
    }



    /// <summary>
    /// Two required uint periods. Nothing here ties them together, so the period after a state
    /// change may be larger than, smaller than or equal to the regular one.
    /// </summary>
    internal record FeaturePolling {
        private readonly uint _wireguardPollingPeriod;
        private readonly uint _wireguardPollingPeriodAfterStateChange;

        public uint wireguardPollingPeriod {
            get => _wireguardPollingPeriod;
            init => _wireguardPollingPeriod = value;
        }
        public uint wireguardPollingPeriodAfterStateChange {
            get => _wireguardPollingPeriodAfterStateChange;
            init => _wireguardPollingPeriodAfterStateChange = value;
        }

        
        public FeaturePolling(uint wireguardPollingPeriod, uint wireguardPollingPeriodAfterStateChange
        ) {
            _wireguardPollingPeriod = wireguardPollingPeriod;
            _wireguardPollingPeriodAfterStateChange = wireguardPollingPeriodAfterStateChange;
            
        }

        public void Deconstruct(out uint wireguardPollingPeriod, out uint wireguardPollingPeriodAfterStateChange) {
            wireguardPollingPeriod = this.wireguardPollingPeriod;
            wireguardPollingPeriodAfterStateChange = this.wireguardPollingPeriodAfterStateChange;
        }
        
        
    }
    internal class FfiConverterTypeFeaturePolling: FfiConverterRustBuffer<FeaturePolling> {
        public static FfiConverterTypeFeaturePolling INSTANCE = new FfiConverterTypeFeaturePolling();

        /// <summary>
        /// Reads wireguardPollingPeriod first and wireguardPollingPeriodAfterStateChange second,
        /// matching Write.
        /// </summary>
        public override FeaturePolling Read(BigEndianStream stream) {
            return new FeaturePolling(
                FfiConverterUInt32.INSTANCE.Read(stream),
                FfiConverterUInt32.INSTANCE.Read(stream)
            );
        }

        /// <summary>
        /// Neither field is optional, so if each UInt32 reports 4, every FeaturePolling sizes to 4
        /// + 4 = 8.
        /// </summary>
        public override int AllocationSize(FeaturePolling value) {
            return 
                FfiConverterUInt32.INSTANCE.AllocationSize(value.wireguardPollingPeriod) +
                FfiConverterUInt32.INSTANCE.AllocationSize(value.wireguardPollingPeriodAfterStateChange);
        }

        public override void Write(FeaturePolling value, BigEndianStream stream) {
            FfiConverterUInt32.INSTANCE.Write(value.wireguardPollingPeriod, stream);
            FfiConverterUInt32.INSTANCE.Write(value.wireguardPollingPeriodAfterStateChange, stream);
        }
    }



    /// <summary>
    /// Three required uint values. version is stored like any other number and is not checked
    /// against any set of allowed values.
    /// </summary>
    internal record FeaturePostQuantumVpn {
        private readonly uint _handshakeRetryIntervalS;
        private readonly uint _rekeyIntervalS;
        private readonly uint _version;

        public uint handshakeRetryIntervalS {
            get => _handshakeRetryIntervalS;
            init => _handshakeRetryIntervalS = value;
        }
        public uint rekeyIntervalS {
            get => _rekeyIntervalS;
            init => _rekeyIntervalS = value;
        }
        public uint version {
            get => _version;
            init => _version = value;
        }

        
        public FeaturePostQuantumVpn(uint handshakeRetryIntervalS, uint rekeyIntervalS, uint version
        ) {
            _handshakeRetryIntervalS = handshakeRetryIntervalS;
            _rekeyIntervalS = rekeyIntervalS;
            _version = version;
            
        }

        public void Deconstruct(out uint handshakeRetryIntervalS, out uint rekeyIntervalS, out uint version) {
            handshakeRetryIntervalS = this.handshakeRetryIntervalS;
            rekeyIntervalS = this.rekeyIntervalS;
            version = this.version;
        }
        
        
    }
    /// <summary>
    /// The converter name spells the type PostQuantumVPN while the record is FeaturePostQuantumVpn.
    /// Any reference to the converter must use its name as written.
    /// </summary>
    internal class FfiConverterTypeFeaturePostQuantumVPN: FfiConverterRustBuffer<FeaturePostQuantumVpn> {
        public static FfiConverterTypeFeaturePostQuantumVPN INSTANCE = new FfiConverterTypeFeaturePostQuantumVPN();

        /// <summary>
        /// Constructor arguments are evaluated from left to right, so the three reads give
        /// handshakeRetryIntervalS, rekeyIntervalS and version in that order.
        /// </summary>
        public override FeaturePostQuantumVpn Read(BigEndianStream stream) {
            return new FeaturePostQuantumVpn(
                FfiConverterUInt32.INSTANCE.Read(stream),
                FfiConverterUInt32.INSTANCE.Read(stream),
                FfiConverterUInt32.INSTANCE.Read(stream)
            );
        }

        /// <summary>
        /// All three fields are fixed-width uint, so if a UInt32 reports 4, every value sizes to 4
        /// + 4 + 4 = 12.
        /// </summary>
        public override int AllocationSize(FeaturePostQuantumVpn value) {
            return 
                FfiConverterUInt32.INSTANCE.AllocationSize(value.handshakeRetryIntervalS) +
                FfiConverterUInt32.INSTANCE.AllocationSize(value.rekeyIntervalS) +
                FfiConverterUInt32.INSTANCE.AllocationSize(value.version);
        }

        /// <summary>
        /// The order handshakeRetryIntervalS, rekeyIntervalS, version matches Read. Reordering
        /// these calls without changing Read would swap the retry and rekey intervals on the
        /// reading side.
        /// </summary>
        public override void Write(FeaturePostQuantumVpn value, BigEndianStream stream) {
            FfiConverterUInt32.INSTANCE.Write(value.handshakeRetryIntervalS, stream);
            FfiConverterUInt32.INSTANCE.Write(value.rekeyIntervalS, stream);
            FfiConverterUInt32.INSTANCE.Write(value.version, stream);
        }
    }


}
