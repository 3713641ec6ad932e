/*
 * Probes the space around a hit by building line segments in a frame perpendicular to a direction,
 * passing them to the caller's hitPoint function, and keeping the nearest returned hit for each
 * side. GetCylinderHits fills four side slots. CollectHits keeps the source hit in slot 0 and
 * fills slots 1 to 6, first moving returned positions and, for line hits, adding synthetic end
 * hits. Empty slots stay null, and kept IDs are cut to the low 24 bits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Commands;

public static class HitDetection
{
	public static List<HitInfo> GetCylinderHits(Func<List<ValueTuple<Vector3, Vector3>>, List<HitInfo>> hitPoint, CylinderIntersection ci, Vector3 hitPointNormalized, float circleDiameter)
	{
		Vector3 point = ci.Point;
		HitDetection.RayFrame frame = new HitDetection.RayFrame((ci.P1 - ci.P0).Normalize(), hitPointNormalized);
		List<HitInfo> arg = hitPoint.Invoke(frame.GetRaySegments(point, (double)circleDiameter));
		// Four slots: 0 and 1 for either side along SecondaryAxis, 2 and 3 along PrimaryAxis, as
		// ClassifyPoint assigns them.
		List<HitInfo> list = Enumerable.ToList<HitInfo>(new HitInfo[4]);
		foreach (HitInfo hitInfo in arg)
		{
			int? num = frame.ClassifyPoint(hitInfo, point);
			if (num != null)
			{
				double distance = hitInfo.Position.Distance(point);
				// Hits within the radius, or carrying the cylinder's own ID, are skipped;
				// otherwise the nearest to the point wins each slot.
				if (!(distance <= (double)ci.Radius) && hitInfo.ID != ci.ID)
				{
					if (list[num.Value] == null || distance < list[num.Value].Position.Distance(point))
					{
						list[num.Value] = hitInfo;
					}
				}
			}
		}
		foreach (HitInfo hitInfo in Enumerable.Where<HitInfo>(list, (HitInfo x) => x != null))
		{
			// Masking keeps the low 24 bits and changes the returned HitInfo objects themselves.
			hitInfo.ID &= 16777215;
		}
		return list;
	}

	/// <summary>
	/// Moves each hit onto the probe line through hit0: Ray hits by projection, other hits to where
	/// the line meets their plane.
	/// </summary>
	private static void ProjectRayHits(HitInfo hit0, HitDetection.RayFrame pb, List<HitInfo> items)
	{
		for (int i = 0; i < items.Count; i++)
		{
			if (items[i] != null)
			{
				HitInfo hitInfo = items[i];
				Vector3? y = pb.ProjectHit(hitInfo);
				if (items[i].Type == HitInfo.HitType.Ray)
				{
					Vector3 direction = Vector3.Zero();
					if (y != null)
					{
						direction = y.Value;
					}
					else
					{
						// RayID 4 falls back to the source normal and 5 to its reverse; any other
						// keeps a zero direction, collapsing the position onto hit0.
						if (hitInfo.RayID == 4)
						{
							direction = hit0.Normal;
						}
						if (hitInfo.RayID == 5)
						{
							direction = -hit0.Normal;
						}
					}
					// Example: hit0 at the origin, direction (1,0,0), hit at (3,2,0) gives num2 =
					// 3 and position (3,0,0).
					double num2 = direction.Dot(hitInfo.Position - hit0.Position);
					items[i].Position = hit0.Position + direction * num2;
				}
				else if (y != null)
				{
					double num3 = hitInfo.Normal.Dot(y.Value);
					// A line almost parallel to the hit's plane has no usable crossing, so the
					// position is left unchanged.
					if (!(Math.Abs(num3) < 1E-08))
					{
						Vector3 value = y.Value;
						double num4 = value.Dot(hitInfo.Position - hit0.Position);
						Vector3 projected = hit0.Position + y.Value * num4;
						// Along the plane normal the projection already lies on the plane;
						// otherwise the signed plane distance over the cosine slides the point
						// onto it.
						if (Math.Abs(num3) < 0.99999)
						{
							num4 = (hitInfo.Position - projected).Dot(hitInfo.Normal) / num3;
							projected += y.Value * num4;
						}
						items[i].Position = projected;
					}
				}
			}
		}
	}

	private static void ClampLineHits(HitInfo newHit, List<HitInfo> items)
	{
		for (int i = 0; i < items.Count; i++)
		{
			if (items[i] != null)
			{
				if (items[i].RayID == 2 || items[i].RayID == 3)
				{
					HitInfo hitInfo = items[i];
					Vector3 lineOrigin = newHit.LineOrigin;
					Vector3 lineEnd = newHit.LineEnd;
					// num is the parameter along LineOrigin to LineEnd; origin (0,0,0), end
					// (10,0,0), hit (12,0,0) gives 1.2, so the hit snaps to an end. A zero-length
					// line divides by zero.
					double num = Vector3.Dot(hitInfo.Position - lineOrigin, lineEnd - lineOrigin) / Vector3.Dot(lineOrigin - lineEnd, lineOrigin - lineEnd);
					if (num < 0.0 || num > 1.0)
					{
						if ((hitInfo.Position - newHit.Position).Dot(newHit.Normal) > 0.0)
						{
							items[i].Position = lineEnd;
						}
						else
						{
							items[i].Position = lineOrigin;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Builds a synthetic line hit with origin and end swapped: the positive case sits at
	/// LineOrigin with reversed normal and RayID 5, the other at LineEnd with RayID 4.
	/// </summary>
	private static HitInfo CreateEndHit(HitInfo lastHit, int ID, bool positive)
	{
		HitInfo result = new HitInfo
		{
			ID = ID,
			LineHit = true,
			LineOrigin = lastHit.LineEnd,
			LineEnd = lastHit.LineOrigin,
			Type = HitInfo.HitType.Line
		};
		if (positive)
		{
			result.Normal = -lastHit.Normal;
			result.Position = lastHit.LineOrigin;
			result.RayID = 5;
		}
		else
		{
			result.Normal = lastHit.Normal;
			result.Position = lastHit.LineEnd;
			result.RayID = 4;
		}
		return result;
	}

	private static void AddEndHits(HitInfo newHit, int pos, List<HitInfo> surfaces)
	{
		bool positive = Math.Abs((newHit.LineOrigin - newHit.Position).Normalize().Dot(newHit.Normal) - 1.0) < 0.0001;
		// Slots 5 and 6 are filled only when empty, with opposite ends, and pos advances after a
		// use so two new hits get distinct IDs.
		if (surfaces[5] == null)
		{
			surfaces[5] = HitDetection.CreateEndHit(newHit, pos, positive);
			pos++;
		}
		if (surfaces[6] == null)
		{
			surfaces[6] = HitDetection.CreateEndHit(newHit, pos, !positive);
		}
	}

	public static List<HitInfo> CollectHits(Func<List<ValueTuple<Vector3, Vector3>>, List<HitInfo>> hitPoint, HitInfo el, Vector3 hitPointNormalized, HitDetection.ProbeOptions config, int? ignoreElementID)
	{
		HitDetection.RayFrame frame = new HitDetection.RayFrame(el.Normal, hitPointNormalized);
		List<HitInfo> list = hitPoint.Invoke(frame.GetProbeSegments(el, config));
		if (!el.LineHit)
		{
			HitDetection.ProjectRayHits(el, frame, list);
		}
		if (el.LineHit)
		{
			HitDetection.ClampLineHits(el, list);
		}
		// Seven slots: 0 holds the source hit, 1 to 6 take the classifier's index plus one.
		List<HitInfo> list2 = Enumerable.ToList<HitInfo>(new HitInfo[7]);
		list2[0] = el;
		foreach (HitInfo hitInfo in list)
		{
			if (hitInfo != null)
			{
				if (ignoreElementID != null)
				{
					int valueOrDefault = ignoreElementID.GetValueOrDefault();
					if (valueOrDefault == hitInfo.ID)
					{
						continue;
					}
				}
				int? num3 = frame.ClassifyCandidate(hitInfo, el);
				if (num3 != null)
				{
					int num2 = num3.Value + 1;
					if (list2[num2] == null || hitInfo.Position.Distance(el.Position) < list2[num2].Position.Distance(el.Position))
					{
						list2[num2] = hitInfo;
					}
				}
			}
		}
		if (el.LineHit)
		{
			int num;
			// End hits get IDs from one above the largest returned ID, or from 0 when nothing came
			// back.
			if (Enumerable.Count<HitInfo>(list) > 0)
			{
				num = Enumerable.Max(Enumerable.Select<HitInfo, int>(list, (HitInfo x) => x.ID)) + 1;
			}
			else
			{
				num = 0;
			}
			HitDetection.AddEndHits(el, num, list2);
		}
		foreach (HitInfo hitInfo in Enumerable.Where<HitInfo>(list2, (HitInfo and) => and != null))
		{
			// The source hit in slot 0 is masked too, so the caller's el is changed.
			hitInfo.ID &= 16777215;
		}
		return list2;
	}

	public sealed class ProbeOptions
	{
		public ProbeOptions(double hitLength, double rayWidth, bool endPanel)
		{
			this.MaxLength = Math.Min(20.0, hitLength);
			this.Offset = rayWidth;
			this.IncludeNormalLine = endPanel;
		}

		public double MaxLength;

		public double Offset;

		public bool IncludeNormalLine;
	}

	private sealed class RayFrame
	{
		public RayFrame(Vector3 rayDir, Vector3 rayOrigin)
		{
			Vector3 up = new Vector3(0.0, 1.0, 0.0);
			// Y is the reference up vector unless the direction is nearly parallel to it, where
			// rayOrigin stands in; the two crosses give axes perpendicular to rayDir and each
			// other.
			Vector3 u = (Math.Abs(rayDir.Dot(up)) > 0.999) ? rayOrigin : up;
			this.PrimaryAxis = Vector3.Cross(u, rayDir);
			this.SecondaryAxis = Vector3.Cross(rayDir, this.PrimaryAxis);
			this.PrimaryAxis.Normalize();
			this.SecondaryAxis.Normalize();
		}

		public Vector3 PrimaryAxis;

		public Vector3 SecondaryAxis;

		private static ValueTuple<Vector3, Vector3> MakeSegment(Vector3 v1, Vector3 v2)
		{
			return new ValueTuple<Vector3, Vector3>(v1 - v2, v1 + v2);
		}

		public List<ValueTuple<Vector3, Vector3>> GetRaySegments(Vector3 hitPoint, double rayHitLength)
		{
			return new List<ValueTuple<Vector3, Vector3>>
			{
				HitDetection.RayFrame.MakeSegment(hitPoint, rayHitLength * this.SecondaryAxis),
				HitDetection.RayFrame.MakeSegment(hitPoint, rayHitLength * this.PrimaryAxis)
			};
		}

		public int? ClassifyPoint(HitInfo el, Vector3 hitPoint)
		{
			if (el.RayID == 0)
			{
				return new int?((!((el.Position - hitPoint).Dot(this.SecondaryAxis) > 0.0)) ? 1 : 0);
			}
			if (el.RayID != 1)
			{
				return null;
			}
			return new int?(((el.Position - hitPoint).Dot(this.PrimaryAxis) > 0.0) ? 2 : 3);
		}

		/// <summary>
		/// Two copies of each axis segment, shifted Offset either way along the normal, in the
		/// RayID order ClassifyHit and ProjectHit read; IncludeNormalLine adds a fifth along the
		/// normal.
		/// </summary>
		public List<ValueTuple<Vector3, Vector3>> GetHitSegments(HitInfo el, HitDetection.ProbeOptions config)
		{
			Vector3 lhs = el.Normal * config.Offset;
			List<ValueTuple<Vector3, Vector3>> segments = new List<ValueTuple<Vector3, Vector3>>
			{
				HitDetection.RayFrame.MakeSegment(el.Position + lhs, config.MaxLength * this.SecondaryAxis),
				HitDetection.RayFrame.MakeSegment(el.Position - lhs, config.MaxLength * this.SecondaryAxis),
				HitDetection.RayFrame.MakeSegment(el.Position + lhs, config.MaxLength * this.PrimaryAxis),
				HitDetection.RayFrame.MakeSegment(el.Position - lhs, config.MaxLength * this.PrimaryAxis)
			};
			if (config.IncludeNormalLine)
			{
				segments.Add(new ValueTuple<Vector3, Vector3>(el.Position + lhs, el.Position + el.Normal * config.MaxLength));
			}
			return segments;
		}

		/// <summary>
		/// Maps RayID 0 and 1 to a side along SecondaryAxis, 2 and 3 to a side along PrimaryAxis, 4
		/// to index 4, and anything else to no slot.
		/// </summary>
		public int? ClassifyHit(HitInfo el, HitInfo surface)
		{
			switch(el.RayID)
			{
			case 0:
			case 1:
			{
				Vector3 lhs = el.Position - surface.Position;
				return new int?((!(lhs.Dot(this.SecondaryAxis) > 0.0)) ? 1 : 0);
			}
			case 2:
			case 3:
			{
				Vector3 lhs2 = el.Position - surface.Position;
				return new int?((lhs2.Dot(this.PrimaryAxis) > 0.0) ? 2 : 3);
			}
			case 4:
				return new int?(4);
			default:
				return null;
			}
		}

		public Vector3? ProjectHit(HitInfo el)
		{
			if (el.RayID == 0 || el.RayID == 1)
			{
				return new Vector3?(this.SecondaryAxis);
			}
			if (el.RayID == 2 || el.RayID == 3)
			{
				return new Vector3?(this.PrimaryAxis);
			}
			return null;
		}

		/// <summary>
		/// Segments along both axes plus one each way along the normal, whose RayIDs 2 and 3
		/// ClassifyLineHit maps straight to indexes 4 and 5.
		/// </summary>
		public List<ValueTuple<Vector3, Vector3>> GetLineSegments(HitInfo el, double rayLength)
		{
			Vector3 position = el.Position;
			double num = rayLength;
			return new List<ValueTuple<Vector3, Vector3>>
			{
				HitDetection.RayFrame.MakeSegment(position, num * this.SecondaryAxis),
				HitDetection.RayFrame.MakeSegment(el.Position, rayLength * this.PrimaryAxis),
				new ValueTuple<Vector3, Vector3>(el.Position, el.Position + el.Normal * rayLength),
				new ValueTuple<Vector3, Vector3>(el.Position, el.Position - el.Normal * rayLength)
			};
		}

		public int? ClassifyLineHit(HitInfo el, HitInfo surface)
		{
			switch(el.RayID)
			{
			case 0:
			{
				Vector3 lhs = el.Position - surface.Position;
				return new int?((!(lhs.Dot(this.SecondaryAxis) > 0.0)) ? 1 : 0);
			}
			case 1:
			{
				Vector3 lhs2 = el.Position - surface.Position;
				return new int?((lhs2.Dot(this.PrimaryAxis) > 0.0) ? 2 : 3);
			}
			case 2:
				return new int?(4);
			case 3:
				return new int?(5);
			default:
				return null;
			}
		}

		public List<ValueTuple<Vector3, Vector3>> GetProbeSegments(HitInfo el, HitDetection.ProbeOptions config)
		{
			if (!el.LineHit)
			{
				return this.GetHitSegments(el, config);
			}
			return this.GetLineSegments(el, config.MaxLength);
		}

		public int? ClassifyCandidate(HitInfo el, HitInfo surface)
		{
			if (!surface.LineHit)
			{
				return this.ClassifyHit(el, surface);
			}
			return this.ClassifyLineHit(el, surface);
		}
	}
}
