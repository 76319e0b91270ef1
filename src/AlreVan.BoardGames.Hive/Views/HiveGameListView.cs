/*
 * List view with a fixed size of 648 by 518 on a translucent black background that turns each
 * bound object into a row: a lobby listing becomes a lobby row with the host name and its settings
 * cast as HiveGameSettings, and a server listing becomes a server row with its name and started
 * flag.
 */
using AlreVan.GameCommon;
using AlreVan.BoardGames.BoardGameCommon;
using Microsoft.Xna.Framework;

namespace AlreVan.BoardGames.Hive.Views
{
    public class HiveGameListView : ListView
    {
        public HiveGameListView()
            : base()
        {
            this.BackgroundColor = new Color(0, 0, 0, 100);

            this.SetSize(new Vector2(648f, 518f));
        }

        protected override ListViewItem GenerateListViewItem(object obj)
        {
            ListViewItem item = null;

            LobbyListing lobby = obj as LobbyListing;
            if (lobby != null)
            {
                item = new HiveLobbyListItemView(lobby.HostsName, lobby.GameSettings as HiveGameSettings);
            }
            else
            {
                GameServerListing server = obj as GameServerListing;
                if (server != null)
                {
                    item = new HiveServerListItemView(server.ServerName, server.GameStarted);
                }
            }

            // Any other object type yields a null item.
            return item;
        }
    }
}
