/*
 * Enumerates shell-execute verbs; each member carries a Description attribute with its lowercase
 * verb text, such as "open" or "runas".
 */
using System.ComponentModel;

namespace BrareVan.LorbeRel.Shell.Abstractions;

public enum ShellExecuteVerb
{
    [Description("open")]
    Open,
    [Description("runas")] RunAs,
    [Description("find")] Find,
    [Description("edit")] Edit,
    [Description("print")] Print,
    [Description("properties")] Properties
}
