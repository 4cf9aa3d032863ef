namespace QuaneniaSoftware.Windows.Controls.Gauge
{
	/// <summary>
	/// Specifies whether the text of a digital gauge scrolls.
	/// </summary>
	public enum DigitalCharacterScrollState
	{
		None,
		ScrollLeft,
		ScrollRight
	}
}
