using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using EduUtils.Visual.FadeScreen;
using Xunit;

/// <summary>The rules of the framework (src/EduUtils) and Kangaroo that the games rest on.</summary>
public class FrameworkTests
{
    static void Start()
    {
        // Out is replaced after Reset, so whatever Reset does to it, each test writes to its own
        // empty StringWriter.
        Engine.Reset();
        Engine.Out = new StringWriter();
    }

    static void Run(float seconds)
    {
        // Seconds are rounded to whole frames of Engine.FrameDelta; less than half a frame runs
        // none.
        for (int i = (int)Math.Round(seconds / Engine.FrameDelta); i > 0; i--)
            Engine.Step();
    }

    // A sequence with n children c0..c(n-1), its object active or not.
    static T Seq<T>(string name, int n, bool active = true) where T : ObjectSequence
    {
        GameObject go = new GameObject(name);
        // The object is made active or inactive before the component is added, so for an inactive
        // one, state such as the index can be set before it wakes (see IndexSetBeforeAwake).
        go.SetActive(active);
        T s = go.AddComponent<T>();
        for (int i = 0; i < n; i++)
            new GameObject("c" + i).transform.SetParent(go.transform);
        return s;
    }

    /// <summary>
    /// Names of the children that are active themselves, joined by commas, so a sequence showing
    /// its third child gives "c2".
    /// </summary>
    static string Shown(ObjectSequence s) => string.Join(",", s.children.Where(c => c.activeSelf).Select(c => c.name));

    public class RandomizerTests
    {
        [Fact]
        public void BothPools_DrawExactlyTheirBounds()
        {
            Start();
            // An array of four gives indices 0..3 and the range 3..7 includes both ends; draws are
            // sorted because their order is random.
            var fromArray = new Randomizer(new string[4]);
            var fromRange = new Randomizer(3, 7);
            Assert.Equal(new[] { 0, 1, 2, 3 }, Enumerable.Range(0, 4).Select(_ => fromArray.getRandom()).OrderBy(n => n));
            Assert.Equal(new[] { 3, 4, 5, 6, 7 }, Enumerable.Range(0, 5).Select(_ => fromRange.getRandom()).OrderBy(n => n));
        }

        [Fact]
        public void EachNumberOnce_UntilReset()
        {
            Start();
            var r = new Randomizer(1, 3);
            // Three draws from 1..3 must all differ, emptying the pool; Reset refills it to three.
            Assert.Equal(3, new[] { r.getRandom(), r.getRandom(), r.getRandom() }.Distinct().Count());
            Assert.False(r.randomRule.hasNumbersLeft());
            r.randomRule.Reset();
            Assert.Equal(3, r.randomRule.getNumbersLeft());
        }

        [Fact]
        public void GetRandomFalse_BlocksNothing()
        {
            Start();
            var r = new Randomizer(0, 1);
            for (int i = 0; i < 10; i++)
                r.getRandom(false);
            // Draws with false leave the pool whole, so ten draws from 0..1 still leave both
            // numbers.
            Assert.Equal(2, r.randomRule.getNumbersLeft());
        }

        [Fact]
        public void AddBlock_LeavesOnlyTheOthers()
        {
            Start();
            var r = new Randomizer(0, 4);
            for (int n = 0; n < 4; n++)
                r.randomRule.addBlock(n);
            // Blocking 0 to 3 in 0..4 leaves only 4, which the next draw must return.
            Assert.Equal(1, r.randomRule.getNumbersLeft());
            Assert.Equal(4, r.getRandom(false));
        }

        [Fact]
        public void GetLastBlock_IsTheLastDraw()
        {
            Start();
            var r = new Randomizer(0, 9);
            r.getRandom();
            int last = r.getRandom();
            Assert.Equal(last, r.randomRule.getLastBlock());
        }

        [Fact]
        public void WhenEmpty_RefillRestarts_ElseThrows()
        {
            Start();
            // The third argument true lets an empty pool refill: the third draw restarts it with
            // both numbers and takes one, leaving one; without it the third draw throws.
            var refill = new Randomizer(0, 1, true);
            var strict = new Randomizer(0, 1);
            for (int i = 0; i < 2; i++)
            {
                refill.getRandom();
                strict.getRandom();
            }
            Assert.InRange(refill.getRandom(), 0, 1);
            Assert.Equal(1, refill.randomRule.getNumbersLeft());
            Assert.ThrowsAny<Exception>(() => strict.getRandom());
        }
    }

