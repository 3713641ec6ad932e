using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Xml.Linq;




namespace Desktop.GoogleTiles
{


	public class Tile
	{
		public BoundingVolume boundingVolume = new BoundingVolume();
		public double geometricError;
		public string refine;
		public List<Tile> children = new List<Tile>();
		public Extras extras;
		public TileContent content;

		/// <summary>
		/// Reads the first half-axis from box[3..5] and the second from box[6..8], so box needs at
		/// least nine values. The first half-axis is turned onto +Y, then the second half-axis, as
		/// rotated by that first turn, is turned onto +X.
		/// </summary>
		public Matrix4x4 GetRotationToSurface()
		{
			List<double> box = boundingVolume.box;
			Matrix4x4 first = Geometry.RotationBetween(new Vector3(box[3], box[4], box[5]), new Vector3(0d, 1d, 0d));
			// W = 1 gives a point, so any translation in the matrix is applied too.
			Vector4D v = new Vector4D(box[6], box[7], box[8], 1d);
			Vector4D a = first.Transform(v);
			Matrix4x4 a2 = Geometry.RotationBetween(new Vector3(a.X, a.Y, a.Z), new Vector3(1d, 0d, 0d));
			return first * a2;
		}

	}

	public class TileContent
	{
		public string uri;
		public Vector3 Translation;

		///<summary>
		///Reference to the Tile that contained this TileContent as its content.
		///Used to extract transforms and other Tile-wide properties.
		///</summary>
		public Tile ParentTile;

		/// <summary>
		/// uri must not be null: GetExtension then returns null and Contains throws.
		/// </summary>
		public bool Is3dData => System.IO.Path.GetExtension(uri).Contains("int_manage");
	} //***** End of class 'TileContent' *****//
}
