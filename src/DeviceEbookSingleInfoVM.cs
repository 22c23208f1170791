/*
 * Builds the read-only property sheet for one e-book picked in the device list, and closes its
 * popup on request. The constructor copies the first selected row into plain properties and asks
 * the plugin's file format manager for the media type. It then branches on the isMTP flag. When
 * the flag is false, the cover comes from the row and dates may be replaced by metadata from
 * DeviceEbookVM. When it is true, the row's cover bytes are used, or the cover file is transferred
 * to the temp folder and a callback fills BookCover. FileSize, the dates, BookCover and DRM raise
 * change notifications; the other properties are only written during construction.
 */
namespace Kies.Plugin.DeviceEbook
{
    using System;
    using System.Collections;
    using System.Data;
    using System.IO;
    using System.Windows.Input;
    using Kies.Interface.Device;
    using Kies.Interface.Multimedia;
    using Kies.Interface.Multimedia.Metadata;
    using Kies.Locale.Resources;
    using Kies.MVVM;
    using Kies.Plugin.DeviceCommonLib;
    using Kies.Plugin.DeviceEbook.Popup;

    /// <summary>
    /// DeviceEbookSingleInfoVM 클래스
    /// </summary>
    public class DeviceEbookSingleInfoVM : ViewModelBase
    {
        private string _fileSize;
        private string _mediaType;
        private string _dateModified;
        private string _dateAdded;
        /// <summary>
        /// Backing field for BookCover; writing it directly skips the BookCover change
        /// notification.
        /// </summary>
        public byte[] _bookCover = null;

        private DeviceEbookPlugin _plugin;
        /// <summary>
        /// The caller's selection. Only element 0, cast to DataRowView, is ever read.
        /// </summary>
        private IList _datas;
        /// <summary>
        /// Chooses where InitVMData takes the cover and DRM text from.
        /// </summary>
        private bool _isMTP;

        #region Property        
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public string Location { get; set; }
        public string FileSize
        {
            get { return this._fileSize; }
            set
            {
                this._fileSize = value;
                OnPropertyChanged("FileSize");
            }
        }
        public string MediaType
        {
            get { return this._mediaType; }
            set
            {
                this._mediaType = value;
                OnPropertyChanged("MediaType");
            }
        }
        public string DateModified
        {
            get { return this._dateModified; }
            set
            {
                this._dateModified = value;
                OnPropertyChanged("DateModified");
            }
        }
        public string DateAdded
        {
            get { return this._dateAdded; }
            set
            {
                this._dateAdded = value;
                OnPropertyChanged("DateAdded");
            }
        }

        public byte[] BookCover
        {
            get { return this._bookCover; }
            set
            {
                this._bookCover = value;
                OnPropertyChanged("BookCover");
            }
        }
        public string Title { get; set; }
        public string Author { get; set; }
        public string Category { get; set; }
        public string Publisher { get; set; }
        public string PublishedDate { get; set; }
        public string Copyright { get; set; }
        public string ISBN { get; set; }
        /// <summary>
        /// Any input collapses to one of two localised strings. Only the exact text
        /// MP_DRM_PROTECTED yields Res.MNU_Use; anything else, including an empty string, yields
        /// Res.MNU_NotUse.
        /// </summary>
        public string DRM
        {
            get { return this._drm; }
            set
            {
                if (value == "MP_DRM_PROTECTED")
                {
                    this._drm = Res.MNU_Use;
                }
                else
                {
                    this._drm = Res.MNU_NotUse;
                }

                OnPropertyChanged("DRM");
            }
        }

        /// <summary>
        /// Starts empty, so DRM reads as empty until its setter has run once.
        /// </summary>
        private string _drm = string.Empty;
        #endregion

        /// <summary>
        /// DeviceEbookSingleInfoVM 생성자
        /// </summary>
        /// <param name="plugin">DeviceEbookPlugin</param>
        /// <param name="datas">선택된 Ebook 정보</param>
        /// <param name="isMTP">현재 연결된 기기 모드</param>
        public DeviceEbookSingleInfoVM(DeviceEbookPlugin plugin, IList datas, bool isMTP)
        {
            this._plugin = plugin;
            this._datas = datas;
            this._isMTP = isMTP;
            // Runs inside the constructor, so every value except a transferred cover is in place
            // before the view binds to this object.
            this.InitVMData();
        }

