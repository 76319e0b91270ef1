using System;
using AlreVan.GameCommon.Screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Steam.GamerServices;

namespace AlreVan.GameCommon
{
    /// <summary>
    /// A dlalog view representing a friend selector.
    /// </summary>
    public class FriendSelectorDialog : View, IDialogView
    {
        /// <inheritdoc/>
        public event EventHandler<EventArgs> Closed;
        /// <summary>
        /// Callback to occur on friend invite.
        /// </summary>
        FriendResultCallback callback;
        /// <summary>
        /// Control that renders the user's friend collection.
        /// </summary>
        private FriendListView listView;

        /// <inheritdoc/>
        public void Close()
        {
            // Close only raises Closed; removing the dialog is up to the subscriber. With no
            // subscriber, nothing happens.
            if (Closed != null)
                Closed(this, EventArgs.Empty);
        }
        /// <inheritdoc/>
        public LogicalGamerIndex OpenedBy { get; set; }
        /// <inheritdoc/>
        public IScreen ParentScreen { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="friends">The logged in user's friend collection.</param>
        /// <param name="friendResult">The callback to send upon clicking invite.</param>
        public FriendSelectorDialog(FriendCollection friends, FriendResultCallback friendResult)
        {
            callback = friendResult;

            // Legend
            LegendView legend = new LegendView(true);
            // Both handlers receive the pressing gamer and ignore anyone but OpenedBy.
            legend.AddLegendEntry(new LegendButtonEntry(Buttons.B, Keys.Escape, "Cancel", Cancel));
            legend.AddLegendEntry(new LegendButtonEntry(Buttons.A, Keys.Enter, "Invite", Invite));
            this.AddView(legend);
            
            // Title
            RectangleSprite titleRect = new RectangleSprite();
            titleRect.Position = new Vector2(390, 20);
            titleRect.SetSize(new Vector2(500, 62));
            titleRect.Color = Color.White;
            this.AddSprite(titleRect);

            TextSprite tsTitle = new TextSprite();
            tsTitle.Text = "Invite a Friend";
            tsTitle.FontName = "Fonts/GillSansBold";
            tsTitle.LineHeight = 61;
            // The centering bounds are read from titleRect, so its position and size must be set
            // before this call.
            tsTitle.CenterInBounds(
                new Rectangle((int)titleRect.Position.X, (int)titleRect.Position.Y, (int)titleRect.Width, (int)titleRect.Height));
            tsTitle.Color = Color.FromNonPremultiplied(255, 180, 51, 255);
            tsTitle.DropShadowColor = Color.Black;
            tsTitle.DropShadowOffset = new Vector2(3, 3);
            this.AddSprite(tsTitle);

            // More Content
            listView = new FriendListView();
            // 20 + 12 + 50 = 82, the bottom edge of the title rectangle (20 + 62), so the list
            // starts right under the title.
            listView.Position = new Vector2(390, 20 + 12 + 50);
            listView.SetSize(new Vector2(500,558));
            listView.BackgroundColor = Color.FromNonPremultiplied(0, 0, 0, 200);
            // Friends are copied into a list owned by the view rather than handing it the
            // FriendCollection.
            BList<object> friendListViewList = Factory<BList<object>>.Create(250);
            for (int i = 0; i < friends.Count; i++)
            {
                friendListViewList.Add(friends[i]);
            }
            listView.Data = friendListViewList;
            this.AddView(listView);
            
        }

        /// <summary>
        /// Sends the friend invite request.
        /// </summary>
        /// <param name="lgi">Logical gamer requesting the invite.</param>
        public void Invite(LogicalGamerIndex lgi)
        {
            // Presses from any gamer other than the one who opened the dialog are ignored.
            if (lgi == OpenedBy)
            {
                FriendCollection inviteList = new FriendCollection();
                FriendGamer item = listView.SelectedItem as FriendGamer;
                if (item != null)
                {
                    inviteList.Add(item);
                }
                // The callback runs even with nothing selected, passing an empty collection, so
                // receivers must handle zero friends. The callback is never null-checked.
                callback(inviteList);
                Close();
            }
        }

        /// <summary>
        /// Cancels the friend invite request.
        /// </summary>
        /// <param name="lgi">Logical gamer aborting the invite.</param>
        public void Cancel(LogicalGamerIndex lgi)
        {
            if (lgi == OpenedBy)
            {
                Close();
            }
        }

        /// <summary>
        /// A list view item representing an instace of a friend.
        /// </summary>
        private class FriendListView : ListView
        {
            /// <inheritdoc/>
            protected override ListViewItem GenerateListViewItem(object obj)
            {
                ListViewItem result = null;

                FriendGamer friend = obj as FriendGamer;

                // Entries that are not a FriendGamer produce no item (null).
                if (friend != null)
                {
                    result = new FriendListViewItem(friend);
                }

                return result;
            }
            /// <summary>
            /// Instance of <see cref="ListViewItem"/> that renders a
            /// friend's display name.
            /// </summary>
            private class FriendListViewItem : ListViewItem
            {
                public FriendListViewItem(FriendGamer fg)
                    : base()
                {
                    TextSprite textSprite = new TextSprite();
                    // Indents the name 5 pixels from the item's left edge.
                    textSprite.Position = new Vector2(5, 0);
                    textSprite.Text = fg.DisplayName;
                    textSprite.FontName = "Fonts/GillSansBold";
                    textSprite.LineHeight = 31;
                    AddSprite(textSprite);
                }
            }
        }
    }
}
