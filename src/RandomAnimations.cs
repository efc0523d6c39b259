/*
 * When the animator enters a state tagged checkingTag, fires one of several numbered triggers
 * chosen at random.
 */
using UnityEngine;

public class RandomAnimations : StateMachineBehaviour {

    public int clipsCount;
    public string checkingTag;
    public string triggerName;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (stateInfo.IsTag(checkingTag))
        {
            // Integer Random.Range excludes its upper bound, so clipsCount 3 fires triggerName
            // plus 1, 2 or 3. A count of zero or less fires nothing.
            if (clipsCount > 0) animator.SetTrigger(triggerName + Random.Range(1, clipsCount + 1));
        }
    }

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

    }

}
