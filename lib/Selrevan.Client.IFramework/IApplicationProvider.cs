namespace Selrevan.Client.IFramework
{
    /// <summary>
    /// Gives an object the platform container.
    /// </summary>
    public interface IApplicationProvider
    {
        ISelrevanContainer Application { get; set; }
    }
}
