using System;
using System.Linq.Expressions;
using System.Net.Mail;

namespace BrareVan.LorbeRel.Meshnet.App.Validation;

/// <summary>Fails with the message unless the property holds one plain e-mail address.</summary>
internal class EmailValidationRule : PropertyValidationRule<string>
{
    public EmailValidationRule(Expression<Func<string>> propertySelector, string message) : base(propertySelector, message)
    {
    }

    protected override bool ValidateProperty(string propertyValue) =>
        MailAddress.TryCreate(propertyValue?.Trim(), out var address) && address.Address == propertyValue.Trim() && address.Host.Contains('.');
}
