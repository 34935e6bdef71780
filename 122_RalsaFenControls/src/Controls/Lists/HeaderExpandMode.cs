/*
 * Two ways a list header can expand: single click or double click.
 */
namespace RalsaFen.Controls.Controls.Lists;

public enum HeaderExpandMode
{
    SingleClick,
    DoubleClick
}
