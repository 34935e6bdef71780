/*
 * Defines four feature settings as immutable records, each with a converter that turns it into and
 * out of a big-endian byte stream. Each record keeps its values in readonly fields behind
 * init-only properties. It spells out the record members itself: equality, hashing, printing,
 * copying and deconstruction. Each converter handles the fields in declaration order: Read
 * consumes them, AllocationSize adds up their sizes, and Write emits them. The stream carries no
 * field names, so Read, AllocationSize and Write must list fields in the same order and with the
 * same converters. FeatureWireguard also nests two other feature records and three optional
 * unsigned integers.
 */
namespace uniffi.telio {

// The record for Feature QoS
internal record FeatureQoS : System.IEquatable<FeatureQoS> {
    /// <summary>
    /// Backing fields are readonly, so after construction only the init accessors below can replace
    /// them, and only during object initialization or a with-expression.
    /// </summary>
    private readonly ulong _rttInterval;
    private readonly uint _rttTries;
    private readonly System.Collections.Generic.List<RttType> _rttTypes;
    private readonly uint _buckets;
    /// <summary>
    /// Stores the arguments as given, with no range or null checks; the list reference is kept
    /// rather than copied, so later changes to the caller's list show through this record.
    /// </summary>
    public FeatureQoS(
        ulong rttInterval, 
        uint rttTries, 
        System.Collections.Generic.List<RttType> rttTypes, 
        uint buckets) {
        
        this._rttInterval = rttInterval;
        this._rttTries = rttTries;
        this._rttTypes = rttTypes;
        this._buckets = buckets;
    }
    
    /// <summary>
    /// Feeds both Equals and GetHashCode, so an instance of a derived record with the same field
    /// values never compares equal to a plain FeatureQoS.
    /// </summary>
    protected virtual System.Type EqualityContract { get { return typeof(FeatureQoS); } }

    /// <summary>
    /// Each init accessor writes straight to its readonly backing field, which is what lets a
    /// with-expression change one property on the fresh copy.
    /// </summary>
    public ulong rttInterval { get => _rttInterval; init => _rttInterval = value; }
    public uint rttTries { get => _rttTries; init => _rttTries = value; }
    public System.Collections.Generic.List<RttType> rttTypes { get => _rttTypes; init => _rttTypes = value; }
    public uint buckets { get => _buckets; init => _buckets = value; }

    /// <summary>
    /// Builds text like "FeatureQoS { rttInterval = 5, rttTries = 3, rttTypes = ..., buckets = 4
    /// }"; the space before the closing brace is added only because PrintMembers reports that it
    /// wrote something.
    /// </summary>
    public override string ToString()
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        stringBuilder.Append("FeatureQoS");
        stringBuilder.Append(" { ");
        if (PrintMembers(stringBuilder))
        {
            stringBuilder.Append(' ');
        }
        stringBuilder.Append('}');
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Returns true to tell ToString that members were written; the stack check throws
    /// InsufficientExecutionStackException instead of letting a deep call overflow.
    /// </summary>
    protected virtual bool PrintMembers(System.Text.StringBuilder builder) {
        // Rust functions have no stack guarantees, dynamically check to be safe
        // https://github.com/rust-lang/rust/issues/109266
        System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append("rttInterval = ");
        builder.Append(rttInterval.ToString());
        builder.Append(", rttTries = ");
        builder.Append(rttTries.ToString());
        builder.Append(", rttTypes = ");
        // The cast selects the object overload, which appends the list's ToString result; List
        // does not override it, so this prints the list's type name rather than its elements.
        builder.Append((object) rttTypes);
        builder.Append(", buckets = ");
        builder.Append(buckets.ToString());
        return true;
    }

