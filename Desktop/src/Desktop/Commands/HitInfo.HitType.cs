namespace Desktop.Commands
{
	public partial class HitInfo
	{
		/// <summary>
		/// What a hit struck: the shape along a pick ray (the default), a measured line end, a cloud
		/// point, the ground grid or a background model's sprite grid.
		/// </summary>
		public enum HitType
		{
			Ray,
			Line,
			Point,
			Grid,
			BackgroundSpriteGrid
		}
	}
}
