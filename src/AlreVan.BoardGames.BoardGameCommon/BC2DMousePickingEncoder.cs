namespace AlreVan.BoardGames.BoardGameCommon
{
	/// <summary>
	/// I encode a board coordinate into a color channel value for a mouse picking
	/// buffer image, and decode such a value back into a coordinate.
	/// I can only encode coordinates in the range [-127, 128].
	/// </summary>
	public class BC2DMousePickingEncoder
	{
        public const int RED_VALUE_FOR_COORDS = 229;

		/// <summary>
		/// I encode a coordinate into a color channel value. Negative coordinates are stored above 128.
		/// </summary>
		public static int EncodeCoord(int Coord)
		{
            // The bounds keep every encoded value within 0..255, one byte channel; -127 encodes to
            // 255.
            if (Coord < -127 || Coord > 128)
			{
                throw new System.ArgumentOutOfRangeException("Cannot have coordinates outside of range [-127, 128]");
			}
            int Result = Coord;
            if (Coord < 0)
            {
                // Example: -5 becomes 133.
                Result = -Coord + 128;
            }

			return Result;
		}

		/// <summary>
		/// I decode a color channel value back into a coordinate.
		/// </summary>
		public static int DecodeCoord(int Coord)
		{
            int Result = Coord;
            // Values above 127 are read as encoded negatives, so 133 decodes back to -5.
            if (Coord > 127)
            {
                Result = -(Coord - 128);
            }

			return Result;
		}
    }
}
