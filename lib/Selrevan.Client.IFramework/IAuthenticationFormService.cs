namespace Selrevan.Client.IFramework
{
    /// <summary>
    /// The login plug-in: what the operator entered, and the way to show messages in its window.
    /// </summary>
    public interface IAuthenticationFormService
    {
        string UserCode { get; }

        string IP { get; }

        string Password { get; }

        string AuthCode { get; }

        LoginMode LoginMode { get; }

        IAuthenForm AuthenForm { get; }

        void ShowTipMsg(string msg, bool isSuccess);

        void ShowJustTipMsg(string msg);
    }

    /// <summary>
    /// The login window.
    /// </summary>
    public interface IAuthenForm
    {
        /// <summary>
        /// Brings up the extra code field ("card" for card login).
        /// </summary>
        void UpdateLoginForm(string extrainfo);

        void Show();
    }
}
