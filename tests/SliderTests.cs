/*
 * Checks Slider by rendering it alone and tracking the columns that hold its picture's colour.
 */
using Microsoft.Xna.Framework;
using Xunit;

namespace SillyText.Tests
{
    public class SliderTests
    {
        [Fact]
        public void BackgroundSlidesRightAndComesBackFromTheLeft()
        {
            Screen.With<MessageSystemGame>(game =>
            {
                var graphics = (GraphicsDeviceManager)game.Services.GetService(typeof(IGraphicsDeviceManager));
                Slider slide = new Slider(graphics);
                slide.LoadContent(game.Content, "MoodCircles");
                // Pixels of this colour locate the picture; Picture passes begin false because
                // Slider.Draw opens and closes its own SpriteBatch.
                Color moodCircles = new Color(220, 235, 250);
                (int, int) Picture() => Screen.InkColumns(Screen.Render(game, b => slide.Draw(b, graphics), false), c => c == moodCircles);

                (int left, int right) = Picture();
                for (int i = 0; i < 10; i++) slide.Update(new GameTime());
                // One pixel per Update, so ten calls shift both edges by 10.
                Assert.Equal((left + 10, right + 10), Picture());
                // Past the right side it comes back in from the left.
                for (int i = 0; i < Screen.Width; i++) slide.Update(new GameTime());
                (int wrappedLeft, int wrappedRight) = Picture();
                // After 800 more updates pictureX has passed the screen width and dropped by that
                // width plus the picture's, so only part of the picture shows, starting at column
                // 0.
                Assert.Equal(0, wrappedLeft);
                Assert.True(wrappedRight < right - left);
            });
        }
    }
}
