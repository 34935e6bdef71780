/*
 * Defines the consent levels and the core tracker, which holds a context store, a session identity
 * and an HTTP client and posts each event as JSON. Start creates the store and client and must
 * precede SetContext or any SendEvent that passes consent. SendEvent filters by consent, builds
 * the nested context through Context.GetContextTree, and posts to apiUrl/endpoint with a timeout.
 * It then passes the event to the callback. Stop waits until _aliveSends reaches zero, disposes
 * the client and raises the session count.
 */
using System.Text;
using System.Linq;
using System.Net.Http;
using System.Collections.Generic;
using System.Collections;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Text.Json;
namespace MooseCore {
          public enum ConsentLevel
          {
              NonEssential = 0,
              Essential = 1,
              Disabled = 2,
          }

          public sealed class Tracker {
          /// <summary>
          /// Counts the sends running between the consent checks and the finally block; Stop polls
          /// it until it reaches 0.
          /// </summary>
          private int _aliveSends = 0;
          private Context _context;
          private HttpClient _httpClient;
          /// <summary>
          /// Holds two random longs fixed for the instance and a count that Stop raises; they are
          /// sent as session.fp.p1, session.fp.p2 and session.count.
          /// </summary>
          private (long, long, int) _session;

          private readonly string _apiUrl;
          private readonly string _libVersion;
          private readonly string _trackerName;

          private int _sendTimeoutS = 30;
          private string _endpoint;
          private string _environment;
          private ConsentLevel _consentLevel;
          /// <summary>
          /// Copied into the event before it is incremented, so the first posted event carries
          /// event_count 0 and the next 1; failed posts also count.
          /// </summary>
          private int _eventCount = 0;
          private readonly Action<IDictionary<string, object>, string[]> _sendCallback;

          public Tracker(string apiUrl, string endpoint, string environment,
              string libVersion, string trackerName, int sendTimeoutS, ConsentLevel consentLevel,
              Action<IDictionary<string, object>, string[]> sendCallback) {
          _apiUrl = apiUrl;
          _endpoint = endpoint;
          _environment = environment;
          _libVersion = libVersion;
          _trackerName = trackerName;
          _sendTimeoutS = sendTimeoutS;
          _sendCallback = sendCallback;
          _consentLevel = consentLevel;
          Func<long> getRandomLong = () => {
              var rand = new Random(Guid.NewGuid().GetHashCode());
              var bytes = new byte[8];
              rand.NextBytes(bytes);
              return BitConverter.ToInt64(bytes, 0);
          };
          // Both random halves are drawn once per Tracker, so they stay the same across Stop and
          // Start; only the count changes.
          _session = (getRandomLong(), getRandomLong(), 0);
          }

          public void Start() {
          _context = new Context();
          _context.SetValue("application.platform", "windows", true);
          _httpClient = new HttpClient();
          }

          public void SetTimeout(int sendTimeoutS) {
          _sendTimeoutS = sendTimeoutS;
          }

          public void SetEndpoint(string endpoint) {
          _endpoint = endpoint;
          }

          public void SetConsentLevel(ConsentLevel consentLevel) {
          _consentLevel = consentLevel;
          }

