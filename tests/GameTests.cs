using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Xunit;

namespace SillyText.Tests
{
    public class BoardProbe : MessageSystemGame
    {
        public Color[] Shown;
        protected override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            Shown = Screen.BackBuffer(GraphicsDevice);
        }
    }

    /// <summary>
    /// The board whose feed delivers a batch with no items until a test adds some.
    /// </summary>
    public class EmptyFeedBoard : BoardProbe
    {
        public JustMessages Feed;
        protected override void LoadContent()
        {
            base.LoadContent();
            Feed = (JustMessages)typeof(MessageSystemGame).GetField("messageReader", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
            Feed.MessageLoadBuffer.Clear();
        }
    }

    public class DemoProbe : SillyTextGame
    {
        public Color[] Shown;
        protected override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            Shown = Screen.BackBuffer(GraphicsDevice);
        }
    }

    /// <summary>
    /// The demo with a virtual pad from SDL, which MonoGame reads as player one's; Back is pressed
    /// on the fifth Update. Run() returns only when the game exits.
    /// </summary>
    public class BackPressed : SillyTextGame
    {
        const string sdl = "libSDL2-2.0.so.0";
        [DllImport(sdl)] static extern int SDL_JoystickAttachVirtual(int type, int axes, int buttons, int hats);
        [DllImport(sdl)] static extern IntPtr SDL_JoystickOpen(int index);
        [DllImport(sdl)] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        const int gameController = 1, backButton = 4;

        IntPtr pad;
        public int Updates;

        protected override void Initialize()
        {
            pad = SDL_JoystickOpen(SDL_JoystickAttachVirtual(gameController, 6, 15, 0));
            base.Initialize();
        }

        protected override void Update(GameTime gameTime)
        {
            if (++Updates == 5) SDL_JoystickSetVirtualButton(pad, backButton, 1);
            // Leaves a run that Back failed to end.
            if (Updates == 600) Exit();
            base.Update(gameTime);
        }
    }

    public class GameTests
    {
        [Fact]
        public void MessageBoardShowsTheWelcomeMessage()
        {
            Screen.With<BoardProbe>(board =>
            {
                // Every letter has landed after 120 updates; the message is then held.
                for (int i = 0; i < 125; i++) board.RunOneFrame();
                // colorRand is seeded, so the first heading is green and its body blue.
                Assert.True(Screen.Count(board.Shown, c => c == Color.Green, 0, 0, 799, 90) > 500);
                Assert.True(Screen.Count(board.Shown, c => c == Color.Blue, 0, 90, 799, 479) > 500);
                // Edges are black, shadows a translucent black.
                Assert.True(Screen.Count(board.Shown, c => c == Color.Black) > 100);
                Assert.True(Screen.Count(board.Shown, c => c.R == c.G && c.G == c.B && c.R > 130 && c.R < 160) > 500);
                int headingBottom = Enumerable.Range(0, 480).Last(y => Screen.Count(board.Shown, c => c == Color.Green, 0, y, 799, y) > 0);
                int bodyTop = Enumerable.Range(0, 480).First(y => Screen.Count(board.Shown, c => c == Color.Blue, 0, y, 799, y) > 0);
                // The body starts 20 pixels below the heading's line.
                Assert.True(bodyTop > headingBottom + 20);
            });
        }

        [Fact]
        public void BoardWaitsOutAnEmptyBatch()
        {
            Screen.With<EmptyFeedBoard>(board =>
            {
                for (int i = 0; i < 5; i++) board.RunOneFrame();
                Assert.Equal(0, Screen.Count(board.Shown, c => c == Color.Green));
                board.Feed.MessageLoadBuffer.Add(new MessageItem("Welcome", "<p>Hello</p>", "", FeedDescription.NullFeed, 1));
                for (int i = 0; i < 125; i++) board.RunOneFrame();
                Assert.True(Screen.Count(board.Shown, c => c == Color.Green) > 500);
                // The next batch, taken in after the message has flown out, is empty again.
                board.Feed.MessageLoadBuffer.Clear();
                for (int i = 0; i < 400; i++) board.RunOneFrame();
                Assert.Equal(0, Screen.Count(board.Shown, c => c == Color.Green));
            });
        }

        [Fact]
        public void DemoShowsEachLetterInItsOwnColour()
        {
            Color[] titleColors = { Color.Red, Color.Blue, Color.Green, Color.DarkOrange, Color.Purple, Color.Pink, Color.LightBlue, Color.DarkBlue, Color.Yellow, Color.Magenta };
            Screen.With<DemoProbe>(demo =>
            {
                foreach (Color color in titleColors)
                {
                    Assert.True(Screen.Count(demo.Shown, c => c == color, 0, 280, 799, 400) > 50, color.ToString());
                }
            });
        }

        [Fact]
        public void BackLeavesTheDemo()
        {
            Screen.With<BackPressed>(demo =>
            {
                demo.Run();
                Assert.True(demo.Updates < 600);
            });
        }
    }
}
