namespace MeltaVo
{
	/// <summary>
	/// Kinds of custom events carried by MPEventArgs.
	/// </summary>
	public enum MPETypes
	{
	}
}
