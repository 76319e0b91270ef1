/*
 * Shows a list of views one at a time, like pages, with a legend offering Back and Next. Added
 * views start hidden and go onto the background layer, and the first one added becomes the visible
 * page. SetActiveTextureIndex is where the visible page changes: it hides the old view, shows the
 * new one and refreshes the legend, whose Next label reads Done on the last page. Stepping back
 * from the first page or forward from the last resets to page zero and sets the game's next screen
 * to the main menu.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using AlreVan.GameCommon.Screens;


namespace AlreVan.GameCommon
{
    public class ViewSequenceScreen<TGameData, TGameSettings, TPlayerData> : Screen<TGameData, TGameSettings, TPlayerData>
    where TGameData : IGameData<TGameSettings, TPlayerData>, new()
    where TGameSettings : IGameSettings, new()
    where TPlayerData : IPlayerData, new()
    {
        public ViewSequenceScreen(Game<TGameData, TGameSettings, TPlayerData> game, string backgroundMusic, bool useSmallButtons)
        : base(game, backgroundMusic)
        {
            // -1 means no page is showing yet; AddToSequence relies on it to activate the first
            // view added.
            SequenceIndex = -1;

            // Back maps to B or Escape and Next to A or Enter, both for gamer one. Each entry is
            // created once here and reused whenever the legend is rebuilt.
            backEntry = new LegendButtonEntry(Buttons.B, Keys.Escape, PREV_FRAME_STRING, Prev, LogicalGamerIndex.One, true);
            nextEntry = new LegendButtonEntry(Buttons.A, Keys.Enter, NEXT_FRAME_STRING, Next, LogicalGamerIndex.One, true);
        }





        #region Sequencing

        readonly string PREV_FRAME_STRING = "Back";
        readonly string LAST_FRAME_STRING = "Done";
        readonly string NEXT_FRAME_STRING = "Next";

        List<View> sequencedViews = new List<View>();

        public int SequenceIndex { get; private set; }
        LegendButtonEntry backEntry;
        LegendButtonEntry nextEntry;


        #region Properties

        public bool ShowPrevAndNext
        {
            get { return _mainLegend.IsVisible; }
            // Hiding the legend still refreshes its entries and the Next label.
            set { _mainLegend.IsVisible = value; UpdateLegend(); }
        }

        #endregion


        #region View Management

        public void AddToSequence(View view)
        {
            // Hidden first so that only the page at SequenceIndex is visible.
            view.IsVisible = false;

            BackgroundLayer.AddView(view);

            sequencedViews.Add(view);

            if (SequenceIndex < 0)
                SetActiveTextureIndex(0);

            UpdateLegend();
        }

        void UpdateLegend()
        {
            // if the legend doesn't have the prev and next entries add these, and remove the others
            if (sequencedViews.Count > 1 && !_mainLegend.DoesEntryExist(backEntry))
            {
                // With two or more pages the legend is rebuilt as Back plus Next, replacing any
                // other entries. The backEntry check keeps this from repeating on every update.
                _mainLegend.ClearEntries();

                _mainLegend.AddLegendEntry(backEntry);
                _mainLegend.AddLegendEntry(nextEntry);

            } else if (sequencedViews.Count == 1 && (_mainLegend.DoesEntryExist(backEntry) || !_mainLegend.DoesEntryExist(nextEntry)))
            {
                // A single page needs only Next; the legend is rebuilt if Back is present or Next
                // is missing. With zero pages neither branch runs.
                _mainLegend.ClearEntries();

                _mainLegend.AddLegendEntry(nextEntry);
            }

            // update the next button
            bool isEndOfSequence = (SequenceIndex+1 >= sequencedViews.Count);
            // Example: with three pages, index 2 gives 3 >= 3, so the button reads Done; at index
            // 1 it reads Next.
            string nextText = (isEndOfSequence ? LAST_FRAME_STRING : NEXT_FRAME_STRING);
            nextEntry.Text = nextText;
        }

        protected virtual void Next(LogicalGamerIndex lgi)
        {
            int textureIndex = SequenceIndex + 1;

            // Past the last page, Next acts as Done and leaves the sequence.
            if (textureIndex >= sequencedViews.Count)
            {
                ReturnToMainMenu();
                return;
            }


            SetActiveTextureIndex(textureIndex);
        }

        protected virtual void Prev(LogicalGamerIndex lgi)
        {
            // first one is index zero, so when we're back at the beginning we'll just return to the main menu
            if (SequenceIndex <= 0)
            {
                ReturnToMainMenu();
                return;
            }

            SetActiveTextureIndex(SequenceIndex - 1);
        }






        protected virtual void SetActiveTextureIndex(int textureIndex)
        {
            // The bounds checks let this run with SequenceIndex at -1 before any page exists, or
            // with an index beyond the list.
            if (sequencedViews != null && SequenceIndex >= 0 && SequenceIndex < sequencedViews.Count && sequencedViews[SequenceIndex] != null)
                sequencedViews[SequenceIndex].IsVisible = false;

            SequenceIndex = textureIndex;

            if (sequencedViews != null && SequenceIndex >= 0 && SequenceIndex < sequencedViews.Count && sequencedViews[SequenceIndex] != null)
                sequencedViews[SequenceIndex].IsVisible = true;

            UpdateLegend();
        }



        private void ReturnToMainMenu()
        {
            // Resets to the first page, so the screen shows page zero again rather than the page
            // it was left on.
            SetActiveTextureIndex(0);
            Game.Data.NextScreenIdentifier = ScreenIdentifier.MainMenu;
        }




        #endregion

        #endregion
    }
}
