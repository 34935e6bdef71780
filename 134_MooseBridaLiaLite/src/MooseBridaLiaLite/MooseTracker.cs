/*
 * Wraps one MooseCore.Tracker in typed methods for a fixed set of events and context values, and
 * fixes the tracker name and library version passed to it. Each Send method builds a body
 * dictionary and picks the context paths to attach. It then hands them to SendEvent with a
 * category, group, name, the "default" destination and an essential flag, and the tracker drops
 * the event when consent forbids it. Each Set or Unset method writes or clears one dotted context
 * path and marks whether it is essential. Start must run before any Set, Unset or Send call that
 * gets through, because the inner tracker creates its context store and HTTP client only there.
 */
using System.Linq;
using System.Net.Http;
using System.Collections.Generic;
using System;
using System.Threading.Tasks;
using System.Text.Json;
namespace MooseBridaLiaLite {
          /// <summary>
          /// Holds no state of its own besides the inner tracker; every call forwards to it, so
          /// consent, endpoint, context and session all live in MooseCore.Tracker.
          /// </summary>
          public class MooseTracker {
          /// <summary>
          /// Sent as the top-level "source" field of each event.
          /// </summary>
          const string TRACKER_NAME = "bridalialite";
          /// <summary>
          /// Sent as lib_version in each event and as the version in the User-Agent header, which
          /// starts "Moose/17.0.2 (".
          /// </summary>
          const string LIB_VERSION = "17.0.2";

          /// <summary>
          /// Created once in the constructor and never replaced, so Stop and a later Start act on
          /// the same inner tracker and keep its random session identifiers.
          /// </summary>
          MooseCore.Tracker _tracker;

          /// <summary>
          /// isEssential is a ConsentLevel, not a bool, and it becomes the tracker's starting
          /// consent level: ConsentLevel.Essential, for example, lets only events sent with the
          /// essential flag through. sendTimeoutS is in seconds.
          /// </summary>
          public MooseTracker(
              string apiUrl, string endpoint, string environment,
              int sendTimeoutS, global::MooseCore.ConsentLevel isEssential,
              SendCallback sendCallback) {
          // Building the inner tracker draws the random session identifiers but does not start it,
          // so the context store and HTTP client do not exist until Start runs.
          _tracker = new MooseCore.Tracker(
              apiUrl, endpoint, environment, LIB_VERSION, TRACKER_NAME,
              sendTimeoutS, isEssential, (body, headers) =>  {
                 // Called after each send that passed the consent checks, whether the POST
                 // succeeded, failed or timed out. It receives the full event dictionary and a
                 // one-item header array holding the "User-Agent: ..." line.
                 sendCallback(body, headers);
              });
          }

          /// <summary>
          /// Each call replaces the whole context store with a fresh one, so every value set before
          /// is lost and only application.platform = "windows" remains; it also creates a new HTTP
          /// client.
          /// </summary>
          public void Start() {
              _tracker.Start();
          }

          /// <summary>
          /// Waits until no send is in flight, then disposes the HTTP client and raises the session
          /// count by one. Events sent after this and before the next Start fail inside the
          /// tracker's try block and return -1, though the send callback still runs.
          /// </summary>
          public async System.Threading.Tasks.Task Stop() {
              await _tracker.Stop();
          }

          /// <summary>
          /// Takes effect on the next send, since the URL apiUrl + "/" + endpoint is built anew for
          /// each event; an endpoint "events" posts to apiUrl/events.
          /// </summary>
          public void SetEndpoint(string endpoint) {
              _tracker.SetEndpoint(endpoint);
          }

          /// <summary>
          /// Changes what later sends let through. Disabled drops every event, and Essential drops
          /// events whose flag is false and sends non-essential context values as null.
          /// NonEssential sends everything as stored.
          /// </summary>
          public void SetConsentLevel(global::MooseCore.ConsentLevel consentLevel) {
              _tracker.SetConsentLevel(consentLevel);
          }

