/*
 * Two states of an audit event; EventsFinder pairs an Active event with a following Inactive one.
 */
namespace BrareVan.LorbeRel.Audit.Models;

public enum ActivityState
{
    Inactive,
    Active
}
