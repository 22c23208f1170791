// Stand-in for the host program's base view model of a phone's contents (common library of phone
// plug-ins): it reads the phone's items into tables, filters them and keeps the selection.
namespace Kies.Plugin.DeviceCommonLib
{
    using System;
    using System.Collections;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Kies.Interface.Device;
    using Kies.Interface.Multimedia.Metadata;
    using Kies.Locale.Resources;
    using Kies.MVVM;
    using Kies.UI.Controls;

    public abstract class DeviceCommBaseVM : ViewModelBase
    {
        // The position of each EMemoryType, in the enum's order; Total has none and fits every row.
        private static readonly string[] Positions = { null, "in", "in_2", "in_3", "out_add1", "out_add2" };

        /// <summary>
        /// Every row read from the phone, of all memories.
        /// </summary>
        protected DataTable _itemsTable;

        protected MultiDragListView _mdListView;

        private DataTable _shownItemsTable;
        private EMemoryType _shownMemoryType = EMemoryType.Total;
        private string _statusBarMessage;
        private Visibility _reLoadViewVisibility = Visibility.Collapsed;
        private RelayCommand _viewPropertiesCommand;

        protected DeviceCommBaseVM(DevicePluginBase plugin, EContentsType contentsType)
        {
            this.Plugin = plugin;
            this._itemsTable = new DataTable(contentsType.ToString());
            foreach (string column in this.MakeDataColumns)
            {
                this._itemsTable.Columns.Add(column, typeof(object));
            }

            this.ItemsTable = this._itemsTable.Clone();
            this.SelectedItems = new ArrayList();
        }

        public DevicePluginBase Plugin { get; private set; }

        /// <summary>
        /// The rows that the list shows.
        /// </summary>
        public DataTable ItemsTable
        {
            get { return this._shownItemsTable; }
            set
            {
                this._shownItemsTable = value;
                OnPropertyChanged("ItemsTable");
            }
        }

        public IList SelectedItems { get; set; }

        /// <summary>
        /// What the host's status bar shows.
        /// </summary>
        public string StatusBarMessage
        {
            get { return this._statusBarMessage; }
            set
            {
                this._statusBarMessage = value;
                OnPropertyChanged("StatusBarMessage");
            }
        }

        /// <summary>
        /// Set by the host while this plug-in's view is the one shown.
        /// </summary>
        public bool StatusMessageOwner { get; set; }

        public bool UIUpdate { get; set; }

        public bool IsThumbnailViewSelected { get; set; }

        /// <summary>
        /// The memory in view, for the host.
        /// </summary>
        public EMemoryType UseViewEMemoryType { get; set; }

        public bool IsListed { get; set; }

        public IDeviceConnectionInfo DevInfo_Internal { get; private set; }

        public ConnectionMode ConMode { get; private set; }

        public virtual Visibility ReLoadViewVisibility
        {
            get { return this._reLoadViewVisibility; }
            set
            {
                this._reLoadViewVisibility = value;
                OnPropertyChanged("ReLoadViewVisibility");
            }
        }

        public ICommand ViewPropertiesCommand
        {
            get
            {
                if (this._viewPropertiesCommand == null)
                {
                    this._viewPropertiesCommand = new RelayCommand(this.ViewPropertiesCommand_Execute, (canexecute) => { return true; });
                }

                return this._viewPropertiesCommand;
            }
        }

        protected abstract string[] MakeDataColumns { get; }

        public abstract void SearchRealTime(string strSearchText);

        public abstract void SetContentsInfo();

        public abstract void ViewPropertiesCommand_Execute(object sender);

        public abstract string[] GetFilesFromDirectory(string directory);

        protected abstract void SetStatusBarInfo();

        protected abstract void SetMemoryType(EMemoryType type);

        protected void InitPluginContextMenu()
        {
            this.Plugin.ContextMenu.Items.Add(new MenuItem { Header = Res.MNU_FileInfo, Command = this.ViewPropertiesCommand });
        }