        /// <summary>
        /// Stores the value as essential under "dev." + path, so path "build.id" becomes
        /// "dev.build.id". It reaches an event only when a caller lists that full path in the
        /// contextPaths of a debugger send, since the fixed path lists hold no dev. entries.
        /// </summary>
        public void SetDeveloperContextString(string path, object value) {
              _tracker.SetContext("dev." + path, value, true);
        }

        /// <summary>
        /// Wraps a string that should hold JSON, so bad input still yields an event body instead of
        /// an exception. "{\"a\":1}" gives parse_code 0, parse_message null and the parsed document
        /// as json_payload. "not json" gives parse_code 1, the parser's error message and the raw
        /// string.
        /// </summary>
        private static Dictionary<string, object> get_bridalialitearbitrary_json_value(string arbitrary_json_value) {
            try {
                JsonDocument document = JsonDocument.Parse(arbitrary_json_value);
                // System.Text.Json writes a JsonDocument as the JSON it holds, so the payload
                // appears as nested JSON in the event rather than as a quoted string.
                return new Dictionary<string, object>{{ "parse_code", 0 }, { "parse_message", null }, { "json_payload", document }};
            } catch (Exception e) {
                // Any exception type is caught, including the one for a null argument, so the
                // event still goes out with the raw input kept beside the error message.
                return new Dictionary<string, object>{{ "parse_code", 1 }, { "parse_message", e.Message }, { "json_payload", arbitrary_json_value }};
            }
        }

        /// <summary>
        /// Essential debugger event whose context holds only the caller's paths plus the
        /// application.platform and application.arch paths that the tracker appends. The HashSet
        /// removes duplicates, so ["device.os","device.os"] attaches device.os once. A null
        /// contextPaths makes the HashSet constructor throw before anything is sent.
        /// </summary>
        public async System.Threading.Tasks.Task SendDebuggerException_handlingCatch_exception(string arbitrary_json_value, string[] contextPaths) {
            // The status code SendEvent returns is not passed back, so the caller cannot tell a
            // skipped send (0) or a failed one (-1) from success.
            await _tracker.SendEvent(
                new Dictionary<string, object>{{ "arbitrary_json_value", get_bridalialitearbitrary_json_value((string)arbitrary_json_value) }}
                ,
                    new  HashSet<string>(contextPaths).Union(new string[] { }).ToArray()
                ,
                    "debugger"
                ,
                    "exception_handling"
                ,
                    "catch_exception"
                ,
                    "default"
                ,
                    true);
        }

        /// <summary>
        /// Same shape and essential flag as the catch_exception event but with group "logging" and
        /// name "log". It still goes out under ConsentLevel.Essential and is dropped only when
        /// consent is Disabled.
        /// </summary>
        public async System.Threading.Tasks.Task SendDebuggerLoggingLog(string arbitrary_json_value, string[] contextPaths) {
            await _tracker.SendEvent(
                new Dictionary<string, object>{{ "arbitrary_json_value", get_bridalialitearbitrary_json_value((string)arbitrary_json_value) }}
                ,
                    new  HashSet<string>(contextPaths).Union(new string[] { }).ToArray()
                ,
                    "debugger"
                ,
                    "logging"
                ,
                    "log"
                ,
                    "default"
                ,
                    true);
        }
        
