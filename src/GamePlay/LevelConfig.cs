/*
 * Data for one level: its scene name, a numeric id and its list of steps.
 */
using System.Collections.Generic;
using GamePlay.FLowStates;

namespace GamePlay
{
    public class LevelConfig
    {
        public string LevelSceneName;
        public int LevelId;
        public List<StepBase> Steps;
    }
}
