/*
 * Tests that the multi-book properties view model shows a field only when all selected books agree
 * on it, and an empty string otherwise. Open builds a DataTable with the list's columns, fills six
 * text fields per book and leaves the rest unset. It then passes the table's default view rows as
 * the selection, with null and false as the other arguments. Each test reads the view model's
 * properties right after construction.
 */
namespace Kies.Plugin.DeviceEbook.Tests
{
    using System.Collections;
    using System.Data;
    using System.Linq;
    using Xunit;

    /// <summary>
    /// J8: the common properties of several selected e-books.
    /// </summary>
    public class DeviceEbookMultiInfoVMTests
    {
        // The columns of DeviceEbookVM.MakeDataColumns, so the selection is shaped like the list's.
        private static readonly string[] Columns = { "IsListing", "LinkError", "FilePath", "FileName", "FileSize", "OriFileSize", "Position", "VolumeInfo", "CreatedDate", "ModifiedDate",
                                                     "Title", "Author", "Category", "ReadDate", "Publisher", "PublishedDate", "Copyright", "ISBN", "DRM", "Cover", "CoverPath", "PUOID" };

        // The selection as the list view hands it to ViewPropertiesCommand_Execute: one DataRowView a
        // book, each book given as its Author, Category, Publisher, PublishedDate, Copyright, ISBN.
        private static DeviceEbookMultiInfoVM Open(params string[][] books)
        {
            DataTable table = new DataTable();
            foreach (string column in Columns)
            {
                // Typing every column as object lets the rows hold strings while the unset columns
                // keep DBNull.
                table.Columns.Add(column, typeof(object));
            }

            foreach (string[] book in books)
            {
                DataRow row = table.NewRow();
                row["Author"] = book[0];
                row["Category"] = book[1];
                row["Publisher"] = book[2];
                row["PublishedDate"] = book[3];
                row["Copyright"] = book[4];
                row["ISBN"] = book[5];
                table.Rows.Add(row);
            }

            // ToList copies the rows into a list, so the selection is an IList of DataRowView.
            IList selection = table.DefaultView.Cast<DataRowView>().ToList();
            return new DeviceEbookMultiInfoVM(null, selection, false);
        }

        [Fact]
        public void ShowsOnlyTheFieldsThatEveryBookShares()
        {
            // Category (Novel vs Essay) and ISBN (111, 222, 333) differ, so both must come back
            // empty; the third date is written differently yet still counts as the same day.
            DeviceEbookMultiInfoVM info = Open(
                new[] { "Lee", "Novel", "Acme", "2010-05-04", "(c) Lee", "111" },
                new[] { "Lee", "Essay", "Acme", "2010-05-04", "(c) Lee", "222" },
                new[] { "Lee", "Novel", "Acme", "May 4, 2010", "(c) Lee", "333" });

            Assert.Equal("Lee", info.Author);
            Assert.Equal(string.Empty, info.Category);
            Assert.Equal("Acme", info.Publisher);
            Assert.Equal("2010-05-04", info.PublishedDate);
            Assert.Equal("(c) Lee", info.Copyright);
            Assert.Equal(string.Empty, info.ISBN);
        }

        [Fact]
        public void PublishedDateIsEmptyUnlessEveryBookHasTheSameDate()
        {
            // One book with a blank date and one with an unparsable date give no shared date.
            Assert.Equal(string.Empty, Open(
                new[] { "Lee", "", "", "", "", "" },
                new[] { "Lee", "", "", "not a date", "", "" }).PublishedDate);
            // One dated book and one blank book also give an empty date.
            Assert.Equal(string.Empty, Open(
                new[] { "Lee", "", "", "2010-05-04", "", "" },
                new[] { "Lee", "", "", "", "", "" }).PublishedDate);
        }

        [Fact]
        public void SharedValueWithAnApostropheShowsAndAFieldEmptyInEveryBookStaysEmpty()
        {
            // The apostrophe must survive intact; Category is blank in both books.
            DeviceEbookMultiInfoVM info = Open(
                new[] { "Lee", "", "O'Reilly", "", "", "" },
                new[] { "Lee", "", "O'Reilly", "", "", "" });

            Assert.Equal("O'Reilly", info.Publisher);
            Assert.Equal(string.Empty, info.Category);
        }
    }
}
