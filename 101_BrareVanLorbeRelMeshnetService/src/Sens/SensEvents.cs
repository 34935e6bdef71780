/*
 * Subscribes to Windows SENS logon notifications and turns each one into a LogonEvent, while
 * keeping a list of user names seen as logged in. OnAfterInit creates the nested Sink and
 * registers it as a transient subscriber for the logon event class in the COM+ admin catalog.
 * After that, SENS calls the Sink's methods, and each one updates the static _loggedInUsers list
 * where needed before forwarding to OnLogonEvent. If registration fails, the failure is logged and
 * reported to analytics, and the service keeps running without notifications.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.FendaTo.Core.Interfaces;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Enums;
using BrareVan.LorbeRel.Meshnet.Service.Exceptions;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Meshnet.Service.Sens
{
    /// <summary>
    /// The method order must match the COM interface layout, because calls are dispatched by slot
    /// position; reordering or inserting members would route notifications to the wrong method.
    /// </summary>
    [ComImport, Guid("D597BAB4-5B9F-11D1-8DD2-00AA004ABD5E")]
    interface ISensLogon2
    {
        /// <summary>
        /// The user name arrives as a COM BSTR and is marshalled into a .NET string.
        /// </summary>
        void Logon([In, MarshalAs(UnmanagedType.BStr)] string bstrUserName, uint dwSessionId);
        void Logoff([In, MarshalAs(UnmanagedType.BStr)] string bstrUserName, uint dwSessionId);
        void SessionDisconnect([In, MarshalAs(UnmanagedType.BStr)] string bstrUserName, uint dwSessionId);
        void SessionReconnect([In, MarshalAs(UnmanagedType.BStr)] string bstrUserName, uint dwSessionId);
        void PostShell([In, MarshalAs(UnmanagedType.BStr)] string bstrUserName, uint dwSessionId);
    }

    public sealed class SensEvents : IAfterInit, ISensEvents
    {
        /// <summary>
        /// Passed to the catalog in "B" format, meaning braced, so the subscription targets this
        /// event class.
        /// </summary>
        private static readonly Guid _sensGuidEventClassLogon2 = new("d5978650-5b9f-11d1-8dd2-00aa004abd5e");
        /// <summary>
        /// Static, so every SensEvents instance shares one list. Logon adds without checking, so
        /// the same name can appear more than once.
        /// </summary>
        private static readonly List<string> _loggedInUsers = new();
        private readonly ILogger<SensEvents> _logger;
        private readonly IDeveloperAnalytics _developerAnalytics;
        public event EventHandler<SensLogonEventArgs>? LogonEvent;
        /// <summary>
        /// Kept in a field so the subscriber object registered with the catalog stays referenced by
        /// this instance.
        /// </summary>
        private Sink? _sink;

        public SensEvents(ILogger<SensEvents> logger, IDeveloperAnalytics developerAnalytics)
        {
            _logger = logger;
            _developerAnalytics = developerAnalytics;
        }

        /// <summary>
        /// Returns a copy, so callers cannot change the shared list through the result.
        /// </summary>
        public string[] GetLoggedInUsers()
        {
            return _loggedInUsers.ToArray();
        }

        private void OnLogonEvent(SensLogonEventType type, string bstrUserName, uint dwSessionId)
        {
            LogonEvent?.Invoke(this, new SensLogonEventArgs(type, bstrUserName, dwSessionId));
        }

        /// <summary>
        /// Always returns a completed task, even when registration throws, because the exception is
        /// caught below.
        /// </summary>
        public Task OnAfterInit()
        {
            try
            {
                // The sink has to exist before the catalog item is filled, since it is the value
                // given as SubscriberInterface.
                _sink = new Sink(this);
                var catalog = (COMAdmin.COMAdminCatalog)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("F618C514-DFB8-11D1-A2CF-00805FC79235"))!)!;
                COMAdmin.ICatalogCollection list = (COMAdmin.ICatalogCollection)catalog.GetCollection("TransientSubscriptions");
                COMAdmin.ICatalogObject item = (COMAdmin.ICatalogObject)list.Add();
                item["EventCLSID"] = _sensGuidEventClassLogon2.ToString("B");
                item["SubscriberInterface"] = _sink;
                // Commits the new subscription item; until this call, the added item is not
                // registered.
                list.SaveChanges();
            }
            catch (Exception exception)
            {
                // The original exception is wrapped so the report keeps its message and inner
                // stack.
                _logger.LogErrorReport(new ComInitializationMonitoringException(exception.Message, exception), "Failed to initialize sense");
                _developerAnalytics.SendDeveloperAnalyticsEvent("Sens failed to initialize", Microsoft.Extensions.Logging.LogLevel.Error);
            }

            return Task.CompletedTask;
        }

        private class Sink : ISensLogon2
        {
            private readonly SensEvents _events;

            public Sink(SensEvents events)
            {
                _events = events;
            }

            public void Logon(string bstrUserName, uint dwSessionId)
            {
                _loggedInUsers.Add(bstrUserName);
                _events.OnLogonEvent(SensLogonEventType.Logon, bstrUserName, dwSessionId);
            }

            public void Logoff(string bstrUserName, uint dwSessionId)
            {
                // Remove drops only the first matching entry, so a name added twice by Logon stays
                // listed after a single Logoff.
                _loggedInUsers.Remove(bstrUserName);
                _events.OnLogonEvent(SensLogonEventType.Logoff, bstrUserName, dwSessionId);
            }

            public void SessionDisconnect(string bstrUserName, uint dwSessionId)
            {
                // Disconnect leaves the list unchanged, so the user still counts as logged in.
                _events.OnLogonEvent(SensLogonEventType.SessionDisconnect, bstrUserName, dwSessionId);
            }

            public void SessionReconnect(string bstrUserName, uint dwSessionId)
            {
                // Unlike Logon, reconnect adds the name only if it is missing, so a disconnect
                // followed by a reconnect does not create a duplicate.
                if (!_loggedInUsers.Contains(bstrUserName))
                {
                    _loggedInUsers.Add(bstrUserName);
                }

                _events.OnLogonEvent(SensLogonEventType.SessionReconnect, bstrUserName, dwSessionId);
            }

            public void PostShell(string bstrUserName, uint dwSessionId)
            {
                _events.OnLogonEvent(SensLogonEventType.PostShell, bstrUserName, dwSessionId);
            }
        }
    }
}
