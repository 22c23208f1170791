// Stand-in for the host program's localized texts, in English.
namespace Kies.Locale.Resources
{
    public static class Res
    {
        public const string MNU_FileInfo = "Properties";
        public const string MNU_Use = "Used";
        public const string MNU_NotUse = "Not used";
        public const string MSG_Ebook_CountEbook = "{0} e-books";
    }
}