    public class BadAnswerTests
    {
        class Game : GenericMainGameScript<int> { }

        static Game Make()
        {
            Start();
            return new GameObject("game").AddComponent<Game>();
        }

        [Fact]
        public void Unique_UntilRegistered()
        {
            Game g = Make();
            g.RegisterBadAnswer(3);
            Assert.False(g.IsUniqueBadAnswer(3));
            Assert.True(g.IsUniqueBadAnswer(4));
        }

        [Fact]
        public void Register_TrueTheFirstTimeOnly()
        {
            Game g = Make();
            // Register reports true only the first time a value is seen, so a repeated wrong
            // answer is registered once.
            Assert.True(g.RegisterBadAnswer(3));
            Assert.False(g.RegisterBadAnswer(3));
        }

        [Fact]
        public void Reset_ForgetsEveryAnswer()
        {
            Game g = Make();
            g.RegisterBadAnswer(3);
            g.ResetBadAnswers();
            Assert.True(g.IsUniqueBadAnswer(3));
        }
    }

    public class ObjectSequenceTests
    {
        [Fact]
        public void OnlyTheCurrentChild_IsActive()
        {
            Start();
            var s = Seq<ObjectSequence>("s", 3);
            Assert.Equal("c0", Shown(s));
            // Only the child at the current index is active, starting from c0.
            s.setCurrentChildIndex(2);
            Assert.Equal("c2", Shown(s));
            Assert.Equal("c2", s.CurrentChild.name);
        }

        [Fact]
        public void SettingTheIndex_RaisesCurrentChildChanged()
        {
            Start();
            var s = Seq<ObjectSequence>("s", 3);
            var seen = new List<(ObjectSequence, uint)>();
            s.CurrentChildChanged += (t, i) => seen.Add((t, i));
            s.setCurrentChildIndex(1);
            // The int and uint setters both raise the event, with the sequence and the new index,
            // in call order.
            s.setCurrentChildIndex(2u);
            Assert.Equal(new[] { (s, 1u), (s, 2u) }, seen);
        }

        [Fact]
        public void IndexSetBeforeAwake_Holds()
        {
            Start();
            var cell = Seq<RockCell>("cell_0", 3, false);
            // The index set while the object is inactive must survive activation and the frames
            // after it, instead of going back to 0.
            cell.setCurrentChildIndex(1);
            cell.gameObject.SetActive(true);
            Run(0.04f);
            Assert.Equal(1u, cell.CurrentChildIndex);
            Assert.Equal("c1", Shown(cell));
        }

        [Fact]
        public void ACopy_UsesItsOwnChildren()
        {
            Start();
            var s = Seq<ObjectSequence>("s", 3);
            s.setCurrentChildIndex(1);
            // The copy must point at its own cloned children: setting its index leaves the
            // original still showing c1.
            var copy = UnityEngine.Object.Instantiate(s);
            copy.setCurrentChildIndex(2);
            Assert.Same(copy.transform, copy.CurrentChild.transform.parent);
            Assert.Equal("c1", Shown(s));
            Assert.Equal("c2", Shown(copy));
        }
    }

    public class MouseTests
    {
        static List<string> seen = new List<string>();

        // A camera, boxes a at x=0 and b at x=5 that log their mouse events, the pointer at x=9.
        static void Scene()
        {
            Start();
            seen.Clear();
            GameObject cam = new GameObject("cam");
            cam.AddComponent<Camera>();
            cam.AddComponent<EDUCam>();
            foreach (var (name, x) in new[] { ("a", 0f), ("b", 5f) })
            {
                GameObject go = new GameObject(name);
                go.transform.position = new Vector3(x, 0, 0);
                go.AddComponent<BoxCollider2D>();
                go.AddComponent<MouseEventSystem>().MouseEvent += (t, e) => seen.Add(t.name + " " + e);
            }
            Input.mousePosition = new Vector3(9, 0, 0);
            // One frame with the pointer over nothing lets start-up run before any test frame,
            // with nothing logged.
            Engine.Step();
        }

        /// <summary>
        /// Moves the pointer, optionally presses or releases the button, then runs one frame, so
        /// each call is one input state.
        /// </summary>
        static void Frame(float x, bool? button = null)
        {
            Input.mousePosition = new Vector3(x, 0, 0);
            if (button.HasValue)
                Input.SetMouseButton(button.Value);
            Engine.Step();
        }

