/*
 * Exposes parameterless static methods, each returning a uint that comes from one native entry
 * point on g.kt. Every method takes the same path. It reads its own cached RustCallFunc<uint>
 * field on g. If that field is still null, it builds a delegate over its matching g.kt member and
 * stores it there. It passes the delegate to _UniffiHelpers.RustCall and converts the result with
 * FfiConverterUInt32.INSTANCE.Lift. The g fields are the only shared state, and within this class
 * no two methods share a field or an entry point. No call order is needed, because each method
 * sets up its own delegate the first time it is used.
 */
namespace moose.bridalia;

using System.Collections.Concurrent;
using BrareVan.Liberation.OS;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;


public static partial class Bridalia {
    /// <summary>
    /// The null-coalescing assignment makes the delegate lazy. On the first call g.ob is null, so a
    /// RustCallFunc&lt;uint&gt; over g.kt.uz is built and stored in g.ob. Every later call finds
    /// g.ob set and reuses it without allocating.
    /// </summary>
    public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesLaunchOnStartupEnabledMeta() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.ob ?? (g.ob = new _UniffiHelpers.RustCallFunc<uint>(g.kt.uz))));
    }

    /// <summary>
    /// Meta and Value methods come in pairs by name, but each half has its own field and entry
    /// point. This one uses g.oc and g.kt.va, and its Meta partner uses g.ob and g.kt.uz. Pointing
    /// both at one field would let whichever ran first decide which native function both of them
    /// call.
    /// </summary>
    public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesLaunchOnStartupEnabledValue() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.oc ?? (g.oc = new _UniffiHelpers.RustCallFunc<uint>(g.kt.va))));
    }

    /// <summary>
    /// The caller gets whatever RustCall yields for g.kt.vb after it passes through Lift. This
    /// method adds no checks, defaults or error handling of its own around the call.
    /// </summary>
    public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesLocalNetworkDiscoveryAllowedMeta() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.od ?? (g.od = new _UniffiHelpers.RustCallFunc<uint>(g.kt.vb))));
    }

    public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesLocalNetworkDiscoveryAllowedValue() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.oe ?? (g.oe = new _UniffiHelpers.RustCallFunc<uint>(g.kt.vc))));
    }

    /// <summary>
    /// To add a preference, copy this shape with a new g field and the new g.kt member. Reusing a
    /// field that is already taken, such as g.of, would return the delegate cached for g.kt.vd and
    /// call the wrong native function.
    /// </summary>
    public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesMeshnetEnabledMeta() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.of ?? (g.of = new _UniffiHelpers.RustCallFunc<uint>(g.kt.vd))));
    }

    public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesMeshnetEnabledValue() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.og ?? (g.og = new _UniffiHelpers.RustCallFunc<uint>(g.kt.ve))));
    }

    /// <summary>
    /// Within this class, only this method reads or writes g.oh. If g.oh were reset to null, the
    /// next call would just rebuild a delegate over g.kt.vf.
    /// </summary>
    public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesMfaEnabledMeta() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.oh ?? (g.oh = new _UniffiHelpers.RustCallFunc<uint>(g.kt.vf))));
    }

    public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesMfaEnabledValue() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.oi ?? (g.oi = new _UniffiHelpers.RustCallFunc<uint>(g.kt.vg))));
    }

    /// <summary>
    /// The parentheses around the assignment matter. They make g.oj = new ... an expression whose
    /// value is the new delegate, so on the first call RustCall receives that delegate and not the
    /// null that was just read.
    /// </summary>
    public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesPostQuantumEnabledMeta() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.oj ?? (g.oj = new _UniffiHelpers.RustCallFunc<uint>(g.kt.vh))));
    }

    public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesPostQuantumEnabledValue() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.ok ?? (g.ok = new _UniffiHelpers.RustCallFunc<uint>(g.kt.vi))));
    }

    /// <summary>
    /// If two threads make the first call at the same time, both can see g.ol as null and each
    /// build a delegate over g.kt.vj. The later write is the one kept, and both delegates target
    /// the same entry point.
    /// </summary>
    public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesPreemptiveScanningEnabledMeta() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.ol ?? (g.ol = new _UniffiHelpers.RustCallFunc<uint>(g.kt.vj))));
    }

    public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesPreemptiveScanningEnabledValue() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.om ?? (g.om = new _UniffiHelpers.RustCallFunc<uint>(g.kt.vk))));
    }

    /// <summary>
    /// Protocol also has a Meta half and a Value half: g.oo with g.kt.vl here, and g.op with
    /// g.kt.vm next. Each is called on its own, so their order in the file has no effect on
    /// behaviour.
    /// </summary>
    public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesProtocolMeta() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.oo ?? (g.oo = new _UniffiHelpers.RustCallFunc<uint>(g.kt.vl))));
    }

    public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesProtocolValue() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.op ?? (g.op = new _UniffiHelpers.RustCallFunc<uint>(g.kt.vm))));
    }

    /// <summary>
    /// Only the delegate is cached, never the returned uint. Calling this twice makes two native
    /// calls, and each result depends only on what the native side returns at that moment.
    /// </summary>
    public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesRemoteAccessEnabledMeta() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.oq ?? (g.oq = new _UniffiHelpers.RustCallFunc<uint>(g.kt.vn))));
    }

    /// <summary>
    /// For example, the first call allocates one delegate and makes one native call. A tenth call
    /// allocates nothing and still makes one native call through g.os.
    /// </summary>
    public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesRemoteAccessEnabledValue() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.os ?? (g.os = new _UniffiHelpers.RustCallFunc<uint>(g.kt.vo))));
    }

    /// <summary>
    /// ServerCity, ServerCountry and ServerGroup are single methods with no Meta/Value pairing.
    /// They use g.ot, g.ou and g.ov with g.kt.vp, g.kt.vq and g.kt.vr respectively.
    /// </summary>
    public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesServerCity() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.ot ?? (g.ot = new _UniffiHelpers.RustCallFunc<uint>(g.kt.vp))));
    }

    public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesServerCountry() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.ou ?? (g.ou = new _UniffiHelpers.RustCallFunc<uint>(g.kt.vq))));
    }

    public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesServerGroup() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.ov ?? (g.ov = new _UniffiHelpers.RustCallFunc<uint>(g.kt.vr))));
    }

    /// <summary>
    /// Lift runs on every call, including the first. The conversion is therefore the same whether
    /// or not the delegate was just created.
    /// </summary>
    public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesSplitTunnelingEnabledMeta() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.ow ?? (g.ow = new _UniffiHelpers.RustCallFunc<uint>(g.kt.vs))));
    }

    public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesSplitTunnelingEnabledValue() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.ox ?? (g.ox = new _UniffiHelpers.RustCallFunc<uint>(g.kt.vt))));
    }

    /// <summary>
    /// The public method name has no effect on which native function is called. Only g.kt.vu
    /// selects it, so renaming this method changes the managed API but not the call target.
    /// </summary>
    public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesTechnologyMeta() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.oy ?? (g.oy = new _UniffiHelpers.RustCallFunc<uint>(g.kt.vu))));
    }

    public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesTechnologyValue() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.oz ?? (g.oz = new _UniffiHelpers.RustCallFunc<uint>(g.kt.vv))));
    }

    /// <summary>
    /// ThreatProtectionLite and Threatprotection differ in spelling and in target. This pair uses
    /// g.pa with g.kt.vw and g.pb with g.kt.vx. The next pair uses g.pc with g.kt.vy and g.pd with
    /// g.kt.vz.
    /// </summary>
    public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesThreatProtectionLiteEnabledMeta() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.pa ?? (g.pa = new _UniffiHelpers.RustCallFunc<uint>(g.kt.vw))));
    }

    public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesThreatProtectionLiteEnabledValue() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.pb ?? (g.pb = new _UniffiHelpers.RustCallFunc<uint>(g.kt.vx))));
    }

    public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesThreatprotectionEnabledMeta() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.pc ?? (g.pc = new _UniffiHelpers.RustCallFunc<uint>(g.kt.vy))));
    }

    public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesThreatprotectionEnabledValue() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.pd ?? (g.pd = new _UniffiHelpers.RustCallFunc<uint>(g.kt.vz))));
    }

    public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesTrackersProtectionEnabledMeta() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.pe ?? (g.pe = new _UniffiHelpers.RustCallFunc<uint>(g.kt.wa))));
    }

    public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesTrackersProtectionEnabledValue() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.pf ?? (g.pf = new _UniffiHelpers.RustCallFunc<uint>(g.kt.wb))));
    }

    /// <summary>
    /// A Meta method still returns uint. That type is fixed jointly by the RustCallFunc&lt;uint&gt;
    /// generic argument and FfiConverterUInt32, so changing it means changing both together.
    /// </summary>
    public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesUiLanguageMeta() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.pg ?? (g.pg = new _UniffiHelpers.RustCallFunc<uint>(g.kt.wc))));
    }

    public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesUiLanguageValue() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.ph ?? (g.ph = new _UniffiHelpers.RustCallFunc<uint>(g.kt.wd))));
    }

    public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesWebMalwareProtectionEnabledMeta() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.pi ?? (g.pi = new _UniffiHelpers.RustCallFunc<uint>(g.kt.we))));
    }

    public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesWebMalwareProtectionEnabledValue() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.pj ?? (g.pj = new _UniffiHelpers.RustCallFunc<uint>(g.kt.wf))));
    }

    /// <summary>
    /// Name and Version sit outside the UserPreferences group and are single methods. They map to
    /// g.pk with g.kt.wg and g.pl with g.kt.wh.
    /// </summary>
    public static uint BridaliaUnsetContextApplicationBridaliaName() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.pk ?? (g.pk = new _UniffiHelpers.RustCallFunc<uint>(g.kt.wg))));
    }

    public static uint BridaliaUnsetContextApplicationBridaliaVersion() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.pl ?? (g.pl = new _UniffiHelpers.RustCallFunc<uint>(g.kt.wh))));
    }

    /// <summary>
    /// The device methods begin here. Each is a single method without a Meta/Value split, and they
    /// continue the field and entry-point sequence from g.pm and g.kt.wi.
    /// </summary>
    public static uint BridaliaUnsetContextDeviceBrand() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.pm ?? (g.pm = new _UniffiHelpers.RustCallFunc<uint>(g.kt.wi))));
    }

    public static uint BridaliaUnsetContextDeviceCpuArchitecture() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.pn ?? (g.pn = new _UniffiHelpers.RustCallFunc<uint>(g.kt.wj))));
    }

    public static uint BridaliaUnsetContextDeviceDesktopEnvironment() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.po ?? (g.po = new _UniffiHelpers.RustCallFunc<uint>(g.kt.wk))));
    }

    /// <summary>
    /// This name is used as it stands. It refers to the device-level field and is distinct from
    /// BridaliaUnsetContextUserBridaliaFp further down, which calls another entry point (g.kt.xf).
    /// </summary>
    public static uint BridaliaUnsetContextDeviceFp() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.pp ?? (g.pp = new _UniffiHelpers.RustCallFunc<uint>(g.kt.wl))));
    }

    public static uint BridaliaUnsetContextDeviceIsDataAbuser() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.pq ?? (g.pq = new _UniffiHelpers.RustCallFunc<uint>(g.kt.wm))));
    }

    public static uint BridaliaUnsetContextDeviceLocationCity() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.pr ?? (g.pr = new _UniffiHelpers.RustCallFunc<uint>(g.kt.wn))));
    }

    public static uint BridaliaUnsetContextDeviceLocationCountry() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.ps ?? (g.ps = new _UniffiHelpers.RustCallFunc<uint>(g.kt.wo))));
    }

    public static uint BridaliaUnsetContextDeviceLocationRegion() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.pt ?? (g.pt = new _UniffiHelpers.RustCallFunc<uint>(g.kt.wp))));
    }

    public static uint BridaliaUnsetContextDeviceModel() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.pu ?? (g.pu = new _UniffiHelpers.RustCallFunc<uint>(g.kt.wq))));
    }

    public static uint BridaliaUnsetContextDeviceOs() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.pv ?? (g.pv = new _UniffiHelpers.RustCallFunc<uint>(g.kt.wr))));
    }

    /// <summary>
    /// The four Ram methods use consecutive fields g.pw to g.pz and entry points g.kt.ws to
    /// g.kt.wv. The field names then roll over to g.qa for Resolution.
    /// </summary>
    public static uint BridaliaUnsetContextDeviceRamAvailableMemory() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.pw ?? (g.pw = new _UniffiHelpers.RustCallFunc<uint>(g.kt.ws))));
    }

    public static uint BridaliaUnsetContextDeviceRamBrand() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.px ?? (g.px = new _UniffiHelpers.RustCallFunc<uint>(g.kt.wt))));
    }

    public static uint BridaliaUnsetContextDeviceRamModule() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.py ?? (g.py = new _UniffiHelpers.RustCallFunc<uint>(g.kt.wu))));
    }

    public static uint BridaliaUnsetContextDeviceRamTotalMemory() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.pz ?? (g.pz = new _UniffiHelpers.RustCallFunc<uint>(g.kt.wv))));
    }

    public static uint BridaliaUnsetContextDeviceResolution() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.qa ?? (g.qa = new _UniffiHelpers.RustCallFunc<uint>(g.kt.ww))));
    }

    public static uint BridaliaUnsetContextDeviceTimeZone() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.qb ?? (g.qb = new _UniffiHelpers.RustCallFunc<uint>(g.kt.wx))));
    }

    /// <summary>
    /// DeviceType is the last device method and uses g.qc with g.kt.wy.
    /// </summary>
    public static uint BridaliaUnsetContextDeviceType() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.qc ?? (g.qc = new _UniffiHelpers.RustCallFunc<uint>(g.kt.wy))));
    }

    /// <summary>
    /// Adoption fields start here. Names containing Meldetra, EvriLix, RalreRa and ZalteTra are
    /// used exactly as they appear.
    /// </summary>
    public static uint BridaliaUnsetContextUserBridaliaAdoptionMeldetraSetupComplete() {
        // The adoption names repeat suffixes such as SetupComplete, MasterPasswordSetUp and
        // UsedOnce across products. Even so, each of the six methods has its own field, g.qd to
        // g.qi, and its own entry point, g.kt.wz to g.kt.xe.
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.qd ?? (g.qd = new _UniffiHelpers.RustCallFunc<uint>(g.kt.wz))));
    }

    public static uint BridaliaUnsetContextUserBridaliaAdoptionEvriLixMasterPasswordSetUp() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.qe ?? (g.qe = new _UniffiHelpers.RustCallFunc<uint>(g.kt.xa))));
    }

    public static uint BridaliaUnsetContextUserBridaliaAdoptionEvriLixUsedOnce() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.qf ?? (g.qf = new _UniffiHelpers.RustCallFunc<uint>(g.kt.xb))));
    }

    public static uint BridaliaUnsetContextUserBridaliaAdoptionRalreRaMasterPasswordSetUp() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.qg ?? (g.qg = new _UniffiHelpers.RustCallFunc<uint>(g.kt.xc))));
    }

    public static uint BridaliaUnsetContextUserBridaliaAdoptionRalreRaUsedOnce() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.qh ?? (g.qh = new _UniffiHelpers.RustCallFunc<uint>(g.kt.xd))));
    }

    public static uint BridaliaUnsetContextUserBridaliaAdoptionZalteTraSetupComplete() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.qi ?? (g.qi = new _UniffiHelpers.RustCallFunc<uint>(g.kt.xe))));
    }

    /// <summary>
    /// This is the user-level counterpart of BridaliaUnsetContextDeviceFp. It uses a different cache
    /// field (g.qj) and a different entry point.
    /// </summary>
    public static uint BridaliaUnsetContextUserBridaliaFp() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.qj ?? (g.qj = new _UniffiHelpers.RustCallFunc<uint>(g.kt.xf))));
    }

    /// <summary>
    /// The subscription current-state methods start here at g.qk with g.kt.xg. They run to the end
    /// of the class in the same single-method form.
    /// </summary>
    public static uint BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateActivationDate() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.qk ?? (g.qk = new _UniffiHelpers.RustCallFunc<uint>(g.kt.xg))));
    }

    public static uint BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateCallProtectionIsActive() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.ql ?? (g.ql = new _UniffiHelpers.RustCallFunc<uint>(g.kt.xh))));
    }

    public static uint BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateDarkWebMonitorProIsActive() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.qm ?? (g.qm = new _UniffiHelpers.RustCallFunc<uint>(g.kt.xi))));
    }

    public static uint BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateDedicatedServerIsActive() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.qn ?? (g.qn = new _UniffiHelpers.RustCallFunc<uint>(g.kt.xj))));
    }

    public static uint BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateDipCountryActivated() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.qo ?? (g.qo = new _UniffiHelpers.RustCallFunc<uint>(g.kt.xk))));
    }

    public static uint BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateDipIsActive() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.qp ?? (g.qp = new _UniffiHelpers.RustCallFunc<uint>(g.kt.xl))));
    }

    public static uint BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateDipIsFirstSubscription() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.qq ?? (g.qq = new _UniffiHelpers.RustCallFunc<uint>(g.kt.xm))));
    }

    /// <summary>
    /// DipPlanLength and DipPlanType are separate calls, each through its own delegate. Reading
    /// both makes two native calls, and this class does nothing to pair the two results.
    /// </summary>
    public static uint BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateDipPlanLength() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.qr ?? (g.qr = new _UniffiHelpers.RustCallFunc<uint>(g.kt.xn))));
    }

    public static uint BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateDipPlanType() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.qs ?? (g.qs = new _UniffiHelpers.RustCallFunc<uint>(g.kt.xo))));
    }

    public static uint BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateFamilyIsActive() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.qt ?? (g.qt = new _UniffiHelpers.RustCallFunc<uint>(g.kt.xp))));
    }

    /// <summary>
    /// FamilyMembersCount returns the same uint shape as the IsActive methods around it. The name
    /// brings no different type or range here, so reading the number is up to the caller.
    /// </summary>
    public static uint BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateFamilyMembersCount() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.qu ?? (g.qu = new _UniffiHelpers.RustCallFunc<uint>(g.kt.xq))));
    }

    public static uint BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateFamilyRole() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.qv ?? (g.qv = new _UniffiHelpers.RustCallFunc<uint>(g.kt.xr))));
    }

    public static uint BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateFrequencyInterval() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.qw ?? (g.qw = new _UniffiHelpers.RustCallFunc<uint>(g.kt.xs))));
    }

    public static uint BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateFrequencyUnit() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.qx ?? (g.qx = new _UniffiHelpers.RustCallFunc<uint>(g.kt.xt))));
    }

    public static uint BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateMeldetraIsActive() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.qy ?? (g.qy = new _UniffiHelpers.RustCallFunc<uint>(g.kt.xu))));
    }

    /// <summary>
    /// This IsActive has no product segment and uses g.qz with g.kt.xv. Do not confuse it with the
    /// product-specific IsActive methods nearby, each of which uses its own field.
    /// </summary>
    public static uint BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateIsActive() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.qz ?? (g.qz = new _UniffiHelpers.RustCallFunc<uint>(g.kt.xv))));
    }

    /// <summary>
    /// With this method the cache field rolls over from g.qz to g.ra, while entry points continue
    /// at g.kt.xw.
    /// </summary>
    public static uint BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateIsNewCustomer() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.ra ?? (g.ra = new _UniffiHelpers.RustCallFunc<uint>(g.kt.xw))));
    }

    public static uint BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateMerchantId() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.rb ?? (g.rb = new _UniffiHelpers.RustCallFunc<uint>(g.kt.xx))));
    }

    public static uint BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateMeshnetIsActive() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.rc ?? (g.rc = new _UniffiHelpers.RustCallFunc<uint>(g.kt.xy))));
    }

    public static uint BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateMessageProtectionIsActive() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.rd ?? (g.rd = new _UniffiHelpers.RustCallFunc<uint>(g.kt.xz))));
    }

    public static uint BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateEvriLixIsActive() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.re ?? (g.re = new _UniffiHelpers.RustCallFunc<uint>(g.kt.ya))));
    }

    /// <summary>
    /// This is the last method in the class. g.rf and g.kt.yb are the last field and entry point
    /// used here, so a method appended after it needs a g field and a g.kt member that no method
    /// above already takes.
    /// </summary>
    public static uint BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateRalreRaIsActive() {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(g.rf ?? (g.rf = new _UniffiHelpers.RustCallFunc<uint>(g.kt.yb))));
    }
}
