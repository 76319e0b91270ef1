/*
 * A single stat row: two black text sprites for the label and value, with the value placed 375 px
 * to the right of the label. The Label and Value properties read and write the sprites' Text
 * directly and keep no state of their own.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using AlreVan.GameCommon;




namespace AlreVan.BoardGames.Hive.Screens
{
    public class StatView : View
    {
        TextSprite labelSprite;
        TextSprite valueSprite;

        public string Label
        {
            get
            {
                return labelSprite.Text;
            }
            set
            {
                labelSprite.Text = value;
            }
        }

        public string Value
        {
            get
            {
                return valueSprite.Text;
            }
            set
            {
                valueSprite.Text = value;
            }
        }

        public StatView()
        {
            labelSprite = new TextSprite();
            labelSprite.FontName = "Fonts/GillSansBold";
            labelSprite.LineHeight = 26;
            labelSprite.Color = Color.Black;
            AddSprite(labelSprite);

            valueSprite = new TextSprite();
            // Relative to the row, so a row at X 100 puts its value at X 475, and a row at X 700
            // puts it at X 1075.
            valueSprite.Position = new Vector2(375, 0);
            valueSprite.FontName = "Fonts/GillSansBold";
            valueSprite.LineHeight = 26;
            valueSprite.Color = Color.Black;
            AddSprite(valueSprite);
        }
    }
}
