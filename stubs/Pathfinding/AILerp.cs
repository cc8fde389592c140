// Stand-in for the A* Pathfinding Project's AILerp (a locally extended one, as the game calls OnMove/FinalizeMovementUpdate; the real package is not available here).
using UnityEngine;

namespace Pathfinding
{
    /// <summary>
    /// Moves the transform in a straight line toward the AIDestinationSetter's target at `speed` units per second.
    /// Each moving step calls OnMove() then FinalizeMovementUpdate(start, end); arrival calls OnTargetReached() once,
    /// and again after the destination moves away and is reached again.
    /// </summary>
    public class AILerp : MonoBehaviour
    {
        public float speed = 3;
        public bool canMove = true;
        [System.NonSerialized] Vector3 dest;
        [System.NonSerialized] bool hasDest, reached;

        protected virtual void Awake() { }
        protected virtual void Start() { }
        protected virtual void OnEnable() { }

        protected virtual void Update()
        {
            var setter = GetComponent<AIDestinationSetter>();
            if (setter != null && setter.enabled && setter.target != null) { dest = setter.target.position; hasDest = true; }
            if (!hasDest || !canMove || speed <= 0) return;
            var start = transform.position;
            float left = Vector3.Distance(start, dest);
            if (left <= 0.001f)
            {
                if (!reached) { reached = true; OnTargetReached(); }
                return;
            }
            reached = false;
            float step = speed * Time.deltaTime;
            var end = step >= left ? dest : start + (dest - start) * (step / left);
            transform.position = end;
            OnMove();
            FinalizeMovementUpdate(start, end);
            if (step >= left) { reached = true; OnTargetReached(); }
        }

        /// <summary>Called on every step while moving.</summary>
        public virtual void OnMove() { }
        /// <summary>Called once on arrival at the destination.</summary>
        public virtual void OnTargetReached() { }
        /// <summary>Called after each step with the positions before and after it.</summary>
        public virtual void FinalizeMovementUpdate(Vector3 startPos, Vector3 endPos) { }
    }
}
