// Stand-in for Unity: the 2D and 3D colliders and Physics2D; nothing is simulated, a ray hits the colliders whose bounds hold the point.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public Vector2 offset { get; set; }

		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position + (Vector3)offset, Vector3.zero); }
		}
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;

		public override Bounds bounds
		{
			get { Vector3 scale = transform.lossyScale; return new Bounds(transform.position + (Vector3)offset, new Vector3(size.x * scale.x, size.y * scale.y, 0f)); }
		}
	}

	public sealed class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;

		public override Bounds bounds
		{
			get { float d = radius * 2f * transform.lossyScale.x; return new Bounds(transform.position + (Vector3)offset, new Vector3(d, d, 0f)); }
		}
	}

	public sealed class PolygonCollider2D : Collider2D
	{
	}

	public sealed class BoxCollider : Behaviour
	{
		public Vector3 size { get; set; } = Vector3.one;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }

		public Transform transform
		{
			get { return collider != null ? collider.transform : null; }
		}

		public static implicit operator bool(RaycastHit2D hit)
		{
			return hit.collider != null;
		}
	}

	public static class Physics2D
	{
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			RaycastHit2D[] hits = RaycastAll(origin, direction);
			return hits.Length > 0 ? hits[0] : new RaycastHit2D();
		}

		/// <summary>Every enabled collider whose bounds hold the point (a ray with no direction, as the game casts it), the one centred nearest the point first.</summary>
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction)
		{
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>())
			{
				Bounds bounds = collider.bounds;
				if (collider.enabled && origin.x >= bounds.min.x && origin.x <= bounds.max.x && origin.y >= bounds.min.y && origin.y <= bounds.max.y)
					hits.Add(new RaycastHit2D { collider = collider });
			}
			hits.Sort((a, b) => Vector2.Distance(origin, a.collider.bounds.center).CompareTo(Vector2.Distance(origin, b.collider.bounds.center)));
			return hits.ToArray();
		}
	}
}
