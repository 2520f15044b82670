// Stand-in for the Unity engine's built-in components and message arguments. They hold state for
// the scripts to read and set; nothing animates, renders or moves a body here.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		private readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

		public void SetBool (string name, bool value) { parameters[name] = value; }
		public bool GetBool (string name) { return parameters.TryGetValue(name, out bool value) && value; }

		// No state machine consumes a trigger, so once set it reads true.
		public void SetTrigger (string name) { parameters[name] = true; }
	}

	public class Animation : Behaviour
	{
		private readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		private string playing;

		/// <summary>
		/// Any name gets a state here, made on first ask; Unity gives null for a name with no clip
		/// in the Animation.
		/// </summary>
		public AnimationState this[string name]
		{
			get
			{
				if (!states.ContainsKey(name))
					states[name] = new AnimationState();
				return states[name];
			}
		}

		public void CrossFade (string animation) { playing = animation; }
		public bool IsPlaying (string name) { return playing == name; }
	}

	public class AnimationState
	{
		public float speed = 1;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		public void MoveRotation (Quaternion rot) { transform.rotation = rot; }
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class MeshCollider : Collider { }

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = new Vector3(1, 1, 1);
	}

	public class CharacterController : Collider
	{
		public CollisionFlags collisionFlags;
	}

	[System.Flags]
	public enum CollisionFlags { None = 0, Sides = 1 }

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class MeshRenderer : Renderer { }

	public class GUIText : Behaviour
	{
		public string text;
		public Material material = new Material();
	}

	public class Material
	{
		public Color color;
	}

	public class ParticleSystem : Component { }

	public class Collision
	{
		public Vector3 relativeVelocity;
	}

	public class ControllerColliderHit
	{
		public Vector3 normal;
	}
}
