/*
 * A finite-state-machine state that, on entry, tells the LevelMgr singleton to enter the next
 * level. Its exit and update do nothing.
 */
using CommonFramework.Runtime.FiniteStateMachine;
using GamePlay.Managers;

namespace GamePlay.FLowStates
{
    public class SelectLevelState : IState
    {
        public void OnStateEnter()
        {
            LevelMgr.Instance.EnterNextLevel();
        }

        public void OnStateExit()
        {
        }

        public void OnStateUpdate()
        {
        }
    }
}