        [Fact]
        public void PressAndRelease_OnTheObjectUnderThePointer()
        {
            Scene();
            Frame(5, true);
            Frame(5, false);
            // Press and release over b give DOWN, UP and then CLICK, in that order.
            Assert.Equal(new[] { "b DOWN", "b UP", "b CLICK" }, seen);
        }

        [Fact]
        public void ReleasedOverAnother_NoClick()
        {
            Scene();
            Frame(0, true);
            Frame(5, false);
            // A press over a and a release over b give each its own event but no CLICK anywhere.
            Assert.Equal(new[] { "a DOWN", "b UP" }, seen);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void EnterOverExit_OnlyWithCaptureOn(bool capture)
        {
            Scene();
            // Enter, over and exit are reported only with captureMouseMouveEvents on; the first
            // frame over b gives ENTER, the second OVER, and moving to x=9 gives EXIT.
            MouseEventProccessor.Instance.captureMouseMouveEvents = capture;
            Frame(5);
            Frame(5);
            Frame(9);
            Assert.Equal(capture ? new[] { "b ENTER", "b OVER", "b EXIT" } : new string[0], seen);
        }
    }

    [Fact]
    public void ParticleSystemCleaner_RaisesDoneOnce_ThenDestroysItsObject()
    {
        Start();
        GameObject go = new GameObject("fx");
        // ParticleSystem's OnEnable fixes its end time from duration, so the object is activated
        // only after duration is 0.5.
        go.SetActive(false);
        go.AddComponent<ParticleSystem>().duration = 0.5f;
        int done = 0;
        go.AddComponent<ParticleSystemCleaner>().ParticleSystemDone += t => done++;
        go.SetActive(true);
        // Not done at 0.4 s, before the 0.5 s duration; done once by 0.8 s, and go == null then
        // shows the object was destroyed.
        Run(0.4f);
        Assert.Equal(0, done);
        Run(0.4f);
        Assert.Equal(1, done);
        Assert.True(go == null);
    }

    [Fact]
    public void FadeScreen_VisibleAfterTheFade_InvisibleAfterFadeHoldFade()
    {
        Start();
        FadeScreen f = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "UI");
        var seen = new List<FadeState>();
        f.FadeEvent += (t, s) => seen.Add(s);
        // Fade in over 0.5 s, hold 1 s, fade out: VISIBLE is expected between 0.4 and 0.6 s,
        // INVISIBLE between 1.9 and 2.1 s, around 0.5 + 1 + 0.5 = 2.
        f.FadeInOut(0.5f, 1f);
        Run(0.4f);
        Assert.Empty(seen);
        Run(0.2f);
        Assert.Equal(new[] { FadeState.VISIBLE }, seen);
        Run(1.3f);
        Assert.Single(seen);
        Run(0.2f);
        Assert.Equal(new[] { FadeState.VISIBLE, FadeState.INVISIBLE }, seen);
    }

    public class SoundTests
    {
        static SoundClip Add(string name, string layer, float seconds = 0.5f)
            => SoundManager.getInstance().addSound(AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false), layer);

        static SoundManager Make()
        {
            Start();
            // reset() forgets every layer (Reset_StopsAndForgetsEverySound checks this), so sounds
            // from earlier tests cannot be found.
            SoundManager.reset();
            return SoundManager.getInstance();
        }

        [Fact]
        public void SoundsAreFound_ByLayerAndName()
        {
            SoundManager m = Make();
            SoundClip good = Add("good", "fx");
            Add("song", "music");
            Assert.Same(good, m.getLayerByName("fx").getSoundByName("good"));
            Assert.Null(m.getLayerByName("music").getSoundByName("good"));
        }

        [Fact]
        public void IsPlaying_ForTheClipsLength()
        {
            SoundManager m = Make();
            SoundClip good = Add("good", "fx");
            m.Play(good);
            // A 0.5 s clip is playing at 0.4 s and over at 0.6 s.
            Run(0.4f);
            Assert.True(m.IsPlaying(good));
            Run(0.2f);
            Assert.False(m.IsPlaying(good));
        }

        [Fact]
        public void StopAll_StopsEverySound()
        {
            SoundManager m = Make();
            SoundClip a = Add("a", "fx"), b = Add("b", "music");
            a.Play();
            b.Play();
            m.StopAll();
            Assert.False(m.IsPlaying(a) || m.IsPlaying(b));
        }