    /// <summary>
    /// Starts from the contract's hash, then for each field multiplies the running value by
    /// -1521134295 and adds that field's hash; the products overflow routinely, so this depends on
    /// unchecked arithmetic, and equal records give equal hashes because the same fields feed both
    /// methods.
    /// </summary>
    public override int GetHashCode() {
        return (((System.Collections.Generic.EqualityComparer<System.Type>.Default.GetHashCode(((FeatureQoS)this).EqualityContract) * -1521134295 + System.Collections.Generic.EqualityComparer<ulong>.Default.GetHashCode(this._rttInterval)) * -1521134295 + System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(this._rttTries)) * -1521134295 + System.Collections.Generic.EqualityComparer<System.Collections.Generic.List<RttType>>.Default.GetHashCode(this._rttTypes)) * -1521134295 + System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(this._buckets);
    }

    /// <summary>
    /// Same reference returns true at once; otherwise other must be non-null, have the same
    /// contract, and match field by field, stopping at the first difference.
    /// </summary>
    public virtual bool Equals(FeatureQoS other) {
        return (object)this == (object)other || (
            (object)other != null &&
            ((FeatureQoS)this).EqualityContract == other.EqualityContract &&
            System.Collections.Generic.EqualityComparer<ulong>.Default.Equals(this._rttInterval, other._rttInterval) &&
            System.Collections.Generic.EqualityComparer<uint>.Default.Equals(this._rttTries, other._rttTries) &&
            System.Collections.Generic.EqualityComparer<System.Collections.Generic.List<RttType>>.Default.Equals(this._rttTypes, other._rttTypes) &&
            System.Collections.Generic.EqualityComparer<uint>.Default.Equals(this._buckets, other._buckets));
    }

    // Copy constructor.
    protected FeatureQoS(FeatureQoS original)
    {
        // Shallow copy used by with-expressions: the clone shares the same rttTypes list object,
        // so mutating the list through either record affects both.
        _rttInterval = original._rttInterval;
        _rttTries = original._rttTries;
        _rttTypes = original._rttTypes;
        _buckets = original._buckets;
    }
    // Deconstruction.
    public void Deconstruct(out ulong rttInterval, out uint rttTries, out System.Collections.Generic.List<RttType> rttTypes, out uint buckets) {
        // Outputs follow constructor order, so var (interval, tries, types, buckets) = qos
        // recovers exactly what was passed in.
        rttInterval = this.rttInterval;
        rttTries = this.rttTries;
        rttTypes = this.rttTypes;
        buckets = this.buckets;
    }
}


/// <summary>
/// Converts FeatureQoS for the Rust side; other converters reach it through the shared INSTANCE
/// rather than creating their own.
/// </summary>
internal class FfiConverterTypeFeatureQoS: FfiConverterRustBuffer<FeatureQoS> {
    public static FfiConverterTypeFeatureQoS INSTANCE = new FfiConverterTypeFeatureQoS();

    /// <summary>
    /// C# evaluates arguments left to right, so the stream is consumed as rttInterval, rttTries,
    /// rttTypes, buckets, the same order Write uses; reordering these calls would misread every
    /// later field.
    /// </summary>
    public override FeatureQoS Read(BigEndianStream stream) {
        return new FeatureQoS(
            FfiConverterUInt64.INSTANCE.Read(stream),
            FfiConverterUInt32.INSTANCE.Read(stream),
            FfiConverterSequenceTypeRttType.INSTANCE.Read(stream),
            FfiConverterUInt32.INSTANCE.Read(stream)
        );
    }

    /// <summary>
    /// Adds each field converter's size for the same four fields Write emits, so the total matches
    /// the number of bytes Write produces for this value.
    /// </summary>
    public override int AllocationSize(FeatureQoS value) {
        return 
            FfiConverterUInt64.INSTANCE.AllocationSize(value.rttInterval) +
            FfiConverterUInt32.INSTANCE.AllocationSize(value.rttTries) +
            FfiConverterSequenceTypeRttType.INSTANCE.AllocationSize(value.rttTypes) +
            FfiConverterUInt32.INSTANCE.AllocationSize(value.buckets);
    }

