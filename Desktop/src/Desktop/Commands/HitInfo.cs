namespace Desktop.Commands
{


	public partial class HitInfo
	{
		/// <summary>
		/// Index in the hit request.
		/// Set by the caller.
		/// </summary>
		public int RayID;

		/// <summary>
		/// The Shape of the hit.
		/// </summary>
		public int ID;

		/// <summary>
		/// The hit normal.
		/// </summary>
		public Vector3 Normal;
		/// <summary>
		/// Point where the ray hit the shape.
		/// </summary>
		public Vector3 Position;
		public Vector2D MapPosition;

		/// <summary>
		/// If the object belongs to a subset, set it.
		/// </summary>
		public int CaptureGroupID;
		/// <summary>
		/// Not set by the code shown here.
		/// </summary>
		public string Context;
		public HitType Type;

		/// <summary>
		/// If this hit is for a line hit, then this can be used to reposition the line end.
		/// </summary>
		public Vector3 LineOrigin;

		/// <summary>
		/// If this hit is for a line hit, then this can be used to reposition the line end.
		/// </summary>
		public Vector3 LineEnd;

		/// <summary>
		/// Whether the hit is for a line hit.
		/// </summary>
		public bool LineHit;
		public bool IgnoreCut;

		/// <summary>
		/// Starts at -1, so -1 means no instance was assigned.
		/// </summary>
		internal int InstanceID = -1;
		/// <summary>
		/// Starts at -1, so -1 means no triangle was assigned.
		/// </summary>
		internal int TriangleID = -1;
	}


}