        /// <summary>
        /// Essential setup event whose body carries the duration, trigger, phase and install_items
        /// as given; a null event_duration is written as JSON null. The enums go out as their
        /// EnumMember strings, for example Start as "start" and User as "user".
        /// </summary>
        public async System.Threading.Tasks.Task SendService_qualitySetupInstall(System.Nullable<int> event_duration, BridaLiaLiteEventTrigger event_trigger, BridaLiaLiteEventPhase event_phase, string install_items) {
            // Uses the fixed list of application and device paths in place of caller paths. A
            // listed path that was never set, or was cleared by an Unset method, appears as null
            // in the nested tree. Under Essential consent the browser, city and region paths are
            // null as well, since they are stored as non-essential.
            await _tracker.SendEvent(
                new Dictionary<string, object>{{ "event_duration", event_duration }, { "event_trigger", event_trigger }, { "event_phase", event_phase }, { "install_items", install_items }}
                ,
                    new string[] { "application.bridalialite.name","application.bridalialite.version","device.brand","device.browser.default","device.browser.list","device.cpu.address_sizes","device.cpu.architecture","device.cpu.brand","device.cpu.cores_per_socket","device.cpu.cpus","device.cpu.frequency","device.cpu.l1d_cache","device.cpu.l1i_cache","device.cpu.l2_cache","device.cpu.l3_cache","device.cpu.max_frequency","device.cpu.min_frequency","device.cpu.model","device.cpu.numa_nodes","device.cpu.sockets","device.cpu.stepping","device.cpu.threads_per_core","device.dot_net_version","device.fp","device.is_machine_admin","device.location.city","device.location.country","device.location.region","device.model","device.os","device.ram.available_memory","device.ram.brand","device.ram.module","device.ram.total_memory","device.resolution","device.storage.available_space","device.storage.brand","device.storage.media_type","device.storage.total_capacity","device.system_locale","device.time_zone","device.type" }
                ,
                    "service_quality"
                ,
                    "setup"
                ,
                    "install"
                ,
                    "default"
                ,
                    true);
        }

        /// <summary>
        /// Non-essential click event: under ConsentLevel.Essential or Disabled, SendEvent returns 0
        /// before building anything. No HTTP request is made and the send callback is not called,
        /// so only NonEssential consent lets the event out.
        /// </summary>
        public async System.Threading.Tasks.Task SendUser_interfaceUi_itemsClick(string item_name, BridaLiaLiteUserInterfaceItemType item_type, string item_value, string form_reference) {
            // The context list matches the setup event's. Because consent is always NonEssential
            // when this event goes out, every stored value in the list is sent as held, browser
            // and location entries included.
            await _tracker.SendEvent(
                new Dictionary<string, object>{{ "item_name", item_name }, { "item_type", item_type }, { "item_value", item_value }, { "form_reference", form_reference }}
                ,
                    new string[] { "application.bridalialite.name","application.bridalialite.version","device.brand","device.browser.default","device.browser.list","device.cpu.address_sizes","device.cpu.architecture","device.cpu.brand","device.cpu.cores_per_socket","device.cpu.cpus","device.cpu.frequency","device.cpu.l1d_cache","device.cpu.l1i_cache","device.cpu.l2_cache","device.cpu.l3_cache","device.cpu.max_frequency","device.cpu.min_frequency","device.cpu.model","device.cpu.numa_nodes","device.cpu.sockets","device.cpu.stepping","device.cpu.threads_per_core","device.dot_net_version","device.fp","device.is_machine_admin","device.location.city","device.location.country","device.location.region","device.model","device.os","device.ram.available_memory","device.ram.brand","device.ram.module","device.ram.total_memory","device.resolution","device.storage.available_space","device.storage.brand","device.storage.media_type","device.storage.total_capacity","device.system_locale","device.time_zone","device.type" }
                ,
                    "user_interface"
                ,
                    "ui_items"
                ,
                    "click"
                ,
                    "default"
                ,
                    false);
        }