          public async Task<int> SendEvent(
              Dictionary<string, object> body, string[] contextPaths,
              string category, string group, string name, string destination,
              bool isEssential)
          {
          // A return of 0 means skipped. Disabled blocks everything, and an event whose
          // isEssential is false passes only at NonEssential consent.
          if (_consentLevel == ConsentLevel.Disabled) {
              return 0;
          }
          if (isEssential == false && _consentLevel != ConsentLevel.NonEssential) {
              return 0;
          }
          Interlocked.Increment(ref _aliveSends);
          try
          {
              // Platform and arch are added to every event; a path that appears twice just writes
              // the same leaf again.
              List<string> mergedContextPaths = new List<string>(contextPaths);
              mergedContextPaths.Add("application.platform");
              mergedContextPaths.Add("application.arch");
              IDictionary<string, object> finalContext = _context.GetContextTree(mergedContextPaths.ToArray(), _consentLevel);

              var timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
              // A tick is 100 ns, so the tick remainder within the second times 100 gives
              // nanoseconds: a remainder of 1,234,567 becomes 123,456,700. The clock is read
              // separately from timestamp.
              var timestampSubsecNs = (DateTimeOffset.UtcNow.Ticks % TimeSpan.TicksPerSecond) * 100;
              var localDateTime = System.DateTime.Now.ToString("o");

              var eventData = new Dictionary<string, object>
              {
                  { "body", body },
                  { "source", _trackerName },
                  { "context", finalContext },
                  { "event", new Dictionary<string, object> {
                      { "category", category },
                      { "group", group },
                      { "name", name },
                      { "timestamp", timestamp },
                      { "timestamp_subsec_ns", timestampSubsecNs },
                      { "datetime_local", localDateTime },
                      { "lib_version", _libVersion },
                      { "schema", "" },
                      { "destination", destination },
                      { "environment", _environment },
                      { "event_count", _eventCount },
                      { "session", new Dictionary<string, object> {
                          { "count", _session.Item3 },
                          { "fp", new Dictionary<string, long> {{"p1", _session.Item1}, {"p2", _session.Item2}}}
                      }}
                  }},
                  // Checking specifically for these null context values
                  // since they are used for user agent
              };

              // These raw stored values are used regardless of consent, and an unset or cleared
              // value prints as "null".
              string os = _context.GetValue("device.os") == null ? "null" : _context.GetValue("device.os").ToString();
              string platform = _context.GetValue("application.platform") == null ? "null" : _context.GetValue("application.platform").ToString();
              string arch = _context.GetValue("application.arch") == null ? "null" : _context.GetValue("application.arch").ToString();

              string userAgent = $"Moose/{_libVersion} ({os}; {platform} {arch}) () {category}/{name}";

              var options = new JsonSerializerOptions
              {
                  Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
              };
              string jsonData = JsonSerializer.Serialize(eventData, options);

              // Stays -1 when the request throws or times out; otherwise it takes the HTTP status
              // code, error codes included.
              int statusCode = -1;

              using (var payload = new StringContent(jsonData))
              using (var request = new HttpRequestMessage(HttpMethod.Post, _apiUrl + "/" + _endpoint))
              {
                  request.Headers.TryAddWithoutValidation("User-Agent", userAgent);

                  request.Content = payload;

                  Interlocked.Increment(ref _eventCount);

                  using (var cts = new System.Threading.CancellationTokenSource())
                  {
                      // Converts seconds to milliseconds, so 30 gives 30000. On expiry SendAsync
                      // is cancelled and the catch leaves -1.
                      cts.CancelAfter(_sendTimeoutS * 1000);
                      try
                      {
                          var response = await _httpClient.SendAsync(request, cts.Token);
                          statusCode = (int)response.StatusCode;
                      }
                      catch (System.Exception)
                      {
                          // pass
                      }
                  }

                  // Runs after the attempt whatever its outcome, with the same dictionary that was
                  // serialized.
                  _sendCallback(eventData, new string[] { "User-Agent: " + userAgent });
              }

              return statusCode;
          }
          finally
          {
              // Runs even if serialization or the callback throws, so that send no longer counts
              // as in flight.
              Interlocked.Decrement(ref _aliveSends);
          }
          }

          public async Task Stop() {

          // Wait for all active sends to finish.
          do {
              // Checks every 10 ms until the in-flight count reaches 0.
              if (_aliveSends == 0) {
              break;
              } else {
              await Task.Delay(10);
              }
          }
          while (true);

          _httpClient.Dispose();
          // Applies to events after the next Start; the random fp values stay the same.
          _session.Item3 += 1;
          }

          /// <summary>
          /// Writes straight into the context store that Start creates.
          /// </summary>
          public void SetContext(string path, object value, bool isEssential) {
          _context.SetValue(path, value, isEssential);
          }

          };
}
