using System;
using Microsoft.Xna.Framework;

namespace AlreVan.GameCommon
{
    public abstract class Screen<TGameData, TGameSettings, TPlayerData>
        where TGameData : IGameData<TGameSettings, TPlayerData>, new()
        where TGameSettings : IGameSettings, new()
        where TPlayerData : IPlayerData, new()
    {
        // SKELETON: placeholder members, to be replaced by the real implementation
        protected virtual void OnEnabledChanged(object sender, EventArgs args) { }
        public virtual void UpdateInternal(GameTime gameTime) { }
        public virtual void IdleUpdate(GameTime gameTime) { }
        public virtual void Resize() { }
        public virtual void UpdateLayout() { }
        protected virtual void HandleMouseNavigation(IMousePickingResult pickResult) { }
    }
}
