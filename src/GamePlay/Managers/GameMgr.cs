/*
 * Singleton that owns the game's state machine. Init creates the machine and registers this
 * object's level-end handlers on LevelMgr. StartGame enters the level-selection state, and the
 * last-level-end callback switches to the all-clear state.
 */
using CommonFramework.Runtime;
using CommonFramework.Runtime.FiniteStateMachine;
using GamePlay.FLowStates;
using UnityEngine;

namespace GamePlay.Managers
{
    public class GameMgr : MonoSingleton<GameMgr>
    {
        public StateMachine StateMachine { get; private set; }

        public void Init()
        {
            StateMachine = new StateMachine();
            LevelMgr.Instance.OnLevelEnd = OnLevelEnd;
            LevelMgr.Instance.OnLastLevelEnd = OnLastLevelEnd;
        }

        public void StartGame()
        {
            // StateMachine is null until Init runs, so Init must be called first.
            StateMachine.ChangeState(new SelectLevelState());
        }

        private void OnLastLevelEnd()
        {
            StateMachine.ChangeState(new AllLevelClearState());
        }

        private void OnLevelEnd()
        {
        }
    }
}
