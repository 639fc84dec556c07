/*
 * Orders rows in the backup history list, by default by date with the newest first. Checked rows,
 * such as the loading placeholder, are kept out of the data ordering. Other rows are compared by
 * the active column. Date and size use the typed DatabaseBackupInfo or ExchangeBackupInfo values
 * when both rows carry the same type, and the cell text otherwise. The result is negated for
 * descending order.
 */
using System;
using System.Windows.Forms;

public class BackupItemComparer : ItemSorter
{
	public BackupItemComparer()
	{
		// Column 1 is the date column, so a new comparer with descending order lists the latest
		// backups first.
		sortColumn = 1;
		sortOrder = SortOrder.Descending;
	}

	public override int Compare(VirtualListItem x, VirtualListItem y)
	{
		if (ReferenceEquals(x, y))
		{
			return 0;
		}
		// These early returns skip the order handling below, so a checked x always compares
		// greater whatever the sort order.
		if (x.IsChecked())
		{
			return 1;
		}
		if (y.IsChecked())
		{
			return -1;
		}

		int result;
		switch (GetSortColumn())
		{
		case 0:
			result = CompareText(x.GetSubItems()[0], y.GetSubItems()[0]);
			break;
		case 1:
			result = CompareDates(x, y);
			break;
		case 2:
			result = CompareSizes(x, y);
			break;
		case 3:
			result = CompareText(x.GetSubItems()[3], y.GetSubItems()[3]);
			break;
		case 4:
			result = CompareText(x.GetSubItems()[4], y.GetSubItems()[4]);
			break;
		default:
			result = string.Compare(x.ToString(), x.ToString(), StringComparison.InvariantCultureIgnoreCase);
			break;
		}

		if (GetSortOrder() == SortOrder.Ascending)
		{
			return result;
		}
		if (GetSortOrder() == SortOrder.Descending)
		{
			return -result;
		}
		// Any other order, such as SortOrder.None, makes all rows compare equal.
		return 0;
	}

	private static int CompareText(string x, string y)
	{
		return string.Compare(x, y, StringComparison.InvariantCultureIgnoreCase);
	}

	/// <summary>
	/// Returns 1 when x is smaller, so sizes 100 and 200 give 1 and larger values rank first before
	/// any descending negation.
	/// </summary>
	private static int CompareValues(long x, long y)
	{
		if (x < y)
		{
			return 1;
		}
		return x > y ? -1 : 0;
	}

	private static int CompareDates(VirtualListItem x, VirtualListItem y)
	{
		if (x.GetValue() is DatabaseBackupInfo && y.GetValue() is DatabaseBackupInfo)
		{
			return DateTime.Compare(((DatabaseBackupInfo)x.GetValue()).CreationTime, ((DatabaseBackupInfo)y.GetValue()).CreationTime);
		}
		if (x.GetValue() is ExchangeBackupInfo && y.GetValue() is ExchangeBackupInfo)
		{
			return DateTime.Compare(((ExchangeBackupInfo)x.GetValue()).CreationTime, ((ExchangeBackupInfo)y.GetValue()).CreationTime);
		}
		return CompareText(x.GetSubItems()[1], y.GetSubItems()[1]);
	}

	private static int CompareSizes(VirtualListItem x, VirtualListItem y)
	{
		if (x.GetValue() is DatabaseBackupInfo && y.GetValue() is DatabaseBackupInfo)
		{
			// A missing size is compared as -1, which is below any non-negative size.
			long? firstSize = ((DatabaseBackupInfo)x.GetValue()).LastCompressedSize;
			long? secondSize = ((DatabaseBackupInfo)y.GetValue()).LastCompressedSize;
			return CompareValues(firstSize ?? -1L, secondSize ?? -1L);
		}
		if (x.GetValue() is ExchangeBackupInfo && y.GetValue() is ExchangeBackupInfo)
		{
			return CompareValues(((ExchangeBackupInfo)x.GetValue()).LastCompressedSize, ((ExchangeBackupInfo)y.GetValue()).LastCompressedSize);
		}
		return CompareText(x.GetSubItems()[2], y.GetSubItems()[2]);
	}
}
