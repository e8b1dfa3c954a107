using UnityEngine;

namespace game
{
    

    public class ChangeAvatar : StateMachineBehaviour
    {
        public Avatar avatar_walk;
        public Avatar avatar_death;
        // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // Swaps in the death avatar when this state is entered. avatar_walk is not used here.
            animator.avatar = avatar_death;
        }
    }
}
