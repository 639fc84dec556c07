using System.Windows.Forms;

namespace TorbeRo.Backup.Console.Wizard.Restore
{
	/// <summary>
	/// The grid of the database restore step. While a cell is being edited, Enter ends the edit in
	/// place (instead of moving to the next row) and Escape only cancels the edit: neither key
	/// reaches the wizard's default and cancel buttons.
	/// </summary>
	public class KeyFilteredGrid : DataGridView
	{
		protected override bool ProcessDialogKey(Keys keyData)
		{
			if (IsCurrentCellInEditMode)
			{
				switch (keyData & Keys.KeyCode)
				{
					case Keys.Enter:
						EndEdit();
						return true;
					case Keys.Escape:
						CancelEdit();
						EndEdit();
						return true;
				}
			}
			return base.ProcessDialogKey(keyData);
		}
	}
}
