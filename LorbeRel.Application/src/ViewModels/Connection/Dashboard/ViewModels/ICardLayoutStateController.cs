namespace LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels;

public interface ICardLayoutStateController
{
    void SetState(CardLayoutState state);
}
