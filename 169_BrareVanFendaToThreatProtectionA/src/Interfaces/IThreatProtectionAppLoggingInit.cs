using System.Threading.Tasks;
using BrareVan.FendaTo.ThreatProtectionApp.Enums;

namespace BrareVan.FendaTo.ThreatProtectionApp.Interfaces
{
    /// <summary>
    /// Init returns at once on a nonzero native code and otherwise waits for the init callback.
    /// DeInit resets that wait so Init can run again, and exceptions inside either call become
    /// WrapperCaughtException.
    /// </summary>
    public interface IThreatProtectionAppLoggingInit
    {

        /// <summary>
        /// * Initialises the library and returns result. 
        /// *
        /// * Must be first called before any other API functions!
        /// * Logger initialsiation can be done only once by application instance.
        /// * Moose library is destroyed by calling 'moose_threatprotectionapp_deinit'
        /// *
        /// * Note that deinitialisation and initialisation may only be done
        /// * synchronously and must not occur concurrently with other API function
        /// * calls.
        /// *
        /// * NOTE: can be safely called to check, if library was already initialised.
        /// * Then 'AlreadyInitiated' result will be returned and moose_threatprotectionapp_start_sequence
        /// * one can used to continue work with Moose Library
        /// /<param name="databaseLocation">
        /// * Shall point to location of the on-disk database file.
        /// * The directory must already exist and be writable, if the database
        /// * does not exist, then it will be created on initialisation.
        /// /</param>
        /// 
        /// /<param name="appVersion">
        /// * Shall be application version
        /// /</param>
        /// 
        /// /<param name="appName">
        /// * Shall be application name
        /// /</param>
        /// 
        /// /<param name="isProd">
        /// * Shall be true if application prod app
        /// /</param>/
        /// * NOTE: simipluly call 'moose_threatprotectionapp_deinit()'
        /// * to do de-initalisation.
        /// */
        /// </summary>
        Task<ThreatProtectionAppAnalyticsResult> Init(string databaseLocation, string appVersion, string appName, bool isProd);
        /// <summary>
        /// * NOTE: simipluly call 'moose_threatprotectionapp_init()'
        /// * to do initalisation.
        /// */
        /// </summary>
        ThreatProtectionAppAnalyticsResult DeInit();
    }
}
