// Stand-in for the phone: a folder on this machine with one subfolder per memory, named by its
// position ("in", "in_2", "in_3", "out_add1", "out_add2"), connected as MSC or MTP. Its e-books
// are the .epub files in those subfolders.
namespace Kies.Interface.Device
{
    using System;
    using System.Data;
    using System.IO;
    using System.Linq;
    using VersOne.Epub;
    using VersOne.Epub.Schema;

    public class FolderDevice : IDeviceHelper
    {
        private readonly string _root;

        public FolderDevice(string root, DeviceConnectMode deviceConnectionMode)
        {
            this._root = root;
            this.DeviceConnectionMode = deviceConnectionMode;
        }

        public event Action<string> setEBookSourcePathEvent;

        public DeviceConnectMode DeviceConnectionMode { get; private set; }

        /// <summary>
        /// The phone is connected while its folder exists; an MTP phone connects through WPD.
        /// </summary>
        public IDeviceConnectionInfo GetConnectionInfo(string position)
        {
            ConnectionMode mode = ConnectionMode.None;
            if (Directory.Exists(this._root))
            {
                mode = this.DeviceConnectionMode == DeviceConnectMode.MTP ? ConnectionMode.Wpd : ConnectionMode.Msc;
            }

            return new ConnectionInfo { ConnectionMode = mode, Parent = this, Position = position };
        }

        /// <summary>
        /// What the host does when it is told to add the e-books of a PC folder to the phone.
        /// </summary>
        public void AddEBooksFrom(string folder)
        {
            if (this.setEBookSourcePathEvent != null)
            {
                this.setEBookSourcePathEvent(folder);
            }
        }

        public void ReadEBooks(DataTable table)
        {
            foreach (string memory in Directory.GetDirectories(this._root))
            {
                foreach (string path in Directory.GetFiles(memory, "*.epub"))
                {
                    DataRow row = table.NewRow();
                    row["Position"] = Path.GetFileName(memory);
                    this.ReadEBook(row, path);
                    table.Rows.Add(row);
                }
            }
        }

        private void ReadEBook(DataRow row, string path)
        {
            FileInfo file = new FileInfo(path);
            row["FilePath"] = path;
            row["FileName"] = file.Name;
            row["FileSize"] = file.Length;
            row["CreatedDate"] = file.CreationTime;
            row["ModifiedDate"] = file.LastWriteTime;

            using (EpubBookRef book = EpubReader.OpenBook(path))
            {
                EpubMetadata metadata = book.Schema.Package.Metadata;
                row["Title"] = book.Title;
                row["Author"] = book.Author;
                row["Category"] = string.Join(", ", metadata.Subjects.Select(subject => subject.Subject));
                row["Publisher"] = string.Join(", ", metadata.Publishers.Select(publisher => publisher.Publisher));
                row["PublishedDate"] = metadata.Dates.Select(date => date.Date).FirstOrDefault();
                row["Copyright"] = string.Join(", ", metadata.Rights.Select(rights => rights.Rights));
                row["ISBN"] = metadata.Identifiers
                    .Where(id => (id.Scheme ?? id.Identifier).IndexOf("isbn", StringComparison.OrdinalIgnoreCase) >= 0)
                    .Select(id => id.Identifier.Replace("urn:isbn:", string.Empty)).FirstOrDefault();
                row["Cover"] = book.ReadCover();
                row["DRM"] = book.EpubFile.GetEntry("META-INF/encryption.xml") != null ? "MP_DRM_PROTECTED" : "Free";
            }

            if (this.DeviceConnectionMode == DeviceConnectMode.MTP)
            {
                // An MTP phone keeps the cover as an image beside the book.
                row["CoverPath"] = new[] { ".jpg", ".png" }.Select(extension => Path.ChangeExtension(path, extension)).FirstOrDefault(File.Exists) ?? string.Empty;
            }
        }

        public void TransferToDevice(IDeviceConnectionInfo target, string[] files)
        {
            string folder = Directory.CreateDirectory(Path.Combine(this._root, target.Position)).FullName;
            foreach (string file in files)
            {
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)), true);
            }
        }

        public void TransferToPC(IDeviceConnectionInfo source, string[] paths, ulong totalSize, string folder, Func<CallbackInfo, bool> callback, bool move, bool overwrite)
        {
            foreach (string path in paths)
            {
                CallbackInfo info = new CallbackInfo { FileInfo = new TransferFileInfo { Path = Path.Combine(folder, Path.GetFileName(path)) } };
                try
                {
                    File.Copy(path, info.FileInfo.Path, overwrite);
                    if (move)
                    {
                        File.Delete(path);
                    }
                }
                catch (IOException)
                {
                    info.Status = CallStatus.Fail;
                }

                if (!callback(info))
                {
                    return;
                }
            }
        }

        private class ConnectionInfo : IDeviceConnectionInfo
        {
            public ConnectionMode ConnectionMode { get; set; }

            public IDeviceHelper Parent { get; set; }

            public string Position { get; set; }
        }
    }
}
