/*
 * Checks SillyWord and SillyHtmlLine outside the game loop: fly-in and fly-out, wrapping within
 * maxX, tag and entity handling, scaling by nWidth, and rotation limits. Each test runs inside a
 * started game for its content and device, and judges results by sizes, states and the pixels of
 * renders on a white screen.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace SillyText.Tests
{
    public class SillyWordTests
    {
        static readonly Color translucent = new Color(0, 0, 0, 110);

        /// <summary>
        /// A body as MessageSystemGame lays it out at 800x480.
        /// </summary>
        static SillyHtmlLine Body(Game game, string html, float nWidth, int maxX)
        {
            SpriteFont font = game.Content.Load<SpriteFont>("MessageFont");
            // A blue face and black edge at (40, 97), so tests can count blue pixels or any
            // non-white ink; nWidth and maxX come from each test.
            return new SillyHtmlLine(html, new Vector2(40, 97), Color.Blue, Color.Black, Color.Red, translucent, font, nWidth, maxX);
        }

        [Fact]
        public void MessageFliesInLetterByLetterAndOutPastTheLeftEdge()
        {
            Screen.With<MessageSystemGame>(game =>
            {
                // The first message of a new JustMessages buffer, at nWidth 24 and maxX 760; its
                // rest render is what the fly-in must reproduce.
                SillyHtmlLine body = Body(game, new JustMessages().MessageLoadBuffer[0].BodyString, 24, 760);
                Color[] rest = Screen.Render(game, body.Draw);

                body.FlyInState = SillyWord.FlyInStates.flyingIn;
                bool oneByOne = false;
                // The 1000-update cap only keeps a stuck state from hanging; oneByOne records
                // whether the moving state was seen on the way in.
                for (int i = 0; i < 1000 && body.IsMoving(); i++)
                {
                    body.Update();
                    oneByOne |= body.FlyInState == SillyWord.FlyInStates.moving;
                }
                Assert.True(oneByOne);
                Assert.Equal(SillyWord.FlyInStates.flownIn, body.FlyInState);
                Assert.Equal(0f, body.OffsetX);
                Assert.Equal(0f, body.OffsetY);
                Assert.True(rest.SequenceEqual(Screen.Render(game, body.Draw)));

                // Scrolled up, as a long body is before it leaves.
                body.OffsetY = -30;
                body.FlyInState = SillyWord.FlyInStates.flyingOut;
                for (int i = 0; i < 1000 && body.IsMoving(); i++) body.Update();
                Assert.Equal(SillyWord.FlyInStates.flownOut, body.FlyInState);
                // OffsetY is kept at -30, so flying out moves the body only sideways, past the
                // left edge, until no ink is left on the white screen.
                Assert.Equal(-30f, body.OffsetY);
                Assert.True(body.X + body.OffsetX < 0);
                Assert.Equal(0, Screen.Count(Screen.Render(game, body.Draw), Screen.Ink));
            });
        }

        [Fact]
        public void LongBodyWrapsWithinTheSafeArea()
        {
            Screen.With<MessageSystemGame>(game =>
            {
                // At heading size this body used to run past maxX.
                SillyHtmlLine body = Body(game, new JustMessages().MessageLoadBuffer[3].BodyString, 40, 760);
                // With no shadow, the ink columns come from faces and edges alone.
                body.ShadowDistance = 0;
                (int left, int right) = Screen.InkColumns(Screen.Render(game, body.Draw), Screen.Ink);
                // Left ink within 10 pixels of X and right ink between 600 and maxX, so the lines
                // wrap before 760 yet fill most of the width.
                Assert.InRange(left, 40, 50);
                Assert.InRange(right, 600, 760);
            });
        }

        [Fact]
        public void TagsAndEntities()
        {
            Screen.With<MessageSystemGame>(game =>
            {
                // A closing paragraph, in either case, leaves a line and a half under its line.
                Assert.Equal(2.5f * Body(game, "a", 40, 760).Height, Body(game, "<p>a</p>", 40, 760).Height, 3);
                // Upper-case tags give the same height as lower-case ones.
                Assert.Equal(Body(game, "<P>a</P>", 40, 760).Height, Body(game, "<p>a</p>", 40, 760).Height);
                // &quot; and &nbsp; measure the same as a literal quote and space.
                Assert.Equal(Body(game, "a\" b", 40, 760).Width, Body(game, "a&quot;&nbsp;b", 40, 760).Width);
                // A line break between words parts them as a space does.
                Assert.Equal(Body(game, "a b", 40, 760).Width, Body(game, "a\r\nb", 40, 760).Width);
            });
        }

        [Fact]
        public void NWidthScalesTheWord()
        {
            Screen.With<MessageSystemGame>(game =>
            {
                SpriteFont font = game.Content.Load<SpriteFont>("MessageFont");
                float n = font.MeasureString("n").X;
                SillyWord native = new SillyWord("W", font, Color.Blue, Color.Black, translucent, new Vector2(100, 100), n);
                SillyWord doubled = new SillyWord("W", font, Color.Blue, Color.Black, translucent, new Vector2(100, 100), 2 * n);
                // Doubling nWidth doubles both sizes, to 3 decimal places.
                Assert.Equal(2 * native.Width, doubled.Width, 3);
                Assert.Equal(2 * native.Height, doubled.Height, 3);

                native.ShadowDistance = doubled.ShadowDistance = 0;
                (int nativeLeft, int nativeRight) = Screen.InkColumns(Screen.Render(game, native.Draw), c => c == Color.Blue);
                (int doubledLeft, int doubledRight) = Screen.InkColumns(Screen.Render(game, doubled.Draw), c => c == Color.Blue);
                // The top-left stays where it was given; the face is twice as wide.
                Assert.InRange(nativeLeft, 100, 105);
                Assert.InRange(doubledLeft, 100, 110);
                // Compares the spans of blue face pixels as a ratio within 1.9 to 2.1.
                Assert.InRange((doubledRight - doubledLeft) / (float)(nativeRight - nativeLeft), 1.9f, 2.1f);
            });
        }

        [Fact]
        public void RotationBeyondTheMaximumIsRefusedAndStraightenEndsAtZero()
        {
            Screen.With<SillyTextGame>(game =>
            {
                SpriteFont font = game.Content.Load<SpriteFont>("SillyFont");
                SillyWord word = new SillyWord("J", font, Color.Red, Color.Black, Color.Gray, new Vector2(30, 300), font.MeasureString("n").X);
                // StartRotate refuses a speed above MaxRotateSpeed by returning false, and a
                // too-negative speed set directly leaves RotateSpeed at 0.
                Assert.False(word.StartRotate(SillyWord.MaxRotateSpeed + 1));
                word.RotateSpeed = -SillyWord.MaxRotateSpeed - 1;
                Assert.Equal(0f, word.RotateSpeed);

                Color[] rest = Screen.Render(game, word.Draw);
                // A speed of 0.05 for 40 updates turns the letter enough to change the render;
                // Straighten(50) then restores the exact rest pixels within 51 updates.
                Assert.True(word.StartRotate(0.05f));
                for (int i = 0; i < 40; i++) word.Update();
                Assert.False(rest.SequenceEqual(Screen.Render(game, word.Draw)));
                word.Straighten(50);
                for (int i = 0; i < 51; i++) word.Update();
                Assert.True(rest.SequenceEqual(Screen.Render(game, word.Draw)));
            });
        }
    }
}
