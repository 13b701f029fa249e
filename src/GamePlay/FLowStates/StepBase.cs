/*
 * The base for level steps. Begin, End and Update each run the subclass hook first and then the
 * matching public callback. CompleteStep only raises OnStepComplete. Ending the step and starting
 * the next one are left to whoever listens.
 */
namespace GamePlay.FLowStates
{
    public abstract class StepBase
    {
        /// <summary>
        /// 步骤开始
        /// </summary>
        public System.Action OnBeginStep;

        /// <summary>
        /// 步骤结束
        /// </summary>
        public System.Action OnEndStep;

        /// <summary>
        /// 步骤更新
        /// </summary>
        public System.Action OnUpdateStep;


        /// <summary>
        /// Raised each time CompleteStep is called. A step that completes twice raises it twice.
        /// </summary>
        public System.Action OnStepComplete;

        protected abstract void OnBegin();
        protected abstract void OnEnd();
        protected abstract void OnUpdate();

        public void Begin()
        {
            // The subclass hook runs before listeners are told, so a step that completes inside
            // OnBegin raises OnStepComplete before OnBeginStep.
            OnBegin();
            OnBeginStep?.Invoke();
        }

        public void End()
        {
            OnEnd();
            OnEndStep?.Invoke();
        }

        public void CompleteStep()
        {
            OnStepComplete?.Invoke();
        }

        public void Update()
        {
            OnUpdate();
            OnUpdateStep?.Invoke();
        }
    }
}
