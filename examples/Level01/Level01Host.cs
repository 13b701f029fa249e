using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using CommonFramework.Runtime.FiniteStateMachine;
using GamePlay;
using GamePlay.FLowStates;
using GamePlay.Managers;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Examples.Level01
{
    /// <summary>
    /// Does the engine's part for Level01: the boot scene wakes GameStart, frames run at 60 a
    /// second, and typed commands press and release the mouse.
    /// </summary>
    public class Level01Host
    {
        public const float FrameTime = 1f / 60f;

        private Dictionary<GameObject, bool> shown = new Dictionary<GameObject, bool>();
        private Dictionary<TMP_Text, string> texts = new Dictionary<TMP_Text, string>();

        /// <summary>
        /// Starts the game afresh: the boot scene loads, GameStart wakes and loads "Level01".
        /// </summary>
        public Level01Host()
        {
            EngineHost.Reset();
            EngineHost.RegisterScene("Boot", () => new GameObject("GameStart").AddComponent<GameStart>());
            EngineHost.RegisterScene(Level01Scene.Name, Level01Scene.Build);
            SceneManager.LoadSceneAsync("Boot");
            Frames(2);
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++) EngineHost.RunFrame(FrameTime);
        }

        public void Wait(float seconds) => Frames((int)Math.Round(seconds / FrameTime));

        /// <summary>
        /// A press and a release over a screen point, a frame each.
        /// </summary>
        public void Click(Vector2 screenPoint)
        {
            EngineHost.SetMouse(screenPoint, true);
            Frames(1);
            EngineHost.SetMouse(screenPoint, false);
            Frames(1);
        }

        /// <summary>
        /// Clicks the middle of a shown object; false when none by that name is shown.
        /// </summary>
        public bool Click(string name)
        {
            var target = GameObject.Find(name);
            var camera = GameObject.Find("MainCamera")?.GetComponent<Camera>();
            if (!target || !camera) return false;
            Click(camera.WorldToScreenPoint(target.transform.position));
            return true;
        }

        /// <summary>
        /// The flow state: AllLevelClearState, or the level's current step.
        /// </summary>
        public string FlowState()
        {
            var machine = GameMgr.Instance.StateMachine;
            var state = typeof(StateMachine).GetField("currentState", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(machine);
            if (state is AllLevelClearState) return nameof(AllLevelClearState);
            var level = LevelMgr.Instance;
            var step = level.CurLevelConfig?.Steps.ElementAtOrDefault(level.CurStepIndex);
            return step == null ? state?.GetType().Name ?? "none" : $"step {level.CurStepIndex} {step.GetType().Name}";
        }

        /// <summary>
        /// Objects shown or hidden and texts changed since the last call.
        /// </summary>
        public List<string> Changes()
        {
            var nowShown = UnityEngine.Object.FindObjectsOfType<Transform>(true).ToDictionary(t => t.gameObject, t => t.gameObject.activeInHierarchy);
            var nowTexts = UnityEngine.Object.FindObjectsOfType<TMP_Text>(true).ToDictionary(t => t, t => t.text);
            var changes = new List<string>();
            var appeared = nowShown.Where(kv => kv.Value && !(shown.TryGetValue(kv.Key, out var was) && was)).Select(kv => kv.Key.name).ToList();
            var gone = shown.Where(kv => kv.Value && !(nowShown.TryGetValue(kv.Key, out var now) && now)).Select(kv => kv.Key.name).ToList();
            if (appeared.Count > 0) changes.Add("shown: " + string.Join(", ", appeared));
            if (gone.Count > 0) changes.Add("hidden: " + string.Join(", ", gone));
            foreach (var (text, value) in nowTexts)
                if (!texts.TryGetValue(text, out var old) || old != value) changes.Add($"text {text.name}: \"{value}\"");
            shown = nowShown;
            texts = nowTexts;
            return changes;
        }

        /// <summary>
        /// Runs one command: click NAME, click X Y or wait SECONDS. Returns what it printed.
        /// </summary>
        public string Execute(string line)
        {
            var words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return "";
            string problem = null;
            if (words[0] == "click" && words.Length == 3
                && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var x)
                && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out var y))
                Click(new Vector2(x, y));
            else if (words[0] == "click" && words.Length == 2)
                problem = Click(words[1]) ? null : $"no shown object named {words[1]}";
            else if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
                Wait(seconds);
            else
                problem = "unknown command; use: click NAME | click X Y | wait SECONDS";
            var output = new List<string> { "> " + string.Join(' ', words) };
            if (problem != null) output.Add("  " + problem);
            output.Add("  flow: " + FlowState());
            output.AddRange(Changes().Select(c => "  " + c));
            return string.Join(Environment.NewLine, output);
        }
    }
}