        /// <summary>
        /// 선택한 Ebook에 대한 정보를 세팅해준다
        /// </summary>
        private void InitVMData()
        {
            // Needs at least one item in _datas, and it must be a DataRowView; otherwise the
            // indexer calls below throw.
            DataRowView target = this._datas[0] as DataRowView;
            this.FilePath = target["FilePath"].ToString();
            // An empty FileSize counts as 0, as in the status bar code.
            this.FileSize = DeviceCommonLib.Util.GetFileSize(long.Parse(target["FileSize"].ToString() == "" ? "0" : target["FileSize"].ToString()));
            // Name and folder are split from the device path, so a bare file name gives an empty
            // Location.
            this.FileName = System.IO.Path.GetFileName(this.FilePath);
            this.Location = Path.GetDirectoryName(this.FilePath);

            // The media type is detected from the path alone, then turned into a display string.
            EMediaType type = this._plugin.PluginHost.FileFormatManager.RetrieveFileMediaType(this.FilePath);
            this.MediaType = this._plugin.PluginHost.FileFormatManager.GetMediaTypeString(type);

            // FileSystem 정보 대체
            this.DateAdded = target["CreatedDate"].ToString();
            this.DateModified = target["ModifiedDate"].ToString();
            this.Title = target["Title"].ToString();
            this.Author = target["Author"].ToString();
            this.Category = target["Category"].ToString();
            this.Publisher = target["Publisher"].ToString();
            // Normalised by DateParser, so an unparseable date shows as empty.
            this.PublishedDate = this.DateParser(target["PublishedDate"].ToString());
            this.Copyright = target["Copyright"].ToString();

            this.ISBN = target["ISBN"].ToString();
            

            // 폰에서 불러오는 Data
            if (this._isMTP == false)
            {
                // Row indexers return DBNull rather than null for a missing value, so the as-cast
                // can still leave BookCover null.
                if (target["Cover"] != null)
                {
                    this.BookCover = target["Cover"] as byte[];
                }

                this.DRM = target["DRM"].ToString();
                // When metadata is found, its dates replace the row's CreatedDate and
                // ModifiedDate, formatted with DateTime.ToString in the current culture. When it
                // is null, the row values stay.
                EBookMetadata metadata = this._plugin.DeviceEbookVM.GetEbookMetadata(FilePath);
                if (metadata != null)
                {
                    this.DateModified = metadata.ModifyDate.ToString();
                    this.DateAdded = metadata.CreateDate.ToString();
                }
            }
            else
            {
                // An empty CoverPath means the row already carries the cover bytes. Otherwise
                // BookCover keeps its earlier value until Callback_TransferToPC reads the copied
                // file.
                if (target["CoverPath"].ToString() == string.Empty)
                {
                    this.BookCover = target["Cover"] as byte[];
                }
                else
                {
                    GetDeviceBookCover(target["CoverPath"].ToString());
                }

                this.DRM = target["DRM"].ToString() == "Free" ? Res.MNU_NotUse : Res.MNU_Use;
            }
        }

        // 위치정보
        private string GetLocation(string filePath)
        {
            FileInfo file = new FileInfo(filePath);
            return file.Directory.FullName;
        }

        // 발행일
        private string DateParser(string date)
        {
            // Empty input is returned unchanged. Parsing uses the current culture; for example
            // "2011-3-5" becomes "2011-03-05", and text that does not parse becomes empty.
            if (date == string.Empty)
            {
                return date;
            }

            DateTime _date;
            if (DateTime.TryParse(date, out _date))
            {
                return _date.ToString("yyyy-MM-dd");
            }

            return string.Empty;
        }


        #region GetDeviceBookCover
        /// <summary>
        /// Book Cover Path 가지고 Device TempPath로 Transfer해서 BookCover 가져옴
        /// </summary>
        /// <param name="path"></param>
        private void GetDeviceBookCover(string path)
        {
            // An empty path starts no transfer, and BookCover stays as it is.
            if (path == string.Empty)
            {
                return;
            }

            DataRowView target = this._datas[0] as DataRowView;
            IDeviceHelper deviceHelper = this._plugin.DeviceHelper;
            // The connection is chosen by the row's Position value, which names the memory the
            // book is stored on.
            IDeviceConnectionInfo connInfo = this._plugin.DeviceEbookVM.GetConnectionInfo(target["Position"].ToString());
            // Copies the single cover path into the system temp folder. The row's FileSize, with
            // empty counted as 0, is passed as the size, and Callback_TransferToPC handles the
            // outcome.
            deviceHelper.TransferToPC(connInfo, new string[] { path }, ulong.Parse(target.Row["FileSize"].ToString() == "" ? "0" : target.Row["FileSize"].ToString()), Path.GetTempPath(), Callback_TransferToPC, false, true);
        }

        private bool Callback_TransferToPC(CallbackInfo info)
        {
            // The file is only read when the status is Success and the error is None. A read
            // failure is only traced, leaving the cover unchanged.
            if (info.Status == CallStatus.Success && info.Error == CallError.None)
            {
                try
                {
                    this.BookCover = File.ReadAllBytes(info.FileInfo.Path);
                }
                catch (Exception e)
                {
                    System.Diagnostics.Trace.WriteLine(e.Message);
                }
            }

            // Returns true for every status, including failures.
            return true;
        }
        #endregion


        #region CloseCommand Command Event
        private RelayCommand _CloseCommand;
        public ICommand CloseCommand
        {
            get
            {
                if (_CloseCommand == null)
                {
                    _CloseCommand = new RelayCommand(CloseCommand_Execute, (canexecute) => { return true; });
                }
                return _CloseCommand;
            }
        }

        /// <summary>
        /// Closes the popup only when the command parameter is the DeviceEbookSingleInfo view; any
        /// other parameter does nothing.
        /// </summary>
        public void CloseCommand_Execute(object sender)
        {
            DeviceEbookSingleInfo _info = sender as DeviceEbookSingleInfo;
            if (_info != null)
            {
                _info.Close();
            }
        }
        #endregion

        #region ConfirmCommand Command Event
        private RelayCommand _ConfirmCommand;
        public ICommand ConfirmCommand
        {
            get
            {
                if (_ConfirmCommand == null)
                {
                    _ConfirmCommand = new RelayCommand(ConfirmCommand_Execute, (canexecute) => { return true; });
                }
                return _ConfirmCommand;
            }
        }

        /// <summary>
        /// Behaves exactly like CloseCommand_Execute; nothing shown in this popup is written back.
        /// </summary>
        public void ConfirmCommand_Execute(object sender)
        {
            DeviceEbookSingleInfo _info = sender as DeviceEbookSingleInfo;
            if (_info != null)
            {
                _info.Close();
            }
        }
        #endregion
    }
}