        [Fact]
        public void Reset_StopsAndForgetsEverySound()
        {
            Make();
            // A 5 s clip is still far from its end, so its not playing after reset shows reset
            // stopped it.
            SoundClip a = Add("a", "fx", 5);
            a.Play();
            SoundManager.reset();
            SoundManager m = SoundManager.getInstance();
            Assert.Null(m.getLayerByName("fx"));
            Assert.False(m.IsPlaying(a));
        }
    }

    public class GridTests
    {
        // 2 columns of 3 cells; cell x,y named cell_y.
        static RockGrid Make()
        {
            Start();
            RockGrid g = new GameObject("grid").AddComponent<RockGrid>();
            g.columns = new RockCellArray[2];
            for (int x = 0; x < 2; x++)
            {
                g.columns[x] = new RockCellArray(3);
                for (int y = 0; y < 3; y++)
                    g.columns[x][y] = Seq<RockCell>("cell_" + y, 2);
            }
            return g;
        }

        [Fact]
        public void Neighbours_AboveIsOneRowUp()
        {
            RockGrid g = Make();
            var p = new GridPoint(0, 1);
            // Row 0 is the top and x picks the column: above (0,1) is (0,0), below is (0,2), right
            // of it is (1,1).
            Assert.Same(g[0][0], g.getAbove(p));
            Assert.Same(g[0][2], g.getBelow(p));
            Assert.Same(g[1][1], g.getToRight(p));
            Assert.Same(g[0][1], g.getToLeft(new GridPoint(1, 1)));
        }

        [Fact]
        public void OffTheGrid_IsNull()
        {
            RockGrid g = Make();
            // Each edge gives null rather than throwing or wrapping.
            Assert.Null(g.getAbove(new GridPoint(0, 0)));
            Assert.Null(g.getBelow(new GridPoint(0, 2)));
            Assert.Null(g.getToLeft(new GridPoint(0, 1)));
            Assert.Null(g.getToRight(new GridPoint(1, 1)));
        }

        [Fact]
        public void PositionOfACell()
        {
            RockGrid g = Make();
            GridPoint p = g.getPositionOfDirectChild(g[1][2]);
            Assert.Equal((1, 2), (p.x, p.y));
        }
    }

    public class KangarooTests
    {
        static int done;

        // A kangaroo whose variant child holds the head sequence (plain, photo).
        static Kangaroo Make()
        {
            Start();
            done = 0;
            var body = Seq<ObjectSequence>("kangaroo", 1);
            Seq<ObjectSequence>("head", 2).transform.SetParent(body.children[0].transform);
            Kangaroo k = body.gameObject.AddComponent<Kangaroo>();
            k.SimulationDone += () => done++;
            // One frame lets the new Kangaroo start up before Show is called.
            Engine.Step();
            k.Show(1f);
            return k;
        }

        [Fact]
        public void Show_Active_ThenInPosition_ThenSimulationDone()
        {
            Kangaroo k = Make();
            // Timeline from Show(1f): active but still rising at 0.1 s; in place at y=1 by 0.5 s;
            // out of place again by 1.45 s with no SimulationDone; done once by 1.85 s, inactive
            // and back at y=0.
            Run(0.1f);
            Assert.True(k.isActive);
            Assert.False(k.isInCorrectPosition);
            Run(0.4f);
            Assert.True(k.isInCorrectPosition);
            Assert.Equal(1f, k.transform.localPosition.y, 3);
            Run(0.95f);
            Assert.False(k.isInCorrectPosition);
            Assert.Equal(0, done);
            Run(0.4f);
            Assert.Equal(1, done);
            Assert.False(k.isActive);
            Assert.Equal(0f, k.transform.localPosition.y, 3);
        }

        [Fact]
        public void DoKill_StopsIt_WithoutSimulationDone()
        {
            Kangaroo k = Make();
            Run(0.5f);
            // Killed while in place at 0.5 s: three seconds later it is back at y=0, inactive and
            // out of place, and SimulationDone never fired.
            k.DoKill();
            Run(3f);
            Assert.False(k.isActive || k.isInCorrectPosition);
            Assert.Equal(0f, k.transform.localPosition.y, 3);
            Assert.Equal(0, done);
        }
    }
}
