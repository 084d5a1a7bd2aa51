using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace SillyText
{
    public class MessageSystemGame : Microsoft.Xna.Framework.Game
    {

        

        GraphicsDeviceManager graphics;
        GamerServicesComponent services;
        SpriteBatch spriteBatch;

        IMessageUpdate messageReader;
        FeedDescription[] messageSources = new FeedDescription[]
        {new FeedDescription(@"http://feeds.example/message-feed/rss.xml" ,"",new TimeSpan(100,0,0,0 , 0 ),100) };
        ConsoleDebug debug = new ConsoleDebug();

        List<MessageItem> rssMessages;

        List<DisplayMessage> messages = new List<DisplayMessage>();


        SpriteFont messageFont;

        float headingNWidth = 40;
        float nWidth = 40;
        Color[] colors = new Color[] { Color.Red }
       , sides = new Color[] { Color.Black },
        shadows = new Color[] { new Color(0,0,0,110) };

        int messageNo = 0;

        /// <summary>
        /// Set by the feed callback and cleared once the list is loaded, so each delivered batch is
        /// loaded once.
        /// </summary>
        bool newMessages = false;

        /// <summary>
        /// Fixed seed, so the same colour sequence repeats on every run.
        /// </summary>
        Random colorRand = new Random( 1 );

        Color[] messageColors = new Color[] {
        Color.Red,Color.Blue,Color.Green,Color.Orange,Color.Pink,Color.LightBlue,Color.OrangeRed,Color.DarkBlue,Color.Yellow,Color.Magenta,Color.Purple };


        /// <summary>
        /// Control scrolling through the message
        /// </summary>
        int messageTimer = 0;
        /// <summary>
        /// Counted in Update calls, not time. At XNA's default fixed step of 60 per second, 100
        /// calls is about 1.7 seconds. Used both before scrolling and before flying out.
        /// </summary>
        int messageDisplayTime = 100;
        /// <summary>
        /// Fraction of the display height scrolled per Update call.
        /// </summary>
        float scrollProportion = 0.001f;
        float scrollstep;
        Slider slide;

        /// <summary>
        /// states of the message
        /// </summary>
        enum DisplayState
        {
            starting,
            fadingUp,
            holdingMessage,
            scrollingMessage,
            displayingMessage,
            fadingDown

        };
        DisplayState state = DisplayState.starting;


        KeyboardState oldKeyboardState;


        /// <summary>
        /// Compensate for TV overscan issues.
        /// 
        /// Should use full screen mode instead of this, when it works.
        /// </summary>
        #region overscan compensation code


        // calculated sizes - in pixels
        int rawDisplayWidth;
        int rawDisplayHeight;
        int minDisplayX;
        int maxDisplayX;
        int minDisplayY;
        int maxDisplayY;
        int displayWidth;
        int displayHeight;

        private void initializeMessages()
        {
            messageReader = new JustMessages(  );
            messageReader.Updated += new RSSUpdated( messageUpdate );
            messageReader.RequestUpdate();
        }

        /// <summary>
        /// Only stores the list and raises the flag. The displayed set is swapped in Update, at
        /// start-up or after the last message, so a message on screen is never replaced partway
        /// through.
        /// </summary>
        private void messageUpdate( List<MessageItem> newMessageItems )
        {
            rssMessages = newMessageItems;
            newMessages = true;
        }

        /// <summary>
        /// Rebuilds every display message from the latest feed list. Needs the screen bounds and
        /// messageFont to be set up first.
        /// </summary>
        private void loadMessages()
        {
            messages.Clear();
            foreach( MessageItem feedMessage in rssMessages )
            {
                
                // A second index is drawn until it differs, so heading and body never share a
                // colour. This needs at least two entries in messageColors, or the loop never
                // ends.
                int currentMessageColor = colorRand.Next( messageColors.Length );

                int nextColor;
                do
                {
                    nextColor = colorRand.Next( messageColors.Length );
                }
                while( currentMessageColor == nextColor );
                    
                colors[ 0 ] = messageColors[ currentMessageColor ];
                ISillyText headingString = new SillyHtmlLine( feedMessage.Title, new Vector2( minDisplayX, minDisplayY ),
                    colors[ 0 ], Color.Black, Color.Red, new Color( 0, 0, 0, 110 ),
                    messageFont, headingNWidth, maxDisplayX );
                // New lines start flying in straight away, so the first message needs no FlyIn
                // call.
                headingString.FlyInState = SillyWord.FlyInStates.flyingIn;
                // The body is placed 20 pixels below the heading's bottom.
                ISillyText messageString = new SillyHtmlLine( feedMessage.BodyString, new Vector2(
                    minDisplayX, headingString.Y + headingString.Height + 20 ), messageColors[ nextColor ],
                    Color.Black, Color.Red, new Color( 0, 0, 0, 110 ), messageFont, nWidth, maxDisplayX );
                messageString.FlyInState = SillyWord.FlyInStates.flyingIn;

                messages.Add( new DisplayMessage( headingString, messageString, feedMessage ) );
            }
        }


        /// <summary>
        /// Total shrink per axis. Half comes off each edge.
        /// </summary>
        float overScanPercentage = 10;

        Rectangle screenRectangle;

        int desiredWidth = 1280, desiredHeight = 1024;
        bool wantFullScreen = false;



        #endregion

        public MessageSystemGame()
        {
            graphics = new GraphicsDeviceManager( this );
            Content.RootDirectory = "Content";
            // The handler is attached only when full screen is wanted.
            if( wantFullScreen )
            {
                graphics.PreparingDeviceSettings += new EventHandler<PreparingDeviceSettingsEventArgs>( graphics_PreparingDeviceSettings );
            }
            // done as a component - which is the new fangled way of doing things
            services = new GamerServicesComponent( this );
            Components.Add( services );
        }


        /// <summary>
        /// If several modes match, for example at different refresh rates, the last one listed
        /// wins. If none matches, the settings are left unchanged.
        /// </summary>
        void graphics_PreparingDeviceSettings( object sender, PreparingDeviceSettingsEventArgs e )
        {
            foreach( DisplayMode mode in GraphicsAdapter.DefaultAdapter.SupportedDisplayModes )
            {
                if( mode.Width == desiredWidth && mode.Height == desiredHeight )
                {
                    e.GraphicsDeviceInformation.PresentationParameters.BackBufferFormat = mode.Format;
                    e.GraphicsDeviceInformation.PresentationParameters.BackBufferHeight = mode.Height;
                    e.GraphicsDeviceInformation.PresentationParameters.BackBufferWidth = mode.Width;
                    // MonoGame picks the full screen refresh rate itself.
                    e.GraphicsDeviceInformation.PresentationParameters.IsFullScreen = true;
                }
            }
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // Must run before LoadContent, because loadMessages positions text with these bounds.
            setupScreenSizeInfo();
            setupGuide();
            base.Initialize();
        }

        private void setupScreenSizeInfo()
        {
            rawDisplayWidth = graphics.GraphicsDevice.Viewport.Width;
            rawDisplayHeight = graphics.GraphicsDevice.Viewport.Height;
 
            // At 1280x1024 with 10%, the reductions are 128 and 102.4 and the halves are 64 and
            // 51.2. That gives min 64,51, max 1216,973 and a size of 1152x922.
            float actualXReduction = getPercentage( overScanPercentage, rawDisplayWidth );
            float actualYReduction = getPercentage( overScanPercentage, rawDisplayHeight );
            float halfXReduction = actualXReduction / 2;
            float halfYReduction = actualYReduction / 2;

            // Adding 0.5 before the cast rounds positive values to the nearest pixel.
            minDisplayX = ( int )( halfXReduction + 0.5f );
            minDisplayY = ( int )( halfYReduction + 0.5f );

            maxDisplayX = rawDisplayWidth - minDisplayX;
            maxDisplayY = rawDisplayHeight - minDisplayY;

            displayWidth = maxDisplayX - minDisplayX;
            displayHeight = maxDisplayY - minDisplayY;

            screenRectangle = new Rectangle( minDisplayX, minDisplayY, displayWidth,
                displayHeight ); 
            
            // Integer division, so 1152/30 gives 38. With 922 pixels of height, scrollstep is
            // about 0.92 pixels per Update.
            nWidth = displayWidth / 30;
            scrollstep = displayHeight * scrollProportion;
        }

        private void setupGuide()
        {
            // Stops the screen saver blanking a display that runs unattended.
            Guide.IsScreenSaverEnabled = false;
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch( GraphicsDevice );

            messageFont = Content.Load<SpriteFont>( "MessageFont" );
            // The first request is sent here. Update stays in the starting state until it is
            // answered.
            initializeMessages();
            slide = new Slider( graphics );
            slide.LoadContent( Content, "MoodCircles" );

        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }


        private void MessageCallback( IAsyncResult result )
        {
            Console.WriteLine( Guide.EndShowKeyboardInput( result ) );
        }


        /// <summary>
        /// Keeps a heading and its body together so they move, scroll and draw as one unit.
        /// </summary>
        private class DisplayMessage
        {
            private ISillyText currentHeadingString = null;
            private ISillyText currentMessageString = null;
            private MessageItem currentMessageItem = null;


            public DisplayMessage( ISillyText heading, ISillyText message, MessageItem item )
            {
                currentHeadingString = heading;
                currentMessageString = message;
                currentMessageItem = item;
            }

            public void Draw( SpriteBatch spriteBatch )
            {
                currentHeadingString.Draw( spriteBatch );
                currentMessageString.Draw( spriteBatch );

            }

            public void Update()
            {
                currentHeadingString.Update();
                currentMessageString.Update();
            }

            public bool FinishedMoving()
            {
                // A message counts as finished only when both parts have stopped.
                if( currentHeadingString.IsMoving() || currentMessageString.IsMoving() )
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// make the message fly in to normal display
            /// </summary>
            public void FlyIn()
            {
                currentHeadingString.FlyInState = SillyWord.FlyInStates.flyingIn;
                currentMessageString.FlyInState = SillyWord.FlyInStates.flyingIn;

            }


            /// <summary>
            /// make the message fly out to the left
            /// </summary>
            public void FlyOut()
            {
                currentHeadingString.FlyInState = SillyWord.FlyInStates.flyingOut;
                currentMessageString.FlyInState = SillyWord.FlyInStates.flyingOut;
            }

            /// <summary>
            /// change the two message parts from flying in to scroll states
            /// </summary>
            public void StartScroll()
            {
                // Offsets are reset so scrolling starts from the rest position the fly-in reached.
                currentHeadingString.OffsetX = 0;
                currentHeadingString.OffsetY = 0;
                currentMessageString.OffsetX = 0;
                currentMessageString.OffsetY = 0;
            }

            public int MessageHeight
            {
                get
                {
                    return ( int )( currentMessageString.Height + 0.5f );

                }

            }

            public bool NeedsScroll( float maxY )
            {
                // Compares the body's bottom edge, including the scroll offset so far, with maxY.
                // Reaching or passing maxY still counts as needing a scroll.
                if( ( currentMessageString.Y + currentMessageString.Height + currentMessageString.OffsetY ) < maxY )
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// scroll the y part of the message items
            /// </summary>
            /// <param name="distance">how many pixels to scroll by per go</param>
            /// <param name="maxY">maximum safe display location</param>
            public bool UpdateYScroll( float distance, float maxY )
            {
                // Returns false once the body's bottom is above maxY. This ends the scrolling
                // state.
                if( !NeedsScroll( maxY ) )
                {
                    return false;
                }
                
                // The heading moves with the body so the two stay aligned while the text rises.
                currentHeadingString.OffsetY -= distance;
                currentMessageString.OffsetY -= distance;
                return true;



            }
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update( GameTime gameTime )
        {
            // Allows the game to exit
            GamePadState gamePadState = GamePad.GetState( PlayerIndex.One );
            KeyboardState keyboardState = Keyboard.GetState();
            // ShutDown is called on the reader before Exit. The rest of this Update still runs.
            if( gamePadState.Buttons.Back == ButtonState.Pressed || keyboardState.IsKeyDown( Keys.Escape ) )
            {
                messageReader.ShutDown();
                this.Exit();
            }
            oldKeyboardState = keyboardState;

            slide.Update( gameTime );

            switch( state )
            {

                case DisplayState.starting:
                    // This returns early while nothing, or an empty batch, has arrived, so the
                    // per-message Update below is never reached with an empty list.
                    if( newMessages )
                    {
                        loadMessages();
                        messageNo = 0;
                        newMessages = false;
                        // The next fetch is requested as soon as a batch is used, so it can arrive
                        // while this set is showing.
                        messageReader.RequestUpdate();
                        // An empty batch leaves nothing to show, so wait here for the next one.
                        if( messages.Count == 0 )
                        {
                            return;
                        }
                        state = DisplayState.fadingUp;
                    }
                    else
                    {
                        // wait for new messages to come in
                        return;
                    }
                    break;
                case DisplayState.fadingUp:
                    // The hold timer starts only after both parts have stopped moving.
                    if( messages[ messageNo ].FinishedMoving() )
                    {
                        messageTimer = 0;
                        // as the heading arrives check if the second part needs to scroll
                        if( messages[ messageNo ].NeedsScroll( maxDisplayY ) )
                        {
                            state = DisplayState.holdingMessage;
                        }
                        else
                        {

                            state = DisplayState.displayingMessage;
                        }
                    }
                    break;
                case DisplayState.holdingMessage:
                    {
                        // Pre-increment with ==, so the hold ends on exactly the
                        // messageDisplayTime-th call after the reset.
                        if( ++messageTimer == messageDisplayTime )
                        {
                            messages[ messageNo ].StartScroll();
                            state = DisplayState.scrollingMessage;
                        }
                    }
                    break;
                case DisplayState.scrollingMessage:
                    if( !messages[ messageNo ].UpdateYScroll( scrollstep, maxDisplayY ) )
                    {

                        messageTimer = 0;
                        state = DisplayState.displayingMessage;
                    }

                    break;
                case DisplayState.displayingMessage:
                    {
                        if( ++messageTimer == messageDisplayTime )
                        {
                            // start the message out
                            messages[ messageNo ].FlyOut();
                            state = DisplayState.fadingDown;
                        }
                    }
                    break;
                case DisplayState.fadingDown:
                    if( messages[ messageNo ].FinishedMoving() )
                    {
                        // out has finished start the next message
                        messageNo++;
                        // After the last message, a delivered batch is swapped in. Otherwise the
                        // current set replays from the start.
                        if( messageNo == messages.Count )
                        {
                            // all messages shown, take in new messages
                            // if they have been delivered
                            if( newMessages )
                            {
                                loadMessages();
                                newMessages = false;
                                messageReader.RequestUpdate();
                            }
                            // Reset in both cases, so the index always points into the current
                            // list.
                            messageNo = 0;
                            // An empty batch leaves nothing to show: wait for the next one.
                            if( messages.Count == 0 )
                            {
                                state = DisplayState.starting;
                                return;
                            }
                        }

                        // start the next message on its way in
                        messages[ messageNo ].FlyIn();
                        state = DisplayState.fadingUp;


                    }

                    break;

            }

            // make sure the selected message copes with moves ahead of time
            messages[ messageNo ].Update();

            base.Update( gameTime );
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw( GameTime gameTime )
        {


            // The slider is drawn first so the message text sits on top of it.
            graphics.GraphicsDevice.Clear( Color.White );
            slide.Draw( spriteBatch, graphics );



            // Nothing is drawn from the list until the first batch has been loaded.
            if( state != DisplayState.starting )
            {
                spriteBatch.Begin();
                if( messages.Count > 0 )
                {
                    messages[ messageNo ].Draw( spriteBatch );
                }
                spriteBatch.End();
            }



            base.Draw( gameTime );
        }
        /// <summary>
        /// For example, getPercentage(10, 1280) returns 128.
        /// </summary>
        private float getPercentage( float percentage, float inputValue )
        {
            return ( inputValue * percentage ) / 100;
        }
    }
}
