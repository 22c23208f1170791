// Stand-in for the host program's multimedia library: file formats, the EPUB converter and the
// e-book metadata.
namespace Kies.Interface.Multimedia
{
    using System;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Security;
    using System.Text;

    public enum EMediaType
    {
        Unknown,
        EPub,
        Text
    }

    public class FileFormatManager
    {
        public EMediaType RetrieveFileMediaType(string path)
        {
            switch (Path.GetExtension(path).ToLowerInvariant())
            {
                case ".epub":
                    return EMediaType.EPub;

                case ".txt":
                    return EMediaType.Text;

                default:
                    return EMediaType.Unknown;
            }
        }

        public string GetMediaTypeString(EMediaType type)
        {
            switch (type)
            {
                case EMediaType.EPub:
                    return "EPUB e-book";

                case EMediaType.Text:
                    return "Text document";

                default:
                    return "Unknown";
            }
        }
    }

    public class EPubConverter
    {
        private const string Container = "<?xml version=\"1.0\"?><container version=\"1.0\" xmlns=\"urn:oasis:names:tc:opendocument:xmlns:container\">"
            + "<rootfiles><rootfile full-path=\"content.opf\" media-type=\"application/oebps-package+xml\"/></rootfiles></container>";

        private const string Package = "<?xml version=\"1.0\" encoding=\"utf-8\"?><package xmlns=\"http://www.idpf.org/2007/opf\" version=\"3.0\" unique-identifier=\"id\">"
            + "<metadata xmlns:dc=\"http://purl.org/dc/elements/1.1/\"><dc:identifier id=\"id\">urn:uuid:{1}</dc:identifier><dc:title>{0}</dc:title><dc:language>en</dc:language>"
            + "<meta property=\"dcterms:modified\">{2:yyyy-MM-ddTHH:mm:ssZ}</meta></metadata>"
            + "<manifest><item id=\"text\" href=\"text.xhtml\" media-type=\"application/xhtml+xml\" properties=\"nav\"/></manifest><spine><itemref idref=\"text\"/></spine></package>";

        private const string Text = "<?xml version=\"1.0\" encoding=\"utf-8\"?><html xmlns=\"http://www.w3.org/1999/xhtml\" xmlns:epub=\"http://www.idpf.org/2007/ops\"><head><title>{0}</title></head>"
            + "<body><nav epub:type=\"toc\"><ol><li><a href=\"text.xhtml\">{0}</a></li></ol></nav>{1}</body></html>";

        /// <summary>
        /// Writes an EPUB of the text file into the temp folder, titled with the file's name, and
        /// returns its path.
        /// </summary>
        public string Convert(string path)
        {
            string title = SecurityElement.Escape(Path.GetFileNameWithoutExtension(path));
            string body = string.Concat(File.ReadAllLines(path).Select(line => "<p>" + SecurityElement.Escape(line) + "</p>"));
            string target = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(path) + ".epub");

            using (ZipArchive zip = new ZipArchive(File.Create(target), ZipArchiveMode.Create))
            {
                // The mimetype entry comes first and is stored uncompressed, as EPUB requires.
                AddEntry(zip, "mimetype", "application/epub+zip", CompressionLevel.NoCompression);
                AddEntry(zip, "META-INF/container.xml", Container, CompressionLevel.Optimal);
                AddEntry(zip, "content.opf", string.Format(Package, title, Guid.NewGuid(), DateTime.UtcNow), CompressionLevel.Optimal);
                AddEntry(zip, "text.xhtml", string.Format(Text, title, body), CompressionLevel.Optimal);
            }

            return target;
        }

        private static void AddEntry(ZipArchive zip, string name, string content, CompressionLevel level)
        {
            using (StreamWriter writer = new StreamWriter(zip.CreateEntry(name, level).Open(), new UTF8Encoding(false)))
            {
                writer.Write(content);
            }
        }
    }
}

namespace Kies.Interface.Multimedia.Metadata
{
    using System;

    public class EBookMetadata
    {
        public DateTime CreateDate { get; set; }

        public DateTime ModifyDate { get; set; }
    }
}
