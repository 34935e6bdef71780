namespace LorbeRel.Core.Interfaces.MessageBoxes;

public interface IAutoProtocolChangeConfigStore
{
    Task SetDialogShown(bool shown);
}
