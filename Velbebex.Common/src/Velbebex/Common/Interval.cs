namespace Velbebex.Common
{
	/// <summary>
	/// A span between two values, as PenScope draws it.
	/// </summary>
	public struct Interval
	{
		private readonly float first;

		private readonly float second;

		public Interval(float first, float second)
		{
			this.first = first;
			this.second = second;
		}

		public float a()
		{
			return first;
		}

		public float b()
		{
			return second;
		}
	}
}
