/*
 * Declares a debug channel with two settable on/off flags and two methods that take message text.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SillyText
{
	public interface IDoDebug
	{
		Boolean TestActive { get; set; }
		Boolean TriggerActive { get; set; }

		void PutMessage(String message);
		void PutMessageLine(String message);
	}
}
