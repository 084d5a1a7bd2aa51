/*
 * Lays out a string as a single unwrapped row of SillyWord letters, one per character, and then
 * drives them as a group. The constructor gives each letter a text, side and shadow colour by
 * cycling through three independent arrays. It advances the pen by each letter's width and records
 * the row's width and tallest letter. Afterwards, the state properties summarise the letters and
 * the start and setter members forward to each of them. Straighten and returnToPosition instead
 * draw a random tick count per letter from one seeded generator owned by the line.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SillyText
{
    public class SillyLine: ISillyText
    {
        /// <summary>
        /// One entry per character of the constructor's text, in order; spaces get letters too, so
        /// the array length equals the text length.
        /// </summary>
        protected SillyWord[] line;
        private Vector2 Position; 
        public float X
        {
            get
            {
                return Position.X;
            }
        }

        public float Y
        {
            get
            {
                return Position.Y;
            }
         }
        private float widthValue;
        public float Width
        {
            get { return widthValue; }
        }

        private float heightValue  ;
        public float Height
        {
            get { return heightValue; }
        }

        public void Update()
        {
            foreach (SillyWord s in line)
            {
                s.Update();
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            foreach (SillyWord s in line)
            {
                s.Draw(spriteBatch);
            }
        }

        public bool IsMoving()
        {
            foreach (SillyWord s in line)
            {
                if (s.IsMoving())
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Seeded with 1, so every SillyLine draws the same tick sequence, and two lines of equal
        /// length given the same calls are straightened identically. Straighten and
        /// returnToPosition share this generator, so calling one shifts what the other draws next.
        /// </summary>
        Random rand = new Random(1);


        /// <summary>
        /// Each colour array has its own index and wraps at its own length: with two text colours
        /// and three side colours, letters 0 to 3 get text colours 0,1,0,1 and side colours
        /// 0,1,2,0. An empty colour array throws IndexOutOfRangeException at the first letter,
        /// while empty text leaves Width and Height at 0.
        /// </summary>
        public SillyLine(string text, Vector2 inPosition, Color[] charColors, Color[] sideColors, Color[] shadowColors, SpriteFont font, float nWidth)
        {
            Position = inPosition;
            Vector2 drawPosition = inPosition;
            heightValue = 0;
            int sideColorPos = 0;
            int shadowColorPos = 0;
            int charColorPos = 0;
            line = new SillyWord[text.Length] ;
            for(int letterPos = 0;letterPos< text.Length;letterPos++)
            {
                line[letterPos] = new SillyWord(text[letterPos].ToString(), font, charColors[charColorPos],sideColors[sideColorPos], shadowColors[shadowColorPos], drawPosition, nWidth);
                drawPosition.X += line[letterPos].Width ;
                // Height is the tallest letter, not a sum, since all letters sit on one row.
                if (line[letterPos].Height > heightValue) heightValue = line[letterPos].Height;

                if(++charColorPos == charColors.Length) charColorPos = 0;
                if (++sideColorPos == sideColors.Length)    sideColorPos = 0;
                if (++shadowColorPos == shadowColors.Length) shadowColorPos = 0;
            }
            // Width runs from the start to the right edge of the last letter, e.g. letters 12, 8
            // and 12 wide starting at X 40 end at 72, giving 32.
            widthValue = drawPosition.X - inPosition.X ;

        }

        /// <summary>
        /// Reports twizzling if any letter is not off; the setter applies one state to all.
        /// </summary>
        public SillyWord.TwizzleStates TwizzleState
        {
            get
            {
                foreach (SillyWord s in line)
                {
                    if (s.TwizzleState != SillyWord.TwizzleStates.off)
                        return SillyWord.TwizzleStates.twizzling;
                }
               return SillyWord.TwizzleStates.off;
            }
            set
            {
                foreach (SillyWord s in line)
                {
                    s.TwizzleState = value;
                }
            }
        }

        public void StartTwizzle(float inTwizzleRotateLow, float inTwizzleRotateHigh, float inTwizzleRotateStep, float inTwizzleRotateSpeed)
        {
            foreach (SillyWord s in line)
            {
                s.StartTwizzle(inTwizzleRotateLow, inTwizzleRotateHigh, inTwizzleRotateStep, inTwizzleRotateSpeed);
            }
        }

        /// <summary>
        /// Each letter starts its own random twizzle.
        /// </summary>
        public void StartTwizzle()
        {
            foreach (SillyWord s in line)
            {
                s.StartTwizzle();
            }
        }

        /// <summary>
        /// Each letter draws its own number of updates, from minTicks to maxTicks.
        /// </summary>
        public void Straighten(int minTicks, int maxTicks)
        {
            foreach (SillyWord s in line)
            {
                // Next's upper bound is exclusive, hence the +1 to include maxTicks: minTicks 5
                // and maxTicks 8 yield 5 to 8. If minTicks is above maxTicks + 1, Next throws
                // ArgumentOutOfRangeException.
                s.Straighten(rand.Next(minTicks, maxTicks + 1));
            }
        }

        /// <summary>
        /// Draws a count per letter exactly as Straighten does, from the same generator.
        /// </summary>
        public void returnToPosition(int minTicks, int maxTicks)
        {
            foreach (SillyWord s in line)
            {
                s.returnToPosition(rand.Next(minTicks, maxTicks + 1));
            }
        }

        public SillyWord.WanderStates WanderState
        {
            get
            {
                foreach (SillyWord s in line)
                {
                    if (s.WanderState != SillyWord.WanderStates.off)
                        return SillyWord.WanderStates.wandering;
                }
                return SillyWord.WanderStates.off;
            }
            set
            {
                foreach (SillyWord s in line)
                {
                    s.WanderState = value;
                }
            }
        }

        /// <summary>
        /// When all letters agree, their shared state is reported; any disagreement gives moving,
        /// and empty text counts as flown in.
        /// </summary>
        public SillyWord.FlyInStates FlyInState
        {
            get
            {
                if (line.Length > 0)
                {
                    SillyWord.FlyInStates result = line[0].FlyInState;
                    foreach(SillyWord s in line)  
                    {
                        if (s.FlyInState != result)
                            return SillyWord.FlyInStates.moving;                            
                    }
                    return result;
                }
                else
                    return SillyWord.FlyInStates.flownIn;
            }
            set
            {
                foreach (SillyWord s in line)
                {
                    s.FlyInState = value;
                }
            }
        }

        /// <summary>
        /// Unlike Straighten, the tick range goes to each letter as it is rather than being drawn
        /// here.
        /// </summary>
        public void StartFlyIn( int minTicks, int maxTicks)
        {
            foreach (SillyWord s in line)
            {
                s.StartFlyIn(minTicks, maxTicks);
            }
        }

        public void StartFlyIn(int ticks)
        {
            foreach (SillyWord s in line)
            {
                s.StartFlyIn(ticks);
            }
        }

        public void StartFlyOut(int minTicks, int maxTicks)
        {
            foreach (SillyWord s in line)
            {
                s.StartFlyOut(minTicks, maxTicks);
            }
        }

        public void StartFlyOut(int ticks)
        {
            foreach (SillyWord s in line)
            {
                s.StartFlyOut(ticks);
            }
        }
        
        /// <summary>
        /// Reads the first letter only, which matches every letter only while they share one
        /// offset, as the setter leaves them; empty text gives 0.
        /// </summary>
        public float OffsetX
        {
            get
            {
                if (line.Length > 0)
                {
                    return line[0].OffsetX;
                }
                else
                    return 0f;
            }
            set
            {
                foreach (SillyWord s in line)
                {
                  s.OffsetX = value;
                }
            }
        }

        public float OffsetY
        {
            get
            {
                if (line.Length > 0)
                {
                    return line[0].OffsetY;
                }
                else
                    return 0f;
            }
            set
            {
                foreach (SillyWord s in line)
                {
                    s.OffsetY = value;
                }
            }
        }
		
		/// <summary>
		/// Write-only: this and the following setters push a value to every letter without storing
		/// it, so the line has no getter to read it back.
		/// </summary>
		public float LightAngle
        {
            set
            {
                foreach (SillyWord s in line)
                {
                    s.LightAngle = value;
                }
            }
        }
		
		
		public float ShadowDistance
        {
            set
            {
                foreach (SillyWord s in line)
                {
                    s.ShadowDistance = value;
                }
            }
        }
		
		public Color TextColor
        {
            set
            {
                foreach (SillyWord s in line)
                {
                    s.TextColor = value;
                }
            }
        }
	
		public Color SideColor
        {
            set
            {
                foreach (SillyWord s in line)
                {
                    s.SideColor = value;
                }
            }
        }        
		public Color ShadowColor
        {
            set
            {
                foreach (SillyWord s in line)
                {
                    s.ShadowColor = value;
                }
            }
        }
		
		

    }
}
