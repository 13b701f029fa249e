/*
 * Holds one current state: ChangeState exits the old state before entering the new one, and
 * OnMachineUpdate forwards each update to the current state.
 */
namespace CommonFramework.Runtime.FiniteStateMachine
{
    public class StateMachine
    {
        private IState currentState;

        public void ChangeState(IState newState)
        {
            if (currentState != null) currentState.OnStateExit();

            currentState = newState;
            currentState.OnStateEnter();
        }

        public void OnMachineUpdate()
        {
            if (currentState != null) currentState.OnStateUpdate();
        }
    }
}
