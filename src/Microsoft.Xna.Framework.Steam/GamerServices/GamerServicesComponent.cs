namespace Microsoft.Xna.Framework.Steam.GamerServices
{
    /// <summary>
    /// The gamer-services pump, as XNA's: once Steam is up it announces the signed-in gamer (SignedInGamer.SignedIn).
    /// Steam's own callbacks are pumped by Steamworks.Steam.Update(), which the game calls every frame.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        /// <summary>
        /// Set once the sign-in has been announced, so SignedIn fires only once per component.
        /// </summary>
        private bool _signInAnnounced;

        public GamerServicesComponent(Game game)
            : base(game)
        {
        }

        public override void Update(GameTime gameTime)
        {
            // Count stays 0 until Steam is up, so the announcement waits for it.
            if (!_signInAnnounced && Gamer.SignedInGamers.Count > 0)
            {
                _signInAnnounced = true;
                foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                {
                    gamer.OnSignedIn();
                }
            }

            base.Update(gameTime);
        }
    }
}
