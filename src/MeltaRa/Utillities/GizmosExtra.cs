/*
 * Static gizmo helpers: a circle drawn as straight segments, and a line with a two-stroke
 * arrowhead.
 */
using UnityEngine;

namespace MeltaRa.Utillities
{
	public static class GizmosExtra
	{
		public static void GizmosDrawCircle(Vector3 position, Vector3 up, float size, int divisions)
		{
			Vector3 perpendicular = Quaternion.Euler(90,0,0) * up * size;
			for (int a = 0; a < divisions; a++)
			{
				// Each pass turns the previous point by 360/divisions degrees about up, so 4
				// divisions draw a square.
				Vector3 to = Quaternion.AngleAxis(360f / divisions, up) * perpendicular;
				Gizmos.DrawLine(position + perpendicular, position + to);
				perpendicular = to;
			}
		}
		
		public static void GizmosDrawArrow(Vector3 from, Vector3 to, float arrowSize)
		{
			Gizmos.DrawLine(from, to);

			Vector3 nDir = to - from;
			nDir = nDir.normalized * arrowSize;
			
			// The head strokes are the direction turned ±45° about world Z.
			Gizmos.DrawLine(to, to - (Quaternion.Euler(0, 0, 45) * nDir));
			Gizmos.DrawLine(to, to - (Quaternion.Euler(0, 0, -45) * nDir));

		}
	}
}
