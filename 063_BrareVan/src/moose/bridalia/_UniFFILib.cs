/*
 * Checks at run time that the loaded moose.bridalia native library matches these C# bindings: it
 * asks the library for one checksum per function and compares each answer with a constant written
 * into the method. The method takes no arguments and keeps no state beyond one reused local. It
 * returns normally only when all 401 comparisons hold. The checks run in a fixed order: lifecycle
 * and configuration functions, history functions, event-sending functions, context setters,
 * context unsetters, and finally two callback methods. The first mismatch throws
 * UniffiContractChecksumException, which names the checksum function, the expected value and the
 * returned value, and no later check runs.
 */
namespace moose.bridalia {
    using System.Runtime.CompilerServices;
    using System.Text.Json;
    using BrareVan.FendaTo.Core;
    using Microsoft.Extensions.DependencyInjection;

    internal static partial class _UniFFILib {
        
        
        // Checks the checksums of all exported functions and throws on the first mismatch.
        private static void uniffiCheckApiChecksums() {
            // The local is declared with var, so this first call's return type fixes its type.
            // Every later assignment in the method must return a type that converts to it
            // implicitly. One variable serves all 401 checks because each value is compared once
            // and then overwritten by the next call.
            var checksum = uniffi_moosebridalia_checksum_func_moose_bridalia_deinit();
            // The test is exact inequality against a literal, so any other value fails, zero
            // included. Traced: a return of 30346 skips the block and control moves on to the
            // disable check, while a return of 30345 enters the block.
            if (checksum != 30346) {
                // Only the returned value is interpolated; the function name and the expected
                // number are fixed text. For a return of 30345 the message ends "checksum `30346`,
                // library returned `30345`". Throwing here leaves the other 400 checks unrun, so
                // other mismatches, if any, stay unreported until this one passes.
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_moose_bridalia_deinit` checksum `30346`, library returned `{checksum}`");
            }
            // This is the second of 27 checks whose names carry the moose_bridalia prefix. These
            // run before any check whose name starts with bridalia, so a mismatch among them is
            // reported before the history, send, set and unset groups are reached.
            checksum = uniffi_moosebridalia_checksum_func_moose_bridalia_disable();
            // This point is reached only when the deinit check matched. A throw here therefore
            // tells a maintainer that exactly one earlier check passed.
            if (checksum != 39009) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_moose_bridalia_disable` checksum `39009`, library returned `{checksum}`");
            }
            // Because the method stops at the first mismatch, reordering these blocks would change
            // which failure is reported. It would not change whether the method as a whole
            // succeeds.
            checksum = uniffi_moosebridalia_checksum_func_moose_bridalia_drain_queue();
            if (checksum != 20209) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_moose_bridalia_drain_queue` checksum `20209`, library returned `{checksum}`");
            }
            // enable and disable are verified separately with unrelated constants (60552 and
            // 39009). A library in which only one of the pair differs still fails, and it fails at
            // that one check.
            checksum = uniffi_moosebridalia_checksum_func_moose_bridalia_enable();
            if (checksum != 60552) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_moose_bridalia_enable` checksum `60552`, library returned `{checksum}`");
            }
            // Opens six fetch_context checks, one per value kind, in the order boolean, enum,
            // float, integer, long, string. Each kind has its own checksum, so a change to one
            // getter fails only that kind's check.
            checksum = uniffi_moosebridalia_checksum_func_moose_bridalia_fetch_context_boolean();
            if (checksum != 28235) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_moose_bridalia_fetch_context_boolean` checksum `28235`, library returned `{checksum}`");
            }
            // The enum getter has no counterpart among the five set_developer_event_context checks
            // further down, which cover bool, float, int, long and string.
            checksum = uniffi_moosebridalia_checksum_func_moose_bridalia_fetch_context_enum();
            if (checksum != 35458) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_moose_bridalia_fetch_context_enum` checksum `35458`, library returned `{checksum}`");
            }
            // The float getter sits between enum and integer in this run. Its constant 31322 is
            // unrelated to the 48728 expected from the float developer setter later.
            checksum = uniffi_moosebridalia_checksum_func_moose_bridalia_fetch_context_float();
            if (checksum != 31322) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_moose_bridalia_fetch_context_float` checksum `31322`, library returned `{checksum}`");
            }
            // integer and long are separate getters with separate constants (23729 and 28026),
            // matching the separate int and long setters checked later in this group.
            checksum = uniffi_moosebridalia_checksum_func_moose_bridalia_fetch_context_integer();
            if (checksum != 23729) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_moose_bridalia_fetch_context_integer` checksum `23729`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_moose_bridalia_fetch_context_long();
            if (checksum != 28026) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_moose_bridalia_fetch_context_long` checksum `28026`, library returned `{checksum}`");
            }
            // Last of the six fetch_context checks. Passing it means the boolean, enum, float,
            // integer, long and string getters all matched.
            checksum = uniffi_moosebridalia_checksum_func_moose_bridalia_fetch_context_string();
            if (checksum != 42349) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_moose_bridalia_fetch_context_string` checksum `42349`, library returned `{checksum}`");
            }
            // flush_changes is verified between the getters and the consent functions. A mismatch
            // here means the first ten checks of the method passed.
            checksum = uniffi_moosebridalia_checksum_func_moose_bridalia_flush_changes();
            if (checksum != 4534) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_moose_bridalia_flush_changes` checksum `4534`, library returned `{checksum}`");
            }
            // get_consent_level and set_consent_level are checked as two functions with different
            // constants (30248 and 7447), so one matching says nothing about the other.
            checksum = uniffi_moosebridalia_checksum_func_moose_bridalia_get_consent_level();
            if (checksum != 30248) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_moose_bridalia_get_consent_level` checksum `30248`, library returned `{checksum}`");
            }
            // The developer context key getter is checked once here. The developer event context
            // setters it sits beside are checked further down in this group.
            checksum = uniffi_moosebridalia_checksum_func_moose_bridalia_get_developer_context_key();
            if (checksum != 61972) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_moose_bridalia_get_developer_context_key` checksum `61972`, library returned `{checksum}`");
            }
            // init is not the first check here. The method never calls init; it only asks for
            // init's checksum, so its position affects nothing but which mismatch surfaces first.
            checksum = uniffi_moosebridalia_checksum_func_moose_bridalia_init();
            if (checksum != 55470) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_moose_bridalia_init` checksum `55470`, library returned `{checksum}`");
            }
            // resume_persistence and suspend_persistence form a pair that is checked far apart,
            // with suspend near the end of this group. Each expects its own constant (54481 and
            // 22893).
            checksum = uniffi_moosebridalia_checksum_func_moose_bridalia_resume_persistence();
            if (checksum != 54481) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_moose_bridalia_resume_persistence` checksum `54481`, library returned `{checksum}`");
            }
            // The two batching setters, count limit and interval in milliseconds, are verified
            // back to back with constants 33195 and 3046.
            checksum = uniffi_moosebridalia_checksum_func_moose_bridalia_set_batching_count_limit();
            if (checksum != 33195) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_moose_bridalia_set_batching_count_limit` checksum `33195`, library returned `{checksum}`");
            }
            // A return of 3046 passes and one of 3047 fails. The comparison gives no tolerance for
            // nearby values.
            checksum = uniffi_moosebridalia_checksum_func_moose_bridalia_set_batching_interval_millis();
            if (checksum != 3046) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_moose_bridalia_set_batching_interval_millis` checksum `3046`, library returned `{checksum}`");
            }
            // set_config is checked on its own, separately from the narrower setters around it. A
            // change to its parameters fails here and leaves the batching checks unaffected.
            checksum = uniffi_moosebridalia_checksum_func_moose_bridalia_set_config();
            if (checksum != 2937) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_moose_bridalia_set_config` checksum `2937`, library returned `{checksum}`");
            }
            // This consent setter is distinct from the consentlevel context key under
            // userpreferences, checked in the set block with 5704 against 7447 here.
            checksum = uniffi_moosebridalia_checksum_func_moose_bridalia_set_consent_level();
            if (checksum != 7447) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_moose_bridalia_set_consent_level` checksum `7447`, library returned `{checksum}`");
            }
            // Opens five set_developer_event_context checks in the order bool, float, int, long,
            // string. Their names use bool and int where the fetch_context getters use boolean and
            // integer.
            checksum = uniffi_moosebridalia_checksum_func_moose_bridalia_set_developer_event_context_bool();
            if (checksum != 32092) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_moose_bridalia_set_developer_event_context_bool` checksum `32092`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_moose_bridalia_set_developer_event_context_float();
            if (checksum != 48728) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_moose_bridalia_set_developer_event_context_float` checksum `48728`, library returned `{checksum}`");
            }
            // The int and long developer setters expect 42273 and 50945. A library that merged
            // them into one function would fail at least one of these two checks.
            checksum = uniffi_moosebridalia_checksum_func_moose_bridalia_set_developer_event_context_int();
            if (checksum != 42273) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_moose_bridalia_set_developer_event_context_int` checksum `42273`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_moose_bridalia_set_developer_event_context_long();
            if (checksum != 50945) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_moose_bridalia_set_developer_event_context_long` checksum `50945`, library returned `{checksum}`");
            }
            // Last of the five developer event context setters. Its string counterpart among the
            // getters expects 42349, an unrelated value.
            checksum = uniffi_moosebridalia_checksum_func_moose_bridalia_set_developer_event_context_string();
            if (checksum != 61747) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_moose_bridalia_set_developer_event_context_string` checksum `61747`, library returned `{checksum}`");
            }
            // The temporary file directory setter is checked like every other function. Its
            // constant 42915 is compared exactly, with no special case.
            checksum = uniffi_moosebridalia_checksum_func_moose_bridalia_set_temporary_file_directory();
            if (checksum != 42915) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_moose_bridalia_set_temporary_file_directory` checksum `42915`, library returned `{checksum}`");
            }
            // The suspend half of the persistence pair; resume was checked earlier in this group
            // with 54481.
            checksum = uniffi_moosebridalia_checksum_func_moose_bridalia_suspend_persistence();
            if (checksum != 22893) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_moose_bridalia_suspend_persistence` checksum `22893`, library returned `{checksum}`");
            }
            // Ends the 27-check moose_bridalia group. This test_only setter is verified like the
            // others, so its checksum must match even though its name marks it for tests.
            checksum = uniffi_moosebridalia_checksum_func_moose_bridalia_test_only_set_self_analytics_interval();
            if (checksum != 22225) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_moose_bridalia_test_only_set_self_analytics_interval` checksum `22225`, library returned `{checksum}`");
            }
            // Three history checks follow, all for the context key ending in
            // currentstate_activescreen_value: clear, set_capacity and set_squash_len. The same
            // key also has a set check and an unset check later in the context blocks.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_history_clear_context_application_bridalia_config_currentstate_activescreen_value();
            if (checksum != 31126) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_history_clear_context_application_bridalia_config_currentstate_activescreen_value` checksum `31126`, library returned `{checksum}`");
            }
            // set_capacity is the second history check. Reaching it means all 27 lifecycle and
            // configuration checks and the history clear check matched.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_history_set_capacity_context_application_bridalia_config_currentstate_activescreen_value();
            if (checksum != 42090) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_history_set_capacity_context_application_bridalia_config_currentstate_activescreen_value` checksum `42090`, library returned `{checksum}`");
            }
            // Last history check, expecting 65195. Every constant in this method lies in the
            // unsigned 16-bit range; the smallest is 2 and the largest 65446.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_history_set_squash_len_context_application_bridalia_config_currentstate_activescreen_value();
            if (checksum != 65195) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_history_set_squash_len_context_application_bridalia_config_currentstate_activescreen_value` checksum `65195`, library returned `{checksum}`");
            }
            // Begins 33 send checks, grouped by the segment after send_: two debugger events, 25
            // servicequality events and six userinterface events.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_send_debugger_exceptionhandling_catchexception();
            // If this comparison throws, the message names the debugger catchexception checksum
            // function. The errorhandling catcherror function further down expects a different
            // constant (2557 against 61077 here).
            if (checksum != 61077) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_send_debugger_exceptionhandling_catchexception` checksum `61077`, library returned `{checksum}`");
            }
            // Second and last debugger check. The logging log function expects 3476.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_send_debugger_logging_log();
            if (checksum != 3476) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_send_debugger_logging_log` checksum `3476`, library returned `{checksum}`");
            }
            // Opens eight apirequest checks under servicequality: requestcurrentuser,
            // requestservers, requestserversrecommendations,
            // requestserverstechnologyconfiguration, requestservicecredentials,
            // requesttokencreation, requesttokenrenew and requestuserservices.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_apirequest_requestcurrentuser();
            if (checksum != 42393) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_apirequest_requestcurrentuser` checksum `42393`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_apirequest_requestservers();
            if (checksum != 41788) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_apirequest_requestservers` checksum `41788`, library returned `{checksum}`");
            }
            // requestservers, requestserversrecommendations and
            // requestserverstechnologyconfiguration share a name prefix, but they are three native
            // functions with their own constants (41788, 42204 and 31788).
            checksum = uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_apirequest_requestserversrecommendations();
            if (checksum != 42204) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_apirequest_requestserversrecommendations` checksum `42204`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_apirequest_requestserverstechnologyconfiguration();
            if (checksum != 31788) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_apirequest_requestserverstechnologyconfiguration` checksum `31788`, library returned `{checksum}`");
            }
            // The service credentials request is the fifth apirequest check; its constant is 7796.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_apirequest_requestservicecredentials();
            if (checksum != 7796) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_apirequest_requestservicecredentials` checksum `7796`, library returned `{checksum}`");
            }
            // Token creation and token renewal are verified separately, with 48782 and 43989.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_apirequest_requesttokencreation();
            if (checksum != 48782) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_apirequest_requesttokencreation` checksum `48782`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_apirequest_requesttokenrenew();
            if (checksum != 43989) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_apirequest_requesttokenrenew` checksum `43989`, library returned `{checksum}`");
            }
            // Last of the eight apirequest checks. A throw here means the other seven matched.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_apirequest_requestuserservices();
            if (checksum != 27073) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_apirequest_requestuserservices` checksum `27073`, library returned `{checksum}`");
            }
            // Three authorization checks follow: login, logout and register, expecting 50780,
            // 56956 and 56116.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_authorization_login();
            if (checksum != 50780) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_authorization_login` checksum `50780`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_authorization_logout();
            if (checksum != 56956) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_authorization_logout` checksum `56956`, library returned `{checksum}`");
            }
            // register closes the authorization checks. The single errorhandling check comes next.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_authorization_register();
            if (checksum != 56116) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_authorization_register` checksum `56116`, library returned `{checksum}`");
            }
            // This is the only errorhandling send check. It expects 2557, unlike the debugger
            // catchexception check earlier.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_errorhandling_catcherror();
            if (checksum != 2557) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_errorhandling_catcherror` checksum `2557`, library returned `{checksum}`");
            }
            // Opens five servers checks: connect and disconnect, each in a plain form and a device
            // form, then pause.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_servers_connect();
            if (checksum != 13989) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_servers_connect` checksum `13989`, library returned `{checksum}`");
            }
            // The device form of connect has its own constant, 24018, separate from the plain
            // connect's 13989.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_servers_connecttomeshnetdevice();
            if (checksum != 24018) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_servers_connecttomeshnetdevice` checksum `24018`, library returned `{checksum}`");
            }
            // Plain disconnect expects 52235. Its device form follows with 37863.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_servers_disconnect();
            if (checksum != 52235) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_servers_disconnect` checksum `52235`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_servers_disconnectfrommeshnetdevice();
            if (checksum != 37863) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_servers_disconnectfrommeshnetdevice` checksum `37863`, library returned `{checksum}`");
            }
            // pause closes the five servers checks.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_servers_pause();
            if (checksum != 46385) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_servers_pause` checksum `46385`, library returned `{checksum}`");
            }
            // Opens seven status checks: appstart, firstopenapp, heartbeat, install, nonet,
            // openapp and starttrial.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_status_appstart();
            if (checksum != 34581) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_status_appstart` checksum `34581`, library returned `{checksum}`");
            }
            // firstopenapp and openapp are separate functions, with 2493 here and 37065 for
            // openapp.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_status_firstopenapp();
            if (checksum != 2493) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_status_firstopenapp` checksum `2493`, library returned `{checksum}`");
            }
            // heartbeat is the third status check; a throw here means appstart and firstopenapp
            // matched.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_status_heartbeat();
            if (checksum != 32315) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_status_heartbeat` checksum `32315`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_status_install();
            if (checksum != 24261) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_status_install` checksum `24261`, library returned `{checksum}`");
            }
            // nonet expects 8608. The comparison is exact, as for every other check.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_status_nonet();
            if (checksum != 8608) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_status_nonet` checksum `8608`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_status_openapp();
            if (checksum != 37065) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_status_openapp` checksum `37065`, library returned `{checksum}`");
            }
            // starttrial ends the status checks; one more servicequality check follows.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_status_starttrial();
            if (checksum != 14546) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_status_starttrial` checksum `14546`, library returned `{checksum}`");
            }
            // The only tpfilescanner check and the last of the 25 servicequality checks.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_tpfilescanner_checkfile();
            if (checksum != 54835) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_send_servicequality_tpfilescanner_checkfile` checksum `54835`, library returned `{checksum}`");
            }
            // Opens six userinterface checks: notifications close, open and show, then uiitems
            // click, hover and show.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_send_userinterface_notifications_close();
            if (checksum != 27918) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_send_userinterface_notifications_close` checksum `27918`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_send_userinterface_notifications_open();
            if (checksum != 54141) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_send_userinterface_notifications_open` checksum `54141`, library returned `{checksum}`");
            }
            // notifications show and uiitems show are separate functions, expecting 37949 and
            // 36681.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_send_userinterface_notifications_show();
            if (checksum != 37949) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_send_userinterface_notifications_show` checksum `37949`, library returned `{checksum}`");
            }
            // Begins the three uiitems checks. click expects 40265.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_send_userinterface_uiitems_click();
            if (checksum != 40265) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_send_userinterface_uiitems_click` checksum `40265`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_send_userinterface_uiitems_hover();
            if (checksum != 64124) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_send_userinterface_uiitems_hover` checksum `64124`, library returned `{checksum}`");
            }
            // Last send check, the 63rd in the method: 27 lifecycle and configuration checks, 3
            // history checks and 33 send checks. The 168 set_context checks follow.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_send_userinterface_uiitems_show();
            if (checksum != 36681) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_send_userinterface_uiitems_show` checksum `36681`, library returned `{checksum}`");
            }
            // Begins 168 set_context checks: 43 for application config currentstate, 66 for
            // application config userpreferences, two for application name and version, 17 for
            // device and 40 for user. Many keys come as a _meta and _value pair, with the meta
            // half checked first.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_activenetworkinterface_meta();
            if (checksum != 25296) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_activenetworkinterface_meta` checksum `25296`, library returned `{checksum}`");
            }
            // This is the _value twin of the preceding _meta check. Each half is its own function
            // with its own checksum (25296 and 58684 here), so one can pass while the other fails.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_activenetworkinterface_value();
            if (checksum != 58684) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_activenetworkinterface_value` checksum `58684`, library returned `{checksum}`");
            }
            // A _meta and _value pair for the active screen key follows. The activescreen meta
            // setter expects 58071.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_activescreen_meta();
            if (checksum != 58071) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_activescreen_meta` checksum `58071`, library returned `{checksum}`");
            }
            // The setter for the same activescreen value key that the three history checks cover.
            // It expects 13516 here; its unset twin in the unset block expects 54255.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_activescreen_value();
            if (checksum != 13516) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_activescreen_value` checksum `13516`, library returned `{checksum}`");
            }
            // This key has a single check with no _meta or _value split. It is one of seven such
            // keys among the 43 currentstate set checks; the other 36 checks form 18 pairs.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_dedicatedserverenabled();
            if (checksum != 14597) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_dedicatedserverenabled` checksum `14597`, library returned `{checksum}`");
            }
            // displayprotocol is another single-check currentstate key. Its unset twin later
            // expects 39640 against 17744 here.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_displayprotocol();
            if (checksum != 17744) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_displayprotocol` checksum `17744`, library returned `{checksum}`");
            }
            // familymonitoringenabled has a single check, expecting 4409.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_familymonitoringenabled();
            if (checksum != 4409) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_familymonitoringenabled` checksum `4409`, library returned `{checksum}`");
            }
            // The ipv6enabled key is split into _meta (19157) and _value (1007). Both must match.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_ipv6enabled_meta();
            if (checksum != 19157) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_ipv6enabled_meta` checksum `19157`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_ipv6enabled_value();
            if (checksum != 1007) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_ipv6enabled_value` checksum `1007`, library returned `{checksum}`");
            }
            // isloggedin is a single-check key. A throw here means the eleven earlier currentstate
            // checks matched.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_isloggedin();
            if (checksum != 1484) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_isloggedin` checksum `1484`, library returned `{checksum}`");
            }
            // isonvpn has a _meta and _value pair (2679 and 8269).
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_isonvpn_meta();
            if (checksum != 2679) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_isonvpn_meta` checksum `2679`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_isonvpn_value();
            if (checksum != 8269) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_isonvpn_value` checksum `8269`, library returned `{checksum}`");
            }
            // ispasn and isp are different keys even though one name starts with the other. ispasn
            // is checked first, and each has its own meta and value pair.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_ispasn_meta();
            if (checksum != 25540) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_ispasn_meta` checksum `25540`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_ispasn_value();
            if (checksum != 23418) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_ispasn_value` checksum `23418`, library returned `{checksum}`");
            }
            // The isp pair expects 31842 for _meta and 19459 for _value.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_isp_meta();
            if (checksum != 31842) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_isp_meta` checksum `31842`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_isp_value();
            if (checksum != 19459) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_isp_value` checksum `19459`, library returned `{checksum}`");
            }
            // lastcachedate is split into _meta and _value, while lastremoteconfigsync, checked
            // right after, has one check.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_lastcachedate_meta();
            if (checksum != 61358) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_lastcachedate_meta` checksum `61358`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_lastcachedate_value();
            if (checksum != 61416) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_lastcachedate_value` checksum `61416`, library returned `{checksum}`");
            }
            // lastremoteconfigsync is a single check expecting 23972.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_lastremoteconfigsync();
            if (checksum != 23972) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_lastremoteconfigsync` checksum `23972`, library returned `{checksum}`");
            }
            // This single-check key has the same name as a userpreferences key that is split into
            // _meta and _value; the two are checked independently.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_meshnetenabled();
            if (checksum != 8028) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_meshnetenabled` checksum `8028`, library returned `{checksum}`");
            }
            // A protocol pair also appears under userpreferences, with constants 25824 and 31308
            // there against 30664 and 63625 here.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_protocol_meta();
            if (checksum != 30664) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_protocol_meta` checksum `30664`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_protocol_value();
            if (checksum != 63625) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_protocol_value` checksum `63625`, library returned `{checksum}`");
            }
            // recommendationuuid is the last single-check key in currentstate.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_recommendationuuid();
            if (checksum != 19023) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_recommendationuuid` checksum `19023`, library returned `{checksum}`");
            }
            // Here servercity, servercountry, serverdomain and servergroup are each split into
            // _meta and _value. Under userpreferences, servercity, servercountry and servergroup
            // have one check each and serverdomain does not appear.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_servercity_meta();
            if (checksum != 59682) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_servercity_meta` checksum `59682`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_servercity_value();
            if (checksum != 55780) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_servercity_value` checksum `55780`, library returned `{checksum}`");
            }
            // The servercountry pair expects 43394 and 52664.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_servercountry_meta();
            if (checksum != 43394) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_servercountry_meta` checksum `43394`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_servercountry_value();
            if (checksum != 52664) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_servercountry_value` checksum `52664`, library returned `{checksum}`");
            }
            // serverdomain appears only in this currentstate block, both here and in the matching
            // unset block.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_serverdomain_meta();
            if (checksum != 62936) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_serverdomain_meta` checksum `62936`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_serverdomain_value();
            if (checksum != 42153) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_serverdomain_value` checksum `42153`, library returned `{checksum}`");
            }
            // The servergroup pair closes the four server keys in currentstate.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_servergroup_meta();
            if (checksum != 55592) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_servergroup_meta` checksum `55592`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_servergroup_value();
            if (checksum != 16538) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_servergroup_value` checksum `16538`, library returned `{checksum}`");
            }
            // systemcolortheme is a currentstate pair. userpreferences has its own appcolortheme
            // pair instead.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_systemcolortheme_meta();
            if (checksum != 5710) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_systemcolortheme_meta` checksum `5710`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_systemcolortheme_value();
            if (checksum != 20829) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_systemcolortheme_value` checksum `20829`, library returned `{checksum}`");
            }
            // A technology pair also exists under userpreferences (37119 and 30816 there, 15105
            // and 12386 here).
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_technology_meta();
            if (checksum != 15105) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_technology_meta` checksum `15105`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_technology_value();
            if (checksum != 12386) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_technology_value` checksum `12386`, library returned `{checksum}`");
            }
            // The testgroup pair expects 8382 and 18086.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_testgroup_meta();
            if (checksum != 8382) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_testgroup_meta` checksum `8382`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_testgroup_value();
            if (checksum != 18086) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_testgroup_value` checksum `18086`, library returned `{checksum}`");
            }
            // threatprotectionliteenabled is checked before threatprotectionenabled. They are
            // distinct keys, and the same two keys recur under userpreferences with other
            // constants.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_threatprotectionliteenabled_meta();
            if (checksum != 18142) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_threatprotectionliteenabled_meta` checksum `18142`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_threatprotectionliteenabled_value();
            if (checksum != 41840) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_threatprotectionliteenabled_value` checksum `41840`, library returned `{checksum}`");
            }
            // The non-lite threat protection pair expects 7067 for _meta and 565 for _value.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_threatprotectionenabled_meta();
            if (checksum != 7067) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_threatprotectionenabled_meta` checksum `7067`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_threatprotectionenabled_value();
            if (checksum != 565) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_threatprotectionenabled_value` checksum `565`, library returned `{checksum}`");
            }
            // tokenrenewdate is the last currentstate pair.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_tokenrenewdate_meta();
            if (checksum != 41059) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_tokenrenewdate_meta` checksum `41059`, library returned `{checksum}`");
            }
            // Closes the 43 currentstate set checks. A throw here means every earlier check in the
            // method matched.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_tokenrenewdate_value();
            if (checksum != 22845) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_currentstate_tokenrenewdate_value` checksum `22845`, library returned `{checksum}`");
            }
            // Opens the 66 userpreferences set checks. Thirty keys have a _meta and _value pair.
            // Six have a single check: connectionpreference, consentlevel, servercity,
            // servercountry, servergroup, and hijackedsessionalertenabled, which has only a _value
            // entry.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_adprotectionenabled_meta();
            if (checksum != 31812) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_adprotectionenabled_meta` checksum `31812`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_adprotectionenabled_value();
            if (checksum != 43609) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_adprotectionenabled_value` checksum `43609`, library returned `{checksum}`");
            }
            // appcolortheme is a pair, expecting 20076 and 12471.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_appcolortheme_meta();
            if (checksum != 20076) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_appcolortheme_meta` checksum `20076`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_appcolortheme_value();
            if (checksum != 12471) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_appcolortheme_value` checksum `12471`, library returned `{checksum}`");
            }
            // autoconnectenabled and autoconnecttype are separate keys, each with its own pair of
            // checks.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_autoconnectenabled_meta();
            if (checksum != 13180) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_autoconnectenabled_meta` checksum `13180`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_autoconnectenabled_value();
            if (checksum != 29078) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_autoconnectenabled_value` checksum `29078`, library returned `{checksum}`");
            }
            // The autoconnecttype pair expects 52398 and 11016.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_autoconnecttype_meta();
            if (checksum != 52398) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_autoconnecttype_meta` checksum `52398`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_autoconnecttype_value();
            if (checksum != 11016) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_autoconnecttype_value` checksum `11016`, library returned `{checksum}`");
            }
            // The background processes pair expects 65446 for _meta, the largest constant in the
            // method.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_backgroundprocessesenabled_meta();
            if (checksum != 65446) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_backgroundprocessesenabled_meta` checksum `65446`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_backgroundprocessesenabled_value();
            if (checksum != 42220) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_backgroundprocessesenabled_value` checksum `42220`, library returned `{checksum}`");
            }
            // connectionafterquittingtype is a pair (39941 and 16919). It is followed by two
            // single-check keys.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_connectionafterquittingtype_meta();
            if (checksum != 39941) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_connectionafterquittingtype_meta` checksum `39941`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_connectionafterquittingtype_value();
            if (checksum != 16919) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_connectionafterquittingtype_value` checksum `16919`, library returned `{checksum}`");
            }
            // connectionpreference is a single check, expecting 18337.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_connectionpreference();
            if (checksum != 18337) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_connectionpreference` checksum `18337`, library returned `{checksum}`");
            }
            // This consentlevel context setter is separate from the set_consent_level function in
            // the moose_bridalia group: 5704 here, 7447 there.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_consentlevel();
            if (checksum != 5704) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_consentlevel` checksum `5704`, library returned `{checksum}`");
            }
            // The cookie consent hiding pair expects 49559 and 34015.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_cookieconsenthidingenabled_meta();
            if (checksum != 49559) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_cookieconsenthidingenabled_meta` checksum `49559`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_cookieconsenthidingenabled_value();
            if (checksum != 34015) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_cookieconsenthidingenabled_value` checksum `34015`, library returned `{checksum}`");
            }
            // customdnsenabled is a pair (8893 and 51094).
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_customdnsenabled_meta();
            if (checksum != 8893) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_customdnsenabled_meta` checksum `8893`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_customdnsenabled_value();
            if (checksum != 51094) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_customdnsenabled_value` checksum `51094`, library returned `{checksum}`");
            }
            // darkwebmonitorenabled and darkwebmonitorproenabled are distinct keys with distinct
            // pairs. The user subscription block has a separate darkwebmonitorproisactive check.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_darkwebmonitorenabled_meta();
            if (checksum != 2008) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_darkwebmonitorenabled_meta` checksum `2008`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_darkwebmonitorenabled_value();
            if (checksum != 14627) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_darkwebmonitorenabled_value` checksum `14627`, library returned `{checksum}`");
            }
            // The darkwebmonitorproenabled pair expects 11250 and 26079.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_darkwebmonitorproenabled_meta();
            if (checksum != 11250) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_darkwebmonitorproenabled_meta` checksum `11250`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_darkwebmonitorproenabled_value();
            if (checksum != 26079) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_darkwebmonitorproenabled_value` checksum `26079`, library returned `{checksum}`");
            }
            // deepscanenabled is a pair (56171 and 59433).
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_deepscanenabled_meta();
            if (checksum != 56171) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_deepscanenabled_meta` checksum `56171`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_deepscanenabled_value();
            if (checksum != 59433) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_deepscanenabled_value` checksum `59433`, library returned `{checksum}`");
            }
            // dnsfilteringenabled is a pair (41302 and 13056).
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_dnsfilteringenabled_meta();
            if (checksum != 41302) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_dnsfilteringenabled_meta` checksum `41302`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_dnsfilteringenabled_value();
            if (checksum != 13056) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_dnsfilteringenabled_value` checksum `13056`, library returned `{checksum}`");
            }
            // filemalwareprotectionenabled is a pair. A webmalwareprotectionenabled pair closes
            // this block later.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_filemalwareprotectionenabled_meta();
            if (checksum != 16452) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_filemalwareprotectionenabled_meta` checksum `16452`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_filemalwareprotectionenabled_value();
            if (checksum != 30738) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_filemalwareprotectionenabled_value` checksum `30738`, library returned `{checksum}`");
            }
            // hijackedsessionalertenabled has only a _value check here, and the unset block
            // likewise lists only its _value. This method therefore checks no _meta function for
            // this key.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_hijackedsessionalertenabled_value();
            if (checksum != 40096) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_hijackedsessionalertenabled_value` checksum `40096`, library returned `{checksum}`");
            }
            // inappnotificationsenabled is a pair (42906 and 54166).
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_inappnotificationsenabled_meta();
            if (checksum != 42906) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_inappnotificationsenabled_meta` checksum `42906`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_inappnotificationsenabled_value();
            if (checksum != 54166) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_inappnotificationsenabled_value` checksum `54166`, library returned `{checksum}`");
            }
            // killswitchenabled is a pair (17357 and 36289).
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_killswitchenabled_meta();
            if (checksum != 17357) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_killswitchenabled_meta` checksum `17357`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_killswitchenabled_value();
            if (checksum != 36289) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_killswitchenabled_value` checksum `36289`, library returned `{checksum}`");
            }
            // launchonstartupenabled is a pair (36136 and 18991).
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_launchonstartupenabled_meta();
            if (checksum != 36136) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_launchonstartupenabled_meta` checksum `36136`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_launchonstartupenabled_value();
            if (checksum != 18991) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_launchonstartupenabled_value` checksum `18991`, library returned `{checksum}`");
            }
            // localnetworkdiscoveryallowed is a pair (10612 and 42170).
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_localnetworkdiscoveryallowed_meta();
            if (checksum != 10612) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_localnetworkdiscoveryallowed_meta` checksum `10612`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_localnetworkdiscoveryallowed_value();
            if (checksum != 42170) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_localnetworkdiscoveryallowed_value` checksum `42170`, library returned `{checksum}`");
            }
            // A currentstate key of the same name has a single check; here the key is split into
            // _meta (64918) and _value (52907).
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_meshnetenabled_meta();
            if (checksum != 64918) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_meshnetenabled_meta` checksum `64918`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_meshnetenabled_value();
            if (checksum != 52907) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_meshnetenabled_value` checksum `52907`, library returned `{checksum}`");
            }
            // mfaenabled is a pair (61718 and 58738).
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_mfaenabled_meta();
            if (checksum != 61718) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_mfaenabled_meta` checksum `61718`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_mfaenabled_value();
            if (checksum != 58738) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_mfaenabled_value` checksum `58738`, library returned `{checksum}`");
            }
            // postquantumenabled is a pair (39262 and 2100).
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_postquantumenabled_meta();
            if (checksum != 39262) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_postquantumenabled_meta` checksum `39262`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_postquantumenabled_value();
            if (checksum != 2100) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_postquantumenabled_value` checksum `2100`, library returned `{checksum}`");
            }
            // preemptivescanningenabled is a pair (12643 and 9215).
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_preemptivescanningenabled_meta();
            if (checksum != 12643) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_preemptivescanningenabled_meta` checksum `12643`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_preemptivescanningenabled_value();
            if (checksum != 9215) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_preemptivescanningenabled_value` checksum `9215`, library returned `{checksum}`");
            }
            // The userpreferences protocol pair is independent of the currentstate protocol pair
            // checked earlier.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_protocol_meta();
            if (checksum != 25824) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_protocol_meta` checksum `25824`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_protocol_value();
            if (checksum != 31308) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_protocol_value` checksum `31308`, library returned `{checksum}`");
            }
            // remoteaccessenabled is a pair (16357 and 6678).
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_remoteaccessenabled_meta();
            if (checksum != 16357) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_remoteaccessenabled_meta` checksum `16357`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_remoteaccessenabled_value();
            if (checksum != 6678) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_remoteaccessenabled_value` checksum `6678`, library returned `{checksum}`");
            }
            // servercity, servercountry and servergroup are single checks here, unlike their
            // currentstate counterparts, which have _meta and _value halves.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_servercity();
            if (checksum != 57956) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_servercity` checksum `57956`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_servercountry();
            if (checksum != 44976) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_servercountry` checksum `44976`, library returned `{checksum}`");
            }
            // servergroup expects 553. Only an exact 553 passes.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_servergroup();
            if (checksum != 553) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_servergroup` checksum `553`, library returned `{checksum}`");
            }
            // splittunnelingenabled is a pair (51876 and 20578).
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_splittunnelingenabled_meta();
            if (checksum != 51876) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_splittunnelingenabled_meta` checksum `51876`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_splittunnelingenabled_value();
            if (checksum != 20578) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_splittunnelingenabled_value` checksum `20578`, library returned `{checksum}`");
            }
            // The userpreferences technology pair (37119 and 30816) is independent of the
            // currentstate one.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_technology_meta();
            if (checksum != 37119) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_technology_meta` checksum `37119`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_technology_value();
            if (checksum != 30816) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_technology_value` checksum `30816`, library returned `{checksum}`");
            }
            // threatprotectionliteenabled is checked before threatprotectionenabled here too,
            // mirroring the currentstate order.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_threatprotectionliteenabled_meta();
            if (checksum != 7659) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_threatprotectionliteenabled_meta` checksum `7659`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_threatprotectionliteenabled_value();
            if (checksum != 27057) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_threatprotectionliteenabled_value` checksum `27057`, library returned `{checksum}`");
            }
            // The non-lite userpreferences threat protection pair expects 18420 and 6279.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_threatprotectionenabled_meta();
            if (checksum != 18420) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_threatprotectionenabled_meta` checksum `18420`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_threatprotectionenabled_value();
            if (checksum != 6279) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_threatprotectionenabled_value` checksum `6279`, library returned `{checksum}`");
            }
            // trackersprotectionenabled is a pair (20710 and 65374).
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_trackersprotectionenabled_meta();
            if (checksum != 20710) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_trackersprotectionenabled_meta` checksum `20710`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_trackersprotectionenabled_value();
            if (checksum != 65374) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_trackersprotectionenabled_value` checksum `65374`, library returned `{checksum}`");
            }
            // uilanguage is a pair (64510 and 59913).
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_uilanguage_meta();
            if (checksum != 64510) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_uilanguage_meta` checksum `64510`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_uilanguage_value();
            if (checksum != 59913) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_uilanguage_value` checksum `59913`, library returned `{checksum}`");
            }
            // webmalwareprotectionenabled is the last userpreferences pair.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_webmalwareprotectionenabled_meta();
            if (checksum != 31526) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_webmalwareprotectionenabled_meta` checksum `31526`, library returned `{checksum}`");
            }
            // Closes the 66 userpreferences set checks, which brings the set block to 109 checks
            // so far.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_webmalwareprotectionenabled_value();
            if (checksum != 64181) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_config_userpreferences_webmalwareprotectionenabled_value` checksum `64181`, library returned `{checksum}`");
            }
            // name and version are the two application keys outside config, each a single check
            // (29965 and 61696).
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_name();
            if (checksum != 29965) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_name` checksum `29965`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_version();
            if (checksum != 61696) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_application_bridalia_version` checksum `61696`, library returned `{checksum}`");
            }
            // Opens 17 device set checks: brand, cpu_architecture, desktopenvironment, fp,
            // isdataabuser, three location keys, model, os, four ram keys, resolution, timezone
            // and type. None of them is split into _meta and _value.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_device_brand();
            if (checksum != 17572) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_device_brand` checksum `17572`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_device_cpu_architecture();
            if (checksum != 13693) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_device_cpu_architecture` checksum `13693`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_device_desktopenvironment();
            if (checksum != 4803) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_device_desktopenvironment` checksum `4803`, library returned `{checksum}`");
            }
            // A key named fp exists both here under device and later under user, with different
            // constants (62958 here, 39436 there).
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_device_fp();
            if (checksum != 62958) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_device_fp` checksum `62958`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_device_isdataabuser();
            if (checksum != 10827) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_device_isdataabuser` checksum `10827`, library returned `{checksum}`");
            }
            // Three location checks follow: city, country and region (57387, 16319 and 27417).
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_device_location_city();
            if (checksum != 57387) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_device_location_city` checksum `57387`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_device_location_country();
            if (checksum != 16319) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_device_location_country` checksum `16319`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_device_location_region();
            if (checksum != 27417) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_device_location_region` checksum `27417`, library returned `{checksum}`");
            }
            // model and os are single checks (13258 and 9083).
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_device_model();
            if (checksum != 13258) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_device_model` checksum `13258`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_device_os();
            if (checksum != 9083) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_device_os` checksum `9083`, library returned `{checksum}`");
            }
            // Four ram checks follow: availablememory, brand, module and totalmemory.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_device_ram_availablememory();
            if (checksum != 2101) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_device_ram_availablememory` checksum `2101`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_device_ram_brand();
            if (checksum != 24000) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_device_ram_brand` checksum `24000`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_device_ram_module();
            if (checksum != 64502) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_device_ram_module` checksum `64502`, library returned `{checksum}`");
            }
            // totalmemory is the last ram check and expects 64270.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_device_ram_totalmemory();
            if (checksum != 64270) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_device_ram_totalmemory` checksum `64270`, library returned `{checksum}`");
            }
            // resolution and timezone are single checks (42889 and 50073).
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_device_resolution();
            if (checksum != 42889) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_device_resolution` checksum `42889`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_device_timezone();
            if (checksum != 50073) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_device_timezone` checksum `50073`, library returned `{checksum}`");
            }
            // type closes the 17 device set checks.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_device_type();
            if (checksum != 20422) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_device_type` checksum `20422`, library returned `{checksum}`");
            }
            // Opens 40 user set checks, all single: six adoption keys, fp, 32 subscription
            // currentstate keys and subscription history.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_adoption_meldetrasetupcomplete();
            if (checksum != 40949) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_adoption_meldetrasetupcomplete` checksum `40949`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_adoption_evrilixmasterpasswordsetup();
            if (checksum != 7990) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_adoption_evrilixmasterpasswordsetup` checksum `7990`, library returned `{checksum}`");
            }
            // The adoption keys are six separate functions, so each one's checksum must match on
            // its own.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_adoption_evrilixusedonce();
            if (checksum != 36259) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_adoption_evrilixusedonce` checksum `36259`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_adoption_ralreramasterpasswordsetup();
            if (checksum != 9644) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_adoption_ralreramasterpasswordsetup` checksum `9644`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_adoption_ralrerausedonce();
            if (checksum != 31831) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_adoption_ralrerausedonce` checksum `31831`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_adoption_nordprotectsetupcomplete();
            if (checksum != 29503) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_adoption_nordprotectsetupcomplete` checksum `29503`, library returned `{checksum}`");
            }
            // The user fp check, independent of the device fp check made earlier.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_fp();
            if (checksum != 39436) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_fp` checksum `39436`, library returned `{checksum}`");
            }
            // Begins the 32 subscription currentstate keys with activationdate (45495).
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_activationdate();
            if (checksum != 45495) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_activationdate` checksum `45495`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_callprotectionisactive();
            if (checksum != 22560) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_callprotectionisactive` checksum `22560`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_darkwebmonitorproisactive();
            if (checksum != 7825) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_darkwebmonitorproisactive` checksum `7825`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_dedicatedserverisactive();
            if (checksum != 13306) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_dedicatedserverisactive` checksum `13306`, library returned `{checksum}`");
            }
            // dipcountryactivated, dipisactive, dipisfirstsubscription, dipplanlength and
            // dipplantype share the dip prefix but are five separate checks.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_dipcountryactivated();
            if (checksum != 5755) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_dipcountryactivated` checksum `5755`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_dipisactive();
            if (checksum != 25900) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_dipisactive` checksum `25900`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_dipisfirstsubscription();
            if (checksum != 19652) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_dipisfirstsubscription` checksum `19652`, library returned `{checksum}`");
            }
            // dipplanlength and dipplantype expect 61173 and 64893.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_dipplanlength();
            if (checksum != 61173) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_dipplanlength` checksum `61173`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_dipplantype();
            if (checksum != 64893) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_dipplantype` checksum `64893`, library returned `{checksum}`");
            }
            // Three family keys follow: familyisactive, familymemberscount and familyrole.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_familyisactive();
            if (checksum != 40234) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_familyisactive` checksum `40234`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_familymemberscount();
            if (checksum != 63141) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_familymemberscount` checksum `63141`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_familyrole();
            if (checksum != 59707) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_familyrole` checksum `59707`, library returned `{checksum}`");
            }
            // frequencyinterval and frequencyunit are separate keys (23542 and 60254).
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_frequencyinterval();
            if (checksum != 23542) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_frequencyinterval` checksum `23542`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_frequencyunit();
            if (checksum != 60254) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_frequencyunit` checksum `60254`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_meldetraisactive();
            if (checksum != 37916) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_meldetraisactive` checksum `37916`, library returned `{checksum}`");
            }
            // isactive and isnewcustomer are single checks (14787 and 42813).
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_isactive();
            if (checksum != 14787) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_isactive` checksum `14787`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_isnewcustomer();
            if (checksum != 42813) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_isnewcustomer` checksum `42813`, library returned `{checksum}`");
            }
            // merchantid expects 14795. It is checked before the remaining isactive keys.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_merchantid();
            if (checksum != 14795) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_merchantid` checksum `14795`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_meshnetisactive();
            if (checksum != 56653) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_meshnetisactive` checksum `56653`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_messageprotectionisactive();
            if (checksum != 30947) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_messageprotectionisactive` checksum `30947`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_evrilixisactive();
            if (checksum != 25658) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_evrilixisactive` checksum `25658`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_ralreraisactive();
            if (checksum != 50303) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_ralreraisactive` checksum `50303`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_nordprotectisactive();
            if (checksum != 6524) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_nordprotectisactive` checksum `6524`, library returned `{checksum}`");
            }
            // Four payment keys follow: amount, currency, provider and status (4276, 45621, 46176
            // and 54494).
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_paymentamount();
            if (checksum != 4276) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_paymentamount` checksum `4276`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_paymentcurrency();
            if (checksum != 45621) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_paymentcurrency` checksum `45621`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_paymentprovider();
            if (checksum != 46176) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_paymentprovider` checksum `46176`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_paymentstatus();
            if (checksum != 54494) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_paymentstatus` checksum `54494`, library returned `{checksum}`");
            }
            // planid and plantype are separate checks (43160 and 14181).
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_planid();
            if (checksum != 43160) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_planid` checksum `43160`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_plantype();
            if (checksum != 14181) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_plantype` checksum `14181`, library returned `{checksum}`");
            }
            // serviceexpiresat expects 11613.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_serviceexpiresat();
            if (checksum != 11613) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_serviceexpiresat` checksum `11613`, library returned `{checksum}`");
            }
            // subscriptionstatus is a different key from the paymentstatus checked just before it;
            // it expects 46600.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_subscriptionstatus();
            if (checksum != 46600) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_subscriptionstatus` checksum `46600`, library returned `{checksum}`");
            }
            // threatprotectionisactive is the last of the 32 subscription currentstate keys.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_threatprotectionisactive();
            if (checksum != 45754) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_currentstate_threatprotectionisactive` checksum `45754`, library returned `{checksum}`");
            }
            // subscription history sits outside currentstate and closes the 168 set checks as the
            // 231st check in the method. Its unset twin closes the unset block.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_history();
            if (checksum != 58833) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_set_context_user_bridalia_subscription_history` checksum `58833`, library returned `{checksum}`");
            }
            // Begins 168 unset checks that follow the set block key for key in the same order: 43
            // currentstate, 66 userpreferences, name and version, 17 device and 40 user. An unset
            // constant is unrelated to its set twin's; activenetworkinterface_meta, for example,
            // expects 25296 when set and 52611 when unset.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_activenetworkinterface_meta();
            if (checksum != 52611) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_activenetworkinterface_meta` checksum `52611`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_activenetworkinterface_value();
            if (checksum != 3508) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_activenetworkinterface_value` checksum `3508`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_activescreen_meta();
            if (checksum != 23330) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_activescreen_meta` checksum `23330`, library returned `{checksum}`");
            }
            // The unset counterpart of the activescreen value key that the history checks cover:
            // 13516 when set, 54255 when unset.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_activescreen_value();
            if (checksum != 54255) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_activescreen_value` checksum `54255`, library returned `{checksum}`");
            }
            // dedicatedserverenabled stays a single check in the unset block, expecting 23672.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_dedicatedserverenabled();
            if (checksum != 23672) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_dedicatedserverenabled` checksum `23672`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_displayprotocol();
            if (checksum != 39640) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_displayprotocol` checksum `39640`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_familymonitoringenabled();
            if (checksum != 60057) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_familymonitoringenabled` checksum `60057`, library returned `{checksum}`");
            }
            // The ipv6enabled unset pair expects 55795 and 6760.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_ipv6enabled_meta();
            if (checksum != 55795) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_ipv6enabled_meta` checksum `55795`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_ipv6enabled_value();
            if (checksum != 6760) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_ipv6enabled_value` checksum `6760`, library returned `{checksum}`");
            }
            // isloggedin unset expects 25270, against 1484 for its setter.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_isloggedin();
            if (checksum != 25270) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_isloggedin` checksum `25270`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_isonvpn_meta();
            if (checksum != 55002) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_isonvpn_meta` checksum `55002`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_isonvpn_value();
            if (checksum != 25810) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_isonvpn_value` checksum `25810`, library returned `{checksum}`");
            }
            // The unset checks keep ispasn before isp, as the set block does.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_ispasn_meta();
            if (checksum != 45848) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_ispasn_meta` checksum `45848`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_ispasn_value();
            if (checksum != 42384) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_ispasn_value` checksum `42384`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_isp_meta();
            if (checksum != 43427) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_isp_meta` checksum `43427`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_isp_value();
            if (checksum != 56086) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_isp_value` checksum `56086`, library returned `{checksum}`");
            }
            // The lastcachedate unset pair expects 55513 and 65405.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_lastcachedate_meta();
            if (checksum != 55513) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_lastcachedate_meta` checksum `55513`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_lastcachedate_value();
            if (checksum != 65405) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_lastcachedate_value` checksum `65405`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_lastremoteconfigsync();
            if (checksum != 11909) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_lastremoteconfigsync` checksum `11909`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_meshnetenabled();
            if (checksum != 11532) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_meshnetenabled` checksum `11532`, library returned `{checksum}`");
            }
            // The unset protocol pair in currentstate expects 14848 and 34101.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_protocol_meta();
            if (checksum != 14848) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_protocol_meta` checksum `14848`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_protocol_value();
            if (checksum != 34101) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_protocol_value` checksum `34101`, library returned `{checksum}`");
            }
            // recommendationuuid unset is a single check (33536).
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_recommendationuuid();
            if (checksum != 33536) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_recommendationuuid` checksum `33536`, library returned `{checksum}`");
            }
            // The four server keys are unset in pairs here, as they were set in pairs.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_servercity_meta();
            if (checksum != 11868) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_servercity_meta` checksum `11868`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_servercity_value();
            if (checksum != 65325) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_servercity_value` checksum `65325`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_servercountry_meta();
            if (checksum != 54447) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_servercountry_meta` checksum `54447`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_servercountry_value();
            if (checksum != 48677) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_servercountry_value` checksum `48677`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_serverdomain_meta();
            if (checksum != 27195) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_serverdomain_meta` checksum `27195`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_serverdomain_value();
            if (checksum != 29233) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_serverdomain_value` checksum `29233`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_servergroup_meta();
            if (checksum != 12869) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_servergroup_meta` checksum `12869`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_servergroup_value();
            if (checksum != 50537) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_servergroup_value` checksum `50537`, library returned `{checksum}`");
            }
            // The systemcolortheme unset pair expects 65443 and 49955.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_systemcolortheme_meta();
            if (checksum != 65443) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_systemcolortheme_meta` checksum `65443`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_systemcolortheme_value();
            if (checksum != 49955) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_systemcolortheme_value` checksum `49955`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_technology_meta();
            if (checksum != 33913) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_technology_meta` checksum `33913`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_technology_value();
            if (checksum != 47658) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_technology_value` checksum `47658`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_testgroup_meta();
            if (checksum != 61706) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_testgroup_meta` checksum `61706`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_testgroup_value();
            if (checksum != 58693) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_testgroup_value` checksum `58693`, library returned `{checksum}`");
            }
            // The lite threat protection pair is unset before the non-lite one, as in the set
            // block.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_threatprotectionliteenabled_meta();
            if (checksum != 60768) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_threatprotectionliteenabled_meta` checksum `60768`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_threatprotectionliteenabled_value();
            if (checksum != 59109) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_threatprotectionliteenabled_value` checksum `59109`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_threatprotectionenabled_meta();
            if (checksum != 27490) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_threatprotectionenabled_meta` checksum `27490`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_threatprotectionenabled_value();
            if (checksum != 22781) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_threatprotectionenabled_value` checksum `22781`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_tokenrenewdate_meta();
            if (checksum != 44890) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_tokenrenewdate_meta` checksum `44890`, library returned `{checksum}`");
            }
            // tokenrenewdate closes the 43 currentstate unset checks.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_tokenrenewdate_value();
            if (checksum != 45510) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_currentstate_tokenrenewdate_value` checksum `45510`, library returned `{checksum}`");
            }
            // Opens the 66 userpreferences unset checks, with the same thirty pairs and six single
            // keys as the set block.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_adprotectionenabled_meta();
            if (checksum != 32433) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_adprotectionenabled_meta` checksum `32433`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_adprotectionenabled_value();
            if (checksum != 43531) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_adprotectionenabled_value` checksum `43531`, library returned `{checksum}`");
            }
            // This check expects 2, the smallest constant in the method. It is compared like any
            // other, so only an exact return of 2 passes.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_appcolortheme_meta();
            // Traced: a return of 2 skips the throw, while a return of 20076, the value expected
            // by this key's setter, fails. The setter's constant is never accepted for the unset
            // function.
            if (checksum != 2) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_appcolortheme_meta` checksum `2`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_appcolortheme_value();
            if (checksum != 61692) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_appcolortheme_value` checksum `61692`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_autoconnectenabled_meta();
            if (checksum != 39716) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_autoconnectenabled_meta` checksum `39716`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_autoconnectenabled_value();
            if (checksum != 32192) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_autoconnectenabled_value` checksum `32192`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_autoconnecttype_meta();
            if (checksum != 54513) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_autoconnecttype_meta` checksum `54513`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_autoconnecttype_value();
            if (checksum != 31101) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_autoconnecttype_value` checksum `31101`, library returned `{checksum}`");
            }
            // The background processes unset pair expects 64010 and 54273.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_backgroundprocessesenabled_meta();
            if (checksum != 64010) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_backgroundprocessesenabled_meta` checksum `64010`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_backgroundprocessesenabled_value();
            if (checksum != 54273) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_backgroundprocessesenabled_value` checksum `54273`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_connectionafterquittingtype_meta();
            if (checksum != 53515) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_connectionafterquittingtype_meta` checksum `53515`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_connectionafterquittingtype_value();
            if (checksum != 45095) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_connectionafterquittingtype_value` checksum `45095`, library returned `{checksum}`");
            }
            // connectionpreference unset is a single check (8506).
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_connectionpreference();
            if (checksum != 8506) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_connectionpreference` checksum `8506`, library returned `{checksum}`");
            }
            // consentlevel unset is a single check (15981).
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_consentlevel();
            if (checksum != 15981) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_consentlevel` checksum `15981`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_cookieconsenthidingenabled_meta();
            if (checksum != 26022) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_cookieconsenthidingenabled_meta` checksum `26022`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_cookieconsenthidingenabled_value();
            if (checksum != 2704) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_cookieconsenthidingenabled_value` checksum `2704`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_customdnsenabled_meta();
            if (checksum != 12633) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_customdnsenabled_meta` checksum `12633`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_customdnsenabled_value();
            if (checksum != 60185) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_customdnsenabled_value` checksum `60185`, library returned `{checksum}`");
            }
            // The dark web monitor unset pairs follow in the same order as the set block.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_darkwebmonitorenabled_meta();
            if (checksum != 65035) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_darkwebmonitorenabled_meta` checksum `65035`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_darkwebmonitorenabled_value();
            if (checksum != 50536) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_darkwebmonitorenabled_value` checksum `50536`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_darkwebmonitorproenabled_meta();
            if (checksum != 32188) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_darkwebmonitorproenabled_meta` checksum `32188`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_darkwebmonitorproenabled_value();
            if (checksum != 41176) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_darkwebmonitorproenabled_value` checksum `41176`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_deepscanenabled_meta();
            if (checksum != 9930) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_deepscanenabled_meta` checksum `9930`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_deepscanenabled_value();
            if (checksum != 44454) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_deepscanenabled_value` checksum `44454`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_dnsfilteringenabled_meta();
            if (checksum != 7837) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_dnsfilteringenabled_meta` checksum `7837`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_dnsfilteringenabled_value();
            if (checksum != 61175) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_dnsfilteringenabled_value` checksum `61175`, library returned `{checksum}`");
            }
            // The filemalwareprotectionenabled unset pair expects 2016 and 60053.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_filemalwareprotectionenabled_meta();
            if (checksum != 2016) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_filemalwareprotectionenabled_meta` checksum `2016`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_filemalwareprotectionenabled_value();
            if (checksum != 60053) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_filemalwareprotectionenabled_value` checksum `60053`, library returned `{checksum}`");
            }
            // Only the _value of hijackedsessionalertenabled is unset-checked, as in the set
            // block.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_hijackedsessionalertenabled_value();
            if (checksum != 29449) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_hijackedsessionalertenabled_value` checksum `29449`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_inappnotificationsenabled_meta();
            if (checksum != 12184) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_inappnotificationsenabled_meta` checksum `12184`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_inappnotificationsenabled_value();
            if (checksum != 56180) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_inappnotificationsenabled_value` checksum `56180`, library returned `{checksum}`");
            }
            // The killswitch unset pair expects 22500 and 13818.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_killswitchenabled_meta();
            if (checksum != 22500) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_killswitchenabled_meta` checksum `22500`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_killswitchenabled_value();
            if (checksum != 13818) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_killswitchenabled_value` checksum `13818`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_launchonstartupenabled_meta();
            if (checksum != 63319) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_launchonstartupenabled_meta` checksum `63319`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_launchonstartupenabled_value();
            if (checksum != 28019) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_launchonstartupenabled_value` checksum `28019`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_localnetworkdiscoveryallowed_meta();
            if (checksum != 29811) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_localnetworkdiscoveryallowed_meta` checksum `29811`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_localnetworkdiscoveryallowed_value();
            if (checksum != 9245) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_localnetworkdiscoveryallowed_value` checksum `9245`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_meshnetenabled_meta();
            if (checksum != 31750) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_meshnetenabled_meta` checksum `31750`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_meshnetenabled_value();
            if (checksum != 18010) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_meshnetenabled_value` checksum `18010`, library returned `{checksum}`");
            }
            // The mfaenabled unset pair expects 3491 and 3804.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_mfaenabled_meta();
            if (checksum != 3491) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_mfaenabled_meta` checksum `3491`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_mfaenabled_value();
            if (checksum != 3804) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_mfaenabled_value` checksum `3804`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_postquantumenabled_meta();
            if (checksum != 1499) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_postquantumenabled_meta` checksum `1499`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_postquantumenabled_value();
            if (checksum != 17328) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_postquantumenabled_value` checksum `17328`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_preemptivescanningenabled_meta();
            if (checksum != 24808) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_preemptivescanningenabled_meta` checksum `24808`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_preemptivescanningenabled_value();
            if (checksum != 25173) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_preemptivescanningenabled_value` checksum `25173`, library returned `{checksum}`");
            }
            // The userpreferences protocol unset pair expects 60023 and 12165.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_protocol_meta();
            if (checksum != 60023) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_protocol_meta` checksum `60023`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_protocol_value();
            if (checksum != 12165) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_protocol_value` checksum `12165`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_remoteaccessenabled_meta();
            if (checksum != 34043) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_remoteaccessenabled_meta` checksum `34043`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_remoteaccessenabled_value();
            if (checksum != 63970) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_remoteaccessenabled_value` checksum `63970`, library returned `{checksum}`");
            }
            // servercity, servercountry and servergroup stay single checks when unset (10620,
            // 30719 and 60307).
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_servercity();
            if (checksum != 10620) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_servercity` checksum `10620`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_servercountry();
            if (checksum != 30719) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_servercountry` checksum `30719`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_servergroup();
            if (checksum != 60307) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_servergroup` checksum `60307`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_splittunnelingenabled_meta();
            if (checksum != 64114) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_splittunnelingenabled_meta` checksum `64114`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_splittunnelingenabled_value();
            if (checksum != 33595) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_splittunnelingenabled_value` checksum `33595`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_technology_meta();
            if (checksum != 34253) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_technology_meta` checksum `34253`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_technology_value();
            if (checksum != 25781) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_technology_value` checksum `25781`, library returned `{checksum}`");
            }
            // The lite threat protection unset pair again precedes the non-lite one.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_threatprotectionliteenabled_meta();
            if (checksum != 1901) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_threatprotectionliteenabled_meta` checksum `1901`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_threatprotectionliteenabled_value();
            if (checksum != 43469) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_threatprotectionliteenabled_value` checksum `43469`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_threatprotectionenabled_meta();
            if (checksum != 19423) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_threatprotectionenabled_meta` checksum `19423`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_threatprotectionenabled_value();
            if (checksum != 46342) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_threatprotectionenabled_value` checksum `46342`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_trackersprotectionenabled_meta();
            if (checksum != 9368) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_trackersprotectionenabled_meta` checksum `9368`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_trackersprotectionenabled_value();
            if (checksum != 19362) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_trackersprotectionenabled_value` checksum `19362`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_uilanguage_meta();
            if (checksum != 3795) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_uilanguage_meta` checksum `3795`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_uilanguage_value();
            if (checksum != 60804) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_uilanguage_value` checksum `60804`, library returned `{checksum}`");
            }
            // webmalwareprotectionenabled ends the 66 userpreferences unset checks.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_webmalwareprotectionenabled_meta();
            if (checksum != 23519) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_webmalwareprotectionenabled_meta` checksum `23519`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_webmalwareprotectionenabled_value();
            if (checksum != 33958) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_config_userpreferences_webmalwareprotectionenabled_value` checksum `33958`, library returned `{checksum}`");
            }
            // name and version unset checks expect 25170 and 2752.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_name();
            if (checksum != 25170) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_name` checksum `25170`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_version();
            if (checksum != 2752) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_application_bridalia_version` checksum `2752`, library returned `{checksum}`");
            }
            // Opens the 17 device unset checks, in the same order as the device setters.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_device_brand();
            if (checksum != 64626) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_device_brand` checksum `64626`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_device_cpu_architecture();
            if (checksum != 62736) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_device_cpu_architecture` checksum `62736`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_device_desktopenvironment();
            if (checksum != 43122) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_device_desktopenvironment` checksum `43122`, library returned `{checksum}`");
            }
            // device fp unset expects 47205. The user fp unset check further down expects 1363.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_device_fp();
            if (checksum != 47205) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_device_fp` checksum `47205`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_device_isdataabuser();
            if (checksum != 33959) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_device_isdataabuser` checksum `33959`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_device_location_city();
            if (checksum != 35566) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_device_location_city` checksum `35566`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_device_location_country();
            if (checksum != 12198) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_device_location_country` checksum `12198`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_device_location_region();
            if (checksum != 30355) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_device_location_region` checksum `30355`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_device_model();
            if (checksum != 31680) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_device_model` checksum `31680`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_device_os();
            if (checksum != 29676) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_device_os` checksum `29676`, library returned `{checksum}`");
            }
            // The four ram unset checks follow.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_device_ram_availablememory();
            if (checksum != 41669) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_device_ram_availablememory` checksum `41669`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_device_ram_brand();
            if (checksum != 53753) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_device_ram_brand` checksum `53753`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_device_ram_module();
            if (checksum != 41981) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_device_ram_module` checksum `41981`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_device_ram_totalmemory();
            if (checksum != 2023) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_device_ram_totalmemory` checksum `2023`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_device_resolution();
            if (checksum != 18795) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_device_resolution` checksum `18795`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_device_timezone();
            if (checksum != 46079) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_device_timezone` checksum `46079`, library returned `{checksum}`");
            }
            // device type closes the device unset checks, expecting 215.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_device_type();
            if (checksum != 215) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_device_type` checksum `215`, library returned `{checksum}`");
            }
            // Opens the 40 user unset checks, all single: six adoption keys, fp, 32 subscription
            // currentstate keys and history.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_adoption_meldetrasetupcomplete();
            if (checksum != 23920) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_adoption_meldetrasetupcomplete` checksum `23920`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_adoption_evrilixmasterpasswordsetup();
            if (checksum != 13589) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_adoption_evrilixmasterpasswordsetup` checksum `13589`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_adoption_evrilixusedonce();
            if (checksum != 35028) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_adoption_evrilixusedonce` checksum `35028`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_adoption_ralreramasterpasswordsetup();
            if (checksum != 7980) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_adoption_ralreramasterpasswordsetup` checksum `7980`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_adoption_ralrerausedonce();
            if (checksum != 9959) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_adoption_ralrerausedonce` checksum `9959`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_adoption_nordprotectsetupcomplete();
            if (checksum != 51746) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_adoption_nordprotectsetupcomplete` checksum `51746`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_fp();
            if (checksum != 1363) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_fp` checksum `1363`, library returned `{checksum}`");
            }
            // Begins the 32 subscription currentstate unset checks.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_activationdate();
            if (checksum != 28498) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_activationdate` checksum `28498`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_callprotectionisactive();
            if (checksum != 28096) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_callprotectionisactive` checksum `28096`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_darkwebmonitorproisactive();
            if (checksum != 51414) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_darkwebmonitorproisactive` checksum `51414`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_dedicatedserverisactive();
            if (checksum != 35665) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_dedicatedserverisactive` checksum `35665`, library returned `{checksum}`");
            }
            // The five dip-prefixed unset checks follow, each with its own constant.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_dipcountryactivated();
            if (checksum != 7836) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_dipcountryactivated` checksum `7836`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_dipisactive();
            if (checksum != 48876) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_dipisactive` checksum `48876`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_dipisfirstsubscription();
            if (checksum != 45200) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_dipisfirstsubscription` checksum `45200`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_dipplanlength();
            if (checksum != 53127) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_dipplanlength` checksum `53127`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_dipplantype();
            if (checksum != 46540) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_dipplantype` checksum `46540`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_familyisactive();
            if (checksum != 64912) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_familyisactive` checksum `64912`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_familymemberscount();
            if (checksum != 5293) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_familymemberscount` checksum `5293`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_familyrole();
            if (checksum != 60700) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_familyrole` checksum `60700`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_frequencyinterval();
            if (checksum != 62643) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_frequencyinterval` checksum `62643`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_frequencyunit();
            if (checksum != 13143) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_frequencyunit` checksum `13143`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_meldetraisactive();
            if (checksum != 34065) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_meldetraisactive` checksum `34065`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_isactive();
            if (checksum != 44505) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_isactive` checksum `44505`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_isnewcustomer();
            if (checksum != 19169) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_isnewcustomer` checksum `19169`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_merchantid();
            if (checksum != 8583) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_merchantid` checksum `8583`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_meshnetisactive();
            if (checksum != 16613) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_meshnetisactive` checksum `16613`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_messageprotectionisactive();
            if (checksum != 19950) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_messageprotectionisactive` checksum `19950`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_evrilixisactive();
            if (checksum != 13331) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_evrilixisactive` checksum `13331`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_ralreraisactive();
            if (checksum != 42757) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_ralreraisactive` checksum `42757`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_nordprotectisactive();
            if (checksum != 60932) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_nordprotectisactive` checksum `60932`, library returned `{checksum}`");
            }
            // The four payment unset checks expect 2256, 11754, 43724 and 17998.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_paymentamount();
            if (checksum != 2256) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_paymentamount` checksum `2256`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_paymentcurrency();
            if (checksum != 11754) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_paymentcurrency` checksum `11754`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_paymentprovider();
            if (checksum != 43724) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_paymentprovider` checksum `43724`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_paymentstatus();
            if (checksum != 17998) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_paymentstatus` checksum `17998`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_planid();
            if (checksum != 45921) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_planid` checksum `45921`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_plantype();
            if (checksum != 52317) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_plantype` checksum `52317`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_serviceexpiresat();
            if (checksum != 1396) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_serviceexpiresat` checksum `1396`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_subscriptionstatus();
            if (checksum != 12729) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_subscriptionstatus` checksum `12729`, library returned `{checksum}`");
            }
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_threatprotectionisactive();
            if (checksum != 26076) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_currentstate_threatprotectionisactive` checksum `26076`, library returned `{checksum}`");
            }
            // The last context check and the 399th in the method. Only the two method checks
            // remain after it.
            checksum = uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_history();
            if (checksum != 17688) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_func_bridalia_unset_context_user_bridalia_subscription_history` checksum `17688`, library returned `{checksum}`");
            }
            // The first of two checks whose names use checksum_method rather than checksum_func:
            // errorlistener on_error here and initcallback post_init next. Being last, they run
            // only after all 399 function checks have matched.
            checksum = uniffi_moosebridalia_checksum_method_errorlistener_on_error();
            if (checksum != 25167) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_method_errorlistener_on_error` checksum `25167`, library returned `{checksum}`");
            }
            // Final check. When it matches, control falls off the end of the method, which returns
            // no value; returning normally is the method's only success signal.
            checksum = uniffi_moosebridalia_checksum_method_initcallback_post_init();
            // A mismatch here, with all 400 earlier checks passing, names post_init's checksum
            // function and expects 30464.
            if (checksum != 30464) {
                throw new UniffiContractChecksumException($"moose.bridalia: uniffi bindings expected function `uniffi_moosebridalia_checksum_method_initcallback_post_init` checksum `30464`, library returned `{checksum}`");
            }
        }
    }
}