        /// <summary>
        /// Same body and context as the click event but named "hover", and also non-essential, so
        /// it is sent only at NonEssential consent.
        /// </summary>
        public async System.Threading.Tasks.Task SendUser_interfaceUi_itemsHover(string item_name, BridaLiaLiteUserInterfaceItemType item_type, string item_value, string form_reference) {
            await _tracker.SendEvent(
                new Dictionary<string, object>{{ "item_name", item_name }, { "item_type", item_type }, { "item_value", item_value }, { "form_reference", form_reference }}
                ,
                    new string[] { "application.bridalialite.name","application.bridalialite.version","device.brand","device.browser.default","device.browser.list","device.cpu.address_sizes","device.cpu.architecture","device.cpu.brand","device.cpu.cores_per_socket","device.cpu.cpus","device.cpu.frequency","device.cpu.l1d_cache","device.cpu.l1i_cache","device.cpu.l2_cache","device.cpu.l3_cache","device.cpu.max_frequency","device.cpu.min_frequency","device.cpu.model","device.cpu.numa_nodes","device.cpu.sockets","device.cpu.stepping","device.cpu.threads_per_core","device.dot_net_version","device.fp","device.is_machine_admin","device.location.city","device.location.country","device.location.region","device.model","device.os","device.ram.available_memory","device.ram.brand","device.ram.module","device.ram.total_memory","device.resolution","device.storage.available_space","device.storage.brand","device.storage.media_type","device.storage.total_capacity","device.system_locale","device.time_zone","device.type" }
                ,
                    "user_interface"
                ,
                    "ui_items"
                ,
                    "hover"
                ,
                    "default"
                ,
                    false);
        }

        /// <summary>
        /// Third UI item event, named "show", built the same way as click and hover; item_type goes
        /// out as a string such as "radio_button".
        /// </summary>
        public async System.Threading.Tasks.Task SendUser_interfaceUi_itemsShow(string item_name, BridaLiaLiteUserInterfaceItemType item_type, string item_value, string form_reference) {
            await _tracker.SendEvent(
                new Dictionary<string, object>{{ "item_name", item_name }, { "item_type", item_type }, { "item_value", item_value }, { "form_reference", form_reference }}
                ,
                    new string[] { "application.bridalialite.name","application.bridalialite.version","device.brand","device.browser.default","device.browser.list","device.cpu.address_sizes","device.cpu.architecture","device.cpu.brand","device.cpu.cores_per_socket","device.cpu.cpus","device.cpu.frequency","device.cpu.l1d_cache","device.cpu.l1i_cache","device.cpu.l2_cache","device.cpu.l3_cache","device.cpu.max_frequency","device.cpu.min_frequency","device.cpu.model","device.cpu.numa_nodes","device.cpu.sockets","device.cpu.stepping","device.cpu.threads_per_core","device.dot_net_version","device.fp","device.is_machine_admin","device.location.city","device.location.country","device.location.region","device.model","device.os","device.ram.available_memory","device.ram.brand","device.ram.module","device.ram.total_memory","device.resolution","device.storage.available_space","device.storage.brand","device.storage.media_type","device.storage.total_capacity","device.system_locale","device.time_zone","device.type" }
                ,
                    "user_interface"
                ,
                    "ui_items"
                ,
                    "show"
                ,
                    "default"
                ,
                    false);
        }
        
        /// <summary>
        /// application.arch is in no fixed list, but the inner tracker appends it to the context
        /// paths of every sent event. Once set, it appears in each event and in the User-Agent;
        /// left unset, the header shows "null" in its place.
        /// </summary>
        public void SetContextApplicationArch(string value) {
            _tracker.SetContext("application.arch", value, true);
        }
        
        /// <summary>
        /// Unset methods store null under the path rather than removing the entry, so the path
        /// still reads as null in the context tree and as "null" wherever the User-Agent uses it.
        /// </summary>
        public void UnsetContextApplicationArch() {
            _tracker.SetContext("application.arch", null, true);
        }
        
        /// <summary>
        /// Feeds application.bridalialite.name, which the setup and UI item events attach; it is
        /// marked essential, so it is still sent under Essential consent.
        /// </summary>
        public void SetContextApplicationBridalialiteName(string value) {
            _tracker.SetContext("application.bridalialite.name", value, true);
        }
        
        public void UnsetContextApplicationBridalialiteName() {
            _tracker.SetContext("application.bridalialite.name", null, true);
        }
        
        /// <summary>
        /// The version string is passed through as given, with no parsing or format check.
        /// </summary>
        public void SetContextApplicationBridalialiteVersion(string value) {
            _tracker.SetContext("application.bridalialite.version", value, true);
        }
        
