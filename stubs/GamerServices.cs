// Stand-in for XNA's GamerServices, the sign-in services that MonoGame does not have.
// It holds only the members that the games call and signs nobody in. The namespaces
// Microsoft.Xna.Framework.Net and Microsoft.Xna.Framework.Storage are declared empty so
// that the games' using lines stand.
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// A game component that does nothing; XNA's pumped the sign-in services.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }

    public static class Guide
    {
        /// <summary>
        /// Only stored: MonoGame leaves the screen saver to the system.
        /// </summary>
        public static bool IsScreenSaverEnabled { get; set; }

        /// <summary>
        /// No keyboard input is ever shown, so there is no text to hand back.
        /// </summary>
        public static string EndShowKeyboardInput(IAsyncResult result)
        {
            return null;
        }
    }
}

namespace Microsoft.Xna.Framework.Net
{
}

namespace Microsoft.Xna.Framework.Storage
{
}
