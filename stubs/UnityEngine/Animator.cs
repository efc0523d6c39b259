// Stand-in for the engine's Animator and StateMachineBehaviour: parameters only; no clips or state machine run, so no state callbacks or animation events fire.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        [SerializeField] string stateName = "", stateTag = "";
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        // Stand-in only: the last trigger set, and the current state's name and tag (a test sets them).
        public string lastTrigger { get; private set; }
        public void SetState(string name, string tag)
        {
            stateName = name ?? "";
            stateTag = tag ?? "";
        }

        public void SetTrigger(string name) => lastTrigger = name;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        // Parameters go back to their defaults; the state set by a test stays.
        public void Rebind() => bools.Clear();
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(stateName, stateTag);
    }

    public struct AnimatorStateInfo
    {
        readonly string stateName, stateTag;
        internal AnimatorStateInfo(string name, string tag)
        {
            stateName = name;
            stateTag = tag;
        }
        public bool IsName(string name) => name == stateName;
        public bool IsTag(string tag) => tag == stateTag;
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
