/*
 * Turns a small HTML-like string into a block of individually animated letters, wrapped to fit
 * between a start position and a right-hand limit. The constructor repeatedly calls getNextText,
 * which walks htmlText from textPos and returns one token at a time: a tag, an entity or a word.
 * Those two fields are the tokenizer's only state and must be set before the first call. Each
 * drawable character becomes its own SillyWord, placed at a running drawPosition, and the block's
 * Width and Height come from how far that position travelled. After construction, the animation,
 * offset and colour members forward to, or summarise, the letters in line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SillyText
{
    public class SillyHtmlLine : ISillyText
    {
        private Vector2 startPosition;
        /// <summary>
        /// Every character laid out, in reading order, including word-ending spaces and any hyphens
        /// added when a long word is split.
        /// </summary>
        List<SillyWord> line = new List<SillyWord>();
        /// <summary>
        /// Holds the largest absolute X reached during layout; the constructor's last steps turn it
        /// into a width relative to the start.
        /// </summary>
        private float widthValue;
        private float heightValue;
        public float X
        {
            get
            {
                return startPosition.X;
            }
        }

        public float Y
        {
            get
            {
                return startPosition.Y;
            }
        }

        
        public float Width
        {
            get { return widthValue; }
        }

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

        /// <summary>
        /// True as soon as any one letter reports movement.
        /// </summary>
        public bool IsMoving()
        {
            foreach (SillyWord s in line)
            {
                if (s.IsMoving())
                    return true;
            }
            return false;
        }
        string htmlText;
        int textPos;
        Color drawColor;
        /// <summary>
        /// Leading spaces are skipped. A word ends at a space and keeps exactly one trailing space.
        /// Text stops before a '&lt;' or '&amp;' so that character opens the next token. A tag runs
        /// to '&gt;' and keeps its inner spaces, an entity runs to ';', and a '&gt;' ends a token
        /// even outside a tag. For "Hi &amp;quot;x" the calls return "Hi ", "&amp;quot;", "x" and
        /// then "".
        /// </summary>
        string getNextText()
        {
            StringBuilder result = new StringBuilder();
            bool tagOn = false;
            bool ampOn = false;
            while (true)
            {
                // At the end of the text, a pending word is returned without a trailing space; an
                // empty string tells the caller there is nothing left.
                if (textPos == htmlText.Length)
                {
                    if (result.Length == 0)
                        return "";
                    else
                        return result.ToString();
                }
                char c = htmlText[textPos];

                // Control characters such as \r\n count as a space outside a tag and are skipped
                // inside one, so line breaks in the source never reach the layout.
                if (Char.IsControl(c))
                {
                    if (tagOn)
                    {
                        textPos++;
                        continue;
                    }
                    c = ' ';
                }
                if (c == '&')
                {
                    // Returning before textPos++ leaves the '&' unread, so it starts the next
                    // call's token; the same holds for '<' below.
                    if (result.Length > 0)
                        return result.ToString();
                    if (ampOn)
                        throw new Exception("Nested & characters");
                    ampOn = true;
                }
                if (c == '<')
                {
                    if (result.Length > 0)
                        return result.ToString();
                    if (tagOn)
                        throw new Exception("Nested < characters");
                    tagOn = true;
                }
                textPos++;
                // A space outside a tag only closes a word that already has characters; with an
                // empty result, it is consumed and dropped, which collapses runs of spaces.
                if (c == ' ' && tagOn == false)
                {
                    if (result.Length > 0)
                    {
                        result.Append(' ');
                        return result.ToString();
                    }
                }
                else
                {
                    result.Append(c);
                }
                if (c == '>')
                    return result.ToString();
                if (ampOn && c == ';')
                    return result.ToString();
            }
        }

        /// <summary>
        /// Layout uses absolute coordinates: each letter is placed at drawPosition, which moves
        /// right by the letter's Width. On a wrap it returns to startPosition.X, one lineSpacing
        /// lower. maxX is the absolute right limit, not a width.
        /// </summary>
        public SillyHtmlLine(string inHtmlText, Vector2 inPosition, Color charColor, Color sideColor,Color highlightColor,Color shadowColor, SpriteFont font, float nWidth, int maxX )
        {
            startPosition = inPosition;
            drawColor = charColor;
            Vector2 drawPosition = startPosition;
            htmlText = inHtmlText;
            textPos = 0;
            // measure the line spacing
            Vector2 nSize = font.MeasureString("n");
            // Letters are scaled so that an 'n' comes out nWidth wide. For example, nWidth 20 with
            // a font 'n' 10 wide gives a factor of 2, and an 'M' 24 high then gives a lineSpacing
            // of 48.
            float charScaling = nWidth / nSize.X;
            float lineSpacing = font.MeasureString("M").Y * charScaling;
            float spaceWidth = font.MeasureString(" ").X * charScaling;
            float dashWidth = font.MeasureString("-").X * charScaling;
            // Room on one line, e.g. a start X of 100 and a maxX of 700 leave 600.
            float linesMaxLength = maxX - inPosition.X ;
            // Width of a word as its letters are laid out: each one scaled, with its edge.
            Func<string, float> layoutWidth = word => word.Sum(d => new SillyWord(d.ToString(), font, drawColor, sideColor, shadowColor, Vector2.Zero, nWidth).Width);
            while (true)
            {
                // Tested at the top of the loop, so the position after the last token is still
                // counted on the pass that finds no more text.
                if (drawPosition.X > widthValue)
                    widthValue = drawPosition.X;
                // get next item - could be "word", tag <> or amp ;
                string nextItem = getNextText();
                if (nextItem.Length == 0)
                    break;
                
                if (nextItem[0] == '<')
                {
                    // Tags are compared upper-cased, so <p> and </P> both match; any other tag,
                    // including one with attributes, is dropped without effect.
                    nextItem = nextItem.ToUpper();
                    // manage tag here
                    switch (nextItem)
                    {
                        case "<P>":
                            break;
                        // Ending a paragraph returns to the left edge and leaves a gap of one and
                        // a half lines; <P> itself moves nothing.
                        case "</P>":
                            drawPosition.X = startPosition.X;
                            drawPosition.Y += lineSpacing * 1.5f;
                            break;

                    }
                    continue;
                }
                string lowerItem = nextItem.ToLower();
                if (lowerItem.StartsWith("&"))
                {
                    // Only these three entities are translated; any other, such as &amp;, is drawn
                    // as its literal characters.
                    switch (lowerItem)
                    {
                        case "&nbsp;":
                            nextItem = " ";
                            break;
                        case "&quot;":
                            nextItem = "\"";
                            break;
                        case "&reg;":
                            nextItem = "(r)";
                            break;

                    }
                
                    
                    if (nextItem.Length > 0)
                    {
                        // Entities are never split: if the whole text would pass maxX, it moves to
                        // a new line first.
                        if (drawPosition.X + layoutWidth(nextItem) > maxX)
                        {
                            drawPosition.X = startPosition.X;
                            drawPosition.Y += lineSpacing;
                        }
                        foreach (char d in nextItem)
                        {
                            SillyWord s = new SillyWord(d.ToString(), font, drawColor, sideColor,shadowColor, drawPosition, nWidth);
                            drawPosition.X += s.Width;
                            line.Add(s);
                        }
                    }
                }
                else
                {
                    if (nextItem.Length > 0)
                    {
                        // A word wider than a whole line starts on a fresh line, unless it is
                        // already at the left edge, and is split letter by letter.
                        if (layoutWidth(nextItem) > linesMaxLength)
                        {
                            if (drawPosition.X > startPosition.X)
                            {
                                drawPosition.X = startPosition.X;
                                drawPosition.Y += lineSpacing;
                            }
                            foreach (char d in nextItem)
                            {

                                SillyWord s = new SillyWord(d.ToString(), font, drawColor, sideColor, shadowColor, drawPosition, nWidth);

                                // Keeps room for a hyphen. With maxX 700, a letter 10 wide and a
                                // dash 6 wide, a letter at X 690 fails, since 690 + 10 + 6 > 700.
                                // A hyphen then goes at 690 and the letter moves to the start of
                                // the next line.
                                if (drawPosition.X + s.Width + dashWidth > maxX)
                                {
                                    SillyWord hyphen = new SillyWord("-", font, drawColor, sideColor,shadowColor, drawPosition, nWidth);
                                    line.Add(hyphen);
                                    // The hyphen is not added to drawPosition, so its right edge
                                    // is recorded here, or Width would miss it.
                                    if (drawPosition.X + hyphen.Width > widthValue)
                                        widthValue = drawPosition.X + hyphen.Width;
                                    drawPosition.X = startPosition.X;
                                    drawPosition.Y += lineSpacing;
                                    // Rebuilt so the letter is created at the new drawPosition
                                    // instead of at the old line end.
                                    s = new SillyWord(d.ToString(), font, drawColor, sideColor, shadowColor, drawPosition, nWidth);
                                }

                                drawPosition.X += s.Width;
                                line.Add(s);
                            }
                        }
                        else
                        {
                            // The width tested includes the word's trailing space, so a word can
                            // wrap even when only that space would cross maxX.
                            if (drawPosition.X + layoutWidth(nextItem) > maxX)
                            {
                                drawPosition.X = startPosition.X;
                                drawPosition.Y += lineSpacing;
                            }
                            foreach (char d in nextItem)
                            {
                                SillyWord s = new SillyWord(d.ToString(), font, drawColor, sideColor, shadowColor, drawPosition, nWidth);
                                drawPosition.X += s.Width;
                                line.Add(s);
                            }
                        }
                    }
                }
            }
            // Turns the recorded absolute X into a width, e.g. a furthest X of 650 from a start of
            // 100 gives 550.
            widthValue -= inPosition.X;
            // Height runs to the bottom of the last line. Two lines starting at Y 50 with
            // lineSpacing 48 end with drawPosition.Y at 98, giving 98 + 48 - 50 = 96. A closing
            // </P> at the end adds its 1.5-line gap to this.
            heightValue = drawPosition.Y + lineSpacing - inPosition.Y;



        }

        /// <summary>
        /// Reports twizzling if any letter is not off; setting it applies the same state to all
        /// letters.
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
        /// Reports the shared state when all letters agree and moving when they differ; an empty
        /// block counts as flown in.
        /// </summary>
        public SillyWord.FlyInStates FlyInState
        {
            get
            {
                if (line.Count > 0)
                {
                    SillyWord.FlyInStates result = line[0].FlyInState;
                    foreach (SillyWord s in line)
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
        /// The tick range is passed to each letter as it is.
        /// </summary>
        public void StartFlyIn(int minTicks, int maxTicks)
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
        /// offset, as the setter leaves them; an empty block gives 0.
        /// </summary>
        public float OffsetX
        {
            get
            {
                if (line.Count > 0)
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
                if (line.Count > 0)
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
		/// Write-only pass-through: this and the colour setters below change every letter but keep
		/// no value of their own, so nothing can be read back.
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
		
		/// <summary>
		/// drawColor is not updated here; the constructor uses it only while laying out and
		/// measuring.
		/// </summary>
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
