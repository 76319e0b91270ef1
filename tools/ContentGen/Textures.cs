using System;
using System.Collections.Generic;

namespace ContentGen
{
    /// <summary>
    /// Placeholder textures (PNG, read by ContentManager when there is no .xnb): plain colours at the sizes the code
    /// needs, with the few marks that keep the sheets usable (key cells, button discs, tile and insect shapes).
    /// </summary>
    public static class Textures
    {
        static uint Rgba(int r, int g, int b, int a = 255) => (uint)((r << 24) | (g << 16) | (b << 8) | a);

        static readonly uint Clear = 0;
        static readonly uint White = Rgba(255, 255, 255);

        static Func<int, int, uint> Plain(uint c) => (x, y) => c;

        /// <summary>A disc of colour <paramref name="c"/> filling a square picture of side <paramref name="size"/>.</summary>
        static Func<int, int, uint> Disc(int size, uint c) => (x, y) =>
        {
            float r = size / 2f, dx = x + 0.5f - r, dy = y + 0.5f - r;
            return dx * dx + dy * dy <= r * r ? c : Clear;
        };

        /// <summary>True when (px,py) lies in the regular polygon of <paramref name="sides"/> corners (first on +X) and circumradius r.</summary>
        static bool InPolygon(float px, float py, int sides, float r)
        {
            float apothem = r * (float)Math.Cos(Math.PI / sides);
            for (int i = 0; i < sides; i++)
            {
                double a = 2 * Math.PI * (i + 0.5) / sides; // edge normal direction
                if (px * Math.Cos(a) + py * Math.Sin(a) > apothem)
                {
                    return false;
                }
            }
            return true;
        }

        // Insect icon shapes by column ((int)HiveGamePieceType: Ant, Beetle, Grasshopper, Queen, Spider, Pillbug, Mosquito, Ladybug).
        static readonly int[] IconSides = { 3, 8, 4, 6, 5, 12, 7, 10 };

        /// <summary>
        /// The tile sprite sheet (Tile.cs): 10 columns by 8 rows of cells. Rows 0-2 insect icons (standard, carbon
        /// black, carbon white), rows 3-5 their outlines, row 6 tile backgrounds (black army, white army, empty
        /// slot, others), row 7 small marks. Column 9 of the icon rows is "no icon".
        /// </summary>
        static Func<int, int, uint> TileSheet(int cellW, int cellH) => (x, y) =>
        {
            int col = x / cellW, row = y / cellH;
            float px = x % cellW + 0.5f - cellW / 2f, py = y % cellH + 0.5f - cellH / 2f;
            float hexR = cellW / 2f;
            if (row <= 5)
            {
                if (col >= IconSides.Length)
                {
                    return Clear;
                }
                float r = cellH * 0.3f;
                uint c = (row % 3) switch { 0 => Rgba(150, 150, 150), 1 => Rgba(220, 220, 220), _ => Rgba(60, 60, 60) };
                bool inside = InPolygon(px, py, IconSides[col], r);
                if (row >= 3)
                {
                    inside &= !InPolygon(px, py, IconSides[col], r * 0.8f);
                }
                return inside ? c : Clear;
            }
            if (row == 6)
            {
                if (!InPolygon(px, py, 6, hexR))
                {
                    return Clear;
                }
                return col switch
                {
                    0 => Rgba(53, 53, 53),
                    1 => Rgba(240, 240, 240),
                    2 => Rgba(128, 128, 128, 80),
                    _ => Rgba(160, 160, 160),
                };
            }
            return InPolygon(px, py, 24, cellH * 0.25f) ? Rgba(200, 200, 200) : Clear;
        };

        /// <summary>The key sheet (LegendView): 80x80 cells, each a light key face inside a transparent margin.</summary>
        static uint KeyCell(int x, int y)
        {
            int cx = x % 80, cy = y % 80;
            return cx >= 4 && cx < 76 && cy >= 4 && cy < 76 ? Rgba(210, 210, 210) : Clear;
        }

        /// <summary>The mouse pointer: a white triangle with its tip (the hot spot) at the top left.</summary>
        static uint Pointer(int x, int y) => y < 28 && x <= y * 0.6f ? White : Clear;

