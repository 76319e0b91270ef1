/*
 * Builds a looping credits screen: the constructor sets a black background, the font and the
 * buy-now option, then builds six views and adds them to the base sequence, which shows them in
 * call order while the background track repeats. Each builder returns a SimpleView of sprites and
 * white text placed at fixed positions with the shared bold font. The book-offer view also changes
 * its text in trial mode and right-aligns a logo against the title-safe area.
 */
using System;
using System.Linq;
using AlreVan.BoardGames.BoardGameCommon;
using AlreVan.GameCommon;
using Microsoft.Xna.Framework;

namespace AlreVan.BoardGames.Hive
{
    /// <summary>
    /// A screen which displays a bunch of credits with transitions between credits views.
    /// </summary>
    public class HiveCreditsScreen : ViewSequenceScreen<HiveGameData, HiveGameSettings, HivePlayerData>
    {
        /// <summary>
        /// Track name comes from the sound enum value's name; it is static because an argument to
        /// the base constructor cannot read instance fields.
        /// </summary>
        private static String BG_MUSIC = HiveSound.Music_Hive_Credits.ToString();
        private String fontName;

        public HiveCreditsScreen(AlreVan.GameCommon.Game<HiveGameData, HiveGameSettings, HivePlayerData> game)
            : base(game, BG_MUSIC, true) // want to repeat the song
        {
            this.BackgroundColor = Color.Black;
            
            // Must be set before the view builders run, since each TextSprite's initializer copies
            // the current fontName; assigning it later would leave those sprites with a null font
            // name.
            fontName = "Fonts/GillSansBold";

            this.EnableBuyNow = true;

            // Add views to be inside of the sequence.
            this.AddToSequence(GetCreatedBy());
            this.AddToSequence(GetAlphaTesters());
            this.AddToSequence(GetCodeProps());
            this.AddToSequence(GetSpecialThanks());
            this.AddToSequence(GetBookOffer());
            // The order of these calls is the order the views appear in, ending with the
            // call-to-action view.
            this.AddToSequence(GetCallToAction());
        }

        private View GetCreatedBy()
        {
            SimpleView view = new SimpleView();
            // Heading and studio line are placed at fixed coordinates; none of the positions in
            // this view depend on the screen size, unlike the logo in GetBookOffer.
            view.AddVisual(new TextSprite(new Vector2(250, 150), "Created By", Color.White) { FontName = fontName, LineHeight = 32});
            view.AddVisual(new TextSprite(new Vector2(150, 190), "AlreVan Game Studios", Color.White) { FontName = fontName, LineHeight = 28 });

            // Five-space prefix that indents each list line under its heading; the same string is
            // repeated in every builder that lists entries.
            const string _indent = "     ";
            string devs =
                "Developed by:\n" + _indent + "- Alex Carter\n" + _indent + "- Jordan Ellis\n" +
                "\nMusic by:\n" + _indent + "- Morgan Hale\n" + 
                "\nOriginal board game by:\n" + _indent + "- Peter Lund, Sample Tabletop Co.\n";
            // Embedded newlines split the block into lines spaced by LineHeight 32, with a blank
            // line between each of the three groups.
            view.AddVisual(new TextSprite(new Vector2(130, 320), devs, Color.White) { FontName = fontName, LineHeight = 32});

            // This logo is drawn at a uniform scale of 0.586; the second logo keeps its natural
            // size.
            view.AddVisual(new Sprite() { Texture = new ResourceTextureResolver("Textures/alrevan_logo_black_bg_870x370"), Position = new Vector2(640, 72), Scale = new Vector2(0.586f) });
            view.AddVisual(new Sprite() { Texture = new ResourceTextureResolver("Textures/gen42_logo_pin_trans"), Position = new Vector2(770, 320) });

            return view;
        }

