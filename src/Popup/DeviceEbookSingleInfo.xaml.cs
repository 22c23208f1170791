/*
 * Code-behind for the single e-book info popup, whose commands call Close on this control. It
 * focuses the confirm button on load, and implements IPopupFrame by raising Closed from Close and
 * TitleChange from SetTitle.
 */
namespace Kies.Plugin.DeviceEbook.Popup
{
    using System.Windows;
    using System.Windows.Controls;
    using Kies.UI.Dialogs;

    /// <summary>
    /// DeviceEbookSingleInfo.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class DeviceEbookSingleInfo : UserControl, IPopupFrame
    {
        /// <summary>
        /// DeviceEbookSingleInfo 생성자
        /// </summary>
        public DeviceEbookSingleInfo()
        {
            this.InitializeComponent();

            // Focus is set on Loaded, because the button cannot take focus before the control is
            // in the visual tree.
            this.Loaded += this.DeviceEbookSingleInfo_Loaded;
        }

        private void DeviceEbookSingleInfo_Loaded(object sender, RoutedEventArgs e)
        {
            this.ui_btnConfirm.Focus();
        }

        #region IPopupFrame 구현
        public event Kies.UI.Dialogs.Close Closed;

        public void Close()
        {
            // DeviceEbookSingleInfoVM's close and confirm commands end up here. Without a Closed
            // subscriber, nothing closes.
            if (this.Closed != null)
            {
                this.Closed();
            }
        }

        /// <summary>
        /// Never set in this class; both commands leave it at its default false.
        /// </summary>
        public bool DialogResult { get; set; }

        public event Kies.UI.Dialogs.SetTitle TitleChange;

        public void SetTitle(string title)
        {
            // A title change with no subscriber is silently dropped.
            if (this.TitleChange != null)
            {
                this.TitleChange(title);
            }
        }
        #endregion
    }
}