    /// <summary>
    /// Order must match Read exactly, because the reader relies on position alone to tell the
    /// fields apart.
    /// </summary>
    public override void Write(FeatureQoS value, BigEndianStream stream) {
            FfiConverterUInt64.INSTANCE.Write(value.rttInterval, stream);
            FfiConverterUInt32.INSTANCE.Write(value.rttTries, stream);
            FfiConverterSequenceTypeRttType.INSTANCE.Write(value.rttTypes, stream);
            FfiConverterUInt32.INSTANCE.Write(value.buckets, stream);
    }
}


// The record for Feature SkipUnresponsivePeers
internal record FeatureSkipUnresponsivePeers : System.IEquatable<FeatureSkipUnresponsivePeers> {
    /// <summary>
    /// Single setting for skipping peers, carried as an unsigned 64-bit value.
    /// </summary>
    private readonly ulong _noRxThresholdSecs;
    /// <summary>
    /// Accepts any value, zero included; no range is enforced here.
    /// </summary>
    public FeatureSkipUnresponsivePeers(
        ulong noRxThresholdSecs) {
        
        this._noRxThresholdSecs = noRxThresholdSecs;
    }
    
    /// <summary>
    /// Included in equality and hashing so that a derived record type never equals this one.
    /// </summary>
    protected virtual System.Type EqualityContract { get { return typeof(FeatureSkipUnresponsivePeers); } }

    /// <summary>
    /// Init-only, so a changed threshold needs a new instance, for example old with {
    /// noRxThresholdSecs = 30 }.
    /// </summary>
    public ulong noRxThresholdSecs { get => _noRxThresholdSecs; init => _noRxThresholdSecs = value; }

    /// <summary>
    /// Produces text like "FeatureSkipUnresponsivePeers { noRxThresholdSecs = 30 }".
    /// </summary>
    public override string ToString()
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        stringBuilder.Append("FeatureSkipUnresponsivePeers");
        stringBuilder.Append(" { ");
        if (PrintMembers(stringBuilder))
        {
            stringBuilder.Append(' ');
        }
        stringBuilder.Append('}');
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Writes the one member and returns true, which tells ToString to add the space before the
    /// closing brace.
    /// </summary>
    protected virtual bool PrintMembers(System.Text.StringBuilder builder) {
        // Rust functions have no stack guarantees, dynamically check to be safe
        // https://github.com/rust-lang/rust/issues/109266
        System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append("noRxThresholdSecs = ");
        builder.Append(noRxThresholdSecs.ToString());
        return true;
    }

    /// <summary>
    /// One combining step: the contract's hash times -1521134295, plus the threshold's hash.
    /// </summary>
    public override int GetHashCode() {
        return System.Collections.Generic.EqualityComparer<System.Type>.Default.GetHashCode(((FeatureSkipUnresponsivePeers)this).EqualityContract) * -1521134295 + System.Collections.Generic.EqualityComparer<ulong>.Default.GetHashCode(this._noRxThresholdSecs);
    }

    /// <summary>
    /// Equal when same reference, or when other is non-null, has the same contract and holds the
    /// same threshold.
    /// </summary>
    public virtual bool Equals(FeatureSkipUnresponsivePeers other) {
        return (object)this == (object)other || (
            (object)other != null &&
            ((FeatureSkipUnresponsivePeers)this).EqualityContract == other.EqualityContract &&
            System.Collections.Generic.EqualityComparer<ulong>.Default.Equals(this._noRxThresholdSecs, other._noRxThresholdSecs));
    }