        public void UnsetContextApplicationBridalialiteVersion() {
            _tracker.SetContext("application.bridalialite.version", null, true);
        }
        
        /// <summary>
        /// Overrides the "windows" value the inner tracker writes in Start, and a later Start puts
        /// "windows" back. The value is also the platform part of the User-Agent, such as "(V;
        /// windows null)".
        /// </summary>
        public void SetContextApplicationPlatform(string value) {
            _tracker.SetContext("application.platform", value, true);
        }
        
        /// <summary>
        /// After this, application.platform reads null in events and "null" in the User-Agent until
        /// a new value is set or Start writes "windows" again.
        /// </summary>
        public void UnsetContextApplicationPlatform() {
            _tracker.SetContext("application.platform", null, true);
        }
        
        /// <summary>
        /// device.brand is stored as essential and is part of the fixed list of the setup and UI
        /// events.
        /// </summary>
        public void SetContextDeviceBrand(string value) {
            _tracker.SetContext("device.brand", value, true);
        }
        
        public void UnsetContextDeviceBrand() {
            _tracker.SetContext("device.brand", null, true);
        }
        
        /// <summary>
        /// Stored as non-essential, so under ConsentLevel.Essential the setup event sends
        /// device.browser.default as null even while a value is held.
        /// </summary>
        public void SetContextDeviceBrowserDefault(string value) {
            _tracker.SetContext("device.browser.default", value, false);
        }
        
        public void UnsetContextDeviceBrowserDefault() {
            // The cleared entry keeps its non-essential flag along with the null value.
            _tracker.SetContext("device.browser.default", null, false);
        }
        
        /// <summary>
        /// Takes one string, not a collection, and stores it as non-essential; the text is sent
        /// unchanged.
        /// </summary>
        public void SetContextDeviceBrowserList(string value) {
            _tracker.SetContext("device.browser.list", value, false);
        }
        
        public void UnsetContextDeviceBrowserList() {
            _tracker.SetContext("device.browser.list", null, false);
        }
        
        /// <summary>
        /// Kept as free text, unlike the integer CPU counters below.
        /// </summary>
        public void SetContextDeviceCpuAddress_sizes(string value) {
            _tracker.SetContext("device.cpu.address_sizes", value, true);
        }
        
        public void UnsetContextDeviceCpuAddress_sizes() {
            _tracker.SetContext("device.cpu.address_sizes", null, true);
        }
        
        /// <summary>
        /// Stored as essential, so it is sent under both Essential and NonEssential consent
        /// whenever an event lists device.cpu.architecture.
        /// </summary>
        public void SetContextDeviceCpuArchitecture(string value) {
            _tracker.SetContext("device.cpu.architecture", value, true);
        }
        
        public void UnsetContextDeviceCpuArchitecture() {
            _tracker.SetContext("device.cpu.architecture", null, true);
        }
        
        public void SetContextDeviceCpuBrand(string value) {
            _tracker.SetContext("device.cpu.brand", value, true);
        }
        
        public void UnsetContextDeviceCpuBrand() {
            _tracker.SetContext("device.cpu.brand", null, true);
        }
        
        /// <summary>
        /// Integer values are boxed and written as JSON numbers, so 8 goes out as 8, not "8".
        /// </summary>
        public void SetContextDeviceCpuCores_per_socket(int value) {
            _tracker.SetContext("device.cpu.cores_per_socket", value, true);
        }
        
        public void UnsetContextDeviceCpuCores_per_socket() {
            _tracker.SetContext("device.cpu.cores_per_socket", null, true);
        }
        
        /// <summary>
        /// The count is stored as given, with no check against sockets, cores_per_socket or
        /// threads_per_core.
        /// </summary>
        public void SetContextDeviceCpuCpus(int value) {
            _tracker.SetContext("device.cpu.cpus", value, true);
        }
        
