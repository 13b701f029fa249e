/*
 * Unit tests that drive the framework's real event hub, lazy singleton, state machine,
 * serializable dictionary, extension helpers and tween helpers, and assert on what they record.
 * EventCenter and Singleton keep static state. The tween tests advance the shared frame loop
 * through EngineHost.RunFrame. The assembly attribute below turns off parallel test runs so that
 * tests touching this shared state cannot interleave.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonFramework.Runtime;
using CommonFramework.Runtime.FiniteStateMachine;
using CommonFramework.Runtime.Serialization;
using DG.Tweening;
using Runtime.Common.Extensions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public class CommonFrameworkTests
    {
        /// <summary>
        /// The Type of this class is the event key in the EventCenter tests.
        /// </summary>
        private class Payload { public int Value; }

        [Fact]
        public void EventCenter_ListensTriggersAndStopsByPayloadType()
        {
            // The listener table is static, so any listeners left by earlier tests are removed
            // first.
            EventCenter.ClearEvents();
            var seen = new List<int>();
            Action<Payload> listener = p => seen.Add(p.Value);
            EventCenter.StartListenToEvent(listener);
            EventCenter.TriggerEvent(new Payload { Value = 1 });
            EventCenter.StopListenToEvent(listener);
            EventCenter.TriggerEvent(new Payload { Value = 2 });
            EventCenter.StartListenToEvent(listener);
            EventCenter.ClearEvents();
            EventCenter.TriggerEvent(new Payload { Value = 3 });
            // Only the first trigger reaches the listener: the second comes after
            // StopListenToEvent, and the third comes after ClearEvents dropped the listener that
            // had been added again.
            Assert.Equal(new[] { 1 }, seen);
        }

        [Fact]
        public void EventCenter_KeepsDuplicatesAndSharesOneTableWithTypeKeyedCalls()
        {
            EventCenter.ClearEvents();
            var seen = new List<object>();
            Action<object> byType = o => seen.Add(o);
            EventCenter.StartListenToEvent(byType, typeof(Payload));
            // The same delegate added twice is kept twice, so one trigger calls it two times.
            EventCenter.StartListenToEvent(byType, typeof(Payload));
            var payload = new Payload();
            EventCenter.TriggerEvent(payload, typeof(Payload));
            Assert.Equal(2, seen.Count);
            // Stop removes one of the two copies, so the next trigger adds a single entry and the
            // count becomes 3.
            EventCenter.StopListenToEvent(byType, typeof(Payload));
            EventCenter.TriggerEvent((object)payload, typeof(Payload));
            Assert.Equal(3, seen.Count);
            // The generic trigger reads the same list.
            EventCenter.TriggerEvent(payload);
            Assert.Equal(4, seen.Count);
            // The same holds for a value type, whose payload arrives boxed.
            EventCenter.StartListenToEvent(byType, typeof(int));
            // TriggerEvent(5) is keyed on int and so matches the typeof(int) registration.
            EventCenter.TriggerEvent(5);
            Assert.Equal(5, seen.Last());
            // Clearing afterwards leaves no listeners behind for later tests.
            EventCenter.ClearEvents();
        }

        /// <summary>
        /// The constructor is private, so the test shows that Singleton can build a type with no
        /// public constructor.
        /// </summary>
        private class Service { private Service() { } }

        [Fact]
        public void Singleton_CreatesOnFirstReadAndDestroyForgetsIt()
        {
            var first = Singleton<Service>.Instance;
            Assert.Same(first, Singleton<Service>.Instance);
            // Destroy is called on a new Singleton object, yet the next Instance read gives a
            // different object, so the instance is held statically rather than per wrapper.
            new Singleton<Service>().Destroy();
            Assert.NotSame(first, Singleton<Service>.Instance);
        }

        private class LoggingState : IState
        {
            private readonly string name;
            private readonly List<string> log;

            public LoggingState(string name, List<string> log)
            {
                this.name = name;
                this.log = log;
            }

            public void OnStateEnter() => log.Add(name + " enter");
            public void OnStateExit() => log.Add(name + " exit");
            public void OnStateUpdate() => log.Add(name + " update");
        }

        [Fact]
        public void StateMachine_ExitsOldEntersNewAndUpdatesCurrent()
        {
            var log = new List<string>();
            var machine = new StateMachine();
            // Updating before any state is set must not throw, and it logs nothing.
            machine.OnMachineUpdate();
            machine.ChangeState(new LoggingState("a", log));
            machine.ChangeState(new LoggingState("b", log));
            machine.OnMachineUpdate();
            // The first ChangeState only enters a, the second exits a before entering b, and the
            // update reaches b alone.
            Assert.Equal(new[] { "a enter", "a exit", "b enter", "b update" }, log);
        }

        /// <summary>
        /// Reads a non-public instance field by name through reflection; a wrong name makes
        /// GetField return null and GetValue throw.
        /// </summary>
        private static List<T> Field<T>(object o, string name) =>
            (List<T>)o.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(o);

        [Fact]
        public void SerializeDictionary_MirrorsIntoListsAndRebuilds()
        {
            var dict = new SerializeDictionary<string, string>(new Dictionary<string, string> { ["a"] = "1", ["b"] = "2" });
            // OnBeforeSerialize must copy the keys into the private list in the order a, b.
            dict.OnBeforeSerialize();
            Assert.Equal(new[] { "a", "b" }, Field<string>(dict, "keys"));
            // After Clear, OnAfterDeserialize has to refill the dictionary from the lists, so b
            // maps to 2 again.
            dict.Clear();
            dict.OnAfterDeserialize();
            Assert.Equal("2", dict["b"]);
        }

        [Fact]
        public void SerializeDictionary_DropsNullPairsAndKeepsContentsOnUnevenLists()
        {
            var dict = new SerializeDictionary<string, string>(new Dictionary<string, string> { ["a"] = "1" });
            dict.OnBeforeSerialize();
            // Appends a pair whose value is null; deserializing must skip it and leave only a.
            Field<string>(dict, "keys").Add("b");
            Field<string>(dict, "values").Add(null);
            dict.OnAfterDeserialize();
            Assert.Equal(new[] { "a" }, dict.Keys);
            // The keys list now has one entry more than the values list; the test expects the
            // dictionary to stay as it is, so z, set directly, survives and neither b nor c
            // appears.
            Field<string>(dict, "keys").Add("c");
            dict["z"] = "9";
            dict.OnAfterDeserialize();
            Assert.Equal(new[] { "a", "z" }, dict.Keys.OrderBy(k => k));
        }

        [Fact]
        public void NativeExtensions_NumbersAndCollections()
        {
            // 1994 is M + CM + XC + IV; zero has no numeral and gives an empty string.
            Assert.Equal("MCMXCIV", 1994.ToRoman());
            Assert.Equal("", 0.ToRoman());
            // -4 counts as even, so negative numbers are handled.
            Assert.True((-4).IsEvenNumber());
            Assert.False(3.IsEvenNumber());
            var list = new List<string> { "a", "b" };
            Assert.True(list.IsIndexInRange(1));
            // Index 2 is past the end of a two-item list and gives null instead of throwing.
            Assert.Null(list.Get(2));
            Assert.Equal("b", list.Get(1));
            var items = Enumerable.Range(0, 10).ToList();
            // Ten items in chunks of four give 4, 4 and the 2 left over, and the enumerable, list
            // and array overloads must agree.
            Assert.Equal(new[] { 4, 4, 2 }, ((IEnumerable<int>)items).Split(4).Select(c => c.Count()));
            Assert.Equal(new[] { 4, 4, 2 }, items.Split(4).Select(c => c.Count));
            Assert.Equal(new[] { 4, 4, 2 }, items.ToArray().Split(4).Select(c => c.Length));
            // Both the 0x and # prefixes are accepted; in the eight-digit form the last pair is
            // alpha, so 40 hex gives 64.
            Assert.Equal(Color.green, "0x00FF00".ToColor());
            Assert.Equal(new Color32(255, 128, 0, 64), (Color32)"#FF800040".ToColor());
            Assert.Equal(DayOfWeek.Friday, "Friday".ToEnum<DayOfWeek>());
            // Parsing is case-sensitive: an unmatched name gives the enum default, Sunday, rather
            // than throwing.
            Assert.Equal(default(DayOfWeek), "friday".ToEnum<DayOfWeek>());
        }

        [Fact]
        public void NativeExtensions_ForEachWalksInclusiveIndexRanges()
        {
            var items = new[] { "a", "b", "c", "d", "e" };
            var forward = new List<string>();
            // Both index bounds are inclusive: 1 to 3 visits b, c and d, and a lone start index of
            // 4 runs to the end, giving e.
            items.ForEach((item, i) => forward.Add(item + i), 1, 3);
            items.ForEach(item => forward.Add(item), 4);
            Assert.Equal(new[] { "b1", "c2", "d3", "e" }, forward);
            var backward = new List<string>();
            // ReverseForEach walks down from the first bound to the second, both included.
            items.ReverseForEach((item, i) => backward.Add(item + i), 3, 1);
            items.ReverseForEach(item => backward.Add(item), 0);
            Assert.Equal(new[] { "d3", "c2", "b1", "a" }, backward);
            backward.Clear();
            // A start of -1 yields e first, so it stands for the last index, and the walk stops at
            // index 3.
            items.ReverseForEach(item => backward.Add(item), -1, 3);
            Assert.Equal(new[] { "e", "d" }, backward);
        }

        [Fact]
        public void DoTweenExtensions_OnRealTweens()
        {
            float value = 0;
            var tween = DOTween.To(() => value, x => value = x, 1f, 2f).SetEase(Ease.Linear).SetLoops(3);
            // 90 frames of 1/60 s make 1.5 s, three quarters of the first 2 s loop, so the linear
            // ease gives a value of 0.75.
            for (int i = 0; i < 90; i++) EngineHost.RunFrame(1 / 60f);
            Assert.True(tween.IsActivePlaying());
            // The remaining time covers all three loops: 3 × 2 − 1.5 = 4.5 s.
            Assert.InRange(tween.GetRemainingTime(), 4.49f, 4.51f);
            Assert.InRange(value, 0.74f, 0.76f);
            // TryKill succeeds on a playing tween; after that the tween is inactive with no time
            // left, and a second TryKill returns false.
            Assert.True(tween.TryKill());
            Assert.False(tween.IsActive());
            Assert.Equal(0, tween.GetRemainingTime());
            Assert.False(tween.TryKill());
            // A null tween counts as not playing rather than throwing.
            Assert.False(((Tween)null).IsActivePlaying());
        }

        [Fact]
        public void DoTweenExtensions_TryKillLeavesAPausedTweenAlive()
        {
            float value = 0;
            var tween = DOTween.To(() => value, x => value = x, 1f, 1f);
            tween.Pause();
            // TryKill refuses a paused tween, which stays active; the Kill below ends it so it is
            // not left active for later tests.
            Assert.False(tween.TryKill());
            Assert.True(tween.IsActive());
            tween.Kill();
        }
    }
}
