namespace LorbeRel.Core.Interfaces.Messaging;

/// <summary>
/// The older name of <see cref="BrareVan.Communication.InProcess.IBaseEvent"/>, kept so older callers compile.
/// </summary>
public interface IBaseEvent : BrareVan.Communication.InProcess.IBaseEvent
{
}
