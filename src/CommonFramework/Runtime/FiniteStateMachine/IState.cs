/*
 * Hooks a finite state machine calls on a state: enter, exit, update.
 */
namespace CommonFramework.Runtime.FiniteStateMachine
{
    public interface IState
    {
        void OnStateEnter();
        void OnStateExit();
        void OnStateUpdate();
    }
}
