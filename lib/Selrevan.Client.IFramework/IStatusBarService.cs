namespace Selrevan.Client.IFramework
{
    /// <summary>
    /// The information area below the documents.
    /// </summary>
    public interface IStatusBarService
    {
        event HideStatusBarEventHandler HideStatusBarEvent;

        event ShowStatusBarEventHandler ShowStatusBarEvent;
    }
}
