namespace Kies.Plugin.DeviceEbook
{
    using System;
    using System.Collections;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using Kies.Plugin.DeviceEbook.Properties;

    /// <summary>
    /// The plug-in's main view: the memory choice, the e-book list and its commands.
    /// </summary>
    public partial class DeviceEbookView : UserControl
    {
        public DeviceEbookView()
        {
            this.InitializeComponent();
        }

        private GridViewColumnCollection Columns
        {
            get { return ((GridView)this.ui_listView.View).Columns; }
        }

        private void ui_listView_Loaded(object sender, RoutedEventArgs e)
        {
            // The columns take the order and widths that were saved when the list last unloaded.
            ArrayList headers = Settings.Default.ColumnHeaders;
            ArrayList sizes = Settings.Default.ColumnHeaderSize;
            // Runs only when both saved lists exist. The widths are read at the same index as the
            // headers, so the two lists must stay the same length, as Unloaded writes them. A
            // saved header with no matching column is skipped.
            for (int i = 0; headers != null && sizes != null && i < headers.Count; i++)
            {
                // Headers are matched with Equals, so the saved header must compare by value with
                // the live one, as strings do.
                GridViewColumn column = this.Columns.FirstOrDefault((c) => Equals(c.Header, headers[i]));
                if (column != null)
                {
                    // Columns 0 to i-1 are already in their saved order, so moving this column to
                    // i leaves them in place.
                    this.Columns.Move(this.Columns.IndexOf(column), i);
                    column.Width = Convert.ToDouble(sizes[i]);
                }
            }

            ((DeviceEbookVM)this.DataContext).LoadGridViewCommand.Execute(this.ui_listView);
        }

        private void ui_listView_Unloaded(object sender, RoutedEventArgs e)
        {
            // Header and width are stored at the same index, in the current column order, which is
            // what Loaded relies on.
            Settings.Default.ColumnHeaders = new ArrayList(this.Columns.Select((c) => c.Header).ToList());
            // ActualWidth is stored because Width stays NaN for a column that sizes itself.
            Settings.Default.ColumnHeaderSize = new ArrayList(this.Columns.Select((c) => c.ActualWidth).ToList());
            Settings.Default.Save();
        }
    }
}