    // Copy constructor.
    protected FeatureSkipUnresponsivePeers(FeatureSkipUnresponsivePeers original)
    {
        // Copy step behind with-expressions; the single value field is copied directly.
        _noRxThresholdSecs = original._noRxThresholdSecs;
    }
    // Deconstruction.
    public void Deconstruct(out ulong noRxThresholdSecs) {
        // Lets callers write var (secs) = record, in the order the constructor takes.
        noRxThresholdSecs = this.noRxThresholdSecs;
    }
}


/// <summary>
/// Serializer for the one-field record, reached through the shared INSTANCE.
/// </summary>
internal class FfiConverterTypeFeatureSkipUnresponsivePeers: FfiConverterRustBuffer<FeatureSkipUnresponsivePeers> {
    public static FfiConverterTypeFeatureSkipUnresponsivePeers INSTANCE = new FfiConverterTypeFeatureSkipUnresponsivePeers();

    /// <summary>
    /// Reads one unsigned 64-bit value and wraps it; Write must emit exactly that one value.
    /// </summary>
    public override FeatureSkipUnresponsivePeers Read(BigEndianStream stream) {
        return new FeatureSkipUnresponsivePeers(
            FfiConverterUInt64.INSTANCE.Read(stream)
        );
    }

    /// <summary>
    /// Size is just that of the single 64-bit field.
    /// </summary>
    public override int AllocationSize(FeatureSkipUnresponsivePeers value) {
        return 
            FfiConverterUInt64.INSTANCE.AllocationSize(value.noRxThresholdSecs);
    }

    /// <summary>
    /// Emits the one field; mirrors Read.
    /// </summary>
    public override void Write(FeatureSkipUnresponsivePeers value, BigEndianStream stream) {
            FfiConverterUInt64.INSTANCE.Write(value.noRxThresholdSecs, stream);
    }
}


// The record for Feature Upnp
internal record FeatureUpnp : System.IEquatable<FeatureUpnp> {
    /// <summary>
    /// Lease duration kept as an unsigned 32-bit value.
    /// </summary>
    private readonly uint _leaseDurationS;
    /// <summary>
    /// No check on the value, so zero is stored as given.
    /// </summary>
    public FeatureUpnp(
        uint leaseDurationS) {
        
        this._leaseDurationS = leaseDurationS;
    }
    
    /// <summary>
    /// Keeps equality and hashing from matching instances of a derived type.
    /// </summary>
    protected virtual System.Type EqualityContract { get { return typeof(FeatureUpnp); } }

    /// <summary>
    /// Init-only; change it through a with-expression on a new copy.
    /// </summary>
    public uint leaseDurationS { get => _leaseDurationS; init => _leaseDurationS = value; }

    /// <summary>
    /// Produces text like "FeatureUpnp { leaseDurationS = 3600 }".
    /// </summary>
    public override string ToString()
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        stringBuilder.Append("FeatureUpnp");
        stringBuilder.Append(" { ");
        if (PrintMembers(stringBuilder))
        {
            stringBuilder.Append(' ');
        }
        stringBuilder.Append('}');
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Writes the lease field and returns true so ToString adds the trailing space.
    /// </summary>
    protected virtual bool PrintMembers(System.Text.StringBuilder builder) {
        // Rust functions have no stack guarantees, dynamically check to be safe
        // https://github.com/rust-lang/rust/issues/109266
        System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append("leaseDurationS = ");
        builder.Append(leaseDurationS.ToString());
        return true;
    }

    public override int GetHashCode() {
        // Combines the contract hash and the lease hash with the same multiplier as the other
        // records.
        return System.Collections.Generic.EqualityComparer<System.Type>.Default.GetHashCode(((FeatureUpnp)this).EqualityContract) * -1521134295 + System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(this._leaseDurationS);
    }

    public virtual bool Equals(FeatureUpnp other) {
        // Reference shortcut first, then null, contract and lease comparison.
        return (object)this == (object)other || (
            (object)other != null &&
            ((FeatureUpnp)this).EqualityContract == other.EqualityContract &&
            System.Collections.Generic.EqualityComparer<uint>.Default.Equals(this._leaseDurationS, other._leaseDurationS));
    }

