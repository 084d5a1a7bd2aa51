using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace SillyText
{

    /// <summary>
    /// Demo game that builds one SillyLine and drives its light, shadow, wander, twizzle,
    /// straighten and return behaviour from player one's gamepad.
    /// </summary>
    public class SillyTextGame : Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        SpriteFont font;
        Color[] titleColors = new Color[] { Color.Red, Color.Blue, Color.Green, Color.DarkOrange, Color.Purple, Color.Pink, Color.LightBlue, Color.DarkBlue, Color.Yellow, Color.Blue, Color.Green, Color.Magenta, Color.Purple };
        Color[] sides = new Color[] { Color.Black };
        Color[] shadows = new Color[] { new Color(120, 120, 120, 255) };
        SillyWord testChar;
        SillyLine testLine;
        /// <summary>
        /// Holds the previous frame's pad state so buttons fire only on the press edge, not on
        /// every frame they are held.
        /// </summary>
        GamePadState oldPad = GamePad.GetState(PlayerIndex.One);



        public SillyTextGame()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);
            font = Content.Load<SpriteFont>("SillyFont");
            // Each letter draws in its own colour from titleColors, with one edge colour and one
            // shadow colour.
            testLine = new SillyLine("JUMPINGLETTERS", new Vector2(30f, 300f), titleColors, sides, shadows, font, font.MeasureString("n").X);
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            GamePadState pad;




            // Allows the game to exit
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                this.Exit();

            pad = GamePad.GetState(PlayerIndex.One);
            // Y is negated because the stick's Y axis points up while screen Y points down, so the
            // light angle matches the stick direction on screen.
            testLine.LightAngle = (float)Math.Atan2(-pad.ThumbSticks.Left.Y, pad.ThumbSticks.Left.X);
            // Stick deflection, about 0 to 1, scaled to a shadow offset of about 0 to 100; a
            // centred stick gives angle 0 and no shadow offset.
            testLine.ShadowDistance = (float)Math.Sqrt(pad.ThumbSticks.Left.X * pad.ThumbSticks.Left.X + pad.ThumbSticks.Left.Y * pad.ThumbSticks.Left.Y) * 100f;
            if ((pad.Buttons.LeftShoulder == ButtonState.Pressed && oldPad.Buttons.LeftShoulder == ButtonState.Released))
                testLine.WanderState = SillyWord.WanderStates.wandering;
            if ((pad.Buttons.RightShoulder == ButtonState.Pressed && oldPad.Buttons.RightShoulder == ButtonState.Released))
                testLine.StartTwizzle();
            // A and B both call Straighten with the same arguments.
            if ((pad.Buttons.A == ButtonState.Pressed && oldPad.Buttons.A == ButtonState.Released))
                testLine.Straighten(100, 200);
            if ((pad.Buttons.B == ButtonState.Pressed && oldPad.Buttons.B == ButtonState.Released))
                testLine.Straighten(100, 200);
            if ((pad.Buttons.X == ButtonState.Pressed && oldPad.Buttons.X == ButtonState.Released))
                testLine.returnToPosition(100, 200);
            if ((pad.Buttons.Y == ButtonState.Pressed && oldPad.Buttons.Y == ButtonState.Released))
                testLine.WanderState = SillyWord.WanderStates.returning;

            // Must come after all the edge checks above; moving it earlier would make every press
            // look already held.
            oldPad = pad;

            // Advances every letter one step per frame, so all motion speeds here are per update,
            // not per second.
            testLine.Update();




            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            graphics.GraphicsDevice.Clear(Color.White);

            spriteBatch.Begin();
            testLine.Draw(spriteBatch);
            spriteBatch.End();


            base.Draw(gameTime);
        }
    }
}
