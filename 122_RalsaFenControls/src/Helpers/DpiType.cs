/*
 * Three kinds of DPI value: effective, angular and raw.
 */
namespace RalsaFen.Controls.Helpers;

public enum DpiType
{
    Effective,
    Angular,
    Raw
}
