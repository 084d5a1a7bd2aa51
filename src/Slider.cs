using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace SillyText
{
    /// <summary>
    /// A background picture that slides slowly sideways across the screen and comes back in from
    /// the left once it has left on the right.
    /// </summary>
    public class Slider
    {
        private GraphicsDeviceManager graphics;
        private Texture2D picture;
        /// <summary>
        /// Left edge of the picture, in pixels.
        /// </summary>
        private float pictureX = 0f;
        /// <summary>
        /// Counted in pixels per Update call, not per second.
        /// </summary>
        private float slideSpeed = 1f;

        public Slider(GraphicsDeviceManager inGraphics)
        {
            graphics = inGraphics;
        }

        public void LoadContent(ContentManager content, string pictureName)
        {
            picture = content.Load<Texture2D>(pictureName);
        }

        public void Update(GameTime gameTime)
        {
            pictureX += slideSpeed;
            // Wholly off the right side, so it starts again wholly off the left side.
            if (pictureX > graphics.GraphicsDevice.Viewport.Width)
            {
                pictureX -= graphics.GraphicsDevice.Viewport.Width + picture.Width;
            }
        }

        public void Draw(SpriteBatch spriteBatch, GraphicsDeviceManager graphics)
        {
            // Centred top to bottom.
            float pictureY = (graphics.GraphicsDevice.Viewport.Height - picture.Height) / 2;
            spriteBatch.Begin();
            spriteBatch.Draw(picture, new Vector2(pictureX, pictureY), Color.White);
            spriteBatch.End();
        }
    }
}
