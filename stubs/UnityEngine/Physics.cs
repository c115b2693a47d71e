// A plain stand-in for Unity's physics: velocities move objects, spheres overlap and are cast.
// No forces, no collision response.
using System.Collections.Generic;
using System.Linq;
using N = System.Numerics;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 linearVelocity;
	}

	public class Collider : Component
	{
		public bool isTrigger;
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
	}

	public struct RaycastHit
	{
		public Vector3 point;
	}

	public struct LayerMask
	{
		int mask;
		public static implicit operator int(LayerMask layerMask) => layerMask.mask;
		public static implicit operator LayerMask(int mask) => new() { mask = mask };
	}

	public static class Physics
	{
		internal static readonly HashSet<(Collider, Collider)> touching = new();

		static List<SphereCollider> Colliders() => Engine.Components<SphereCollider>().ToList();

		// One physics step: moves the rigidbodies, then sends the trigger messages to both objects.
		internal static void Step()
		{
			foreach (var body in Engine.Components<Rigidbody>())
				body.transform.position += body.linearVelocity * Time.deltaTime;

			var colliders = Colliders();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					SphereCollider a = colliders[i], b = colliders[j];
					bool overlap = Vector3.Distance(a.transform.position, b.transform.position) <= a.radius + b.radius;
					if (!(a.isTrigger || b.isTrigger) || overlap == touching.Contains((a, b))) continue;
					string message = overlap ? "OnTriggerEnter" : "OnTriggerExit";
					if (overlap) touching.Add((a, b));
					else touching.Remove((a, b));
					Engine.Send(a.gameObject, message, b);
					Engine.Send(b.gameObject, message, a);
				}
			}
		}

		// The nearest collider on the mask's layers that a sphere swept from origin meets within maxDistance.
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default;
			bool hit = false;
			N.Vector3 start = origin, way = N.Vector3.Normalize(direction);
			foreach (var collider in Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
			{
				N.Vector3 center = collider.transform.position, offset = start - center;
				float reach = radius + collider.radius, along = N.Vector3.Dot(offset, way);
				float square = along * along - offset.LengthSquared() + reach * reach;
				float distance = -along - System.MathF.Sqrt(square);
				if (square < 0 || distance < 0 || distance > maxDistance) continue;
				maxDistance = distance;
				hit = true;
				hitInfo.point = center + N.Vector3.Normalize(start + way * distance - center) * collider.radius;
			}
			return hit;
		}
	}
}
