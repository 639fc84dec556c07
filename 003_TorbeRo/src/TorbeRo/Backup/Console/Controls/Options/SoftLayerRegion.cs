namespace TorbeRo.Backup.Console.Controls.Options
{
	/// <summary>
	/// Regions of a SoftLayer account, in the order SoftLayerOptions lists them; the combo shows
	/// each name as it stands.
	/// </summary>
	public enum SoftLayerRegion
	{
		Default,
		Singapore,
		Amsterdam
	}
}
