/*
 * Declares an internal contract for an animated text element, with Update and SpriteBatch drawing,
 * calls that start fly-in, fly-out and twizzle, and readable states, bounds and offsets.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace SillyText
{
	interface ISillyText
	{
		void Draw(SpriteBatch spriteBatch);
		SillyWord.FlyInStates FlyInState { get; set; }
		/// <summary>
		/// Fly-in and fly-out each take either one tick count or a minimum and maximum tick range.
		/// </summary>
		void StartFlyIn(int minTicks, int maxTicks);
		void StartFlyIn(int ticks);
		void StartFlyOut(int ticks);
		void StartFlyOut(int minTicks, int maxTicks);
		void StartTwizzle(float inTwizzleRotateLow, float inTwizzleRotateHigh, float inTwizzleRotateStep, float inTwizzleRotateSpeed);
		SillyWord.TwizzleStates TwizzleState { get; set; }
		bool IsMoving();
		void Update();
		SillyWord.WanderStates WanderState { get; set; }
		float X { get; }
		float Y { get; }
		float Width { get; }
		float Height { get; }
		float OffsetX { get; set; }
		float OffsetY { get; set; }
		/// <summary>
		/// The shadow, light and colour settings are write-only, so callers can set them but cannot
		/// read them back.
		/// </summary>
		float ShadowDistance { set; }
		float LightAngle { set; }
		Color TextColor { set; }
		Color SideColor { set; }
		Color ShadowColor	{ set; }
	}
}
