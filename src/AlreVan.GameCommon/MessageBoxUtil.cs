/*
 * Shows short-lived toast messages centered horizontally near the top of the screen, as a game
 * component drawn almost last. The static Notify overloads play a notification sound, fetch the
 * shared instance and either append a new ToastNotification or replace one with the same text by a
 * fresh entry at the front. Update counts each toast's remaining time down by elapsed game time
 * and drops expired ones; Draw stacks the rest vertically in list order. CreateSingleton is
 * expected to run before any Notify call.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace AlreVan.GameCommon
{
    public class MessageBoxUtil : DrawableGameComponent
    {

        #region Declarations

        // Some constants
        const int TOAST_BOX_WIDTH = 666;
        const int TOAST_BOX_H_PADDING = 10;
        const int TOAST_VERTICAL_MARGIN = 10;

        /// <summary>
        /// Default lifetime used by the one-argument Notify overload.
        /// </summary>
        public const int DEFAULT_NOTIFICATION_DURATION_MILLIS = 2000;

        private SpriteBatch _spriteBatch;
        private Font _font;
        #endregion

        #region Singleton Implementation

        /// <summary>
        /// Shared instance used by the static Notify methods; each CreateSingleton call replaces
        /// it, along with any toasts it held.
        /// </summary>
        private static MessageBoxUtil TheSingleton
        {
            get;
            set;
        }

        /// <summary>
        /// List order is display order: index 0 is drawn at the top.
        /// </summary>
        private List<ToastNotification> ToastNotifications
        {
            get;
            set;
        }

        #endregion

        /// <summary>
        /// Screen Y of the first toast; later toasts are placed below it.
        /// </summary>
        private int toastStartY = 110;

        public MessageBoxUtil(Game game): base(game)
        {
            // Components with a lower DrawOrder draw first, so toasts appear over nearly all other
            // components.
            DrawOrder = Int32.MaxValue - 1;
            ToastNotifications = new List<ToastNotification>();
        }

        public static MessageBoxUtil CreateSingleton(Game game)
        {
            TheSingleton = new MessageBoxUtil(game);
            return GetSingleton();
        }


        public static MessageBoxUtil GetSingleton()
        {
            
            // Without an earlier CreateSingleton, an instance is built with a null game after
            // logging a warning.
            if (TheSingleton == null)
            {
                Logger.log(LogLevel.WARNING, "The MessageBoUtil singleton had to be created with a NULL game. This should not need to happen because the main Game should create a MessageBoxUtil before anything else calls GetSingleton().");
                CreateSingleton(null);
            }
            return TheSingleton;
        }

        protected override void LoadContent()
        {
            base.LoadContent();
            _spriteBatch = new SpriteBatch(GraphicsDevice);

            // _font stays null until LoadContent runs, and Update and Draw pass it to every toast.
            _font = MotiveUtil.LoadContent<Font>("Fonts/GillSansBold");
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (ToastNotifications.Count > 0)
            {
                // Expired toasts are collected and removed after the loop so that removal does not
                // shift indices while iterating.
                List<ToastNotification> removeList = new List<ToastNotification>();
                for (int n = 0; n < ToastNotifications.Count; n++)
                {
                    ToastNotification toast = ToastNotifications[n];

                    toast.Update(TOAST_BOX_WIDTH, TOAST_BOX_H_PADDING, _font);
                    // The cast drops fractional milliseconds, so a 16.67 ms frame subtracts 16.
                    toast.RemainingMilliseconds -= (int)(gameTime.ElapsedGameTime.TotalMilliseconds);

                    // With the 2000 ms default and 16 ms frames, a toast lasts about 125 frames.
                    if (toast.RemainingMilliseconds <= 0)
                    {
                        removeList.Add(toast);
                        
                    }
                }

                foreach(ToastNotification toastToRemove in removeList)
                {
                    ToastNotifications.Remove(toastToRemove);
                }
            }
        }


        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            if (ToastNotifications.Count > 0)
            {
                _spriteBatch.Begin(SpriteSortMode.Immediate,
                    BlendState.AlphaBlend);
                
                int screenWidth = GameBase.TargetScreenSize.Width, screenHeight = GameBase.TargetScreenSize.Height;

                
                int toastHeight = 0;
                int toastWidth = 0;
                for (int n = 0; n < ToastNotifications.Count; n++)
                {
                    ToastNotification toast = ToastNotifications[n];

                    toast.Update(TOAST_BOX_WIDTH, TOAST_BOX_H_PADDING, _font);

                    toastWidth = Math.Max(toastWidth, TOAST_BOX_WIDTH);
                    
                    toastHeight += (toastHeight == 0 ? 0 : TOAST_VERTICAL_MARGIN);
                    toastHeight += toast.Height;
                    
                }
                int toastStartYActual = toastStartY;
                // Every toast uses the fixed box width, so on a 1280-wide target X is (1280 - 666)
                // / 2 = 307.
                int toastStartXActual = (screenWidth - toastWidth) / 2;

                int nextToastYOffset = 0;

                foreach (ToastNotification toast in ToastNotifications)
                {
                    int toastX = toastStartXActual;
                    int toastY = toastStartYActual + nextToastYOffset;

                    // The way this code will be used is that most of the time there will be 0 or 1 messages at a given time.
                    toast.Draw(gameTime, toastX, toastY, TOAST_BOX_WIDTH, TOAST_BOX_H_PADDING, _spriteBatch, _font);

                    // Toasts with heights 40 and 50 start at Y 110 and 160.
                    nextToastYOffset += toast.Height + TOAST_VERTICAL_MARGIN;
                    
                }

				_spriteBatch.End();

			}
		}

        public static void Notify(string message)
        {
            Notify(message, DEFAULT_NOTIFICATION_DURATION_MILLIS);
        }

        public static void Notify(string message, int millisecondsToShowFor)
        {
            Notify(message, millisecondsToShowFor, null);
        }

        public static void Notify(string message, int millisecondsToShowFor, string iconPath)
        {
            // The sound plays even when the message replaces an existing toast.
            Sound.PlayEffect(HiveSound.Notification);

            MessageBoxUtil TheSingleton = GetSingleton();

            ToastNotification existingMessageWithSameMessage = null;
            // Counts the toasts before the match; only meaningful when a match is found.
            int indexOfExistingIfPresent = 0;
            foreach (ToastNotification toast in TheSingleton.ToastNotifications)
            {
                if (toast.Message == message)
                {
                    existingMessageWithSameMessage = toast;
                    break;

                }
                indexOfExistingIfPresent++;
            }

            if (existingMessageWithSameMessage == null) {
                // New messages go to the end, so they appear at the bottom of the stack.
                TheSingleton.ToastNotifications.Add(new ToastNotification(TheSingleton.Game, message, millisecondsToShowFor, iconPath));
            }
            else
            {// We do this to place it at the top of the stack, so it's more likely to be seen
                // The replacement is a new toast, so its timer restarts and the new duration and
                // icon apply.
                TheSingleton.ToastNotifications.RemoveAt(indexOfExistingIfPresent);
                TheSingleton.ToastNotifications.Insert(0, new ToastNotification(TheSingleton.Game, message, millisecondsToShowFor, iconPath));
            }
		}
	}
}
