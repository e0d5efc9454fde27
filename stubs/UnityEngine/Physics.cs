// Stand-in for the Unity engine's 2D physics. Nothing is simulated: bodies hold their velocities,
// forces change them, colliders span their transform's scale for the queries, and contacts come
// from the host through Player.Contact.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public float angularVelocity;
		public float mass = 1;
		public float angularDrag = 0.05f;
		public bool isKinematic;

		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) {
			if (!isKinematic) velocity += force / mass * (mode == ForceMode2D.Impulse ? 1 : Time.fixedDeltaTime);
		}
		public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force) {
			if (!isKinematic) angularVelocity += torque / mass * (mode == ForceMode2D.Impulse ? 1 : Time.fixedDeltaTime);
		}
	}

	public abstract class Collider2D : Behaviour {
		public bool isTrigger;
		// How far a point is from the collider, 0 inside it.
		internal abstract float Distance(Vector2 p);
	}

	public class BoxCollider2D : Collider2D {
		internal override float Distance(Vector2 p) {
			Vector3 c = transform.position, s = transform.lossyScale;
			float dx = System.Math.Max(Mathf.Abs(p.x - c.x) - Mathf.Abs(s.x) / 2, 0);
			float dy = System.Math.Max(Mathf.Abs(p.y - c.y) - Mathf.Abs(s.y) / 2, 0);
			return new Vector2(dx, dy).magnitude;
		}
	}

	public class CircleCollider2D : Collider2D {
		internal override float Distance(Vector2 p) {
			Vector3 s = transform.lossyScale;
			float radius = System.Math.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)) / 2;
			return System.Math.Max((p - (Vector2)transform.position).magnitude - radius, 0);
		}
	}

	public struct ContactPoint2D {
		public Vector2 point;
		public Collider2D collider;
	}

	public class Collision2D {
		public Collider2D collider;
		public Vector2 relativeVelocity;
		public ContactPoint2D[] contacts;
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public struct RaycastHit2D {
		public Collider2D collider;
		public float distance;
	}

	public struct JointMotor2D {
		public float motorSpeed;
		public float maxMotorTorque;
	}

	public class HingeJoint2D : Behaviour {
		public Rigidbody2D connectedBody;
		public Vector2 connectedAnchor;
		public JointMotor2D motor;
	}

	public static class Physics2D {
		public static float baumgarteScale, baumgarteTOIScale;
		public static int velocityIterations, positionIterations;

		static Collider2D[] Colliders() {
			return Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToArray();
		}

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) {
			return Colliders().Where(c => c.Distance(point) <= radius).ToArray();
		}

		// A circle swept from origin along direction: the distance to a convex collider is convex
		// along the way, so its least is found by halving, and so is the first touch before it.
		public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance) {
			Vector2 d = direction.normalized;
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			foreach (Collider2D c in Colliders()) {
				float lo = 0, hi = distance;
				for (int i = 0; i < 30; i++) {
					float a = lo + (hi - lo) / 3, b = hi - (hi - lo) / 3;
					if (c.Distance(origin + d * a) <= c.Distance(origin + d * b)) hi = b; else lo = a;
				}
				float reach = radius + 1e-4f;
				if (c.Distance(origin + d * lo) > reach) continue;
				if (c.Distance(origin) <= reach) lo = 0;
				float near = 0;
				for (int i = 0; i < 20 && lo > 0; i++) {
					float m = (near + lo) / 2;
					if (c.Distance(origin + d * m) <= reach) lo = m; else near = m;
				}
				hits.Add(new RaycastHit2D { collider = c, distance = lo });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		public static RaycastHit2D Linecast(Vector2 start, Vector2 end) {
			return CircleCastAll(start, 0, end - start, (end - start).magnitude).FirstOrDefault();
		}
	}
}
