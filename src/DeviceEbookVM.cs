/*
 * Drives the device e-book list. It defines the e-book row columns and reacts to the memory
 * selector by filtering rows and recounting the status bar totals. It also opens single- or
 * multi-item property popups, selects entries absent from the local Saved group, and gathers EPUB
 * files from a folder, converting text files on the way. Loading, ItemsTable and SelectedItems
 * come from DeviceCommBaseVM; this class adds commands and overrides. The constructor subscribes
 * to the device helper's setEBookSourcePathEvent, which Dispose removes. When bPreDropLoad is
 * true, Initialization must be called separately.
 */
namespace Kies.Plugin.DeviceEbook
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Kies.Interface.Database;
    using Kies.Interface.Device;
    using Kies.Interface.Framework;
    using Kies.Interface.Multimedia;
    using Kies.Interface.Multimedia.Metadata;
    using Kies.Interface.Util;
    using Kies.Interface.View;
    using Kies.MVVM;
    using Kies.Plugin.DeviceCommonLib;
    using Kies.Plugin.DeviceEbook.Popup;
    using Kies.UI.Controls;
    using Kies.UI.Dialogs;

    public class DeviceEbookVM : DeviceCommBaseVM
    {
        /// <summary>
        /// Assigned only in Initialization; it is null if MainView is not a DeviceEbookView.
        /// </summary>
        private DeviceEbookView DeviceMV = null;

        private DeviceEbookPlugin DeviceEbookPlugin { get; set; }

        private Visibility _EbookListViewVisibility;
        public Visibility EbookListViewVisibility
        {
            set
            {
                if (this._EbookListViewVisibility != value)
                {
                    this._EbookListViewVisibility = value;
                    OnPropertyChanged("EbookListViewVisibility");
                }
            }
            get
            {
                return this._EbookListViewVisibility;
            }
        }

        /// <summary>
        /// The list is always shown opposite to the reload view: a visible reload view collapses
        /// the list, and any other value shows it.
        /// </summary>
        override public Visibility ReLoadViewVisibility
        {
            set
            {
                if (value == Visibility.Visible)
                {
                    EbookListViewVisibility = Visibility.Collapsed;
                }
                else
                {
                    EbookListViewVisibility = Visibility.Visible;
                }

                base.ReLoadViewVisibility = value;
            }
            get
            {
                return base.ReLoadViewVisibility;
            }
        }

        private RelayCommand _wholeMemoryCheckCommand;
        /// <summary>
        /// Current memory filter, starting at Total; SetStatusBarInfo reads it to decide which rows
        /// are counted.
        /// </summary>
        private EMemoryType _type = EMemoryType.Total;
        private RelayCommand _LoadGridViewCommand;
        private RelayCommand _notSaveFilesSelectAllCommand;

        /// <summary>
        /// Column names the base class builds rows with. FilePath, FileSize, Position, Cover,
        /// CoverPath, DRM and the metadata fields are read by these exact names here and in the
        /// info popups.
        /// </summary>
        override protected string[] MakeDataColumns
        {
            get
            {
                return new string[] { "IsListing", "LinkError", "FilePath", "FileName", "FileSize", "OriFileSize", "Position", "VolumeInfo", "CreatedDate", "ModifiedDate", 
                                            "Title", "Author", "Category", "ReadDate", "Publisher", "PublishedDate", "Copyright", "ISBN", "DRM", "Cover", "CoverPath", "PUOID" };
            }
        }


        public DeviceEbookVM(DeviceEbookPlugin deviceEbookPlugin, bool bPreDropLoad)
            : base(deviceEbookPlugin, EContentsType.EBook)
        {
            // plugin  이 마지막에 초기화 되기 때문에, 이후 view 에 사용될 코드는 모두 여기로 이동

            if (!bPreDropLoad)
            {
                // Skipped when bPreDropLoad is true, leaving DeviceEbookPlugin and DeviceMV unset
                // until Initialization is called.
                this.Initialization(deviceEbookPlugin);
            }

            // Paired with the removal in Dispose; without it, this object would stay referenced by
            // the device helper.
            base.Plugin.DeviceHelper.setEBookSourcePathEvent += this.DeviceCommBaseVM_setEBookSourcePathEvent;

            base.Plugin.ContextMenu.Visibility = Visibility.Collapsed;

        }

        public void Initialization(DeviceEbookPlugin deviceEbookPlugin)
        {
            DeviceEbookPlugin = deviceEbookPlugin;
            DeviceMV = DeviceEbookPlugin.MainView as DeviceEbookView;

            base.Plugin.PluginTreeIconPath = "pack://application:,,,/Kies.Theme;Component/Images/Main/sidebar_ebook_icon.png";

            InitPluginContextMenu();

            // Connection info is read last, after the tree icon and context menu are set.
            base.InitConnectionInfo();
        }

        public void OnPluginLoaded()
        {
            IsThumbnailViewSelected = false;
            base.UIUpdate = true;
        }

        override public void SearchRealTime(String strSearchText)
        {
            // Matches on Title, Author and Category only, and replaces ItemsTable with the result.
            ItemsTable = SearchData(new string[] { "Title", "Author", "Category" }, strSearchText, false);
        }

        #region Selected Memory
        //MemoryCheckCommand
        public ICommand WholeMemoryCheckCommand
        {
            get
            {
                if (_wholeMemoryCheckCommand == null)
                {
                    _wholeMemoryCheckCommand = new RelayCommand(WholeMemoryCheckCommand_Execute, (canexecute) => { return true; });
                }

                return _wholeMemoryCheckCommand;
            }
        }

        public EMemoryType MemoryType
        {
            get { return this._type; }
            set
            {
                // Assigning the current value returns at once, so no reload or notification
                // happens.
                if (this._type == value)
                    return;

                this._type = value;
                // The totals are counted from _itemsTable with the new filter before ItemsTable is
                // replaced.
                SetStatusBarInfo();

                ItemsTable = base.ReflashData_MemType(this._type);
                OnPropertyChanged("MemoryType");

                this.UseViewEMemoryType = this._type;
            }
        }

        public void WholeMemoryCheckCommand_Execute(object sender)
        {
            RadioButton memoryButton = sender as RadioButton;
            if(memoryButton == null){	return;}
            // Maps the radio button's name to a memory. An unrecognised name falls back to Total,
            // and a non-RadioButton sender changes nothing.
            switch (memoryButton.Name)
            {
                case "ui_rdb_Internal":
                    this._type = EMemoryType.Internal;                    
                    break;

                case "ui_rdb_Internal_2":
                    this._type = EMemoryType.Internal2;
                    break;

                case "ui_rdb_Internal_3":
                    this._type = EMemoryType.Internal3;
                    break;

                case "ui_rdb_external_1":
                    this._type = EMemoryType.External;
                    break;

                case "ui_rdb_external_2":
                    this._type = EMemoryType.External2;
                    break;

                default:
                    this._type = EMemoryType.Total;
                    break;
            }
            // Writes the field directly, so this path raises no MemoryType notification and does
            // not update UseViewEMemoryType.
            this.SetStatusBarInfo();

            ItemsTable = base.ReflashData_MemType(this._type);
        }

        #endregion

        #region LoadGridView Command Event
        public ICommand LoadGridViewCommand
        {
            get
            {
                if (_LoadGridViewCommand == null)
                {
                    _LoadGridViewCommand = new RelayCommand(LoadGridViewCommand_Execute, (canexecute) => { return true; });
                }
                return _LoadGridViewCommand;
            }
        }

        public void LoadGridViewCommand_Execute(object sender)
        {
            //expand/collapse listener
            Plugin.PluginHost.CRMManager.AddAction(CRM_Category.EBOOK, DEbookAction.Screen_Expanded, true);
            Plugin.PluginHost.CRMManager.AddAction(CRM_Category.EBOOK, DEbookAction.Screen_Collapsed, true);

            // The first call captures the list view and calls SetMainMenuCommand(true); every
            // later call passes false.
            if (_mdListView == null)
            {
                _mdListView = sender as MultiDragListView;
                // If the first sender is not a MultiDragListView, nothing is loaded, and the next
                // call retries the capture.
                if (_mdListView == null)
                {
                    return;
                }
                SetMainMenuCommand(true);
            }
            else
            {
                SetMainMenuCommand(false);
            }

            // Data is only loaded while the list has not been populated yet.
            if (IsListed == false)
            {
                if (DevInfo_Internal != null && DevInfo_Internal.ConnectionMode == ConnectionMode.None
                                      && (DevInfo_Internal.Parent.DeviceConnectionMode == DeviceConnectMode.MSC || DevInfo_Internal.Parent.DeviceConnectionMode == DeviceConnectMode.MTP))
                {
                    /// EDP스피닝이 끝난후 연결되는 디바이스의 정보를 다시 받아온다
                    /// 이 메서드 호출 당시에 DevInfo가 null이기 때문
                    InitConnectionInfo();
                }

                // Runs whether or not the connection info was refreshed above.
                DataLoading(false);
            }
        }
        #endregion

        /// <summary>
        /// 선택한 콘텐츠의 속성 정보
        /// </summary>
        public override void ViewPropertiesCommand_Execute(object sender)
        {
            /// 1개만 선택했을 경우, 개별 속성 정보
            if (SelectedItems.Count == 1)
            {
                // One selection opens the detailed popup. ConMode == Wpd is what arrives as its
                // isMTP flag. An empty selection opens nothing.
                DeviceEbookSingleInfo ebookSingleInfo = new DeviceEbookSingleInfo();
                ebookSingleInfo.DataContext = new DeviceEbookSingleInfoVM(DeviceEbookPlugin, SelectedItems, ConMode == ConnectionMode.Wpd);
                KiesPopupFrame.Show(Application.Current.MainWindow, ebookSingleInfo, Kies.Locale.Resources.Res.MNU_FileInfo, true);
            }

            /// 2개 이상 선택했을 경우, 공통 속성 정보
            else if (SelectedItems.Count >1)
            {
                DeviceEbookMultiInfo ebookMultiInfo = new DeviceEbookMultiInfo();
                ebookMultiInfo.DataContext = new DeviceEbookMultiInfoVM(DeviceEbookPlugin, SelectedItems, ConMode == ConnectionMode.Wpd);
                KiesPopupFrame.Show(Application.Current.MainWindow, ebookMultiInfo, Kies.Locale.Resources.Res.MNU_FileInfo, true);
            }
        }

        #region NotSaveFilesSelectAllCommand
        public ICommand NotSaveFilesSelectAllCommand
        {
            get
            {
                if (_notSaveFilesSelectAllCommand == null)
                {
                    _notSaveFilesSelectAllCommand = new RelayCommand(NotSaveFilesSelectAllCommand_Execute, NotSaveFileSelectAllCommand_CanExecute);
                }
                return _notSaveFilesSelectAllCommand;
            }
        }

        /// <summary>
        /// 폰으로 동기화 할 e-book을 목록에서 전체 선택하기 기능은 폰에서 보유한 e-book을 선택하는 기능이다.
        /// </summary>
        /// <param name="e"></param>
        /// <returns>폰에서 보유한 e-book이 있으면 활성화, 없으면 비활성화</returns>
        private bool NotSaveFileSelectAllCommand_CanExecute(object e)
        {
            // Enabled whenever the table has any row at all, whether or not any of them is already
            // saved.
            if (0 < ItemsTable.Rows.Count)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 폰으로 동기화 할 e-book을 목록에서 전체 선택하기 기능은 폰에서 보유한 e-book을 선택하는 기능이다.
        /// </summary>
        /// <param name="e"></param>
        private void NotSaveFilesSelectAllCommand_Execute(object e)
        {
            // Local Saved-group table, used only to test which device files already exist there.
            DataTable saveDataTable = base.Plugin.PluginHost.EBookDB.GetEBookGroupTable(EBookGroupType.Saved);

            MultiDragListView listView = e as MultiDragListView;
            string FileName;

            if (listView == null)
            {
                return;
            }

            if (SelectedItems != null)
            {
                // Old selections are cleared before the rows are re-picked from the list view.
                SelectedItems.Clear();
            }

            foreach (DataRowView Item in listView.Items)
            {
                FileName = Path.GetFileName(Item.Row.Field<string>("FilePath"));
                // A row is selected when no saved FilePath ends with its file name. For example,
                // "book.epub" is treated as saved if the Saved group holds "D:\lib\book.epub".
                if (saveDataTable.Select(string.Format("FilePath LIKE '%{0}'", EscapeLikeValue(FileName))).Length == 0)
                {
                    listView.SelectedItems.Add(Item);
                }
            }

            // The base selection is pointed at the list view's own collection after the loop.
            SelectedItems = listView.SelectedItems;
        }

        /// <summary>
        /// Makes a file name literal inside a DataTable.Select LIKE pattern. Wildcard and bracket
        /// characters are wrapped in brackets, and single quotes are doubled. For example,
        /// "a%b's.epub" becomes "a[%]b''s.epub". Null or empty input gives an empty string.
        /// </summary>
        private static string EscapeLikeValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            StringBuilder escaped = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                switch (c)
                {
                    case '*':
                    case '%':
                    case '[':
                    case ']':
                        escaped.Append('[').Append(c).Append(']');
                        break;

                    case '\'':
                        escaped.Append("''");
                        break;

                    default:
                        escaped.Append(c);
                        break;
                }
            }
            return escaped.ToString();
        }
        #endregion

        public override void SetContentsInfo()
        {
            // With no selection, the status bar shows totals for the current memory; otherwise it
            // shows totals for the selection.
            if (SelectedItems == null || SelectedItems.Count == 0)
            {
                SetStatusBarInfo();
                return;
            }

            StatusBarItemInfo();
        }

        //StatusBar 갱신용 DataRowView 선택 시
        protected void StatusBarItemInfo()
        {
            // The count is formatted with digit grouping; for example, 1234 shows as "1,234" in an
            // English culture.
            string strItemNo = string.Format("{0:N0}", SelectedItems.Count);
            long iFileSize = 0;

            // Every selected item must be a DataRowView, or the cast throws. Non-numeric sizes
            // make long.Parse throw.
            foreach (var item in SelectedItems)
            {
                // An empty FileSize counts as 0.
                iFileSize += long.Parse(((DataRowView)item)["FileSize"].ToString() == "" ? "0" : ((DataRowView)item)["FileSize"].ToString());
            }
            //StatusBar 업데이트
            StatusBarMessage = string.Format(Kies.Locale.Resources.Res.MSG_Ebook_CountEbook, strItemNo)
                                + string.Format(", {0}", DeviceCommonLib.Util.GetFileSize(iFileSize));
        }

        protected override void SetStatusBarInfo()
        {
            // media 로드 후에 statusbar update 가능하도록 고침
            int iEbookNo = 0;
            long iFileSize = 0;

            // Deleted and detached rows are skipped, since reading fields of a deleted row throws.
            foreach (DataRow row in _itemsTable.Rows)
            {
                if (row.RowState == DataRowState.Deleted || row.RowState == DataRowState.Detached)
                {
                    continue;
                }

                // Each memory filters on its Position; Total falls through and counts every row.
                if (_type == EMemoryType.Internal)
                {
                    // Position codes per memory are "in", "in_2", "in_3", "out_add1" and
                    // "out_add2".
                    if (!row["Position"].ToString().Equals("in"))
                    {
                        continue;
                    }
                }
                else if (_type == EMemoryType.Internal2)
                {
                    if (!row["Position"].ToString().Equals("in_2"))
                    {
                        continue;
                    }
                }
                else if (_type == EMemoryType.Internal3)
                {
                    if (!row["Position"].ToString().Equals("in_3"))
                    {
                        continue;
                    }
                }
                else if (_type == EMemoryType.External)
                {
                    if (!row["Position"].ToString().Equals("out_add1"))
                    {
                        continue;
                    }
                }
                else if (_type == EMemoryType.External2)
                {
                    if (!row["Position"].ToString().Equals("out_add2"))
                    {
                        continue;
                    }
                }
                // Only rows that passed the memory filter reach this point. An empty FileSize adds
                // 0.
                iFileSize += long.Parse(row["FileSize"].ToString() == "" ? "0" : row["FileSize"].ToString());
                iEbookNo++;
            }
            
            {
                string sEbookNo = string.Format("{0:N0}", iEbookNo);

                // Totals are computed every time, but the message is only written while this view
                // owns the status bar.
                if (StatusMessageOwner)
                {
                    this.StatusBarMessage = string.Format(Kies.Locale.Resources.Res.MSG_Ebook_CountEbook, sEbookNo)
                                        + string.Format(", {0}", DeviceCommonLib.Util.GetFileSize(iFileSize));
                }
            }
        }

        protected override void Dispose(bool isDisposing)
        {
            // Device teardown runs before the event is unhooked and the base is disposed.
            DeviceDisconnected();

            /// subscription event 해제.
            if ((Plugin != null) && (Plugin.DeviceHelper != null))
            {
                Plugin.DeviceHelper.setEBookSourcePathEvent -= DeviceCommBaseVM_setEBookSourcePathEvent;
            }

            base.Dispose(isDisposing);
        }

        public override string[] GetFilesFromDirectory(string directory)
        {
            // Lists only the top level of the folder. A missing folder returns null, not an empty
            // array.
            string[] files = null;
            if (Directory.Exists(directory))
            {
                files = Directory.GetFiles(directory);
            }
            else
            {
                return null;
            }

            List<string> retValues = new List<string>();

            EMediaType fileMediaType = EMediaType.Unknown;

            foreach (string file in files)
            {
                // EPub files are kept as they are, Text files are replaced by the path Convert
                // returns, and every other type is dropped, in GetFiles order.
                fileMediaType = Plugin.PluginHost.FileFormatManager.RetrieveFileMediaType(file);
                if (fileMediaType == EMediaType.EPub)
                {
                    retValues.Add(file);
                }
                else if (fileMediaType == EMediaType.Text)
                {
                    retValues.Add(Plugin.PluginHost.EPubConverter.Convert(file));
                }
            }

            return retValues.ToArray();
        }

        protected override void SetMemoryType(EMemoryType type)
        {
            // Only the view's memory type is set; _type and the status bar are left as they are.
            UseViewEMemoryType = type;
        }
    }
}