        public static IEnumerable<(string Name, int Width, int Height, Func<int, int, uint> Pixel)> All()
        {
            uint background = Rgba(40, 44, 40);
            uint logo = Rgba(200, 200, 200, 200);
            uint overlay = Rgba(0, 0, 0, 150);
            uint page = Rgba(230, 230, 230);

            yield return ("loading_screen", 1280, 720, Plain(Rgba(20, 20, 20)));
            yield return ("alrevan_logo_black_bg_870x370", 870, 370, Plain(Rgba(0, 0, 0)));
            yield return ("fenmetia_logo_pin_style", 512, 512, Plain(logo));
            yield return ("small_hexes_bg", 1280, 720, Plain(background));
            yield return ("hivelogo_fancy", 900, 300, Plain(logo));
            yield return ("hivelogo_carbon", 900, 300, Plain(logo));
            yield return ("alrevan_logo", 512, 512, Plain(logo));
            yield return ("hivelogo", 600, 200, Plain(logo));
            yield return ("gen42_logo_pin_trans", 256, 256, Plain(logo));
            yield return ("PlayHiveLikeAChampion", 400, 120, Plain(logo));
            yield return ("main_game_bg", 1280, 720, Plain(background));
            yield return ("pause_overlay_hive", 1280, 720, Plain(overlay));
            yield return ("pause_overlay", 1280, 720, Plain(overlay));
            yield return ("game_over_empty", 1280, 720, Plain(overlay));
            yield return ("pointer", 32, 32, Pointer);
            yield return ("menu_cursor_overlay", 64, 64, Plain(Rgba(255, 255, 255, 60)));
            yield return ("emptywhite", 4, 4, Plain(White));
            yield return ("settingbackground", 64, 64, Plain(Rgba(255, 255, 255, 40)));
            yield return ("keyboardkeys", 1120, 880, KeyCell);
            yield return ("xboxControllerButtonA_80", 80, 80, Disc(80, Rgba(90, 170, 60)));
            yield return ("xboxControllerButtonB_80", 80, 80, Disc(80, Rgba(200, 50, 40)));
            yield return ("xboxControllerButtonX_80", 80, 80, Disc(80, Rgba(40, 90, 200)));
            yield return ("xboxControllerButtonY_80", 80, 80, Disc(80, Rgba(230, 190, 40)));
            yield return ("xboxControllerStart_80", 80, 80, Disc(80, Rgba(180, 180, 180)));
            yield return ("xboxControllerBack_80", 80, 80, Disc(80, Rgba(180, 180, 180)));
            yield return ("xboxControllerLeftThumbstick_80", 80, 80, Disc(80, Rgba(120, 120, 120)));
            yield return ("xboxControllerRightThumbstick_80", 80, 80, Disc(80, Rgba(120, 120, 120)));
            yield return ("xboxControllerLeftShoulder_80", 80, 80, Plain(Rgba(150, 150, 150)));
            yield return ("xboxControllerRightShoulder_80", 80, 80, Plain(Rgba(150, 150, 150)));
            yield return ("xboxControllerGuide_40", 40, 40, Disc(40, Rgba(90, 170, 60)));
            yield return ("xboxControllerButtonX_40", 40, 40, Disc(40, Rgba(40, 90, 200)));
            yield return ("xboxControllerStart_64", 64, 64, Disc(64, Rgba(180, 180, 180)));
            yield return ("64px-Nuvola_person_icon", 64, 64, Plain(Rgba(150, 150, 150)));
            yield return ("64px-default_ai_gamer_picture", 64, 64, Plain(Rgba(110, 110, 110)));
            yield return ("64px-default_waiting_picture", 64, 64, Plain(Rgba(90, 90, 90)));
            yield return ("mouse_80", 80, 80, Plain(Rgba(180, 180, 180)));
            yield return ("tilebgleft", 282, 720, Plain(Rgba(0, 0, 0, 110)));
            yield return ("2dTiles/tilesprites", 2560, 1824, TileSheet(256, 228));
            yield return ("2dTiles/tilesprites-small", 640, 456, TileSheet(64, 57));
            for (int i = 0; i <= 11; i++)
            {
                yield return ("rules/page_" + i, 880, 560, Plain(page));
            }
            yield return ("rules/tournament_rules", 880, 560, Plain(page));
            yield return ("rules/pillbug", 880, 560, Plain(page));
            yield return ("rules/pillbug_unlock", 880, 560, Plain(page));
            yield return ("rules/locked", 880, 560, Plain(page));
            yield return ("unlockableExtra_Pillbug", 128, 128, Plain(Rgba(150, 150, 150)));
        }
    }
}
