namespace Velbebex.Common.DalDefinitions
{
	/// <summary>
	/// The status a driver call returns; anything but Ok is a failure.
	/// </summary>
	public enum StandardDriverStatusCode
	{
		Ok = 0
	}
}
