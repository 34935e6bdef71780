/*
 * Binds the native telio library for the uniffi.telio namespace. It declares each exported entry
 * point as a Cdecl P/Invoke, along with the delegate and struct shapes that callbacks and futures
 * use to cross the boundary. Object exports take an IntPtr handle, and most exports also take
 * RustBuffer or scalar arguments plus a ref UniffiRustCallStatus that the native side writes into.
 * The static constructor runs once before any member is first used: it checks the contract
 * version, then every checksum, and only then registers the five callback interfaces. Any mismatch
 * throws there, which leaves the class unusable.
 */
using System.Runtime.InteropServices;
using System.Buffers.Binary;
using System;
using System.Runtime.CompilerServices;

namespace uniffi.telio {
    /// <summary>
    /// The class has no access modifier, so it is internal: its raw entry points, delegate types
    /// and structs are reachable only from this assembly. Every member is static. The first access
    /// to any of them runs the static constructor below. If that constructor throws, the runtime
    /// raises a TypeInitializationException on that access and on each later one.
    /// </summary>
    static class _UniFFILib {
        /// <summary>
        /// Each extern here binds lazily. The runtime looks for the library named telio, and an
        /// export with exactly this C# method name, only when the method is first called. A renamed
        /// method, or a library without that export, therefore fails at that first call with
        /// EntryPointNotFoundException, not at startup. Cdecl has to match the export's real
        /// convention; on 32-bit x86 a mismatch unbalances the stack instead of failing cleanly.
        /// This clone export takes a builder handle and returns another IntPtr.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_telio_fn_clone_featuresdefaultsbuilder(
            IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns void, so the status struct is the only place a failure of this call can show up.
        /// The ref modifier passes the address of the caller's own struct, so anything written
        /// there is visible in the caller's variable once the call returns.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_telio_fn_free_featuresdefaultsbuilder(
            IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Takes no handle, only the status struct, and returns a fresh IntPtr. That IntPtr is what
        /// the clone, free, build, enable_ and set_ builder exports take as their first argument.
        /// Nothing in these declarations ties a pointer to its object type, so passing a telio
        /// handle to a builder export would compile just as well.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_telio_fn_constructor_featuresdefaultsbuilder_new(
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Unlike the other builder methods, build returns a RustBuffer struct by value instead of
        /// an IntPtr, so its result arrives as a buffer of bytes for the caller to decode. The
        /// rustbuffer exports further down are the calls that allocate, copy in, grow and free such
        /// buffers.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer uniffi_telio_fn_method_featuresdefaultsbuilder_build(
            IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Starts a run of thirteen enable_ exports. All of them take the builder handle and return
        /// an IntPtr, and all but enable_lana take nothing else besides the status. Because each
        /// returns the same type it accepts, one result can go straight into the next call. For
        /// example, new gives p0, enable_direct(p0) gives p1, enable_ipv6(p1) gives p2, and
        /// build(p2) yields the RustBuffer.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_telio_fn_method_featuresdefaultsbuilder_enable_battery_saving_defaults(
            IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_telio_fn_method_featuresdefaultsbuilder_enable_direct(
            IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_telio_fn_method_featuresdefaultsbuilder_enable_dynamic_wg_nt_control(
            IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_telio_fn_method_featuresdefaultsbuilder_enable_error_notification_service(
            IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_telio_fn_method_featuresdefaultsbuilder_enable_firewall_connection_reset(
            IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Like its neighbours, this takes only the handle and the status; no numeric value crosses
        /// the boundary in this call.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_telio_fn_method_featuresdefaultsbuilder_enable_flush_events_on_stop_timeout_seconds(
            IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_telio_fn_method_featuresdefaultsbuilder_enable_ipv6(
            IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// The only enable_ export with extra arguments: a RustBuffer named eventPath, passed by
        /// value, and an sbyte named isProd. The flag crosses as a one-byte signed integer, not as
        /// a marshalled bool, so whoever calls this picks the numeric value that is sent.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_telio_fn_method_featuresdefaultsbuilder_enable_lana(
            IntPtr ptr, RustBuffer eventPath, sbyte isProd, ref UniffiRustCallStatus _uniffi_out_err
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_telio_fn_method_featuresdefaultsbuilder_enable_link_detection(
            IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_telio_fn_method_featuresdefaultsbuilder_enable_multicast(
            IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_telio_fn_method_featuresdefaultsbuilder_enable_nicknames(
            IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_telio_fn_method_featuresdefaultsbuilder_enable_nurse(
            IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_telio_fn_method_featuresdefaultsbuilder_enable_validate_keys(
            IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// The three set_ exports each pass one uint after the handle. No range check happens in
        /// these declarations, so 0 and uint.MaxValue both pass through unchanged. A negative C#
        /// int converted unchecked wraps around: -1 becomes 4294967295 before it is sent.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_telio_fn_method_featuresdefaultsbuilder_set_inter_thread_channel_size(
            IntPtr ptr, uint interThreadChannelSize, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Same shape as the channel-size setter. The count travels as a uint and comes back as a
        /// new IntPtr, like the other builder calls.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_telio_fn_method_featuresdefaultsbuilder_set_max_inter_thread_batched_pkts(
            IntPtr ptr, uint maxInterThreadBatchedPkts, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// The last builder setter. Its uint is passed by value, so later changes to the caller's
        /// variable have no effect on what was sent.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_telio_fn_method_featuresdefaultsbuilder_set_skt_buffer_size(
            IntPtr ptr, uint sktBufferSize, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// The telio object has its own clone/free pair, separate from the builder's. Both kinds of
        /// handle are plain IntPtr, so the type system cannot stop a builder handle reaching these
        /// exports, or the reverse.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_telio_fn_clone_telio(
            IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Releases a telio handle. Like the builder free, it reports only through the status
        /// struct.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_telio_fn_free_telio(
            IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Creates a telio object from a RustBuffer of features and a ulong named events, and
        /// returns its IntPtr handle. The events argument has the same ulong type as the
        /// uniffiHandle parameter that every callback delegate at the end of this class receives.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_telio_fn_constructor_telio_new(
            RustBuffer features, ulong events, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Same as telio_new plus a second ulong, protect. Both ulongs arrive in positional order,
        /// so swapping the two arguments at a call site would still compile.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_telio_fn_constructor_telio_new_with_protect(
            RustBuffer features, ulong events, ulong protect, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Takes three RustBuffers after the handle: publicKey, allowedIps and endpoint. Each
        /// buffer struct is passed by value, and its bytes have to be in whatever encoding the
        /// native export reads for that parameter. Nothing at this layer checks them.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_telio_fn_method_telio_connect_to_exit_node(
            IntPtr ptr, RustBuffer publicKey, RustBuffer allowedIps, RustBuffer endpoint, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// The postquantum and with_id exports have identical signatures, each adding an identifier
        /// buffer before the same three buffers. A call site wired to the wrong one of the two
        /// compiles without complaint; only the checksums below tell the two entry points apart.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_telio_fn_method_telio_connect_to_exit_node_postquantum(
            IntPtr ptr, RustBuffer identifier, RustBuffer publicKey, RustBuffer allowedIps, RustBuffer endpoint, ref UniffiRustCallStatus _uniffi_out_err
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_telio_fn_method_telio_connect_to_exit_node_with_id(
            IntPtr ptr, RustBuffer identifier, RustBuffer publicKey, RustBuffer allowedIps, RustBuffer endpoint, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Handle-only void exports, like this one, return no value to inspect. Success or failure
        /// is visible only in the status struct after the call.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_telio_fn_method_telio_disable_magic_dns(
            IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_telio_fn_method_telio_disable_tp_lite_stats_collection(
            IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Takes a single publicKey buffer. The plural disconnect_from_exit_nodes below takes
        /// nothing but the handle.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_telio_fn_method_telio_disconnect_from_exit_node(
            IntPtr ptr, RustBuffer publicKey, ref UniffiRustCallStatus _uniffi_out_err
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_telio_fn_method_telio_disconnect_from_exit_nodes(
            IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Takes a forwardServers RustBuffer, while its counterpart disable_magic_dns above takes
        /// only the handle.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_telio_fn_method_telio_enable_magic_dns(
            IntPtr ptr, RustBuffer forwardServers, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Pairs a config RustBuffer with a ulong, collectStatsCb. That ulong has the same type as
        /// the uniffiHandle passed to the tplitestatscallback methods, whose vtable the static
        /// constructor registers.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_telio_fn_method_telio_enable_tp_lite_stats_collection(
            IntPtr ptr, RustBuffer config, ulong collectStatsCb, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// The two panic exports take only the handle. As with every void export here, their
        /// outcome reaches C# only through the status struct.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_telio_fn_method_telio_generate_stack_panic(
            IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_telio_fn_method_telio_generate_thread_panic(
            IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns a ulong directly rather than a RustBuffer; a plain 64-bit scalar needs no buffer
        /// to cross the boundary.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ulong uniffi_telio_fn_method_telio_get_adapter_luid(
            IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// These three getters return a RustBuffer by value, each holding a serialized result that
        /// the caller decodes.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer uniffi_telio_fn_method_telio_get_last_error(
            IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer uniffi_telio_fn_method_telio_get_secret_key(
            IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer uniffi_telio_fn_method_telio_get_status_map(
            IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns an sbyte rather than a marshalled bool. Converting it to true or false is left
        /// to the caller.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern sbyte uniffi_telio_fn_method_telio_is_running(
            IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Takes a networkInfo buffer. The neighbouring notify_sleep and notify_wakeup take only
        /// the handle.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_telio_fn_method_telio_notify_network_change(
            IntPtr ptr, RustBuffer networkInfo, ref UniffiRustCallStatus _uniffi_out_err
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_telio_fn_method_telio_notify_sleep(
            IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_telio_fn_method_telio_notify_wakeup(
            IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Returns a RustBuffer while taking no input besides the handle.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer uniffi_telio_fn_method_telio_receive_ping(
            IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Takes an extIfFilter buffer. start_named_ext_if_filter below accepts a parameter of the
        /// same name and type.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_telio_fn_method_telio_set_ext_if_filter(
            IntPtr ptr, RustBuffer extIfFilter, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// The value travels as a uint, so the unchecked wrap described for the builder setters
        /// applies here too.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_telio_fn_method_telio_set_fwmark(
            IntPtr ptr, uint fwmark, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// set_meshnet takes a cfg buffer; set_meshnet_off below takes only the handle.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_telio_fn_method_telio_set_meshnet(
            IntPtr ptr, RustBuffer cfg, ref UniffiRustCallStatus _uniffi_out_err
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_telio_fn_method_telio_set_meshnet_off(
            IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Takes a secretKey buffer. Each of the five start exports below also takes a secretKey
        /// RustBuffer as its first argument after the handle.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_telio_fn_method_telio_set_secret_key(
            IntPtr ptr, RustBuffer secretKey, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// The tun value is a signed 32-bit int passed by value, so negative values reach the
        /// native side unchanged.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_telio_fn_method_telio_set_tun(
            IntPtr ptr, int tun, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Takes srcIps as a single RustBuffer, so a list of addresses would have to be encoded
        /// into that one buffer by the caller.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_telio_fn_method_telio_set_tunnel_src_ip(
            IntPtr ptr, RustBuffer srcIps, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// stop, shutdown and shutdown_hard all take only the handle and return void. Their
        /// signatures are identical, so only the entry-point name separates them.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_telio_fn_method_telio_shutdown(
            IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_telio_fn_method_telio_shutdown_hard(
            IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// First of five start variants, which differ only in how the adapter and any extras are
        /// passed. start takes a RustBuffer adapter. start_custom takes a ulong. start_named adds a
        /// name buffer. start_named_ext_if_filter adds name and extIfFilter buffers. start_with_tun
        /// adds an int tun.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_telio_fn_method_telio_start(
            IntPtr ptr, RustBuffer secretKey, RustBuffer adapter, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Here the adapter is a ulong instead of a buffer. It has the same type as the
        /// uniffiHandle that the teliocustomadapter callback delegates receive.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_telio_fn_method_telio_start_custom(
            IntPtr ptr, RustBuffer secretKey, ulong adapter, ref UniffiRustCallStatus _uniffi_out_err
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_telio_fn_method_telio_start_named(
            IntPtr ptr, RustBuffer secretKey, RustBuffer adapter, RustBuffer name, ref UniffiRustCallStatus _uniffi_out_err
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_telio_fn_method_telio_start_named_ext_if_filter(
            IntPtr ptr, RustBuffer secretKey, RustBuffer adapter, RustBuffer name, RustBuffer extIfFilter, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Takes the same kind of int tun as set_tun, after the secretKey and adapter buffers.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_telio_fn_method_telio_start_with_tun(
            IntPtr ptr, RustBuffer secretKey, RustBuffer adapter, int tun, ref UniffiRustCallStatus _uniffi_out_err
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_telio_fn_method_telio_stop(
            IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// The two trigger_ exports take only the handle and return void.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_telio_fn_method_telio_trigger_analytics_event(
            IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_telio_fn_method_telio_trigger_qos_collection(
            IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// The teliocustomadapter type appears in two forms. Here it is an IntPtr handle with
        /// clone, free and three method exports. Further down it is a callback vtable whose three
        /// slots mirror the same three methods.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr uniffi_telio_fn_clone_teliocustomadapter(
            IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_telio_fn_free_teliocustomadapter(
            IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Receives the vtable as a raw IntPtr, not as a managed struct. The memory at that address
        /// has to stay fixed and readable for as long as the native side may read it. A pointer
        /// into a movable managed object would not meet that.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_telio_fn_init_callback_vtable_teliocustomadapter(
            IntPtr vtable
        );
        /// <summary>
        /// Takes a cmd buffer and returns a RustBuffer. In its vtable form, the result leaves
        /// through the uniffiOutReturn pointer instead of a return value.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer uniffi_telio_fn_method_teliocustomadapter_send_uapi_cmd(
            IntPtr ptr, RustBuffer cmd, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// start and stop on the adapter handle take nothing else and return void.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_telio_fn_method_teliocustomadapter_start(
            IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_telio_fn_method_teliocustomadapter_stop(
            IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// One vtable-init export exists for each callback interface; the static constructor's five
        /// Register calls correspond to these five exports.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_telio_fn_init_callback_vtable_telioeventcb(
            IntPtr vtable
        );
        /// <summary>
        /// Takes the logger vtable pointer. Like every init_callback_vtable export, it takes no
        /// status struct, so it has no way to report failure back to C#.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_telio_fn_init_callback_vtable_teliologgercb(
            IntPtr vtable
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_telio_fn_init_callback_vtable_telioprotectcb(
            IntPtr vtable
        );
        /// <summary>
        /// The last vtable init, for the stats callback that enable_tp_lite_stats_collection is
        /// handed as a ulong.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_telio_fn_init_callback_vtable_tplitestatscallback(
            IntPtr vtable
        );
        /// <summary>
        /// The func_ exports take no object handle. They operate at library level, and each is
        /// called with at least the status struct.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_telio_fn_func_add_timestamps_to_logs(
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// deserialize_feature_config and serialize_feature_config both map one RustBuffer to
        /// another, so a round trip is a pair of calls, each returning a new buffer.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer uniffi_telio_fn_func_deserialize_feature_config(
            RustBuffer fstr, ref UniffiRustCallStatus _uniffi_out_err
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer uniffi_telio_fn_func_deserialize_meshnet_config(
            RustBuffer cfgStr, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// generate_public_key takes a secretKey buffer; generate_secret_key below takes no input.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer uniffi_telio_fn_func_generate_public_key(
            RustBuffer secretKey, ref UniffiRustCallStatus _uniffi_out_err
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer uniffi_telio_fn_func_generate_secret_key(
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// get_commit_sha and get_version_tag return text-bearing RustBuffers with no input besides
        /// the status.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer uniffi_telio_fn_func_get_commit_sha(
            ref UniffiRustCallStatus _uniffi_out_err
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer uniffi_telio_fn_func_get_default_adapter(
            ref UniffiRustCallStatus _uniffi_out_err
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer uniffi_telio_fn_func_get_default_feature_config(
            ref UniffiRustCallStatus _uniffi_out_err
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer uniffi_telio_fn_func_get_version_tag(
            ref UniffiRustCallStatus _uniffi_out_err
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer uniffi_telio_fn_func_serialize_feature_config(
            RustBuffer features, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Takes a logLevel buffer and a ulong logger. The ulong has the same type as the
        /// uniffiHandle passed to the teliologgercb log delegate.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_telio_fn_func_set_global_logger(
            RustBuffer logLevel, ulong logger, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Takes only the status struct. Its partner set_global_logger is the call that supplies
        /// the logger handle.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void uniffi_telio_fn_func_unset_global_logger(
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// The rustbuffer family works with the RustBuffer values used throughout this class. alloc
        /// takes a ulong size, so a negative C# length cast unchecked wraps to a huge request: -1
        /// becomes 18446744073709551615.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer ffi_telio_rustbuffer_alloc(
            ulong size,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Takes a ForeignBytes struct by value and returns a RustBuffer, so bytes held on the C#
        /// side can be turned into a buffer in one call.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer ffi_telio_rustbuffer_from_bytes(
            ForeignBytes bytes,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Takes the buffer by value, so the caller's copy of the struct still holds the same field
        /// values afterwards. Nothing here clears them.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_telio_rustbuffer_free(
            RustBuffer buf,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Because buf is passed by value, anything that reserve changes is visible only in the
        /// returned struct. A caller has to keep using the returned RustBuffer, not its own earlier
        /// copy.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer ffi_telio_rustbuffer_reserve(
            RustBuffer buf,
            ulong additional,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Thirteen future families follow, each with poll, cancel, free and complete over an
        /// IntPtr handle: u8, i8, u16, i16, u32, i32, u64, i64, f32, f64, pointer, rust_buffer and
        /// void. poll takes a callback function pointer and callbackData as raw IntPtrs. The
        /// delegate UniffiRustFutureContinuationCallback further down has the Cdecl shape for that
        /// callback.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_telio_rust_future_poll_u8(
            IntPtr handle,
            IntPtr callback,
            IntPtr callbackData
        );
        /// <summary>
        /// cancel and free take only the handle and no status struct, so neither can report a
        /// failure back to C#.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_telio_rust_future_cancel_u8(
            IntPtr handle
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_telio_rust_future_free_u8(
            IntPtr handle
        );
        /// <summary>
        /// complete is the only member of each family that yields a value and fills a status
        /// struct; here the value is a byte.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ffi_telio_rust_future_complete_u8(
            IntPtr handle, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// The i8 family mirrors u8; only the complete return type changes, to sbyte.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_telio_rust_future_poll_i8(
            IntPtr handle,
            IntPtr callback,
            IntPtr callbackData
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_telio_rust_future_cancel_i8(
            IntPtr handle
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_telio_rust_future_free_i8(
            IntPtr handle
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern sbyte ffi_telio_rust_future_complete_i8(
            IntPtr handle, ref UniffiRustCallStatus _uniffi_out_err
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_telio_rust_future_poll_u16(
            IntPtr handle,
            IntPtr callback,
            IntPtr callbackData
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_telio_rust_future_cancel_u16(
            IntPtr handle
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_telio_rust_future_free_u16(
            IntPtr handle
        );
        /// <summary>
        /// complete_u16 returns a ushort. The earlier family members take exactly the same
        /// arguments as in every other family.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort ffi_telio_rust_future_complete_u16(
            IntPtr handle, ref UniffiRustCallStatus _uniffi_out_err
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_telio_rust_future_poll_i16(
            IntPtr handle,
            IntPtr callback,
            IntPtr callbackData
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_telio_rust_future_cancel_i16(
            IntPtr handle
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_telio_rust_future_free_i16(
            IntPtr handle
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern short ffi_telio_rust_future_complete_i16(
            IntPtr handle, ref UniffiRustCallStatus _uniffi_out_err
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_telio_rust_future_poll_u32(
            IntPtr handle,
            IntPtr callback,
            IntPtr callbackData
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_telio_rust_future_cancel_u32(
            IntPtr handle
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_telio_rust_future_free_u32(
            IntPtr handle
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint ffi_telio_rust_future_complete_u32(
            IntPtr handle, ref UniffiRustCallStatus _uniffi_out_err
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_telio_rust_future_poll_i32(
            IntPtr handle,
            IntPtr callback,
            IntPtr callbackData
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_telio_rust_future_cancel_i32(
            IntPtr handle
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_telio_rust_future_free_i32(
            IntPtr handle
        );
        /// <summary>
        /// complete_i32 returns an int; the status struct is passed by reference, as in every
        /// complete export.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ffi_telio_rust_future_complete_i32(
            IntPtr handle, ref UniffiRustCallStatus _uniffi_out_err
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_telio_rust_future_poll_u64(
            IntPtr handle,
            IntPtr callback,
            IntPtr callbackData
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_telio_rust_future_cancel_u64(
            IntPtr handle
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_telio_rust_future_free_u64(
            IntPtr handle
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ulong ffi_telio_rust_future_complete_u64(
            IntPtr handle, ref UniffiRustCallStatus _uniffi_out_err
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_telio_rust_future_poll_i64(
            IntPtr handle,
            IntPtr callback,
            IntPtr callbackData
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_telio_rust_future_cancel_i64(
            IntPtr handle
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_telio_rust_future_free_i64(
            IntPtr handle
        );
        /// <summary>
        /// complete_i64 returns a long; its three siblings share the common handle-only or poll
        /// signature.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern long ffi_telio_rust_future_complete_i64(
            IntPtr handle, ref UniffiRustCallStatus _uniffi_out_err
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_telio_rust_future_poll_f32(
            IntPtr handle,
            IntPtr callback,
            IntPtr callbackData
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_telio_rust_future_cancel_f32(
            IntPtr handle
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_telio_rust_future_free_f32(
            IntPtr handle
        );
        /// <summary>
        /// Floating-point results come back directly as float here and as double in the f64 family,
        /// with no buffer involved.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern float ffi_telio_rust_future_complete_f32(
            IntPtr handle, ref UniffiRustCallStatus _uniffi_out_err
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_telio_rust_future_poll_f64(
            IntPtr handle,
            IntPtr callback,
            IntPtr callbackData
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_telio_rust_future_cancel_f64(
            IntPtr handle
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_telio_rust_future_free_f64(
            IntPtr handle
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern double ffi_telio_rust_future_complete_f64(
            IntPtr handle, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// The pointer family returns an IntPtr from complete, the same type that the object
        /// constructors above return.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_telio_rust_future_poll_pointer(
            IntPtr handle,
            IntPtr callback,
            IntPtr callbackData
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_telio_rust_future_cancel_pointer(
            IntPtr handle
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_telio_rust_future_free_pointer(
            IntPtr handle
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ffi_telio_rust_future_complete_pointer(
            IntPtr handle, ref UniffiRustCallStatus _uniffi_out_err
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_telio_rust_future_poll_rust_buffer(
            IntPtr handle,
            IntPtr callback,
            IntPtr callbackData
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_telio_rust_future_cancel_rust_buffer(
            IntPtr handle
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_telio_rust_future_free_rust_buffer(
            IntPtr handle
        );
        /// <summary>
        /// The rust_buffer family returns a RustBuffer by value from complete, matching how the
        /// non-future getters above return structured data.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern RustBuffer ffi_telio_rust_future_complete_rust_buffer(
            IntPtr handle, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// The void family follows the same four-call pattern, but its complete returns nothing.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_telio_rust_future_poll_void(
            IntPtr handle,
            IntPtr callback,
            IntPtr callbackData
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_telio_rust_future_cancel_void(
            IntPtr handle
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_telio_rust_future_free_void(
            IntPtr handle
        );
        /// <summary>
        /// Returns void, so the status struct alone carries the future's outcome.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ffi_telio_rust_future_complete_void(
            IntPtr handle, ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Each checksum export takes no arguments and returns a ushort. Every one of them is
        /// compared against a fixed expected value in uniffiCheckApiChecksums below.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_func_add_timestamps_to_logs(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_func_deserialize_feature_config(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_func_deserialize_meshnet_config(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_func_generate_public_key(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_func_generate_secret_key(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_func_get_commit_sha(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_func_get_default_adapter(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_func_get_default_feature_config(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_func_get_version_tag(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_func_serialize_feature_config(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_func_set_global_logger(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_func_unset_global_logger(
            
        );
        /// <summary>
        /// Checksums for the seventeen builder methods follow, in the same order as their entry
        /// points above.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_featuresdefaultsbuilder_build(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_battery_saving_defaults(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_direct(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_dynamic_wg_nt_control(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_error_notification_service(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_firewall_connection_reset(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_flush_events_on_stop_timeout_seconds(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_ipv6(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_lana(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_link_detection(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_multicast(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_nicknames(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_nurse(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_validate_keys(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_featuresdefaultsbuilder_set_inter_thread_channel_size(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_featuresdefaultsbuilder_set_max_inter_thread_batched_pkts(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_featuresdefaultsbuilder_set_skt_buffer_size(
            
        );
        /// <summary>
        /// Checksums for the thirty-seven telio methods start here.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_telio_connect_to_exit_node(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_telio_connect_to_exit_node_postquantum(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_telio_connect_to_exit_node_with_id(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_telio_disable_magic_dns(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_telio_disable_tp_lite_stats_collection(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_telio_disconnect_from_exit_node(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_telio_disconnect_from_exit_nodes(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_telio_enable_magic_dns(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_telio_enable_tp_lite_stats_collection(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_telio_generate_stack_panic(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_telio_generate_thread_panic(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_telio_get_adapter_luid(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_telio_get_last_error(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_telio_get_secret_key(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_telio_get_status_map(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_telio_is_running(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_telio_notify_network_change(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_telio_notify_sleep(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_telio_notify_wakeup(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_telio_receive_ping(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_telio_set_ext_if_filter(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_telio_set_fwmark(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_telio_set_meshnet(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_telio_set_meshnet_off(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_telio_set_secret_key(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_telio_set_tun(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_telio_set_tunnel_src_ip(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_telio_shutdown(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_telio_shutdown_hard(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_telio_start(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_telio_start_custom(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_telio_start_named(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_telio_start_named_ext_if_filter(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_telio_start_with_tun(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_telio_stop(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_telio_trigger_analytics_event(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_telio_trigger_qos_collection(
            
        );
        /// <summary>
        /// Checksums for the three teliocustomadapter methods follow, then the three constructors,
        /// then the four callback methods.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_teliocustomadapter_send_uapi_cmd(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_teliocustomadapter_start(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_teliocustomadapter_stop(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_constructor_featuresdefaultsbuilder_new(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_constructor_telio_new(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_constructor_telio_new_with_protect(
            
        );
        /// <summary>
        /// The four callback-method checksums (event, log, protect, collect) have no matching func
        /// or method export in this class. The methods they cover are reached through the vtable
        /// slots declared below.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_telioeventcb_event(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_teliologgercb_log(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_telioprotectcb_protect(
            
        );
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort uniffi_telio_checksum_method_tplitestatscallback_collect(
            
        );
        /// <summary>
        /// Returns a uint that uniffiCheckContractApiVersion compares with its own constant before
        /// any checksum is read.
        /// </summary>
        [DllImport("telio", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint ffi_telio_uniffi_contract_version(
            
        );
        
        /// <summary>
        /// Runs once, before the first use of any static member of this class. The order matters:
        /// the contract version is checked first, then every checksum, and only then are the
        /// callback vtables registered. If a check throws, no Register call runs, and every later
        /// access to the class fails with TypeInitializationException.
        /// </summary>
        static _UniFFILib() {
            // A mismatch here throws before any checksum export is called.
            uniffiCheckContractApiVersion();
            // Compares every checksum export in turn and stops at the first mismatch.
            uniffiCheckApiChecksums();
        // The five Register calls run only after both checks have passed, so no vtable is handed
        // to a library whose version or checksums differed.
        UniffiCallbackInterfaceTelioCustomAdapter.Register();
        UniffiCallbackInterfaceTelioEventCb.Register();
        UniffiCallbackInterfaceTelioLoggerCb.Register();
        UniffiCallbackInterfaceTelioProtectCb.Register();
        UniffiCallbackInterfaceTpLiteStatsCallback.Register();

        }

        /// <summary>
        /// Compares the fixed bindings version with the value the library reports. For example, if
        /// the library returns 25, the comparison 26 != 25 holds and the exception message reads
        /// "expected version `26`, library returned `25`".
        /// </summary>
        static void uniffiCheckContractApiVersion() {
            // Get the bindings contract version from our ComponentInterface
            uint bindings_contract_version = 26;
            // Get the scaffolding contract version by calling the into the dylib
            uint scaffolding_contract_version = ffi_telio_uniffi_contract_version();
            // Equality is the only accepted outcome; a library reporting a higher number fails
            // exactly like one reporting a lower one.
            if (bindings_contract_version != scaffolding_contract_version) {
                // Thrown from the static constructor, so callers see this exception wrapped as the
                // inner exception of a TypeInitializationException.
                throw new UniffiContractVersionException($"uniffi.telio: uniffi bindings expected version `{bindings_contract_version}`, library returned `{scaffolding_contract_version}`");
            }
        }
        /// <summary>
        /// Checks are strictly sequential, and the first mismatch throws, so any checksums after it
        /// are never read. For example, if the deserialize_feature_config export returned 11798,
        /// the add_timestamps check would pass, the second check would compare 11798 != 11797 and
        /// throw, and the remaining checks would be skipped.
        /// </summary>
        static void uniffiCheckApiChecksums() {
            // Each check calls its export once for the comparison.
            if (uniffi_telio_checksum_func_add_timestamps_to_logs() != 10620) {
                // The message calls the export a second time to build the "library returned" text,
                // so the reported value comes from that second call.
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_func_add_timestamps_to_logs` checksum `10620`, library returned `{uniffi_telio_checksum_func_add_timestamps_to_logs()}`");
            }
            if (uniffi_telio_checksum_func_deserialize_feature_config() != 11797) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_func_deserialize_feature_config` checksum `11797`, library returned `{uniffi_telio_checksum_func_deserialize_feature_config()}`");
            }
            if (uniffi_telio_checksum_func_deserialize_meshnet_config() != 53042) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_func_deserialize_meshnet_config` checksum `53042`, library returned `{uniffi_telio_checksum_func_deserialize_meshnet_config()}`");
            }
            if (uniffi_telio_checksum_func_generate_public_key() != 52233) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_func_generate_public_key` checksum `52233`, library returned `{uniffi_telio_checksum_func_generate_public_key()}`");
            }
            if (uniffi_telio_checksum_func_generate_secret_key() != 5074) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_func_generate_secret_key` checksum `5074`, library returned `{uniffi_telio_checksum_func_generate_secret_key()}`");
            }
            if (uniffi_telio_checksum_func_get_commit_sha() != 39165) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_func_get_commit_sha` checksum `39165`, library returned `{uniffi_telio_checksum_func_get_commit_sha()}`");
            }
            if (uniffi_telio_checksum_func_get_default_adapter() != 47135) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_func_get_default_adapter` checksum `47135`, library returned `{uniffi_telio_checksum_func_get_default_adapter()}`");
            }
            if (uniffi_telio_checksum_func_get_default_feature_config() != 7045) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_func_get_default_feature_config` checksum `7045`, library returned `{uniffi_telio_checksum_func_get_default_feature_config()}`");
            }
            if (uniffi_telio_checksum_func_get_version_tag() != 53700) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_func_get_version_tag` checksum `53700`, library returned `{uniffi_telio_checksum_func_get_version_tag()}`");
            }
            if (uniffi_telio_checksum_func_serialize_feature_config() != 64562) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_func_serialize_feature_config` checksum `64562`, library returned `{uniffi_telio_checksum_func_serialize_feature_config()}`");
            }
            if (uniffi_telio_checksum_func_set_global_logger() != 47236) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_func_set_global_logger` checksum `47236`, library returned `{uniffi_telio_checksum_func_set_global_logger()}`");
            }
            if (uniffi_telio_checksum_func_unset_global_logger() != 32201) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_func_unset_global_logger` checksum `32201`, library returned `{uniffi_telio_checksum_func_unset_global_logger()}`");
            }
            // From here the checks cover the builder methods, in the same order as their checksum
            // declarations.
            if (uniffi_telio_checksum_method_featuresdefaultsbuilder_build() != 46753) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_featuresdefaultsbuilder_build` checksum `46753`, library returned `{uniffi_telio_checksum_method_featuresdefaultsbuilder_build()}`");
            }
            if (uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_battery_saving_defaults() != 10214) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_battery_saving_defaults` checksum `10214`, library returned `{uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_battery_saving_defaults()}`");
            }
            if (uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_direct() != 8489) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_direct` checksum `8489`, library returned `{uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_direct()}`");
            }
            if (uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_dynamic_wg_nt_control() != 29236) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_dynamic_wg_nt_control` checksum `29236`, library returned `{uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_dynamic_wg_nt_control()}`");
            }
            if (uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_error_notification_service() != 60879) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_error_notification_service` checksum `60879`, library returned `{uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_error_notification_service()}`");
            }
            if (uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_firewall_connection_reset() != 63055) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_firewall_connection_reset` checksum `63055`, library returned `{uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_firewall_connection_reset()}`");
            }
            if (uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_flush_events_on_stop_timeout_seconds() != 48141) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_flush_events_on_stop_timeout_seconds` checksum `48141`, library returned `{uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_flush_events_on_stop_timeout_seconds()}`");
            }
            if (uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_ipv6() != 25251) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_ipv6` checksum `25251`, library returned `{uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_ipv6()}`");
            }
            if (uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_lana() != 20972) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_lana` checksum `20972`, library returned `{uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_lana()}`");
            }
            if (uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_link_detection() != 35122) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_link_detection` checksum `35122`, library returned `{uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_link_detection()}`");
            }
            if (uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_multicast() != 10758) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_multicast` checksum `10758`, library returned `{uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_multicast()}`");
            }
            if (uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_nicknames() != 59848) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_nicknames` checksum `59848`, library returned `{uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_nicknames()}`");
            }
            if (uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_nurse() != 24340) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_nurse` checksum `24340`, library returned `{uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_nurse()}`");
            }
            if (uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_validate_keys() != 10605) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_validate_keys` checksum `10605`, library returned `{uniffi_telio_checksum_method_featuresdefaultsbuilder_enable_validate_keys()}`");
            }
            if (uniffi_telio_checksum_method_featuresdefaultsbuilder_set_inter_thread_channel_size() != 13344) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_featuresdefaultsbuilder_set_inter_thread_channel_size` checksum `13344`, library returned `{uniffi_telio_checksum_method_featuresdefaultsbuilder_set_inter_thread_channel_size()}`");
            }
            if (uniffi_telio_checksum_method_featuresdefaultsbuilder_set_max_inter_thread_batched_pkts() != 9508) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_featuresdefaultsbuilder_set_max_inter_thread_batched_pkts` checksum `9508`, library returned `{uniffi_telio_checksum_method_featuresdefaultsbuilder_set_max_inter_thread_batched_pkts()}`");
            }
            if (uniffi_telio_checksum_method_featuresdefaultsbuilder_set_skt_buffer_size() != 35161) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_featuresdefaultsbuilder_set_skt_buffer_size` checksum `35161`, library returned `{uniffi_telio_checksum_method_featuresdefaultsbuilder_set_skt_buffer_size()}`");
            }
            // Telio method checks start here and continue through trigger_qos_collection.
            if (uniffi_telio_checksum_method_telio_connect_to_exit_node() != 5979) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_telio_connect_to_exit_node` checksum `5979`, library returned `{uniffi_telio_checksum_method_telio_connect_to_exit_node()}`");
            }
            if (uniffi_telio_checksum_method_telio_connect_to_exit_node_postquantum() != 1113) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_telio_connect_to_exit_node_postquantum` checksum `1113`, library returned `{uniffi_telio_checksum_method_telio_connect_to_exit_node_postquantum()}`");
            }
            if (uniffi_telio_checksum_method_telio_connect_to_exit_node_with_id() != 16832) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_telio_connect_to_exit_node_with_id` checksum `16832`, library returned `{uniffi_telio_checksum_method_telio_connect_to_exit_node_with_id()}`");
            }
            if (uniffi_telio_checksum_method_telio_disable_magic_dns() != 48202) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_telio_disable_magic_dns` checksum `48202`, library returned `{uniffi_telio_checksum_method_telio_disable_magic_dns()}`");
            }
            if (uniffi_telio_checksum_method_telio_disable_tp_lite_stats_collection() != 7223) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_telio_disable_tp_lite_stats_collection` checksum `7223`, library returned `{uniffi_telio_checksum_method_telio_disable_tp_lite_stats_collection()}`");
            }
            if (uniffi_telio_checksum_method_telio_disconnect_from_exit_node() != 36107) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_telio_disconnect_from_exit_node` checksum `36107`, library returned `{uniffi_telio_checksum_method_telio_disconnect_from_exit_node()}`");
            }
            if (uniffi_telio_checksum_method_telio_disconnect_from_exit_nodes() != 56626) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_telio_disconnect_from_exit_nodes` checksum `56626`, library returned `{uniffi_telio_checksum_method_telio_disconnect_from_exit_nodes()}`");
            }
            if (uniffi_telio_checksum_method_telio_enable_magic_dns() != 32172) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_telio_enable_magic_dns` checksum `32172`, library returned `{uniffi_telio_checksum_method_telio_enable_magic_dns()}`");
            }
            if (uniffi_telio_checksum_method_telio_enable_tp_lite_stats_collection() != 30074) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_telio_enable_tp_lite_stats_collection` checksum `30074`, library returned `{uniffi_telio_checksum_method_telio_enable_tp_lite_stats_collection()}`");
            }
            if (uniffi_telio_checksum_method_telio_generate_stack_panic() != 48978) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_telio_generate_stack_panic` checksum `48978`, library returned `{uniffi_telio_checksum_method_telio_generate_stack_panic()}`");
            }
            if (uniffi_telio_checksum_method_telio_generate_thread_panic() != 3906) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_telio_generate_thread_panic` checksum `3906`, library returned `{uniffi_telio_checksum_method_telio_generate_thread_panic()}`");
            }
            if (uniffi_telio_checksum_method_telio_get_adapter_luid() != 53187) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_telio_get_adapter_luid` checksum `53187`, library returned `{uniffi_telio_checksum_method_telio_get_adapter_luid()}`");
            }
            if (uniffi_telio_checksum_method_telio_get_last_error() != 1246) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_telio_get_last_error` checksum `1246`, library returned `{uniffi_telio_checksum_method_telio_get_last_error()}`");
            }
            if (uniffi_telio_checksum_method_telio_get_secret_key() != 60553) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_telio_get_secret_key` checksum `60553`, library returned `{uniffi_telio_checksum_method_telio_get_secret_key()}`");
            }
            if (uniffi_telio_checksum_method_telio_get_status_map() != 52925) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_telio_get_status_map` checksum `52925`, library returned `{uniffi_telio_checksum_method_telio_get_status_map()}`");
            }
            if (uniffi_telio_checksum_method_telio_is_running() != 5169) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_telio_is_running` checksum `5169`, library returned `{uniffi_telio_checksum_method_telio_is_running()}`");
            }
            if (uniffi_telio_checksum_method_telio_notify_network_change() != 6052) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_telio_notify_network_change` checksum `6052`, library returned `{uniffi_telio_checksum_method_telio_notify_network_change()}`");
            }
            if (uniffi_telio_checksum_method_telio_notify_sleep() != 12814) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_telio_notify_sleep` checksum `12814`, library returned `{uniffi_telio_checksum_method_telio_notify_sleep()}`");
            }
            if (uniffi_telio_checksum_method_telio_notify_wakeup() != 58222) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_telio_notify_wakeup` checksum `58222`, library returned `{uniffi_telio_checksum_method_telio_notify_wakeup()}`");
            }
            if (uniffi_telio_checksum_method_telio_receive_ping() != 36743) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_telio_receive_ping` checksum `36743`, library returned `{uniffi_telio_checksum_method_telio_receive_ping()}`");
            }
            if (uniffi_telio_checksum_method_telio_set_ext_if_filter() != 8768) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_telio_set_ext_if_filter` checksum `8768`, library returned `{uniffi_telio_checksum_method_telio_set_ext_if_filter()}`");
            }
            if (uniffi_telio_checksum_method_telio_set_fwmark() != 38777) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_telio_set_fwmark` checksum `38777`, library returned `{uniffi_telio_checksum_method_telio_set_fwmark()}`");
            }
            if (uniffi_telio_checksum_method_telio_set_meshnet() != 52858) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_telio_set_meshnet` checksum `52858`, library returned `{uniffi_telio_checksum_method_telio_set_meshnet()}`");
            }
            if (uniffi_telio_checksum_method_telio_set_meshnet_off() != 37791) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_telio_set_meshnet_off` checksum `37791`, library returned `{uniffi_telio_checksum_method_telio_set_meshnet_off()}`");
            }
            if (uniffi_telio_checksum_method_telio_set_secret_key() != 34182) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_telio_set_secret_key` checksum `34182`, library returned `{uniffi_telio_checksum_method_telio_set_secret_key()}`");
            }
            if (uniffi_telio_checksum_method_telio_set_tun() != 49747) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_telio_set_tun` checksum `49747`, library returned `{uniffi_telio_checksum_method_telio_set_tun()}`");
            }
            if (uniffi_telio_checksum_method_telio_set_tunnel_src_ip() != 65092) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_telio_set_tunnel_src_ip` checksum `65092`, library returned `{uniffi_telio_checksum_method_telio_set_tunnel_src_ip()}`");
            }
            if (uniffi_telio_checksum_method_telio_shutdown() != 25927) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_telio_shutdown` checksum `25927`, library returned `{uniffi_telio_checksum_method_telio_shutdown()}`");
            }
            if (uniffi_telio_checksum_method_telio_shutdown_hard() != 6436) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_telio_shutdown_hard` checksum `6436`, library returned `{uniffi_telio_checksum_method_telio_shutdown_hard()}`");
            }
            if (uniffi_telio_checksum_method_telio_start() != 39667) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_telio_start` checksum `39667`, library returned `{uniffi_telio_checksum_method_telio_start()}`");
            }
            if (uniffi_telio_checksum_method_telio_start_custom() != 37803) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_telio_start_custom` checksum `37803`, library returned `{uniffi_telio_checksum_method_telio_start_custom()}`");
            }
            if (uniffi_telio_checksum_method_telio_start_named() != 29016) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_telio_start_named` checksum `29016`, library returned `{uniffi_telio_checksum_method_telio_start_named()}`");
            }
            if (uniffi_telio_checksum_method_telio_start_named_ext_if_filter() != 19301) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_telio_start_named_ext_if_filter` checksum `19301`, library returned `{uniffi_telio_checksum_method_telio_start_named_ext_if_filter()}`");
            }
            if (uniffi_telio_checksum_method_telio_start_with_tun() != 49772) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_telio_start_with_tun` checksum `49772`, library returned `{uniffi_telio_checksum_method_telio_start_with_tun()}`");
            }
            if (uniffi_telio_checksum_method_telio_stop() != 11709) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_telio_stop` checksum `11709`, library returned `{uniffi_telio_checksum_method_telio_stop()}`");
            }
            if (uniffi_telio_checksum_method_telio_trigger_analytics_event() != 2691) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_telio_trigger_analytics_event` checksum `2691`, library returned `{uniffi_telio_checksum_method_telio_trigger_analytics_event()}`");
            }
            if (uniffi_telio_checksum_method_telio_trigger_qos_collection() != 54684) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_telio_trigger_qos_collection` checksum `54684`, library returned `{uniffi_telio_checksum_method_telio_trigger_qos_collection()}`");
            }
            // The custom-adapter method checks come next, followed by the three constructors.
            if (uniffi_telio_checksum_method_teliocustomadapter_send_uapi_cmd() != 64524) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_teliocustomadapter_send_uapi_cmd` checksum `64524`, library returned `{uniffi_telio_checksum_method_teliocustomadapter_send_uapi_cmd()}`");
            }
            if (uniffi_telio_checksum_method_teliocustomadapter_start() != 42867) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_teliocustomadapter_start` checksum `42867`, library returned `{uniffi_telio_checksum_method_teliocustomadapter_start()}`");
            }
            if (uniffi_telio_checksum_method_teliocustomadapter_stop() != 60946) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_teliocustomadapter_stop` checksum `60946`, library returned `{uniffi_telio_checksum_method_teliocustomadapter_stop()}`");
            }
            if (uniffi_telio_checksum_constructor_featuresdefaultsbuilder_new() != 33447) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_constructor_featuresdefaultsbuilder_new` checksum `33447`, library returned `{uniffi_telio_checksum_constructor_featuresdefaultsbuilder_new()}`");
            }
            if (uniffi_telio_checksum_constructor_telio_new() != 22327) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_constructor_telio_new` checksum `22327`, library returned `{uniffi_telio_checksum_constructor_telio_new()}`");
            }
            if (uniffi_telio_checksum_constructor_telio_new_with_protect() != 57901) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_constructor_telio_new_with_protect` checksum `57901`, library returned `{uniffi_telio_checksum_constructor_telio_new_with_protect()}`");
            }
            // The last four checks cover the callback methods. A mismatch in any of them stops the
            // constructor before the callback vtables are registered.
            if (uniffi_telio_checksum_method_telioeventcb_event() != 57944) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_telioeventcb_event` checksum `57944`, library returned `{uniffi_telio_checksum_method_telioeventcb_event()}`");
            }
            if (uniffi_telio_checksum_method_teliologgercb_log() != 42728) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_teliologgercb_log` checksum `42728`, library returned `{uniffi_telio_checksum_method_teliologgercb_log()}`");
            }
            if (uniffi_telio_checksum_method_telioprotectcb_protect() != 52662) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_telioprotectcb_protect` checksum `52662`, library returned `{uniffi_telio_checksum_method_telioprotectcb_protect()}`");
            }
            // If this final check passes, control returns to the static constructor, which then
            // performs the five Register calls.
            if (uniffi_telio_checksum_method_tplitestatscallback_collect() != 5989) {
                throw new UniffiContractChecksumException($"uniffi.telio: uniffi bindings expected function `uniffi_telio_checksum_method_tplitestatscallback_collect` checksum `5989`, library returned `{uniffi_telio_checksum_method_tplitestatscallback_collect()}`");
            }
        }

        /// <summary>
        /// Cdecl delegate shape for the uniffiFree slot found in each vtable struct below. It
        /// receives the same ulong handle type that the method delegates get as uniffiHandle. A
        /// function pointer made from a delegate stays valid only while that delegate object
        /// remains reachable.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void UniffiCallbackInterfaceFree(
            ulong handle);
        /// <summary>
        /// Delegate shape whose parameters match the sendUapiCmd slot. It takes the handle and a
        /// cmd buffer by value, writes its result through the uniffiOutReturn pointer rather than
        /// returning it, and reports errors through the status struct.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void UniffiCallbackInterfaceTelioCustomAdapterMethod0(
            ulong uniffiHandle,
            RustBuffer cmd,
            IntPtr uniffiOutReturn,
            ref UniffiRustCallStatus _uniffi_out_err
        );

        /// <summary>
        /// Method1 and Method2 have identical signatures. A delegate wired to the wrong one of the
        /// start and stop slots would still compile, so slot order has to be kept by hand.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void UniffiCallbackInterfaceTelioCustomAdapterMethod1(
            ulong uniffiHandle,
            IntPtr uniffiOutReturn,
            ref UniffiRustCallStatus _uniffi_out_err
        );

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void UniffiCallbackInterfaceTelioCustomAdapterMethod2(
            ulong uniffiHandle,
            IntPtr uniffiOutReturn,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Sequential layout makes the field order the memory order. The four IntPtrs sit at
        /// consecutive pointer-sized offsets, so reordering fields changes which function pointer
        /// appears at which offset.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct UniffiVTableCallbackInterfaceTelioCustomAdapter
        {
            /// <summary>
            /// Holds the function pointer for the sendUapiCmd callback. It is a plain IntPtr, so
            /// nothing at compile time ties it to the Method0 delegate shape.
            /// </summary>
            public IntPtr sendUapiCmd;
            public IntPtr start;
            public IntPtr stop;
            /// <summary>
            /// The free slot comes last in every vtable struct declared here, after that
            /// interface's method slots.
            /// </summary>
            public IntPtr uniffiFree;
        }
        /// <summary>
        /// The event delegate takes one payload buffer by value and returns through
        /// uniffiOutReturn, like all callback method delegates here.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void UniffiCallbackInterfaceTelioEventCbMethod0(
            ulong uniffiHandle,
            RustBuffer payload,
            IntPtr uniffiOutReturn,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Two slots: the event method, then uniffiFree.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct UniffiVTableCallbackInterfaceTelioEventCb
        {
            /// <summary>
            /// The @ prefix is needed because event is a C# keyword. The field is still named event
            /// for layout and reflection.
            /// </summary>
            public IntPtr @event;
            public IntPtr uniffiFree;
        }
        /// <summary>
        /// The logger delegate takes two buffers, logLevel then payload. Swapping them at a call
        /// site would compile, since both are RustBuffer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void UniffiCallbackInterfaceTelioLoggerCbMethod0(
            ulong uniffiHandle,
            RustBuffer logLevel,
            RustBuffer payload,
            IntPtr uniffiOutReturn,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Two slots in order: log, then uniffiFree.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct UniffiVTableCallbackInterfaceTelioLoggerCb
        {
            public IntPtr log;
            public IntPtr uniffiFree;
        }
        /// <summary>
        /// The protect delegate passes socketId as a 32-bit signed integer, the only callback
        /// method here with a scalar argument instead of a buffer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void UniffiCallbackInterfaceTelioProtectCbMethod0(
            ulong uniffiHandle,
            Int32 socketId,
            IntPtr uniffiOutReturn,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Two slots: protect, then uniffiFree.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct UniffiVTableCallbackInterfaceTelioProtectCb
        {
            public IntPtr protect;
            public IntPtr uniffiFree;
        }
        /// <summary>
        /// The stats callback receives two buffers, domains then metrics, both by value.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void UniffiCallbackInterfaceTpLiteStatsCallbackMethod0(
            ulong uniffiHandle,
            RustBuffer domains,
            RustBuffer metrics,
            IntPtr uniffiOutReturn,
            ref UniffiRustCallStatus _uniffi_out_err
        );
        /// <summary>
        /// Two slots: collect, then uniffiFree.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct UniffiVTableCallbackInterfaceTpLiteStatsCallback
        {
            public IntPtr collect;
            public IntPtr uniffiFree;
        }


        /// <summary>
        /// Cdecl shape for the continuation callback given to the poll exports. It takes a 64-bit
        /// data value and an sbyte poll result.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void UniffiRustFutureContinuationCallback(UInt64 data, sbyte pollResult);
        /// <summary>
        /// Free callback for foreign futures, taking the 64-bit handle that UniffiForeignFuture
        /// carries.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void UniffiForeignFutureFree(UInt64 handle);
        /// <summary>
        /// Each CompleteXxx delegate passes its callback data as a UInt64 and its result struct by
        /// value. There is one pair of delegate and struct per return type, in the same order as
        /// the rust_future families.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void UniffiForeignFutureCompleteU8(UInt64 callbackData, UniffiForeignFutureStructU8 result);
        /// <summary>
        /// Result struct for a byte: the value comes first and the status second. Sequential layout
        /// keeps that order in memory.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct UniffiForeignFutureStructU8
        {
            public byte returnValue;
            /// <summary>
            /// Each result struct embeds the status by value, so completion delivers both the value
            /// and the outcome in a single argument.
            /// </summary>
            public UniffiRustCallStatus callStatus;
        }
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void UniffiForeignFutureCompleteI8(UInt64 callbackData, UniffiForeignFutureStructI8 result);
        [StructLayout(LayoutKind.Sequential)]
        public struct UniffiForeignFutureStructI8
        {
            public sbyte returnValue;
            public UniffiRustCallStatus callStatus;
        }
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void UniffiForeignFutureCompleteU16(UInt64 callbackData, UniffiForeignFutureStructU16 result);
        [StructLayout(LayoutKind.Sequential)]
        public struct UniffiForeignFutureStructU16
        {
            public ushort returnValue;
            public UniffiRustCallStatus callStatus;
        }
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void UniffiForeignFutureCompleteI16(UInt64 callbackData, UniffiForeignFutureStructI16 result);
        [StructLayout(LayoutKind.Sequential)]
        public struct UniffiForeignFutureStructI16
        {
            public short returnValue;
            public UniffiRustCallStatus callStatus;
        }
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void UniffiForeignFutureCompleteU32(UInt64 callbackData, UniffiForeignFutureStructU32 result);
        [StructLayout(LayoutKind.Sequential)]
        public struct UniffiForeignFutureStructU32
        {
            public uint returnValue;
            public UniffiRustCallStatus callStatus;
        }
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void UniffiForeignFutureCompleteI32(UInt64 callbackData, UniffiForeignFutureStructI32 result);
        [StructLayout(LayoutKind.Sequential)]
        public struct UniffiForeignFutureStructI32
        {
            public int returnValue;
            public UniffiRustCallStatus callStatus;
        }
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void UniffiForeignFutureCompleteU64(UInt64 callbackData, UniffiForeignFutureStructU64 result);
        [StructLayout(LayoutKind.Sequential)]
        public struct UniffiForeignFutureStructU64
        {
            public ulong returnValue;
            public UniffiRustCallStatus callStatus;
        }
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void UniffiForeignFutureCompleteI64(UInt64 callbackData, UniffiForeignFutureStructI64 result);
        [StructLayout(LayoutKind.Sequential)]
        public struct UniffiForeignFutureStructI64
        {
            public long returnValue;
            public UniffiRustCallStatus callStatus;
        }
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void UniffiForeignFutureCompleteF32(UInt64 callbackData, UniffiForeignFutureStructF32 result);
        [StructLayout(LayoutKind.Sequential)]
        public struct UniffiForeignFutureStructF32
        {
            public float returnValue;
            public UniffiRustCallStatus callStatus;
        }
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void UniffiForeignFutureCompleteF64(UInt64 callbackData, UniffiForeignFutureStructF64 result);
        [StructLayout(LayoutKind.Sequential)]
        public struct UniffiForeignFutureStructF64
        {
            public double returnValue;
            public UniffiRustCallStatus callStatus;
        }
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void UniffiForeignFutureCompletePointer(UInt64 callbackData, UniffiForeignFutureStructPointer result);
        /// <summary>
        /// The pointer variant carries an IntPtr result, like the constructor exports above.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct UniffiForeignFutureStructPointer
        {
            public IntPtr returnValue;
            public UniffiRustCallStatus callStatus;
        }
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void UniffiForeignFutureCompleteRustBuffer(UInt64 callbackData, UniffiForeignFutureStructRustBuffer result);
        /// <summary>
        /// The RustBuffer variant embeds the buffer struct itself, not a pointer to it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct UniffiForeignFutureStructRustBuffer
        {
            public RustBuffer returnValue;
            public UniffiRustCallStatus callStatus;
        }
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void UniffiForeignFutureCompleteVoid(UInt64 callbackData, UniffiForeignFutureStructVoid result);
        /// <summary>
        /// The void variant has only the status field, since there is no value to return.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct UniffiForeignFutureStructVoid
        {
            public UniffiRustCallStatus callStatus;
        }
        /// <summary>
        /// Pairs a 64-bit handle with a raw free function pointer. Sequential layout puts the
        /// handle first and the pointer second.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct UniffiForeignFuture
        {
            public UInt64 handle;
            /// <summary>
            /// Stored as an IntPtr, so it can hold a pointer made from a UniffiForeignFutureFree
            /// delegate. That delegate has to stay reachable for as long as this pointer may be
            /// called.
            /// </summary>
            public IntPtr free;
        }
    }
}