        public void UnsetContextDeviceCpuCpus() {
            _tracker.SetContext("device.cpu.cpus", null, true);
        }
        
        /// <summary>
        /// No unit conversion happens here, so the number passes through exactly as the caller
        /// supplies it.
        /// </summary>
        public void SetContextDeviceCpuFrequency(int value) {
            _tracker.SetContext("device.cpu.frequency", value, true);
        }
        
        public void UnsetContextDeviceCpuFrequency() {
            _tracker.SetContext("device.cpu.frequency", null, true);
        }
        
        /// <summary>
        /// Cache sizes are strings, so a value like "48K" keeps its text form in the context.
        /// </summary>
        public void SetContextDeviceCpuL1d_cache(string value) {
            _tracker.SetContext("device.cpu.l1d_cache", value, true);
        }
        
        public void UnsetContextDeviceCpuL1d_cache() {
            _tracker.SetContext("device.cpu.l1d_cache", null, true);
        }
        
        public void SetContextDeviceCpuL1i_cache(string value) {
            _tracker.SetContext("device.cpu.l1i_cache", value, true);
        }
        
        public void UnsetContextDeviceCpuL1i_cache() {
            _tracker.SetContext("device.cpu.l1i_cache", null, true);
        }
        
        public void SetContextDeviceCpuL2_cache(string value) {
            _tracker.SetContext("device.cpu.l2_cache", value, true);
        }
        
        public void UnsetContextDeviceCpuL2_cache() {
            _tracker.SetContext("device.cpu.l2_cache", null, true);
        }
        
        public void SetContextDeviceCpuL3_cache(string value) {
            _tracker.SetContext("device.cpu.l3_cache", value, true);
        }
        
        public void UnsetContextDeviceCpuL3_cache() {
            _tracker.SetContext("device.cpu.l3_cache", null, true);
        }
        
        /// <summary>
        /// Stored on its own, with no check that it is at least min_frequency or frequency.
        /// </summary>
        public void SetContextDeviceCpuMax_frequency(int value) {
            _tracker.SetContext("device.cpu.max_frequency", value, true);
        }
        
        public void UnsetContextDeviceCpuMax_frequency() {
            _tracker.SetContext("device.cpu.max_frequency", null, true);
        }
        
        /// <summary>
        /// Likewise stored without any ordering check against max_frequency.
        /// </summary>
        public void SetContextDeviceCpuMin_frequency(int value) {
            _tracker.SetContext("device.cpu.min_frequency", value, true);
        }
        
        public void UnsetContextDeviceCpuMin_frequency() {
            _tracker.SetContext("device.cpu.min_frequency", null, true);
        }
        
        public void SetContextDeviceCpuModel(string value) {
            _tracker.SetContext("device.cpu.model", value, true);
        }
        
        public void UnsetContextDeviceCpuModel() {
            _tracker.SetContext("device.cpu.model", null, true);
        }
        
        /// <summary>
        /// Another integer counter, written as a JSON number.
        /// </summary>
        public void SetContextDeviceCpuNuma_nodes(int value) {
            _tracker.SetContext("device.cpu.numa_nodes", value, true);
        }
        
        public void UnsetContextDeviceCpuNuma_nodes() {
            _tracker.SetContext("device.cpu.numa_nodes", null, true);
        }
        
        public void SetContextDeviceCpuSockets(int value) {
            _tracker.SetContext("device.cpu.sockets", value, true);
        }
        
        public void UnsetContextDeviceCpuSockets() {
            _tracker.SetContext("device.cpu.sockets", null, true);
        }
        
        /// <summary>
        /// Stepping is an int, so any text form of it must be converted by the caller first.
        /// </summary>
        public void SetContextDeviceCpuStepping(int value) {
            _tracker.SetContext("device.cpu.stepping", value, true);
        }
        
        public void UnsetContextDeviceCpuStepping() {
            _tracker.SetContext("device.cpu.stepping", null, true);
        }
        
