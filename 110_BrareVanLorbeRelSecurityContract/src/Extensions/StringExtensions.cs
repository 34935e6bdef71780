/*
 * Checks that a string is a bare email address: a cheap length, '@' and '.' screen first, then a
 * full MailAddress parse.
 */
using System.Net.Mail;

namespace BrareVan.LorbeRel.Security.Contracts.Extensions;

internal static class StringExtensions
{
    public static bool IsValidEmail(this string email)
    {
        if (email.Length < 3 || !email.Contains('@') || !email.Contains('.'))
        {
            return false;
        }

        try
        {
            var address = new MailAddress(email);
            return address.Address == email;
        }
        catch
        {
            return false;
        }
    }
}
