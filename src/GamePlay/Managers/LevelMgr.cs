/*
 * Runs a level as an ordered list of steps. StartLevel records the level and loads its scene, the
 * sceneLoaded handler begins the first step, and each step's completion callback moves on to the
 * next while Update ticks the current step every frame. DoNextStep is the one place that ends a
 * step, detaches its callbacks, and binds and begins the next one. The start and end of a level
 * are reported through OnLevelBegin, OnLevelEnd and OnLastLevelEnd.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonFramework.Runtime;
using GamePlay.FLowStates;
using GamePlay.FLowStates.Level01;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GamePlay.Managers
{
    public class LevelMgr : MonoSingleton<LevelMgr>
    {
        /// <summary>
        /// Created only in Init, so every member that reads CurLevelConfig, including Update, needs
        /// Init to have run first.
        /// </summary>
        private HashSet<LevelConfig> levelConfigs;

        public int CurLevelId { get; private set; }
        public LevelConfig CurLevelConfig
        {
            get
            {
                if (CurLevelId < 0 || CurLevelId >= levelConfigs.Count)
                    return null;
                // The level is chosen by its position in the set, not by LevelConfig.LevelId: the
                // single level is at 0 while its LevelId is 1.
                return levelConfigs.ElementAt(CurLevelId);
            }
        }
        public int CurStepIndex { get; private set; }

        public Action OnLevelBegin;
        public Action OnLevelEnd;
        public Action OnLastLevelEnd;

        public void Init()
        {
            CurLevelId = -1;

            levelConfigs = new HashSet<LevelConfig>();
            // LevelId is computed before the Add below, so with the set still empty it is 0 + 1 =
            // 1.
            LevelConfig level01 = new LevelConfig()
            {
                LevelSceneName = "Level01",
                LevelId = levelConfigs.Count + 1,
                Steps = new List<StepBase>()
                {
                    new Step01(), 
                    new Step02(),
                    new Step03(),
                    new Step04(),
                    new Step05(),
                    new Step06(),
                    new Step07(),
                    new Step08(),
                    new Step09(),
                    new Step10(),
                    new Step11(),
                    new Step12(),
                    new Step13(),
                    new Step14(),
                    new Step15(),
                    new Step16(),
                }
            };
            levelConfigs.Add(level01);
            // The first step starts from this scene-load handler, so it must be subscribed before
            // StartLevel is called.
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        protected override void OnDestroyInstance()
        {
            base.OnDestroyInstance();
            SceneManager.sceneLoaded -= OnSceneLoaded;
        }

        public void EnterNextLevel()
        {
            // From the starting value of -1 this starts level 0; after the last level it does
            // nothing.
            var nextLevel = CurLevelId + 1;
            if (nextLevel >= 0 && nextLevel < levelConfigs.Count)
            {
                StartLevel(nextLevel);
            }
        }

        public void StartLevel(int levelId)
        {
            if (levelId >= 0 && levelId < levelConfigs.Count)
            {
                CurLevelId = levelId;
                // -1 means no step is running yet; DoNextStep moves it to 0 once the scene has
                // loaded.
                CurStepIndex = -1;
                SceneManager.LoadSceneAsync(CurLevelConfig.LevelSceneName);
            }
        }
        
        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (CurLevelConfig == null)
                return;
            if (CurLevelConfig.LevelSceneName == scene.name)
            {
                DoNextStep();
            }
        }
        
        private void DoNextStep()
        {
            if (CurLevelConfig == null)
                return;

            if (CurStepIndex >= 0 && CurStepIndex < CurLevelConfig.Steps.Count)
            {
                // The callbacks are cleared after End returns, so any later call from the finished
                // step has no handler here.
                CurLevelConfig.Steps[CurStepIndex].End();

                CurLevelConfig.Steps[CurStepIndex].OnBeginStep = null;
                CurLevelConfig.Steps[CurStepIndex].OnEndStep = null;
                CurLevelConfig.Steps[CurStepIndex].OnUpdateStep = null;
                CurLevelConfig.Steps[CurStepIndex].OnStepComplete = null;
            }

            CurStepIndex += 1;
            // Once the index reaches the step count, 16 here, no step begins and Update stops
            // ticking steps.
            if (CurStepIndex < CurLevelConfig.Steps.Count)
            {
                // Copying into a local fixes the index that each lambda reports at the moment it
                // is bound.
                int stepIndex = CurStepIndex;
                CurLevelConfig.Steps[CurStepIndex].OnBeginStep = () => OnBeginLevelStep(stepIndex);
                CurLevelConfig.Steps[CurStepIndex].OnEndStep = () => OnEndLevelStep(stepIndex);
                CurLevelConfig.Steps[CurStepIndex].OnStepComplete = () => OnLevelStepComplete(stepIndex);
                CurLevelConfig.Steps[CurStepIndex].OnUpdateStep = () => OnUpdateLevelStep(stepIndex);
                CurLevelConfig.Steps[CurStepIndex].Begin();
            }
        }

        private void OnBeginLevelStep(int stepIndex)
        {
            if (stepIndex == 0)
            {
                OnLevelBegin?.Invoke();
            }
        }

        private void OnEndLevelStep(int stepIndex)
        {
        }

        /// <summary>
        /// Completing a step advances the level; the last step is ended like the others, then
        /// raises level end, or last-level end for the final level.
        /// </summary>
        private void OnLevelStepComplete(int stepIndex)
        {
            // For the last step, index 15 of 16, DoNextStep ends it and moves the index to 16
            // before any end event. With one configured level, CurLevelId is 0, which equals Count
            // - 1, so OnLastLevelEnd is raised and OnLevelEnd is not.
            if (stepIndex == CurLevelConfig.Steps.Count - 1)
            {
                DoNextStep();
                if (CurLevelId == levelConfigs.Count - 1)
                {
                    OnLastLevelEnd?.Invoke();
                    return;
                }

                OnLevelEnd?.Invoke();
            }
            else
            {
                DoNextStep();
            }
        }

        private void OnUpdateLevelStep(int stepIndex)
        {
        }

        private void Update()
        {
            if (CurLevelConfig == null)
                return;
            if (CurStepIndex < 0 || CurStepIndex >= CurLevelConfig.Steps.Count)
                return;
            
            CurLevelConfig.Steps[CurStepIndex].Update();
        }
    }
}
