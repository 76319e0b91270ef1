using System;
using AlreVan.GameCommon;
using Microsoft.Xna.Framework;

namespace AlreVan.BoardGames.Hive.Views
{
	/// <summary>
	/// List row for a server: its name in grey and, at x 580 just right of the 575 name limit, the
	/// minutes since it started.
	/// </summary>
	public class HiveServerListItemView : ListViewItem
	{
		TextSprite serverNameSprite;
		TextSprite serverTimeSprite;
		int maxTextWidth = 575;
		bool ellipsesed = false;
		string _serverName;
		DateTime _startTime;

		public HiveServerListItemView(string ServerName, DateTime TimeStarted)
		{
			_serverName = ServerName;
			_startTime = TimeStarted;
			// Just a banner sprite!
			serverNameSprite = new TextSprite();
			serverNameSprite.LineHeight = 38;
			serverNameSprite.Color = new Color(150, 150, 150);
			serverNameSprite.DropShadowColor = Color.Black;
			serverNameSprite.DropShadowOffset = new Vector2(3, 3);
			serverNameSprite.FontName = "Fonts/BankGothicMedium";
			serverNameSprite.Text = ServerName;
			serverNameSprite.Position = new Vector2(0, 0f);
			AddSprite(serverNameSprite);

			serverTimeSprite = new TextSprite();
			serverTimeSprite.LineHeight = 29;
			serverTimeSprite.Color = new Color(255, 180, 51);
			serverTimeSprite.DropShadowColor = Color.Black;
			serverTimeSprite.DropShadowOffset = new Vector2(3, 3);
			serverTimeSprite.FontName = "Fonts/BankGothicMedium";
			// Set in update.
			serverTimeSprite.Text = GetElapsedString();
			serverTimeSprite.Position = new Vector2(580, 5f);
			AddSprite(serverTimeSprite);
		}

		private string GetElapsedString()
		{
			// This gets around the fact that Android, probably Windows Phone as well, doesn't have TimeZone support.
			TimeZone z = TimeZone.CurrentTimeZone;
			// Local now is shifted to UTC and subtracted from _startTime as is, so TimeStarted is
			// expected in UTC.
			DateTime dt = z.ToUniversalTime(DateTime.Now);

			// The cast drops partial minutes: 119 seconds shows "1m".
			return (int)(dt - _startTime).TotalMinutes + "m";
		}

		protected override void UpdateInternal(GameTime gameTime)
		{
			base.UpdateInternal(gameTime);

			// This should get unspooled once probably one time if it happens at all.  Clipping might be better though.
			if (!ellipsesed)
			{
				int spoolOut = 0;
				while (serverNameSprite.Width > maxTextWidth)
				{
					serverNameSprite.Text = _serverName.Substring(0, _serverName.Length - (++spoolOut)) + "...";
				}
				ellipsesed = true;
			}
			// The name is trimmed only once, but the elapsed time is rebuilt on every update.
			serverTimeSprite.Text = GetElapsedString();
		}
	}
}
