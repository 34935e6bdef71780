/*
 * Stores a fingerprint derived from the user's email in the native user context, and unsets it in
 * Clear. Only FingerprintGenerator sees the email itself.
 */
using BrareVan.FendaTo.Core;
using BrareVan.FendaTo.ThreatProtectionApp.Interfaces;

namespace BrareVan.FendaTo.ThreatProtectionApp
{
    public class ThreatProtectionUserContextSetter : IUserContextSetter
    {
        public void Set(string userEmail)
        {
            moosethreatprotectionappcsharp.threatprotectionapp_set_context_user_fp(FingerprintGenerator.Generate(userEmail));
        }

        public void Clear()
        {
            moosethreatprotectionappcsharp.threatprotectionapp_unset_context_user_fp();
        }
    }
}
