using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.Steam.Net;
using Steamworks;

namespace Microsoft.Xna.Framework.Steam.GamerServices
{
    /// <summary>
    /// The Xbox Guide's services, done through Steam: the Steam overlay is the Guide, Steam's gamepad text
    /// entry is the keyboard, and game invitations become Steam lobby invitations chosen in the game's own
    /// friend selector (GuideUI).
    /// Asynchronous calls return a Task (an IAsyncResult); the End... call takes its result.
    /// </summary>
    public static class Guide
    {
        /// <summary>
        /// The character limit passed to Steam's gamepad text entry.
        /// </summary>
        private const uint MAX_KEYBOARD_INPUT_CHARACTERS = 256;

        /// <summary>
        /// Only one keyboard input is pending at a time; a new Begin call replaces these two
        /// fields.
        /// </summary>
        private static TaskCompletionSource<string> _keyboardInput;
        private static AsyncCallback _keyboardInputCallback;

        /// <summary>
        /// Hooked once, on first use of Guide. IsVisible stays false until the overlay's first
        /// event arrives.
        /// </summary>
        static Guide()
        {
            Steamworks.Steam.SteamOverlayOnEvent += delegate { IsVisible = true; };
            Steamworks.Steam.SteamOverlayOffEvent += delegate { IsVisible = false; };
            Steamworks.Steam.SteamTextInputDismissedEvent += OnTextInputDismissed;
        }

        /// <summary>
        /// Whether the Steam overlay is showing.
        /// </summary>
        public static bool IsVisible { get; private set; }

        /// <summary>
        /// The game's dialogs for what the Guide shows (the friend selector).
        /// </summary>
        public static IGuideUI GuideUI { get; set; }

        /// <summary>
        /// Invites gamers to the current network session's Steam lobby: the given recipients, or, when
        /// recipients is null, the friends the player picks in the friend selector.
        /// </summary>
        public static void ShowGameInvite(PlayerIndex player, IEnumerable<Gamer> recipients)
        {
            NetworkSession session = NetworkSession.Current;
            if (session == null || session.SteamLobbyId == null)
            {
                throw new InvalidOperationException("Game invitations need a network session to invite to.");
            }
            // Read before the dialog opens, so the chosen friends are invited to this lobby even
            // if the session changes in the meantime.
            ulong lobby = session.SteamLobbyId.Value.allBits;

            if (recipients != null)
            {
                foreach (Gamer gamer in recipients)
                {
                    Steamworks.Steam.Matchmaking.InviteUserToLobby(lobby, gamer.SteamAccountId);
                }
                return;
            }

            FriendCollection friends = new FriendCollection();
            foreach (Friend friend in Steamworks.Steam.GetFriendArray())
            {
                friends.Add(new FriendGamer(friend.friendID, friend.friendName));
            }
            // GuideUI must be set before this call. The callback may run later, after the dialog
            // closes.
            GuideUI.ShowFriendsSelectorDialog(player, friends, delegate(FriendCollection chosen)
            {
                foreach (FriendGamer friend in chosen)
                {
                    Steamworks.Steam.Matchmaking.InviteUserToLobby(lobby, friend.SteamAccountId);
                }
            });
        }

        /// <summary>
        /// Asks for text through Steam's gamepad text entry (the only text entry Steam offers; it takes the
        /// description and the password mode, not the title or default text). Where it can't be shown
        /// (Steam not running, or not in Big Picture) the input ends at once with no text, as if cancelled.
        /// </summary>
        public static IAsyncResult BeginShowKeyboardInput(PlayerIndex player, string title, string description, string defaultText, AsyncCallback callback, object state, bool usePasswordMode)
        {
            // The state becomes the Task's AsyncState, as IAsyncResult requires.
            TaskCompletionSource<string> keyboardInput = new TaskCompletionSource<string>(state);
            // Stored before the text entry is shown, because both the dismissal event and the
            // fallback below complete whatever is stored here.
            _keyboardInput = keyboardInput;
            _keyboardInputCallback = callback;

            // HasInitialized is checked first, so ShowGamepadTextInput is never called before
            // Steam is up.
            if (!Steamworks.Steam.HasInitialized
                || !Steamworks.Steam.ShowGamepadTextInput(usePasswordMode, false, description, MAX_KEYBOARD_INPUT_CHARACTERS))
            {
                // Completes synchronously: the callback runs before this method returns.
                CompleteKeyboardInput(null);
            }
            return keyboardInput.Task;
        }

        /// <summary>
        /// The text entered, or null when the input was cancelled. Waits for the input to end.
        /// </summary>
        public static string EndShowKeyboardInput(IAsyncResult result)
        {
            // Blocks until the input ends, so call this from the callback or after IsCompleted.
            return ((Task<string>)result).Result;
        }

        private static void OnTextInputDismissed(object sender, GamepadTextInputEventArgs args)
        {
            // A cancelled entry gives null, not an empty string.
            CompleteKeyboardInput(args.submitted ? args.submittedText : null);
        }

        private static void CompleteKeyboardInput(string text)
        {
            // Copied out and cleared before completing, so a callback that starts a new input
            // isn't undone.
            TaskCompletionSource<string> keyboardInput = _keyboardInput;
            AsyncCallback callback = _keyboardInputCallback;
            // With no pending input, a dismissal is ignored.
            if (keyboardInput == null)
            {
                return;
            }
            _keyboardInput = null;
            _keyboardInputCallback = null;

            // The result is set before the callback runs, so EndShowKeyboardInput inside the
            // callback returns at once.
            keyboardInput.SetResult(text);
            if (callback != null)
            {
                callback(keyboardInput.Task);
            }
        }
    }
}
