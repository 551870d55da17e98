using System.Data;

namespace Selrevan.Client.IFramework
{
    /// <summary>
    /// Data kept on this PC per key, module and user.
    /// </summary>
    public interface ILocalStorageService
    {
        /// <summary>
        /// The stored rows; the text is in the column "data".
        /// </summary>
        DataTable Query(string key, string module, string userId);

        /// <summary>
        /// Stores or replaces the row; returns the rows written.
        /// </summary>
        int Save(string key, string data, string desc, string module, string userId);
    }
}
