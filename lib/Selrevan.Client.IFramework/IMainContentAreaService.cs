using System.Windows;

namespace Selrevan.Client.IFramework
{
    /// <summary>
    /// The document area of the main window; documents are known by id.
    /// </summary>
    public interface IMainContentAreaService
    {
        void Add(string id, string title, object content);

        object Get(string id);

        void Active(string id);

        /// <summary>
        /// The window that holds the document.
        /// </summary>
        Window GetOwner(string id);

        void Float(string id);

        void Float(string id, int width, int height);
    }
}
