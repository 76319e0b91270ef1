using Microsoft.Xna.Framework.Input;

namespace AlreVan.GameCommon
{
    /// <summary>
    /// An IView that also receives input, always on behalf of a specific LogicalGamerIndex.
    /// </summary>
    public interface IControl : IView
    {
        /// <summary>
        /// Nullable, so a control may name no AllowedGamer at all.
        /// </summary>
        LogicalGamerIndex? AllowedGamer { get; }

        bool AllowNavigationTo { get; }

        int ControlID { get; set; }

        /// <summary>
        /// If the control need to register for input picking each frame,
        /// it should override this method and put code for registering
        /// there.
        /// </summary>
        void UpdatePickIDs();

        /// <returns>
        /// Returns false if the screen should abort further input picking
        /// for this frame because there was a screen transition that took
        /// place and all the old controls are now invalid.
        /// </returns>
        bool ProcessInputs(LogicalGamerIndex lgi);

        /// <summary>
        /// Called when this component becomes the control that currently has
        /// the focus
        /// </summary>
        void Focus();

        /// <summary>
        /// Called when this component no longer is the control that currently has
        /// the focus
        /// </summary>
        void Blur();

        bool Scroll(LogicalGamerIndex lgi, int Delta);

        bool Enter(LogicalGamerIndex lgi);

        bool Leave(LogicalGamerIndex lgi);
        
        /// <summary>
        /// MouseButton is a flags enum, so button may carry more than one bit.
        /// </summary>
        bool MouseDown(LogicalGamerIndex lgi, MouseButton button, int SubComponentID);

        /// <summary>
        /// SubComponentID lets a single control report which of its parts is under the pointer.
        /// </summary>
        bool MouseMove(LogicalGamerIndex lgi, int SubComponentID);

        /// <returns>
        /// Returns false if the screen should abort further input picking
        /// for this frame because there was a screen transition that took
        /// place and all the old controls are now invalid.
        /// </returns>
        bool MouseUp(LogicalGamerIndex lgi, MouseButton button, int SubComponentID);
    }
}
