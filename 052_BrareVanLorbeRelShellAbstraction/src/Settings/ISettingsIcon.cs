/*
 * Sets icon state from a value of any enum type rather than one fixed enum.
 */
using System;

namespace BrareVan.LorbeRel.Shell.Abstractions.Settings;

public interface ISettingsIcon
{
    void SetState(Enum state);
}