        private View GetAlphaTesters()
        {
            SimpleView view = new SimpleView();
            // The game logo sits at (404, 36) in this and the three following views, so it stays
            // in place while the views change.
            view.AddVisual(new Sprite() { Texture = new ResourceTextureResolver("Textures/hivelogo"), Position = new Vector2(404, 36)});

            const string _indent = "     ";

            string testers =
                    "Thank You to our noble Alpha Testers:\n" +
                    _indent + "- Tom Reyes\n" +
                    _indent + "- Ben Ortiz\n" +
                    _indent + "- Peter Lund (designer of the Hive board game)\n" +
                    _indent + "- Luke Farrow\n" +
                    _indent + "- Maria Lind\n" +
                    _indent + "- Ravi Mehra\n" +
                    _indent + "- Owen Pike\n" +
                    _indent + "- Adam Frost\n" +
                    _indent + "- Kyle Moss\n" +
                    _indent + "- Paul Henry Stone\n" +
                    _indent + "- Nathan Crowe\n" +
                    _indent + "- Glen Harper\n";

            // One multi-line sprite holds the heading plus twelve indented entries.
            view.AddVisual(new TextSprite(new Vector2(375, 255), testers, Color.White) { FontName = fontName, LineHeight = 32});
            return view;
        }

        private View GetCodeProps()
        {
            SimpleView view = new SimpleView();
            view.AddVisual(new Sprite() { Texture = new ResourceTextureResolver("Textures/hivelogo"), Position = new Vector2(404, 36) });

            // A plain local here rather than a const, with the same five spaces.
            string _indent = "     ";

            // The three leading newlines push the first visible line down three line heights, 3 ×
            // 26 = 78, below the sprite's y of 255.
            string u_prop =
                "\n\n\nUnless otherwise attributed, sounds are from FreeSound.org under CC Sampling Plus 1.0\n" +
                "More SFX & Music from OpenGameArt & FreeSound.org:\n" +
                _indent + "- You Lose: opengameart.org/content/arrow-hit-twang (CC-BY-3.0)\n" +
                _indent + "- Draw/Tie: opengameart.org/content/ui-accept-or-forward (CC-BY-3.0) \n" +
                _indent + "- Insect Movement: opengameart.org/content/sand-step-movement-sounds-yo-frankie (CC-BY-3.0)\n" +
                _indent + "- Notification Bubble: freesound.org/people/SampleUserOne/sounds/124910/ (Attribution)\n" +
                _indent + "- Pause: freesound.org/people/SampleUserTwo/sounds/34240/ (Attribution)\n" +
                "\nFor more licensing info, see http://studio.example/hive";

            // Uses LineHeight 26, tighter than the 32 of most views.
            view.AddVisual(new TextSprite(new Vector2(175, 255), u_prop, Color.White) { FontName = fontName, LineHeight = 26 });
            return view;
        }

        private View GetSpecialThanks()
        {
            SimpleView view = new SimpleView();
            view.AddVisual(new Sprite() { Texture = new ResourceTextureResolver("Textures/hivelogo"), Position = new Vector2(404, 36) });

            string _indent = "     ";

            // One leading newline drops the heading one line height, 26, below y 285.
            string thanks =
                    "\nSpecial Thanks to:\n" +
                    _indent + "- Peter Lund for giving us the opportunity to port his great board game!\n" +
                    _indent + "- Victor Lane: creator of Escape Goat, Soulcaster, Soulcaster II (on XBLIG/PC)\n" +
                    _indent + "- Eli Brandt of @ExampleStudio: maker of Spectrangle 360 (on XBLIG)\n" +
                    _indent + "- the Hive Community for teaching us the true depth of this game\n" +
                    _indent + "- Martin Keller for schooling me at Hive\n" +
                    _indent + "- Nightowl for teaching me Rule #1\n" +
                    _indent + "- the BoardGameGeek (BGG) community\n" +
                    _indent + "- the XBLIG and Steam communities\n" +
                    _indent + "- Anna Pratt and Lisa Vance - for their endless patience and support\n";

            view.AddVisual(new TextSprite(new Vector2(275, 285), thanks, Color.White) { FontName = fontName, LineHeight = 26});
            return view;
        }