    // Copy constructor.
    protected FeatureUpnp(FeatureUpnp original)
    {
        // Copy step used by with-expressions.
        _leaseDurationS = original._leaseDurationS;
    }
    // Deconstruction.
    public void Deconstruct(out uint leaseDurationS) {
        // Single-output deconstruction in constructor order.
        leaseDurationS = this.leaseDurationS;
    }
}


/// <summary>
/// Serializer for the UPnP record, reached through the shared INSTANCE.
/// </summary>
internal class FfiConverterTypeFeatureUpnp: FfiConverterRustBuffer<FeatureUpnp> {
    public static FfiConverterTypeFeatureUpnp INSTANCE = new FfiConverterTypeFeatureUpnp();

    /// <summary>
    /// Reads one unsigned 32-bit value; must stay in step with Write.
    /// </summary>
    public override FeatureUpnp Read(BigEndianStream stream) {
        return new FeatureUpnp(
            FfiConverterUInt32.INSTANCE.Read(stream)
        );
    }

    /// <summary>
    /// Size is that of the one 32-bit field.
    /// </summary>
    public override int AllocationSize(FeatureUpnp value) {
        return 
            FfiConverterUInt32.INSTANCE.AllocationSize(value.leaseDurationS);
    }

    /// <summary>
    /// Emits the lease value; mirrors Read.
    /// </summary>
    public override void Write(FeatureUpnp value, BigEndianStream stream) {
            FfiConverterUInt32.INSTANCE.Write(value.leaseDurationS, stream);
    }
}


// The record for Feature Wireguard
internal record FeatureWireguard : System.IEquatable<FeatureWireguard> {
    /// <summary>
    /// Two nested feature records, a flag, and three optional sizes, where null stands for no
    /// value.
    /// </summary>
    private readonly FeaturePersistentKeepalive _persistentKeepalive;
    private readonly FeaturePolling _polling;
    private readonly bool _enableDynamicWgNtControl;
    private readonly uint? _sktBufferSize;
    private readonly uint? _interThreadChannelSize;
    private readonly uint? _maxInterThreadBatchedPkts;
    /// <summary>
    /// Stores every argument unchanged; the nested records are kept by reference, with no null or
    /// range checks.
    /// </summary>
    public FeatureWireguard(
        FeaturePersistentKeepalive persistentKeepalive, 
        FeaturePolling polling, 
        bool enableDynamicWgNtControl, 
        uint? sktBufferSize, 
        uint? interThreadChannelSize, 
        uint? maxInterThreadBatchedPkts) {
        
        this._persistentKeepalive = persistentKeepalive;
        this._polling = polling;
        this._enableDynamicWgNtControl = enableDynamicWgNtControl;
        this._sktBufferSize = sktBufferSize;
        this._interThreadChannelSize = interThreadChannelSize;
        this._maxInterThreadBatchedPkts = maxInterThreadBatchedPkts;
    }
    
    /// <summary>
    /// Included in equality and hashing so derived records are never equal to this type.
    /// </summary>
    protected virtual System.Type EqualityContract { get { return typeof(FeatureWireguard); } }

    /// <summary>
    /// Equality on these two properties uses the nested types' own Equals.
    /// </summary>
    public FeaturePersistentKeepalive persistentKeepalive { get => _persistentKeepalive; init => _persistentKeepalive = value; }
    public FeaturePolling polling { get => _polling; init => _polling = value; }
    public bool enableDynamicWgNtControl { get => _enableDynamicWgNtControl; init => _enableDynamicWgNtControl = value; }
    /// <summary>
    /// For the three optional sizes, null and a value are different states: null equals only null,
    /// and 0 is a real value.
    /// </summary>
    public uint? sktBufferSize { get => _sktBufferSize; init => _sktBufferSize = value; }
    public uint? interThreadChannelSize { get => _interThreadChannelSize; init => _interThreadChannelSize = value; }
    public uint? maxInterThreadBatchedPkts { get => _maxInterThreadBatchedPkts; init => _maxInterThreadBatchedPkts = value; }

