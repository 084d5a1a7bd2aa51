/*
 * Drives the demo's SillyLine directly, outside the game loop. Demo builds the line and a render
 * of it at rest, Stick turns a stick position into light angle and shadow distance, and each test
 * sets a state or calls a method, counts Update calls and compares state and pixels with that rest
 * render.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace SillyText.Tests
{
    /// <summary>
    /// The demo's line, driven by the calls that SillyTextGame.Update makes for each pad input.
    /// </summary>
    public class SillyLineTests
    {
        /// <summary>
        /// An opaque grey that no face or edge colour of the line shares, so counting it counts
        /// shadow pixels only.
        /// </summary>
        static readonly Color shadowGrey = new Color(120, 120, 120, 255);

        /// <summary>
        /// Stick(0, 0) sets a shadow distance of 0 before the rest render, so the render handed to
        /// body holds no shadow pixels.
        /// </summary>
        static void Demo(Action<SillyTextGame, SillyLine, Color[]> body)
        {
            Screen.With<SillyTextGame>(game =>
            {
                SpriteFont font = game.Content.Load<SpriteFont>("SillyFont");
                SillyLine line = new SillyLine("JUMPINGLETTERS", new Vector2(30f, 300f), new[] { Color.Red, Color.Blue, Color.Green },
                    new[] { Color.Black }, new[] { shadowGrey }, font, font.MeasureString("n").X);
                Stick(line, 0, 0);
                body(game, line, Screen.Render(game, line.Draw));
            });
        }

        /// <summary>
        /// Y is negated because screen rows grow downward, and the distance is the stick's length
        /// times 100: Stick(1, 0) gives angle 0 and distance 100, and Stick(0, 1) gives angle -π/2
        /// and distance 100.
        /// </summary>
        static void Stick(SillyLine line, float x, float y)
        {
            line.LightAngle = (float)Math.Atan2(-y, (double)x);
            line.ShadowDistance = (float)Math.Sqrt(x * x + y * y) * 100f;
        }

        static void Update(SillyLine line, int times)
        {
            for (int i = 0; i < times; i++) line.Update();
        }

        /// <summary>
        /// Pixel-for-pixel equality, so a letter one pixel off its home counts as moved.
        /// </summary>
        static bool Same(Color[] a, Color[] b)
        {
            return a.SequenceEqual(b);
        }

        [Fact]
        public void LeftStickMovesTheShadow()
        {
            Demo((game, line, rest) =>
            {
                Func<Color, bool> shadow = c => c == shadowGrey;
                Assert.Equal(0, Screen.Count(rest, shadow));
                Stick(line, 1, 0);
                // Counts only columns from the line's right end at 30 + Width onward, so the
                // shadow must lie right of the letters.
                Assert.True(Screen.Count(Screen.Render(game, line.Draw), shadow, (int)(30 + line.Width)) > 100);
                Stick(line, 0, 1);
                // Rows 0 to 290 lie above the line's top at 300, so an upward stick casts the
                // shadow upward.
                Assert.True(Screen.Count(Screen.Render(game, line.Draw), shadow, 0, 0, Screen.Width - 1, 290) > 100);
            });
        }

        [Fact]
        public void LeftShoulderSetsTheLettersWandering()
        {
            Demo((game, line, rest) =>
            {
                line.WanderState = SillyWord.WanderStates.wandering;
                Update(line, 60);
                Assert.Equal(SillyWord.WanderStates.wandering, line.WanderState);
                Assert.False(Same(rest, Screen.Render(game, line.Draw)));
            });
        }

        [Fact]
        public void YSendsWanderersHomeWhereTheyStop()
        {
            Demo((game, line, rest) =>
            {
                line.WanderState = SillyWord.WanderStates.wandering;
                Update(line, 60);
                line.WanderState = SillyWord.WanderStates.returning;
                // Returning has no fixed length, so this loops until the state reads off; the
                // million-update cap only keeps a failure from hanging.
                for (int i = 0; i < 1000000 && line.WanderState != SillyWord.WanderStates.off; i++) line.Update();
                Assert.Equal(SillyWord.WanderStates.off, line.WanderState);
                Assert.True(Same(rest, Screen.Render(game, line.Draw)));
            });
        }

        [Fact]
        public void XGlidesTheLettersBackInOneToTwoHundredUpdates()
        {
            Demo((game, line, rest) =>
            {
                line.WanderState = SillyWord.WanderStates.wandering;
                Update(line, 60);
                line.returnToPosition(100, 200);
                // Still wandering after 99 updates and off by update 201, exactly home.
                Update(line, 99);
                Assert.Equal(SillyWord.WanderStates.wandering, line.WanderState);
                Update(line, 102);
                Assert.Equal(SillyWord.WanderStates.off, line.WanderState);
                Assert.True(Same(rest, Screen.Render(game, line.Draw)));
                // At home there is nothing to return from, and a later wander is not cut short.
                line.returnToPosition(100, 200);
                line.WanderState = SillyWord.WanderStates.wandering;
                Update(line, 300);
                Assert.Equal(SillyWord.WanderStates.wandering, line.WanderState);
            });
        }

        [Fact]
        public void RightShoulderTwizzlesTheLetters()
        {
            Demo((game, line, rest) =>
            {
                line.StartTwizzle();
                Update(line, 60);
                Assert.Equal(SillyWord.TwizzleStates.twizzling, line.TwizzleState);
                Assert.False(Same(rest, Screen.Render(game, line.Draw)));
            });
        }

        [Fact]
        public void AAndBStraightenTheLettersInOneToTwoHundredUpdates()
        {
            Demo((game, line, rest) =>
            {
                line.StartTwizzle();
                Update(line, 60);
                line.Straighten(100, 200);
                // Straighten sets the twizzle state to off at once, yet the letters keep turning
                // back: after 50 updates they differ from rest, after 201 they match.
                Assert.Equal(SillyWord.TwizzleStates.off, line.TwizzleState);
                Update(line, 50);
                Assert.False(Same(rest, Screen.Render(game, line.Draw)));
                Update(line, 151);
                Assert.True(Same(rest, Screen.Render(game, line.Draw)));
            });
        }
    }
}
