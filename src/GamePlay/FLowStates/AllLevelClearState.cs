/*
 * A finite-state-machine state whose enter, exit and update hooks all do nothing.
 */
using CommonFramework.Runtime.FiniteStateMachine;

namespace GamePlay.FLowStates
{
    public class AllLevelClearState : IState
    {
        public void OnStateEnter()
        {
        }

        public void OnStateExit()
        {
        }

        public void OnStateUpdate()
        {
        }
    }
}