        public void SetContextDeviceCpuThreads_per_core(int value) {
            _tracker.SetContext("device.cpu.threads_per_core", value, true);
        }
        
        public void UnsetContextDeviceCpuThreads_per_core() {
            _tracker.SetContext("device.cpu.threads_per_core", null, true);
        }
        
        /// <summary>
        /// A free-text string, sent as given under device.dot_net_version.
        /// </summary>
        public void SetContextDeviceDot_net_version(string value) {
            _tracker.SetContext("device.dot_net_version", value, true);
        }
        
        public void UnsetContextDeviceDot_net_version() {
            _tracker.SetContext("device.dot_net_version", null, true);
        }
        
        /// <summary>
        /// device.fp is stored as essential and is part of the fixed context list of the setup and
        /// UI events.
        /// </summary>
        public void SetContextDeviceFp(string value) {
            _tracker.SetContext("device.fp", value, true);
        }
        
        public void UnsetContextDeviceFp() {
            _tracker.SetContext("device.fp", null, true);
        }
        
        /// <summary>
        /// Stored as JSON true or false, and the Unset method below turns it into null, which a
        /// receiver sees as distinct from false.
        /// </summary>
        public void SetContextDeviceIs_machine_admin(bool value) {
            _tracker.SetContext("device.is_machine_admin", value, true);
        }
        
        public void UnsetContextDeviceIs_machine_admin() {
            _tracker.SetContext("device.is_machine_admin", null, true);
        }
        
        /// <summary>
        /// City is non-essential, unlike country, so at Essential consent an event keeps the
        /// country but sends city as null.
        /// </summary>
        public void SetContextDeviceLocationCity(string value) {
            _tracker.SetContext("device.location.city", value, false);
        }
        
        /// <summary>
        /// The cleared entry keeps its non-essential flag along with the null value.
        /// </summary>
        public void UnsetContextDeviceLocationCity() {
            _tracker.SetContext("device.location.city", null, false);
        }
        
        /// <summary>
        /// Stored as essential, so it survives Essential consent where city and region do not.
        /// </summary>
        public void SetContextDeviceLocationCountry(string value) {
            _tracker.SetContext("device.location.country", value, true);
        }
        
        public void UnsetContextDeviceLocationCountry() {
            _tracker.SetContext("device.location.country", null, true);
        }
        
        /// <summary>
        /// Region is non-essential like city and is nulled at Essential consent.
        /// </summary>
        public void SetContextDeviceLocationRegion(string value) {
            _tracker.SetContext("device.location.region", value, false);
        }
        
        public void UnsetContextDeviceLocationRegion() {
            _tracker.SetContext("device.location.region", null, false);
        }
        
        /// <summary>
        /// device.model is essential and sits beside device.brand in the nested device object.
        /// </summary>
        public void SetContextDeviceModel(string value) {
            _tracker.SetContext("device.model", value, true);
        }
        
        public void UnsetContextDeviceModel() {
            _tracker.SetContext("device.model", null, true);
        }
        
        /// <summary>
        /// device.os is also read straight from the store for the User-Agent. A value V gives
        /// "Moose/17.0.2 (V; windows null) () user_interface/click" when arch is unset.
        /// </summary>
        public void SetContextDeviceOs(string value) {
            _tracker.SetContext("device.os", value, true);
        }
        
        /// <summary>
        /// Afterwards the User-Agent shows "null" in the operating-system slot.
        /// </summary>
        public void UnsetContextDeviceOs() {
            _tracker.SetContext("device.os", null, true);
        }
        
        /// <summary>
        /// An int, so the value the caller passes must fit in 2147483647 in whatever unit it uses.
        /// </summary>
        public void SetContextDeviceRamAvailable_memory(int value) {
            _tracker.SetContext("device.ram.available_memory", value, true);
        }
        
        public void UnsetContextDeviceRamAvailable_memory() {
            _tracker.SetContext("device.ram.available_memory", null, true);
        }
        