    public override string ToString()
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        stringBuilder.Append("FeatureWireguard");
        stringBuilder.Append(" { ");
        if (PrintMembers(stringBuilder))
        {
            stringBuilder.Append(' ');
        }
        stringBuilder.Append('}');
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Nested records are appended through their own ToString; a null optional prints as an empty
    /// string, giving text like "sktBufferSize = , ...".
    /// </summary>
    protected virtual bool PrintMembers(System.Text.StringBuilder builder) {
        // Rust functions have no stack guarantees, dynamically check to be safe
        // https://github.com/rust-lang/rust/issues/109266
        System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append("persistentKeepalive = ");
        builder.Append((object) persistentKeepalive);
        builder.Append(", polling = ");
        builder.Append((object) polling);
        builder.Append(", enableDynamicWgNtControl = ");
        builder.Append(enableDynamicWgNtControl.ToString());
        builder.Append(", sktBufferSize = ");
        builder.Append(sktBufferSize.ToString());
        builder.Append(", interThreadChannelSize = ");
        builder.Append(interThreadChannelSize.ToString());
        builder.Append(", maxInterThreadBatchedPkts = ");
        builder.Append(maxInterThreadBatchedPkts.ToString());
        return true;
    }

    public override int GetHashCode() {
        // Folds six fields into the contract's hash with the same multiply-and-add step; a null
        // optional adds 0, as Nullable's hash does for no value.
        return (((((System.Collections.Generic.EqualityComparer<System.Type>.Default.GetHashCode(((FeatureWireguard)this).EqualityContract) * -1521134295 + System.Collections.Generic.EqualityComparer<FeaturePersistentKeepalive>.Default.GetHashCode(this._persistentKeepalive)) * -1521134295 + System.Collections.Generic.EqualityComparer<FeaturePolling>.Default.GetHashCode(this._polling)) * -1521134295 + System.Collections.Generic.EqualityComparer<bool>.Default.GetHashCode(this._enableDynamicWgNtControl)) * -1521134295 + System.Collections.Generic.EqualityComparer<uint?>.Default.GetHashCode(this._sktBufferSize)) * -1521134295 + System.Collections.Generic.EqualityComparer<uint?>.Default.GetHashCode(this._interThreadChannelSize)) * -1521134295 + System.Collections.Generic.EqualityComparer<uint?>.Default.GetHashCode(this._maxInterThreadBatchedPkts);
    }

    public virtual bool Equals(FeatureWireguard other) {
        // Compares the two nested records, the flag, then each optional, stopping at the first
        // mismatch.
        return (object)this == (object)other || (
            (object)other != null &&
            ((FeatureWireguard)this).EqualityContract == other.EqualityContract &&
            System.Collections.Generic.EqualityComparer<FeaturePersistentKeepalive>.Default.Equals(this._persistentKeepalive, other._persistentKeepalive) &&
            System.Collections.Generic.EqualityComparer<FeaturePolling>.Default.Equals(this._polling, other._polling) &&
            System.Collections.Generic.EqualityComparer<bool>.Default.Equals(this._enableDynamicWgNtControl, other._enableDynamicWgNtControl) &&
            System.Collections.Generic.EqualityComparer<uint?>.Default.Equals(this._sktBufferSize, other._sktBufferSize) &&
            System.Collections.Generic.EqualityComparer<uint?>.Default.Equals(this._interThreadChannelSize, other._interThreadChannelSize) &&
            System.Collections.Generic.EqualityComparer<uint?>.Default.Equals(this._maxInterThreadBatchedPkts, other._maxInterThreadBatchedPkts));
    }

