/*
 * Draws one string with a raised look and animates it. Draw stacks three copies of the text around
 * a centre point: an edge copy and a shadow copy pushed along LightAngle, then the face. Motion
 * comes from one multicast delegate: the Start methods, returnToPosition and the WanderState,
 * TwizzleState and FlyInState setters add private per-update steps to it, mostly guarded by a flag
 * or state so a step is added once, and several steps remove themselves when done. Update runs
 * whatever steps are subscribed, so rotation, wander offsets and fly offsets advance once per
 * Update call and feed the next Draw.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SillyText
{
    public class SillyWord
    {
        #region constants
        /// <summary>
        /// Limit in radians per update for StartRotate and the RotateSpeed setter; a larger
        /// magnitude is rejected.
        /// </summary>
        public const float MaxRotateSpeed = 10f;
        /// <summary>
        /// Rotation is kept within about minus one turn to plus one turn by adding or subtracting a
        /// full turn after each step.
        /// </summary>
        private const float twoPi = (float)(2f * Math.PI);
        private const float minusTwoPi = (float)(-2f * Math.PI);

        #endregion constants

        #region variables

        private string charString;

        /// <summary>
        /// Centre of the text in screen pixels, fixed after construction; wander and fly offsets
        /// are added to it only when drawing.
        /// </summary>
        private Vector2 charPosition;
        private Color charColor;
        private Color sideColor;
        private Color shadowColor;
        /// <summary>
        /// Half of the unscaled measured size, so DrawString rotates and scales the text around its
        /// centre.
        /// </summary>
        private Vector2 charOrigin;
        private SpriteFont charFont;
        private float sideDistance;
        /// <summary>
        /// Width and Height are in drawn pixels and include sideDistance, since the edge copy
        /// sticks out past the face.
        /// </summary>
        private float widthValue;
        private float heightValue;

        private float rotation = 0f;
        private float scale = 1f;
        /// <summary>
        /// Draw shifts the shadow by half of this many pixels along LightAngle and also enlarges
        /// it.
        /// </summary>
        public float ShadowDistance = 100f;
        public float LightAngle = 0f;
        /// <summary>
        /// StartTwizzle turns these into a low speed in (-0.04, 0], a high speed in [0, 0.04) and a
        /// step in (-0.003, 0.003].
        /// </summary>
        private float twizzleRotateSpeedRange = 0.04f;
        private float twizzleRotateStepRange = 0.003f;

        /// <summary>
        /// Changed only through the WanderState setter: off goes to wandering, wandering to
        /// returning, and either back to off.
        /// </summary>
        public enum WanderStates { wandering, returning, off }
        private WanderStates wanderStateValue = WanderStates.off;
        /// <summary>
        /// Each axis gets a speed limit of up to 5 pixels per update and a step of up to 0.5 either
        /// way.
        /// </summary>
        private float wanderSpeedRange = 5f;
        private float wanderStepRange = 0.5f;
        /// <summary>
        /// True while updateReturn is subscribed; it blocks a second returnToPosition.
        /// </summary>
        private bool isReturning = false;

        #endregion variables

        #region properties
        /// <summary>
        /// Write-only; the new colour shows on the next Draw.
        /// </summary>
        public Color TextColor
        {
            set
            {
                charColor = value;
            }
        }
        public Color SideColor
        {
            set
            {
                sideColor = value;
            }
        }
        public Color ShadowColor
        {
            set
            {
                shadowColor = value;
            }
        }
        /// <summary>
        /// Example: if "n" measures 20 and nWidth is 10, scale is 0.5 and sideDistance 2, so a
        /// string measuring 100 gives Width 52.
        /// </summary>
        public float Width
        {
            get
            {
                return widthValue;
            }
        }
        public float Height
        {
            get
            {
                return heightValue;
            }
        }
        #endregion properties

        #region constructor and draw
        /// <summary>
        /// nWidth is the wanted drawn width of "n"; inCharPosition is the top-left corner of the
        /// text.
        /// </summary>
        public SillyWord(string inCharString, SpriteFont inCharFont, Color inCharColor, Color inSideColor, Color inShadowColor, Vector2 inCharPosition, float nWidth)
        {

            charString = inCharString;
            charFont = inCharFont;
            charColor = inCharColor;
            sideColor = inSideColor;
            shadowColor = inShadowColor;

            Vector2 nSize = charFont.MeasureString("n");
            // Everything is drawn at the scale that makes an "n" nWidth wide.
            scale = nWidth / nSize.X;
            // Edge offset is a fifth of the width of "n", so it scales with the drawn size.
            sideDistance = nWidth / 5;

            // Measured in unscaled font units; multiplying by scale gives drawn pixels.
            Vector2 measure = inCharFont.MeasureString(charString);
            widthValue = measure.X * scale + sideDistance;
            heightValue = measure.Y * scale + sideDistance;
            // Left unscaled because DrawString applies the scale after subtracting the origin.
            charOrigin = new Vector2(measure.X / 2, measure.Y / 2);

            // Stored position is the centre, so the passed top-left point is shifted by the
            // scaled origin.
            charPosition = new Vector2(inCharPosition.X + charOrigin.X * scale, inCharPosition.Y + charOrigin.Y * scale);
        }

        /// <summary>
        /// With the game's plain spriteBatch.Begin(), sprites appear in call order, so the edge
        /// goes first, then the shadow, and the face last on top.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            // Current centre: the rest centre plus the wander offset and the fly offset.
            Vector2 charPositionNow = new Vector2(charPosition.X + wanderX + OffsetX, charPosition.Y + wanderY + OffsetY);
            // Edge copy sits half of sideDistance along LightAngle; with sideDistance 4 and
            // LightAngle 0 it is 2 pixels to the right.
            Vector2 dist = new Vector2((float)(sideDistance * (Math.Cos(LightAngle) / 2)), (float)(sideDistance * (Math.Sin(LightAngle) / 2))) + charPositionNow;
            spriteBatch.DrawString(charFont, charString, dist, sideColor, rotation, charOrigin, scale, SpriteEffects.None, 0.5f);


            // With ShadowDistance 100 the shadow centre is 50 pixels along LightAngle from the
            // face.
            dist = new Vector2((float)(ShadowDistance * (Math.Cos(LightAngle) / 2)), (float)(ShadowDistance * (Math.Sin(LightAngle) / 2))) + charPositionNow;

            // Shadow grows with distance: ShadowDistance 100 draws it at twice the face's scale.
            spriteBatch.DrawString(charFont, charString, dist, shadowColor, rotation, charOrigin, scale * (1.0f + ShadowDistance / 100f), SpriteEffects.None, 0.5f);

            spriteBatch.DrawString(charFont, charString, charPositionNow, charColor, rotation, charOrigin, scale, SpriteEffects.None, 0f);


        }
        #endregion constructor and draw

        #region rotation

        /// <summary>
        /// Signature of every per-update step; all active steps share the single list below.
        /// </summary>
        public delegate void UpdateSillyChar();
        /// <summary>
        /// Null while no step is subscribed, which Update checks before calling.
        /// </summary>
        private UpdateSillyChar updateBehavior;

        private float rotateSpeed;
        private bool isRotating = false;

        //speed: radians per update
        //returns true if rotation allowed
        public bool StartRotate(float speed)
        {
            // A rejected speed leaves both rotateSpeed and the subscription unchanged.
            if (Math.Abs(speed) > MaxRotateSpeed) return false;

            rotateSpeed = speed;

            // Calling again while rotating only changes the speed, so updateRotate never runs
            // twice per update.
            if (!isRotating)
            {
                updateBehavior += new UpdateSillyChar(updateRotate);
                isRotating = true;

            }
            return true;
        }

        /// <summary>
        /// Removing a delegate built from the same method and instance takes out the earlier
        /// subscription; the angle reached is kept.
        /// </summary>
        public void StopRotate()
        {
            if (isRotating)
            {
                updateBehavior -= new UpdateSillyChar(updateRotate);
                isRotating = false;

            }
        }

        /// <summary>
        /// Also the per-update step used by updateStraighten; out-of-range values are ignored
        /// without notice.
        /// </summary>
        public float RotateSpeed
        {
            get
            {
                return rotateSpeed;
            }
            set
            {
                if (Math.Abs(value) <= MaxRotateSpeed) rotateSpeed = value;

            }
        }


        /// <summary>
        /// Wrap example: rotation 6.2 plus speed 0.2 gives 6.4, above 2π, so it becomes about
        /// 0.117.
        /// </summary>
        private void updateRotate()
        {
            rotation = rotation + rotateSpeed;

            if (rotation > twoPi) rotation -= twoPi;
            if (rotation < minusTwoPi) rotation += twoPi;
        }


        /// <summary>
        /// Each update moves rotation by rotateSpeed toward zero; once within 0.0001 it snaps to
        /// exactly 0 and unsubscribes itself. Example: Straighten(4) from 1.0 sets a step of 0.25,
        /// giving 0.75, 0.5, 0.25, 0, and the fifth update detects zero and stops.
        /// </summary>
        private void updateStraighten()
        {

            if (Math.Abs(rotation) < 0.0001f)
            {
                rotation = 0f;
                updateBehavior -= new UpdateSillyChar(updateStraighten);
            }
            else
            {
                rotation -= rotateSpeed;
            }
        }
        /// <summary>
        /// Rotation and twizzle are stopped first so they don't keep turning the word while it
        /// straightens.
        /// </summary>
        public void Straighten(int noOfTicks)
        {
            StopRotate();
            StopTwizzle();
            rotateSpeed = rotation / noOfTicks;
            updateBehavior += new UpdateSillyChar(updateStraighten);
        }

        #endregion rotation

        #region rotationtwizzle
        /// <summary>
        /// Static with a fixed seed, so every word draws from one shared sequence and each run
        /// repeats the same twizzles.
        /// </summary>
        private static Random twizzleRandom = new Random(1);

        private float twizzleRotateLow;
        private float twizzleRotateHigh;
        private float twizzleRotateStep;
        private float twizzleRotateSpeed;

        private bool isTwizzling = false;







        /// <summary>
        /// The start speed is random between low and high; calling again while twizzling rerolls
        /// all four values without adding a second subscription.
        /// </summary>
        public void StartTwizzle()
        {
            twizzleRotateLow = -twizzleRotateSpeedRange * (float)twizzleRandom.NextDouble();
            twizzleRotateHigh = twizzleRotateSpeedRange * (float)twizzleRandom.NextDouble();
            twizzleRotateStep = twizzleRotateStepRange - 2 * twizzleRotateStepRange * (float)twizzleRandom.NextDouble();
            twizzleRotateSpeed = (float)twizzleRandom.NextDouble() * (twizzleRotateHigh - twizzleRotateLow) + twizzleRotateLow;
            if (!isTwizzling)
            {
                updateBehavior += new UpdateSillyChar(updateTwizzle);
                isTwizzling = true;
            }
        }

        /// <summary>
        /// Takes the caller's values as given, with no range checks.
        /// </summary>
        public void StartTwizzle(float inTwizzleRotateLow, float inTwizzleRotateHigh, float inTwizzleRotateStep, float inTwizzleRotateSpeed)
        {
            twizzleRotateLow = inTwizzleRotateLow;
            twizzleRotateHigh = inTwizzleRotateHigh;
            twizzleRotateStep = inTwizzleRotateStep;
            twizzleRotateSpeed = inTwizzleRotateSpeed;
            if (!isTwizzling)
            {
                updateBehavior += new UpdateSillyChar(updateTwizzle);
                isTwizzling = true;
            }
        }

        public enum TwizzleStates { off, twizzling }
        /// <summary>
        /// Setting twizzling starts a twizzle with new random values; setting off stops it.
        /// </summary>
        public TwizzleStates TwizzleState
        {
            get
            {
                return isTwizzling ? TwizzleStates.twizzling : TwizzleStates.off;
            }
            set
            {
                // Any value other than off starts a twizzle, rerolling values if one is already
                // running.
                if (value == TwizzleStates.off) StopTwizzle();
                else StartTwizzle();
            }
        }

        public void StopTwizzle()
        {
            if (isTwizzling)
            {
                updateBehavior -= new UpdateSillyChar(updateTwizzle);
                isTwizzling = false;
            }
        }

        /// <summary>
        /// Rotation swings back and forth: the speed moves by the step each update and the step's
        /// sign flips once the speed passes high or low, so the speed can overshoot either limit by
        /// up to one step.
        /// </summary>
        private void updateTwizzle()
        {

            rotation = rotation + twizzleRotateSpeed;

            if (rotation > twoPi) rotation -= twoPi;
            if (rotation < minusTwoPi) rotation += twoPi;

            twizzleRotateSpeed += twizzleRotateStep;

            if (twizzleRotateSpeed > twizzleRotateHigh)
            {
                twizzleRotateStep = Math.Abs(twizzleRotateStep) * -1f;
            }
            if (twizzleRotateSpeed < twizzleRotateLow)
            {
                twizzleRotateStep = Math.Abs(twizzleRotateStep);
            }
        }
        #endregion rotationtwizzle


        #region movement
        /// <summary>
        /// Same fixed-seed scheme as twizzleRandom, shared by every word.
        /// </summary>
        private static Random wanderRandom = new Random(1);

        private float wanderXLow;
        private float wanderXHigh;
        private float wanderXStep;
        private float wanderXSpeed;

        private float wanderYLow;
        private float wanderYHigh;
        private float wanderYStep;
        private float wanderYSpeed;

        /// <summary>
        /// Pixel offset from the rest centre that Draw adds to the position.
        /// </summary>
        private float wanderX;
        private float wanderY;





        /// <summary>
        /// Setting off from an active state resets the offset to zero at once; wandering from off
        /// rolls new ranges and starts at the rest place; wandering from returning only flips the
        /// state and keeps the current offset and speeds; returning is accepted only from
        /// wandering.
        /// </summary>
        public WanderStates WanderState
        {
            get
            {
                return wanderStateValue;
            }
            set
            {
                switch (value)
                {
                    case WanderStates.off:
                        switch (wanderStateValue)
                        {
                            case WanderStates.off:
                                break;
                            case WanderStates.wandering:
                            case WanderStates.returning:
                                wanderX = 0f;
                                wanderY = 0f;
                                updateBehavior -= updateWander;
                                wanderStateValue = WanderStates.off;
                                break;
                        }
                        break;

                    case WanderStates.wandering:
                        switch (wanderStateValue)
                        {
                            case WanderStates.off:
                                // Low is in (-5, 0] and high is its mirror, so each axis speed
                                // swings symmetrically around zero; the speed starts at 0.
                                wanderXLow = -wanderSpeedRange * (float)wanderRandom.NextDouble();
                                wanderXHigh = -wanderXLow;
                                wanderXStep = wanderStepRange - 2 * wanderStepRange * (float)wanderRandom.NextDouble();
                                wanderXSpeed = 0f;

                                wanderYLow = -wanderSpeedRange * (float)wanderRandom.NextDouble();
                                wanderYHigh = -wanderYLow;
                                wanderYStep = wanderStepRange - 2 * wanderStepRange * (float)wanderRandom.NextDouble();
                                wanderYSpeed = 0f;
                                
                                wanderX = 0f;
                                wanderY = 0f;
                                updateBehavior += updateWander;
                                wanderStateValue = WanderStates.wandering;
                                break;

                            case WanderStates.wandering:
                                break;
                            case WanderStates.returning:
                                wanderStateValue = WanderStates.wandering;
                                break;
                        }
                        break;

                    case WanderStates.returning:
                        switch (wanderStateValue)
                        {
                            case WanderStates.off:
                                break;

                            case WanderStates.wandering:
                                wanderStateValue = WanderStates.returning;
                                break;
                            case WanderStates.returning:
                                break;
                        }
                        break;

                }
            }
        }
        /// <summary>
        /// Each axis drifts like the twizzle speed: the offset moves by the speed, the speed by the
        /// step, and the step flips sign past high or low. Returning uses the same drift and does
        /// not steer; it ends only when the offset comes within 2 pixels of the rest place (squared
        /// distance under 4).
        /// </summary>
        private void updateWander()
        {
            switch (WanderState)
            {
                case WanderStates.off:
                    break;

                case WanderStates.wandering:

                    wanderX += wanderXSpeed;
                    wanderXSpeed += wanderXStep;

                    if (wanderXSpeed > wanderXHigh)
                    {
                        wanderXStep = Math.Abs(wanderXStep) * -1;
                    }
                    if (wanderXSpeed < wanderXLow)
                    {
                        wanderXStep = Math.Abs(wanderXStep);
                    }

                    wanderY += wanderYSpeed;
                    wanderYSpeed += wanderYStep;

                    if (wanderYSpeed > wanderYHigh)
                    {
                        wanderYStep = Math.Abs(wanderYStep) * -1;
                    }
                    if (wanderYSpeed < wanderYLow)
                    {
                        wanderYStep = Math.Abs(wanderYStep);
                    }

                    break;
                case WanderStates.returning:

                    wanderX += wanderXSpeed;
                    wanderXSpeed += wanderXStep;

                    if (wanderXSpeed > wanderXHigh)
                    {
                        wanderXStep = Math.Abs(wanderXStep) * -1;
                    }
                    if (wanderXSpeed < wanderXLow)
                    {
                        wanderXStep = Math.Abs(wanderXStep);
                    }

                    wanderY += wanderYSpeed;
                    wanderYSpeed += wanderYStep;

                    if (wanderYSpeed > wanderYHigh)
                    {
                        wanderYStep = Math.Abs(wanderYStep) * -1;
                    }
                    if (wanderYSpeed < wanderYLow)
                    {
                        wanderYStep = Math.Abs(wanderYStep);
                    }
                    if ((wanderX * wanderX + wanderY * wanderY) < 4f)
                    {
                        wanderX = 0f;
                        wanderY = 0f;
                        // Unsubscribing updateWander from inside its own call is fine: the
                        // delegate list being invoked is already fixed for this update.
                        WanderState = WanderStates.off;
                    }
                    break;

            }
        }

        /// <summary>
        /// Moves each offset back by its stored speed every update. It finishes once an axis's
        /// offset has the opposite sign to its speed, meaning it has moved past zero, then snaps
        /// both axes to zero and turns wander off.
        /// </summary>
        private void updateReturn()
        {
            if (((wanderX < 0f && wanderXSpeed > 0f) ||
                (wanderX > 0f && wanderXSpeed < 0f)) ||
                ((wanderY < 0f && wanderYSpeed > 0f) ||
                (wanderY > 0f && wanderYSpeed < 0f)))
            {
                    wanderX = 0f;
                    wanderY = 0f;
                    updateBehavior -= updateReturn;
                    isReturning = false;
                    // If the state is still wandering, this also removes updateWander, which
                    // returnToPosition already took out; removing an absent delegate leaves the
                    // list unchanged.
                    WanderState = WanderStates.off;
            }
            else
            {
                wanderX -= wanderXSpeed;
                wanderY -= wanderYSpeed;
            }



        }


        public void returnToPosition(int noOfTicks)
        {
            // Only a letter away from home has a way back. Its wander stops, so that it goes
            // straight back, and is off once it is there.
            if (!isReturning && (wanderX != 0f || wanderY != 0f))
            {
                // Speeds carry the offset's sign. Example: offset (12, -6) over 3 ticks gives
                // speeds 4 and -2, so updateReturn subtracts 4 and -2 each update.
                wanderXSpeed = wanderX / noOfTicks;
                wanderYSpeed = wanderY / noOfTicks;
                updateBehavior -= updateWander;
                updateBehavior += updateReturn;
                isReturning = true;
            }
        }

        #endregion movement

        #region flying
        /// <summary>
        /// moving is never a word's own state: a line reports it when its words disagree.
        /// </summary>
        public enum FlyInStates { flyingIn, flownIn, flyingOut, flownOut, moving }
        /// <summary>
        /// A new word starts at its rest place, with zero offset.
        /// </summary>
        private FlyInStates flyInStateValue = FlyInStates.flownIn;
        /// <summary>
        /// Fixed seed shared by all letters, so each run flies the same way.
        /// </summary>
        private static Random flyRandom = new Random(1);
        // Default range of a flight in updates, used when FlyInState is set.
        private int flyMinTicks = 30;
        private int flyMaxTicks = 120;
        /// <summary>
        /// Updates left in the current flight, and the offset it ends at.
        /// </summary>
        private int flyTicksLeft;
        private float flyTargetX;
        private float flyTargetY;

        /// <summary>
        /// Added to the drawn position; 0 at the rest place.
        /// </summary>
        public float OffsetX = 0f;
        public float OffsetY = 0f;

        /// <summary>
        /// Setting flyingIn or flyingOut starts that flight over the default range of updates;
        /// the flown states are reached when a flight ends.
        /// </summary>
        public FlyInStates FlyInState
        {
            get
            {
                return flyInStateValue;
            }
            set
            {
                // Other values are ignored; the flown states are set only when a flight ends.
                if (value == FlyInStates.flyingIn) StartFlyIn(flyMinTicks, flyMaxTicks);
                if (value == FlyInStates.flyingOut) StartFlyOut(flyMinTicks, flyMaxTicks);
            }
        }

        /// <summary>
        /// True only during a flight, which is also when updateFly is subscribed.
        /// </summary>
        public bool IsMoving()
        {
            return flyInStateValue == FlyInStates.flyingIn || flyInStateValue == FlyInStates.flyingOut;
        }

        /// <summary>
        /// Drops the word from above the top of the screen to its rest place in noOfTicks updates.
        /// </summary>
        public void StartFlyIn(int noOfTicks)
        {
            OffsetX = 0f;
            // Starts far enough up to be off screen. Example: centre Y 300, height 40 and
            // ShadowDistance 100 give OffsetY -480, a drawn centre at Y -180.
            OffsetY = -(charPosition.Y + 2 * heightValue + ShadowDistance);
            startFly(FlyInStates.flyingIn, 0f, 0f, noOfTicks);
        }

        public void StartFlyIn(int minTicks, int maxTicks)
        {
            // Random.Next excludes its upper bound, so the +1 lets maxTicks itself be picked.
            StartFlyIn(flyRandom.Next(minTicks, maxTicks + 1));
        }

        /// <summary>
        /// Moves the word from where it is to past the left edge of the screen in noOfTicks updates.
        /// </summary>
        public void StartFlyOut(int noOfTicks)
        {
            // Keeps the current OffsetY, so the word leaves sideways.
            startFly(FlyInStates.flyingOut, -(charPosition.X + 2 * widthValue + ShadowDistance), OffsetY, noOfTicks);
        }

        public void StartFlyOut(int minTicks, int maxTicks)
        {
            StartFlyOut(flyRandom.Next(minTicks, maxTicks + 1));
        }

        /// <summary>
        /// A new flight during another one replaces its target and tick count and continues from
        /// the current offset; the step is subscribed only when no flight is running.
        /// </summary>
        private void startFly(FlyInStates state, float targetX, float targetY, int noOfTicks)
        {
            if (!IsMoving())
            {
                updateBehavior += updateFly;
            }
            flyInStateValue = state;
            flyTargetX = targetX;
            flyTargetY = targetY;
            flyTicksLeft = noOfTicks;
        }

        private void updateFly()
        {
            // The count is decremented before the test, so noOfTicks of 1 or less lands on the
            // first update.
            if (--flyTicksLeft <= 0)
            {
                // Lands exactly on the target.
                OffsetX = flyTargetX;
                OffsetY = flyTargetY;
                updateBehavior -= updateFly;
                // The flown state follows the direction of the flight that just ended.
                flyInStateValue = flyInStateValue == FlyInStates.flyingIn ? FlyInStates.flownIn : FlyInStates.flownOut;
            }
            else
            {
                // An equal share of what is left each update makes a steady speed.
                OffsetX += (flyTargetX - OffsetX) / (flyTicksLeft + 1);
                // Example on either axis: from 0 toward -300 in 3 ticks, the first update has 2
                // left and moves -300/3 to -100, the next moves -200/2 to -200, and the last lands
                // on -300.
                OffsetY += (flyTargetY - OffsetY) / (flyTicksLeft + 1);
            }
        }
        #endregion flying

        /// <summary>
        /// Runs every subscribed step once, in the order they were added.
        /// </summary>
        public void Update()
        {
            if (updateBehavior != null)
            {
                updateBehavior();
            }

        }

    }
}
