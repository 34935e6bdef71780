/*
 * Pairs a stored context value with its essential flag.
 */
using System.Net.Http;
using System;
using System.Text.Json;
namespace MooseCore {
            public class ContextWithConsent {
            public System.Object value;
            public System.Boolean essential;
            };
}
