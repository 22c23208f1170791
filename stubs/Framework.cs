// Stand-in for the host program's services that a plug-in reaches through its host: file
// formats, the e-book DB, the usage log (CRM) and the EPUB converter.
namespace Kies.Interface.Framework
{
    using Kies.Interface.Database;
    using Kies.Interface.Multimedia;
    using Kies.Interface.Util;

    public class PluginHost
    {
        /// <summary>
        /// ebookFolder is the PC folder where the host keeps the e-books saved on the PC.
        /// </summary>
        public PluginHost(string ebookFolder)
        {
            this.FileFormatManager = new FileFormatManager();
            this.EBookDB = new EBookDB(ebookFolder);
            this.CRMManager = new CRMManager();
            this.EPubConverter = new EPubConverter();
        }

        public FileFormatManager FileFormatManager { get; private set; }

        public EBookDB EBookDB { get; private set; }

        public CRMManager CRMManager { get; private set; }

        public EPubConverter EPubConverter { get; private set; }
    }
}

namespace Kies.Interface.Database
{
    using System.Data;
    using System.IO;

    public enum EBookGroupType
    {
        Saved
    }

    public class EBookDB
    {
        private readonly string _ebookFolder;

        public EBookDB(string ebookFolder)
        {
            this._ebookFolder = ebookFolder;
        }

        /// <summary>
        /// A FilePath row for each e-book saved on the PC: the .epub files of the e-book folder.
        /// </summary>
        public DataTable GetEBookGroupTable(EBookGroupType groupType)
        {
            DataTable table = new DataTable(groupType.ToString());
            table.Columns.Add("FilePath");
            if (Directory.Exists(this._ebookFolder))
            {
                foreach (string path in Directory.GetFiles(this._ebookFolder, "*.epub"))
                {
                    table.Rows.Add(path);
                }
            }

            return table;
        }
    }
}

namespace Kies.Interface.Util
{
    using System;
    using System.Diagnostics;

    public enum CRM_Category
    {
        EBOOK
    }

    public class CRMManager
    {
        public void AddAction(CRM_Category category, Enum action, bool value)
        {
            Trace.WriteLine(string.Format("CRM {0} {1} {2}", category, action, value));
        }
    }
}

namespace Kies.Interface.View
{
    public enum DEbookAction
    {
        Screen_Expanded,
        Screen_Collapsed
    }
}
