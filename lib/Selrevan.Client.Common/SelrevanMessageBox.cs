using System.Windows;

namespace Selrevan.Client.Common
{
    /// <summary>
    /// The program's message box: hands on to System.Windows.MessageBox; a null owner shows it without owner.
    /// </summary>
    public static class SelrevanMessageBox
    {
        public static MessageBoxResult Show(Window owner, string text, string caption, MessageBoxButton button)
        {
            if (owner == null)
            {
                return MessageBox.Show(text, caption, button);
            }
            return MessageBox.Show(owner, text, caption, button);
        }

        public static MessageBoxResult Show(Window owner, string text)
        {
            return Show(owner, text, string.Empty, MessageBoxButton.OK);
        }
    }
}
