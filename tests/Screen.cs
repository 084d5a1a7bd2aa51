using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SillyText.Tests
{
    /// <summary>
    /// Runs every game on one thread, one at a time, and reads back what is drawn.
    /// </summary>
    static class Screen
    {
        public const int Width = 800, Height = 480;
        static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        /// <summary>
        /// Games are kept, not disposed: MonoGame deletes a disposed game's GL context in the next
        /// game's Run loop, after SDL has shut down, and that crashes.
        /// </summary>
        static readonly List<Game> started = new List<Game>();

        static Screen()
        {
            new Thread(() => { foreach (Action a in work.GetConsumingEnumerable()) a(); }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Starts a game of type T (Initialize and LoadContent, one Update and Draw) and hands it
        /// to body. Each RunOneFrame is then exactly one Update and one Draw.
        /// </summary>
        public static void With<T>(Action<T> body) where T : Game, new()
        {
            ExceptionDispatchInfo failure = null;
            using (var done = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    try
                    {
                        T game = new T();
                        started.Add(game);
                        game.IsFixedTimeStep = false;
                        game.InactiveSleepTime = TimeSpan.Zero;
                        game.RunOneFrame();
                        body(game);
                    }
                    catch (Exception e)
                    {
                        failure = ExceptionDispatchInfo.Capture(e);
                    }
                    done.Set();
                });
                done.Wait();
            }
            failure?.Throw();
        }

        /// <summary>
        /// Pixels of what draw puts on a white screen, row by row; begin false leaves the
        /// SpriteBatch to draw.
        /// </summary>
        public static Color[] Render(Game game, Action<SpriteBatch> draw, bool begin = true)
        {
            GraphicsDevice device = game.GraphicsDevice;
            using (var target = new RenderTarget2D(device, Width, Height))
            using (var batch = new SpriteBatch(device))
            {
                device.SetRenderTarget(target);
                device.Clear(Color.White);
                if (begin) batch.Begin();
                draw(batch);
                if (begin) batch.End();
                device.SetRenderTarget(null);
                var pixels = new Color[Width * Height];
                target.GetData(pixels);
                return pixels;
            }
        }

        public static Color[] BackBuffer(GraphicsDevice device)
        {
            var pixels = new Color[device.PresentationParameters.BackBufferWidth * device.PresentationParameters.BackBufferHeight];
            device.GetBackBufferData(pixels);
            return pixels;
        }

        /// <summary>
        /// How many pixels inside the rows top..bottom and columns left..right match.
        /// </summary>
        public static int Count(Color[] pixels, Func<Color, bool> match, int left = 0, int top = 0, int right = Width - 1, int bottom = Height - 1)
        {
            int n = 0;
            for (int y = top; y <= bottom; y++)
                for (int x = left; x <= right; x++)
                    if (match(pixels[y * Width + x])) n++;
            return n;
        }

        public static bool Ink(Color c)
        {
            return c != Color.White;
        }

        /// <summary>
        /// Left and right ink columns, or (-1, -1) for a blank screen.
        /// </summary>
        public static (int, int) InkColumns(Color[] pixels, Func<Color, bool> match)
        {
            int[] columns = Enumerable.Range(0, Width).Where(x => Count(pixels, match, x, 0, x) > 0).ToArray();
            return columns.Length == 0 ? (-1, -1) : (columns.First(), columns.Last());
        }
    }
}
