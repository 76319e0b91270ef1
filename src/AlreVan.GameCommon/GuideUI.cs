using Microsoft.Xna.Framework.Steam.GamerServices;

namespace AlreVan.GameCommon
{
    public class GuideUI : IGuideUI
    {
        public void ShowFriendsSelectorDialog(Microsoft.Xna.Framework.PlayerIndex pi, FriendCollection friends, FriendResultCallback friendResult) 
        {
            // Get the screen we're working on and put on an FS friends request dialog box
            var screen = GameBase.Game.CurrentScreen;
            // With no current screen the dialog is never shown and friendResult is never called.
            if (screen != null)
            {
                screen.ShowDialog(new FriendSelectorDialog(friends, friendResult), LogicalGamer.GetLogicalIndex(pi));
            }
        }
    }
}
