/*
 * Builds the metadata shown when several e-book rows are selected together. Each field gets a
 * value only if every selected row holds that same value, otherwise it stays empty. The
 * constructor copies the selected DataRowView items into a fresh DataTable, normalising published
 * dates, and then fills each string property from that table. The close and confirm commands both
 * close the popup window passed as the command parameter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Input;
using Kies.MVVM;

namespace Kies.Plugin.DeviceEbook
{		
	public class DeviceEbookMultiInfoVM : ViewModelBase
	{
		private DeviceEbookPlugin _plugin = null;
		private System.Collections.IList _datas = null;
		private bool _isMTP = false;

		public String Author { get; set; }
		public String Category { get; set; }
		public String Publisher { get; set; }
		public String PublishedDate { get; set; }
		public String Copyright { get; set; }
		public String ISBN { get; set; }			

		public DeviceEbookMultiInfoVM(DeviceEbookPlugin plugin, System.Collections.IList datas, bool isMTP)
		{
			this._plugin = plugin;
			this._datas = datas;
            this._isMTP = isMTP;

			// Runs during construction, so _datas must already hold DataRowView items that carry
			// all six columns.
			this.InitVMData();
		}


		private void InitVMData()
		{
			System.Data.DataTable dtData = ConvertToDataTable(_datas);
			
			this.Author = GetSameItemName(dtData, "Author");
			this.Category = GetSameItemName(dtData, "Category");
			this.Publisher = GetSameItemName(dtData, "Publisher");
			this.PublishedDate = GetSameItemName_DateTime(dtData, "PublishedDate");
			this.Copyright = GetSameItemName(dtData, "Copyright");
			this.ISBN = GetSameItemName(dtData, "ISBN");
		}

		/// <summary>
		/// The first parseable date becomes the reference, and any differing date returns empty at
		/// once. For example, two rows of 2010-05-01 give "2010-05-01". A dated row mixed with an
		/// undated row, read as 0 ticks, gives empty.
		/// </summary>
		private string GetSameItemName_DateTime(DataTable datas, string columnName)
		{
			DateTime dt;
			long firstTicks = -1;
			
			foreach (DataRow row in datas.Rows)
			{
				if (DateTime.TryParse(row[columnName].ToString(), out dt))
				{
					if (-1 == firstTicks)
					{
						firstTicks = dt.Ticks;
					}

					if (dt.Ticks != firstTicks)
					{
						return string.Empty;
					}
				}
			}

			// Books without a date hold the default DateTime (0 ticks), so when none has a date the
			// field stays empty.
			if (-1 == firstTicks || 0 == firstTicks)
			{
				return string.Empty;
			}

			return new DateTime(firstTicks).ToString("yyyy-MM-dd");
		}

		/// <summary>
		/// A value qualifies only when GetSameItemCount equals the row count, so at most one
		/// distinct non-empty value is ever kept. For example, Authors "A","A","A" give "A", while
		/// "A","A","B" give empty. Empty values are skipped.
		/// </summary>
		private string GetSameItemName(DataTable datas, string columnName)
		{
			DataTable sameItemNameTable = new DataTable();
			sameItemNameTable.Columns.Add(columnName);
			sameItemNameTable.Columns.Add("Count");

			string tempName;
			foreach (DataRow row in datas.Rows)
			{
				tempName = row[columnName].ToString();
				
				if (string.IsNullOrEmpty(tempName))
				{
					continue;
				}

				// The value is quoted inside the Select filter, so an apostrophe in it is doubled.
				string select = string.Format("{0} = '{1}'", columnName, tempName.Replace("'", "''"));
				// A non-empty result means an earlier row already recorded this value. Without
				// this check, three "A" rows would add three rows and the final length test would
				// return empty.
				DataRow[] dtRows = sameItemNameTable.Select(select);
				int count = this.GetSameItemCount(datas, columnName, tempName);
				if (0 == dtRows.Length && count == datas.Rows.Count)
				{
					System.Console.WriteLine(string.Format("1.ColumnName:{0},Count:{1}", tempName, count));
					sameItemNameTable.Rows.Add(tempName, count);
				}
			}

			// Count was added without a type, so the sort is textual. Because at most one row can
			// exist here, only the length decides the result.
			DataRow[] dtRows2 = sameItemNameTable.Select(string.Empty, "Count DESC");			
			return 1 == dtRows2.Length ? dtRows2[0][0].ToString() : string.Empty;
		}

		/// <summary>
		/// Uses exact, case-sensitive string comparison, so "abc" and "ABC" count as different
		/// values.
		/// </summary>
		private int GetSameItemCount (DataTable datas, string columnName, string columnString)
		{
			int count = 0;
			foreach (DataRow row in datas.Rows)
			{
				if (row[columnName].ToString().Equals(columnString))
				{
					count++;
				}
			}

			return count;
		}
		
		private DataTable ConvertToDataTable(System.Collections.IList datas)
		{
			DataTable table = new DataTable();
			table.Clear();

			table.Columns.Add("Author");
			table.Columns.Add("Category");
			table.Columns.Add("Publisher");
			table.Columns.Add("PublishedDate");
			table.Columns.Add("Copyright");
            table.Columns.Add("ISBN");

			for (int i = 0; i < datas.Count; i++)
			{
				DataRow newRow = table.NewRow();
				newRow["Author"] = ((DataRowView)datas[i])["Author"].ToString();
                newRow["Category"] = ((DataRowView)datas[i])["Category"].ToString();                
                newRow["Publisher"] = ((DataRowView)datas[i])["Publisher"].ToString();
                newRow["PublishedDate"] = this.DateParser(((DataRowView)datas[i])["PublishedDate"].ToString());
                newRow["Copyright"] = ((DataRowView)datas[i])["Copyright"].ToString();
                newRow["ISBN"] = ((DataRowView)datas[i])["ISBN"].ToString();
				table.Rows.Add(newRow);
			}

			return table;
		}

		/// <summary>
		/// Parseable dates are re-formatted with the current culture. Anything else becomes the
		/// default DateTime's text, which GetSameItemName_DateTime parses back as 0 ticks and
		/// treats as no date.
		/// </summary>
		private string DateParser(string date)
		{
			DateTime newValue;
			if (DateTime.TryParse(date, out newValue))
			{
				return newValue.ToString();
			}

			return new DateTime().ToString();
		}

		#region Command

		private RelayCommand _CloseCommand;
		/// <summary>
		/// Created on first access and reused afterwards, and its can-execute check always returns
		/// true.
		/// </summary>
		public ICommand CloseCommand
		{
			get 
			{
				if (this._CloseCommand == null)
				{
					this._CloseCommand = new RelayCommand(
						new Action<object>(this.CloseCommand_Execute),
						(canexecute) => { return true; });
				}

				return this._CloseCommand;
			}
		}
				
		/// <summary>
		/// Only a DeviceEbookMultiInfo popup passed as the parameter is closed, and any other
		/// parameter does nothing.
		/// </summary>
		public void CloseCommand_Execute (object sender)
		{
			var win = sender as Popup.DeviceEbookMultiInfo;
			if (win != null) { win.Close(); }
		}
        
		private RelayCommand _ConfirmCommand;
		public ICommand ConfirmCommand
		{
			get
			{
				if (this._ConfirmCommand == null)
				{
					this._ConfirmCommand = new RelayCommand(
						new Action<object>(this.ConfirmCommand_Execute),
						(canexecute) => { return true; });					
				}

				return this._ConfirmCommand;
			}
		}
		
		/// <summary>
		/// Closes the popup in the same way as CloseCommand_Execute.
		/// </summary>
		public void ConfirmCommand_Execute(object sender)
		{
			var win = sender as Popup.DeviceEbookMultiInfo;

			if (win != null) { win.Close(); }
		}

		#endregion
	}
}
