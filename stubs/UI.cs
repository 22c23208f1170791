// Stand-in for the host program's UI library: the popup frame and the list view of its plug-ins.
namespace Kies.UI.Dialogs
{
    using System.Windows;

    public delegate void Close();

    public delegate void SetTitle(string title);

    /// <summary>
    /// Content of a popup frame: it asks the frame to close or to change its title.
    /// </summary>
    public interface IPopupFrame
    {
        event Kies.UI.Dialogs.Close Closed;

        event Kies.UI.Dialogs.SetTitle TitleChange;

        bool DialogResult { get; set; }

        void Close();

        void SetTitle(string title);
    }

    public static class KiesPopupFrame
    {
        /// <summary>
        /// Shows the content in a window owned by owner, modal when isModal is true.
        /// </summary>
        public static void Show(Window owner, object content, string title, bool isModal)
        {
            Window window = new Window { Owner = owner, Content = content, Title = title, SizeToContent = SizeToContent.WidthAndHeight };
            IPopupFrame frame = content as IPopupFrame;
            if (frame != null)
            {
                frame.Closed += window.Close;
                frame.TitleChange += (newTitle) => { window.Title = newTitle; };
            }

            if (isModal)
            {
                window.ShowDialog();
            }
            else
            {
                window.Show();
            }
        }
    }
}

namespace Kies.UI.Controls
{
    using System.Windows.Controls;

    public class MultiDragListView : ListView
    {
    }
}
