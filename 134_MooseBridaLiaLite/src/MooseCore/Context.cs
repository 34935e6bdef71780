using System.Linq;
using System.Net.Http;
using System.Collections.Generic;
using System.Collections;
using System;
using System.Text.Json;
namespace MooseCore {
          /// <summary>
          /// Flat store keyed by full dotted path, e.g. "device.cpu.brand", expanded into nested
          /// dictionaries only when an event is built.
          /// </summary>
          internal class Context {
          private System.Collections.Generic.IDictionary<System.String, ContextWithConsent> _context;

          public Context() {
          _context = new Dictionary<string, ContextWithConsent>();
          }

          public void SetValue(string path, object value, bool isEssential) {
          // Overwrites any earlier entry and its essential flag.
          _context[path] = new ContextWithConsent{value = value, essential = isEssential};
          }

          public object GetValue(string path) {
          if (_context.ContainsKey(path)) {
              return _context[path].value;
          } else {
              return null;
          }
          }

          /// <summary>
          /// Builds nested dictionaries from dotted paths. For example, "device.cpu.brand" and
          /// "device.os" give {device: {cpu: {brand: v}, os: v}}. Each requested path always
          /// appears: it holds the value, or null when the path is unset or withheld by consent.
          /// Duplicate paths just rewrite the same leaf.
          /// </summary>
          public IDictionary<string, object> GetContextTree(
              string[] contextPaths, ConsentLevel consentLevel
          ) {
          Dictionary<string, object> contextTree = new Dictionary<string, object>();
          foreach (string contextPath in contextPaths) {
              string[] paths = contextPath.Split('.');

              Dictionary<string, object> dict = contextTree;
              Dictionary<string, object> prevDict = dict;
              foreach (string path in paths) {
                  // Tracks the parent so the leaf can be replaced by the real value after the loop
                  // creates an empty dictionary for it.
                  prevDict = dict;
                  // Add path if it does not exist, or if it's not a dictionary
                  if (!dict.ContainsKey(path) || !(dict[path] is Dictionary<string, object>)) {
                      dict[path] = new Dictionary<string, object>();
                  }
                  dict = (Dictionary<string, object>)dict[path];
              }
              string finalPath = paths.Last();
              // We have a set value for the context path
              if (_context.ContainsKey(contextPath)) {
                  // If non-essential data is allowed, or the path is essential, update the value
                  if (consentLevel == ConsentLevel.NonEssential || _context[contextPath].essential) {
                      // Replaces the placeholder dictionary created for the last segment.
                      prevDict[finalPath] = _context[contextPath].value;
                  }
                  // Otherwise, set the value to null
                  else {
                      prevDict[finalPath] = null;
                  }
              }
              // We do not have a set value for the context path
              else {
                  prevDict[finalPath] = null;
              }
          }
          return contextTree;
          }

          /// <summary>
          /// Returns every stored key with no consent filtering, since it passes NonEssential.
          /// </summary>
          public IDictionary<string, object> GetContext() {
          string[] paths = _context.Keys.ToArray();
          return GetContextTree(paths, ConsentLevel.NonEssential);
          }

          public string ToJson() {
          return JsonSerializer.Serialize(GetContext());
          }
          };
}