    // Copy constructor.
    protected FeatureWireguard(FeatureWireguard original)
    {
        // Field-by-field copy for with-expressions; the nested records are assigned, not cloned.
        _persistentKeepalive = original._persistentKeepalive;
        _polling = original._polling;
        _enableDynamicWgNtControl = original._enableDynamicWgNtControl;
        _sktBufferSize = original._sktBufferSize;
        _interThreadChannelSize = original._interThreadChannelSize;
        _maxInterThreadBatchedPkts = original._maxInterThreadBatchedPkts;
    }
    // Deconstruction.
    public void Deconstruct(out FeaturePersistentKeepalive persistentKeepalive, out FeaturePolling polling, out bool enableDynamicWgNtControl, out uint? sktBufferSize, out uint? interThreadChannelSize, out uint? maxInterThreadBatchedPkts) {
        // Output order matches the constructor's six parameters.
        persistentKeepalive = this.persistentKeepalive;
        polling = this.polling;
        enableDynamicWgNtControl = this.enableDynamicWgNtControl;
        sktBufferSize = this.sktBufferSize;
        interThreadChannelSize = this.interThreadChannelSize;
        maxInterThreadBatchedPkts = this.maxInterThreadBatchedPkts;
    }
}


/// <summary>
/// Serializer for the WireGuard record; it hands the nested fields to their own converters.
/// </summary>
internal class FfiConverterTypeFeatureWireguard: FfiConverterRustBuffer<FeatureWireguard> {
    public static FfiConverterTypeFeatureWireguard INSTANCE = new FfiConverterTypeFeatureWireguard();

    /// <summary>
    /// Arguments are read left to right: keepalive, polling, flag, then the three optionals in
    /// declaration order; swapping any two optionals would quietly exchange their values, since all
    /// three use the same converter.
    /// </summary>
    public override FeatureWireguard Read(BigEndianStream stream) {
        return new FeatureWireguard(
            FfiConverterTypeFeaturePersistentKeepalive.INSTANCE.Read(stream),
            FfiConverterTypeFeaturePolling.INSTANCE.Read(stream),
            FfiConverterBoolean.INSTANCE.Read(stream),
            FfiConverterOptionalUInt32.INSTANCE.Read(stream),
            FfiConverterOptionalUInt32.INSTANCE.Read(stream),
            FfiConverterOptionalUInt32.INSTANCE.Read(stream)
        );
    }

    /// <summary>
    /// Total is the sum of the six field converters' sizes, matching what Write emits.
    /// </summary>
    public override int AllocationSize(FeatureWireguard value) {
        return 
            FfiConverterTypeFeaturePersistentKeepalive.INSTANCE.AllocationSize(value.persistentKeepalive) +
            FfiConverterTypeFeaturePolling.INSTANCE.AllocationSize(value.polling) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.enableDynamicWgNtControl) +
            FfiConverterOptionalUInt32.INSTANCE.AllocationSize(value.sktBufferSize) +
            FfiConverterOptionalUInt32.INSTANCE.AllocationSize(value.interThreadChannelSize) +
            FfiConverterOptionalUInt32.INSTANCE.AllocationSize(value.maxInterThreadBatchedPkts);
    }

    /// <summary>
    /// Field order and converters must match Read one for one, or the reader's positions shift.
    /// </summary>
    public override void Write(FeatureWireguard value, BigEndianStream stream) {
            FfiConverterTypeFeaturePersistentKeepalive.INSTANCE.Write(value.persistentKeepalive, stream);
            FfiConverterTypeFeaturePolling.INSTANCE.Write(value.polling, stream);
            FfiConverterBoolean.INSTANCE.Write(value.enableDynamicWgNtControl, stream);
            FfiConverterOptionalUInt32.INSTANCE.Write(value.sktBufferSize, stream);
            FfiConverterOptionalUInt32.INSTANCE.Write(value.interThreadChannelSize, stream);
            FfiConverterOptionalUInt32.INSTANCE.Write(value.maxInterThreadBatchedPkts, stream);
    }
}
}