        public void SetContextDeviceRamBrand(string value) {
            _tracker.SetContext("device.ram.brand", value, true);
        }
        
        public void UnsetContextDeviceRamBrand() {
            _tracker.SetContext("device.ram.brand", null, true);
        }
        
        /// <summary>
        /// A free-text module description, stored as essential.
        /// </summary>
        public void SetContextDeviceRamModule(string value) {
            _tracker.SetContext("device.ram.module", value, true);
        }
        
        public void UnsetContextDeviceRamModule() {
            _tracker.SetContext("device.ram.module", null, true);
        }
        
        /// <summary>
        /// Also an int, with the same 2147483647 ceiling on the number the caller passes.
        /// </summary>
        public void SetContextDeviceRamTotal_memory(int value) {
            _tracker.SetContext("device.ram.total_memory", value, true);
        }
        
        public void UnsetContextDeviceRamTotal_memory() {
            _tracker.SetContext("device.ram.total_memory", null, true);
        }
        
        /// <summary>
        /// Resolution is a single string, passed through as given.
        /// </summary>
        public void SetContextDeviceResolution(string value) {
            _tracker.SetContext("device.resolution", value, true);
        }
        
        public void UnsetContextDeviceResolution() {
            _tracker.SetContext("device.resolution", null, true);
        }
        
        /// <summary>
        /// An int, so large capacities must be given in a unit that keeps the number within int
        /// range.
        /// </summary>
        public void SetContextDeviceStorageAvailable_space(int value) {
            _tracker.SetContext("device.storage.available_space", value, true);
        }
        
        public void UnsetContextDeviceStorageAvailable_space() {
            _tracker.SetContext("device.storage.available_space", null, true);
        }
        
        public void SetContextDeviceStorageBrand(string value) {
            _tracker.SetContext("device.storage.brand", value, true);
        }
        
        public void UnsetContextDeviceStorageBrand() {
            _tracker.SetContext("device.storage.brand", null, true);
        }
        
        /// <summary>
        /// A free-text string, stored as essential.
        /// </summary>
        public void SetContextDeviceStorageMedia_type(string value) {
            _tracker.SetContext("device.storage.media_type", value, true);
        }
        
        public void UnsetContextDeviceStorageMedia_type() {
            _tracker.SetContext("device.storage.media_type", null, true);
        }
        
        /// <summary>
        /// An int, with the same range limit as available_space.
        /// </summary>
        public void SetContextDeviceStorageTotal_capacity(int value) {
            _tracker.SetContext("device.storage.total_capacity", value, true);
        }
        
        public void UnsetContextDeviceStorageTotal_capacity() {
            _tracker.SetContext("device.storage.total_capacity", null, true);
        }
        
        /// <summary>
        /// The locale string is stored and sent as given.
        /// </summary>
        public void SetContextDeviceSystem_locale(string value) {
            _tracker.SetContext("device.system_locale", value, true);
        }
        
        public void UnsetContextDeviceSystem_locale() {
            _tracker.SetContext("device.system_locale", null, true);
        }
        
        /// <summary>
        /// The time zone is a free-text string, not a TimeZoneInfo.
        /// </summary>
        public void SetContextDeviceTime_zone(string value) {
            _tracker.SetContext("device.time_zone", value, true);
        }
        
        public void UnsetContextDeviceTime_zone() {
            _tracker.SetContext("device.time_zone", null, true);
        }
        
        /// <summary>
        /// The enum is stored as is and serialized by its runtime type through its converter, so
        /// Server goes out as "server" in the context tree.
        /// </summary>
        public void SetContextDeviceType(BridaLiaLiteDeviceType value) {
            _tracker.SetContext("device.type", value, true);
        }
        
        /// <summary>
        /// The entry stays in the store with a null value, so device.type is sent as null.
        /// </summary>
        public void UnsetContextDeviceType() {
            _tracker.SetContext("device.type", null, true);
        }
    }
           };
