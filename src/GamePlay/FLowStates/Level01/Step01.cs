/*
 * A level step that reports completion from inside OnBegin, so it ends as soon as it starts.
 */
namespace GamePlay.FLowStates.Level01
{
    public class Step01 : StepBase
    {
        protected override void OnBegin()
        {
            CompleteStep();
        }

        protected override void OnEnd()
        {
        }

        protected override void OnUpdate()
        {
        }
    }
}
