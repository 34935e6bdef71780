using System.Runtime.CompilerServices;
using System.Buffers;

#pragma warning disable 8625
#pragma warning disable 8629
#pragma warning disable 1591

namespace uniffi.vinis {
    /// <summary>
    /// Closed set of failure kinds; each nested record derives from this base, so callers can
    /// switch on the concrete type. Records give value equality over all positional fields and a
    /// ToString listing them, so two failures with the same code, reason and context compare equal.
    /// </summary>
    internal record VinisFailureInfo {
    
        /// <summary>
        /// Failue code given by the cache module
        /// </summary>
        public record CacheFailureUnavailable(
            int code, string reason, string context
            ) : VinisFailureInfo {
        }
    
        /// <summary>
        /// Failure the cache module couldn't process
        /// </summary>
        public record CacheFailureUnknown(
            string reason, string context
            ) : VinisFailureInfo {
        }
    
        /// <summary>
        /// Failure to get information from the cache module or malformed cache(invalid parameters in request,...)
        /// </summary>
        public record CacheFailureInvalidData(
            string reason, string context
            ) : VinisFailureInfo {
        }
    
        /// <summary>
        /// HTTP failures carry an unsigned code and no reason, unlike the other coded variants,
        /// which use a signed int plus a reason string; a status such as 404 arrives only as the
        /// code with its context.
        /// </summary>
        public record ClientFailureHttp(
            uint code, string context
            ) : VinisFailureInfo {
        }
    
        /// <summary>
        /// Network failures
        /// </summary>
        public record ClientFailureNetwork(
            int code, string reason, string context
            ) : VinisFailureInfo {
        }
    
        /// <summary>
        /// Failures resolving host names or IP addresses
        /// </summary>
        public record ClientFailureUnknownHost(
            int code, string reason, string context
            ) : VinisFailureInfo {
        }
    
        /// <summary>
        /// Errors related to security/encryption e.g. certificate validation checks or cryptographic operations.
        /// </summary>
        public record ClientFailureSecurity(
            int code, string reason, string context
            ) : VinisFailureInfo {
        }
    
        /// <summary>
        /// Failures such as malformed responses or missing data
        /// </summary>
        public record ClientFailureBadResponse(
            string reason, string context
            ) : VinisFailureInfo {
        }
    
        /// <summary>
        /// Other error type
        /// </summary>
        public record ClientFailureUnknown(
            string reason, string context
            ) : VinisFailureInfo {
        }
    
        /// <summary>
        /// Other error type
        /// </summary>
        public record Other(
            string reason, string context
            ) : VinisFailureInfo {
        }
    }
}
