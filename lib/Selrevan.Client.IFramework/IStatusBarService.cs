namespace Selrevan.Client.IFramework
{
    /// <summary>
    /// The information area below the documents.
    /// </summary>
    public interface IStatusBarService
    {
        event HideStatusBarEventHandler HideStatusBarEvent;

        event ShowStatusBarEventHandler ShowStatusBarEvent;

        /// <summary>
        /// Hides the information area (raises HideStatusBarEvent).
        /// </summary>
        void HideStatusBar();

        /// <summary>
        /// Shows the information area again (raises ShowStatusBarEvent).
        /// </summary>
        void ShowStatusBar();
    }
}
