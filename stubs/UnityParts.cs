// Stand-in for the AI, UI and Events parts of the Unity engine, which cannot be had here. Not Unity: a plain
// replacement with only the members this project calls.
namespace UnityEngine.AI {
    // Open sea: no NavMesh is baked, so the agent goes straight to its destination.
    public class NavMeshAgent : Component {
        public float speed = 3.5f;
        public bool isStopped;
        public Vector3 destination { get; private set; }
        public float remainingDistance => (destination - transform.position).magnitude;

        public bool SetDestination(Vector3 target) {
            destination = target;
            return true;
        }

        public void Resume() => isStopped = false;

        void Update() {
            var way = destination - transform.position;
            if (isStopped || way.sqrMagnitude == 0) return;
            transform.rotation = Quaternion.LookRotation(way);
            float step = speed * Time.deltaTime;
            transform.position += way.magnitude <= step ? way : way.normalized * step;
        }
    }
}

namespace UnityEngine.UI {
    public class Text : Component {
        public string text;
    }
}

namespace UnityEngine.Events {
    public delegate void UnityAction();

    public class UnityEvent {
        UnityAction calls;
        public void AddListener(UnityAction call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }
}