        protected void InitConnectionInfo()
        {
            this.DevInfo_Internal = this.GetConnectionInfo("in");
            this.ConMode = this.DevInfo_Internal.ConnectionMode;
            this.SetMemoryType(EMemoryType.Internal);
        }

        public IDeviceConnectionInfo GetConnectionInfo(string position)
        {
            return this.Plugin.DeviceHelper.GetConnectionInfo(position);
        }

        /// <summary>
        /// Reads every memory's items from the phone and shows them; a listed phone is read again
        /// only when isRefresh is true. With no phone ready the reload view is shown instead.
        /// </summary>
        protected void DataLoading(bool isRefresh)
        {
            if (this.IsListed && !isRefresh)
            {
                return;
            }

            if (this.DevInfo_Internal == null || this.DevInfo_Internal.ConnectionMode == ConnectionMode.None)
            {
                this.ReLoadViewVisibility = Visibility.Visible;
                return;
            }

            this._itemsTable.Clear();
            this.Plugin.DeviceHelper.ReadEBooks(this._itemsTable);
            this.ItemsTable = this.ReflashData_MemType(this._shownMemoryType);
            this.IsListed = true;
            this.ReLoadViewVisibility = Visibility.Collapsed;
            this.SetStatusBarInfo();
        }

        protected DataTable ReflashData_MemType(EMemoryType type)
        {
            this._shownMemoryType = type;
            string position = Positions[(int)type];
            return this.SelectRows((row) => position == null || position.Equals(row["Position"]));
        }

        /// <summary>
        /// The rows in which one of the columns holds the text; an empty text gives every row.
        /// </summary>
        protected DataTable SearchData(string[] columns, string text, bool caseSensitive)
        {
            StringComparison comparison = caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            return this.SelectRows((row) => columns.Any((column) => row[column].ToString().IndexOf(text, comparison) >= 0));
        }

        private DataTable SelectRows(Func<DataRow, bool> fits)
        {
            DataTable table = this._itemsTable.Clone();
            foreach (DataRow row in this._itemsTable.Rows)
            {
                if (fits(row))
                {
                    table.ImportRow(row);
                }
            }

            return table;
        }

        /// <summary>
        /// Once the list view is new, its selection becomes SelectedItems.
        /// </summary>
        protected void SetMainMenuCommand(bool isNewListView)
        {
            if (isNewListView)
            {
                this.SelectedItems = this._mdListView.SelectedItems;
                this._mdListView.SelectionChanged += this.ListView_SelectionChanged;
            }
        }

        private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.SelectedItems = this._mdListView.SelectedItems;
            this.SetContentsInfo();
        }

        public EBookMetadata GetEbookMetadata(string path)
        {
            if (!File.Exists(path))
            {
                return null;
            }

            return new EBookMetadata { CreateDate = File.GetCreationTime(path), ModifyDate = File.GetLastWriteTime(path) };
        }

        /// <summary>
        /// Copies the e-books of the folder to the phone's internal memory and reads the list again.
        /// </summary>
        protected void DeviceCommBaseVM_setEBookSourcePathEvent(string directory)
        {
            string[] files = this.GetFilesFromDirectory(directory);
            if (files == null)
            {
                return;
            }

            this.Plugin.DeviceHelper.TransferToDevice(this.GetConnectionInfo("in"), files);
            this.DataLoading(true);
        }

        protected void DeviceDisconnected()
        {
            this._itemsTable.Clear();
            this.ItemsTable.Clear();
            this.IsListed = false;
            this.ReLoadViewVisibility = Visibility.Visible;
        }

        protected override void Dispose(bool isDisposing)
        {
            if (this._mdListView != null)
            {
                this._mdListView.SelectionChanged -= this.ListView_SelectionChanged;
            }

            base.Dispose(isDisposing);
        }
    }
}
