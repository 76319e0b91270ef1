using System.Linq;
using Microsoft.Xna.Framework;

namespace AlreVan.GameCommon
{
    /// <summary>
    /// Holds the result of a picking check (a check for the RGB code of the pixel in the game
    /// under the mouse) based on mouse location. This class provides an object representation
    /// of data encoded in <see cref="ControlEncoder"/> .
    /// </summary>
    public class ControlPickResult : IMousePickingResult
    {
        /// <summary>
        /// The ID of the control that was picked for.
        /// </summary>
        public int ControlID { get; private set; }
        /// <summary>
        /// Points into an aggregate control; a control that is made up of several
        /// controls, and allows for events granular to the individual sub controls.
        /// For example, the <see cref="AlreVan.GameCommon.Screens.LegendView"/> allows for
        /// <see cref="AlreVan.GameCommon.Screens.LegendViewEntry"/> instances within it.
        /// </summary>
        public int SubComponentID { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="controlID">Non-zero ID of the control (0 is invalid because it is the same as the color black).</param>
        public ControlPickResult(int controlID)
            : this(controlID, 0)
        {
            // The chained constructor has already set both IDs; the sub component stays 0, which
            // stands for the whole control.
            this.ControlID = controlID;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="controlID">Non-zero ID of the control (0 is invalid).</param>
        /// <param name="subComponentID">Non-zero ID of the sub component (0 is invalid).</param>
        public ControlPickResult(int controlID, int subComponentID)
        {
            this.ControlID = controlID;
            this.SubComponentID = subComponentID;
        }

    }
    /// <summary>
    /// Deals in <see cref="Color"/> encodings using white for the type, 
    /// and allowing for unique codes for all controls and subcomponents that the
    /// mouse can click on.
    /// </summary>
    public static class ControlEncoder
    {
        /// <summary>
        /// The red channel in this pick color indicates what type of data
        /// is encoded in the pick color.
        /// </summary>
        public const int Key = 253;

        /// <summary>
        /// Encodes the given control ID as a pick color.
        /// </summary>
        /// <param name="controlID">Control ID as it was registered that we want to encode as data.</param>
        /// <returns>A unique color.</returns>
        public static Color EncodePick(int controlID)
        {
            // A sub component of 0 encodes the control as a whole, so it decodes with
            // SubComponentID 0.
            return EncodePick(controlID, 0);
        }

        /// <summary>
        /// Encodes the given control ID and sub component ID as a pick color.
        /// </summary>
        /// <param name="controlID">Control ID as it was registered that we want to encode as data.</param>
        /// <param name="subComponentID">Subcomponent ID as it was registered that we want to encode as data.</param>
        /// <returns>A unique color.</returns>
        public static Color EncodePick(int controlID, int subComponentID)
        {
            // Red carries the Key and green and blue carry the IDs, so IDs are one byte each and
            // only 0 to 255 come back from DecodePick. Alpha 255 keeps premultiplication from
            // scaling the channels. For example, EncodePick(7, 3) gives (253, 7, 3, 255).
            return Color.FromNonPremultiplied(Key, controlID, subComponentID, 255);
        }

        /// <summary>
        /// Decodes a pick color into a <see cref="ControlPickResult"/>.
        /// </summary>
        /// <param name="PickValue">The color we are reading from the pick stream.</param>
        /// <returns>
        /// Null on pick value that is not a condition we recognize
        /// or care about. Otherwise a result object holding the results.
        /// </returns>
        public static ControlPickResult DecodePick(Color PickValue)
        {
            ControlPickResult result = null;

            // Only red equal to Key marks a control pick; any other color, black included, returns
            // null. Alpha is not checked.
            if (PickValue.R == Key)
            {
                // (253, 7, 3, 255) decodes to control 7, sub component 3.
                result = new ControlPickResult((int)PickValue.G, (int)PickValue.B);
            }

            return result;
        }
    }
}
