// Stand-in for the engine's Animator, RuntimeAnimatorController and AnimationClip (UnityEngine), written for this project's scripts.
// Nothing is animated: the animator records the state it was told to play.
namespace UnityEngine {
	public class AnimationClip : Object {
		[SerializeField] float m_Length;
		public float length { get { return m_Length; } set { m_Length = value; } }
	}

	public class RuntimeAnimatorController : Object { }

	public struct AnimatorStateInfo {
		internal string name;
		public bool IsName(string name) { return this.name == name; }
	}

	public class Animator : Behaviour {
		[SerializeField] RuntimeAnimatorController m_Controller;
		[SerializeField] float m_Speed = 1;
		[SerializeField] string m_State;
		public RuntimeAnimatorController runtimeAnimatorController { get { return m_Controller; } set { m_Controller = value; } }
		public float speed { get { return m_Speed; } set { m_Speed = value; } }

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) {
			m_State = stateName;
		}
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
			return new AnimatorStateInfo { name = m_State };
		}
	}
}
