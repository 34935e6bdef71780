namespace UpdaterWindowsService.Managers.Models
{
    /// <summary>How the product is told of an update: asked at each step, or only informed.</summary>
    public enum InteractionType
    {
        Interactive,
        Silent
    }
}