        private View GetBookOffer()
        {
            SimpleView view = new SimpleView();
            view.AddVisual(new Sprite() { Texture = new ResourceTextureResolver("Textures/hivelogo"), Position = new Vector2(404, 36) });

            // Used as the y coordinate of both the text block and the logo, so their tops line up
            // at 255.
            int _titleSafeHorizontal = 255;

            string _indent = "     ";

            string bookMsg =
                "AI heavily influenced by Martin Keller\n2011 Hive World Champion and author\nof 'Play Hive Like a Champion'\n\nMartin has offered a special discount on his book\nfor all Steam Hive players!";
            // In trial mode each of the two offers is followed by a notice to buy the full game;
            // otherwise each is followed by its short link, and the print line is split over two
            // lines.
            if (GuideUtil.IsTrialMode)
            {
                bookMsg += "\n\nPDF VERSION: $11.99 - now only $1.99!";
                bookMsg += "\n" + _indent + "[Buy the full Xbox game to unlock discount-code!]";

                bookMsg += "\nPRINT VERSION: was $21.95 - 20% off! - now only $17.56";
                bookMsg += "\n" + _indent + "[Buy the full Xbox game to unlock discount-code!]";
            }
            else
            {
                bookMsg += "\n\nPDF VERSION: $11.99 - now only $1.99!";
                bookMsg += "\n" + _indent + "http://bit.ly/ExampleA";

                bookMsg += "\nPRINT VERSION: was $21.95 - 20% off!\nnow only $17.56";
                bookMsg += "\n" + _indent + "http://bit.ly/ExampleB";
            }
            view.AddVisual(new TextSprite(new Vector2(175, _titleSafeHorizontal), bookMsg, Color.White) { FontName = fontName, LineHeight = 32});

            int _titleSafeRight = 35;
            // Title-safe rectangle that the logo is right-aligned against.
            Rectangle titleSafeRes = MotiveUtil.GetTitleSafeArea_WithWindowsScaling();
            Sprite logo = new Sprite()
            {
                Texture = new ResourceTextureResolver("Textures/PlayHiveLikeAChampion"),
            };
            // Puts the logo's right edge 35 inside the right edge of the title-safe area. Example:
            // a safe area at X 64 with width 1152 and a logo width of 300 gives 64 + 1152 − 300 −
            // 35 = 881.
            logo.Position = new Vector2(titleSafeRes.X + titleSafeRes.Width - logo.Width - _titleSafeRight, _titleSafeHorizontal);

            view.AddVisual(logo);

            return view;
        }

        private View GetCallToAction()
        {
            SimpleView view = new SimpleView();
            view.AddVisual(new Sprite() { Texture = new ResourceTextureResolver("Textures/hivelogo"), Position = new Vector2(404, 36) });

            // Newlines break the message into three lines at LineHeight 32, starting at y 305.
            string msg = "Get behind-the-scenes info, be\nnotified of updates, & be the first\nto get sneak peeks of our new games!";
            view.AddVisual(new TextSprite(new Vector2(375, 305), msg, Color.White) { FontName = fontName, LineHeight = 32 });

            string link1 = "studio.example";
            string link2 = "youtube.com/user/examplestudio";
            string link3 = "twitter.com/examplestudio";
            // Heading and the three address lines are separate sprites stacked at fixed y values
            // from 425 to 560.
            view.AddVisual(new TextSprite(new Vector2(375, 425), "Save these links!", Color.White) { FontName = fontName, LineHeight = 32 });
            view.AddVisual(new TextSprite(new Vector2(375, 460), link1, Color.White) { FontName = fontName, LineHeight = 32 });
            view.AddVisual(new TextSprite(new Vector2(375, 520), link2, Color.White) { FontName = fontName, LineHeight = 32 });
            view.AddVisual(new TextSprite(new Vector2(375, 560), link3, Color.White) { FontName = fontName, LineHeight = 32 });

            return view;
        }
    }
}
