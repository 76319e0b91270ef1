/*
 * Regenerates every placeholder asset in one run, overwriting any earlier output. It picks the
 * output root, then writes textures as PNG, silent sounds, the two post-process effects and the
 * models. The model effect is serialized to MGFX bytes once, and that same array is passed to
 * every model save, so each model embeds identical effect data.
 */
using System;
using System.IO;

namespace ContentGen
{
    /// <summary>
    /// Writes Hive's placeholder content: textures (PNG), sounds, models and effects (XNB) into the repository's
    /// Content/ folder (or the folder given as the first argument). The fonts are built by MGCB (Fonts.mgcb).
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Each name becomes a silent Audio/&lt;name&gt;.xnb, so adding a name here is enough to
        /// generate its file.
        /// </summary>
        static readonly string[] SoundNames =
        {
            "clear_illegal", "gamestart", "insect_move", "levelup", "loss", "menu_click", "navigate_1",
            "notification_bubble", "pause", "rainforest_music", "swamp_ambiance", "tie", "win",
        };

        public static int Main(string[] args)
        {
            // A given argument is made absolute. Without one, output goes to the Content folder
            // beside the nearest Hive.csproj, found by walking up from the current directory.
            string root = args.Length > 0 ? Path.GetFullPath(args[0]) : Path.Combine(FindRepositoryRoot(), "Content");
            Console.WriteLine("Writing placeholder content to " + root);

            foreach (var (name, width, height, pixel) in Textures.All())
            {
                PngWriter.Save(Path.Combine(root, "Textures", name + ".png"), width, height, pixel);
            }

            foreach (string name in SoundNames)
            {
                Sounds.SaveSilence(Path.Combine(root, "Audio", name + ".xnb"));
            }

            Effects.Save(Effects.Fxaa(), Path.Combine(root, "Shaders", "FXAA.xnb"));
            Effects.Save(Effects.CelShaderPostProcess(), Path.Combine(root, "Shaders", "CelShaderPostProcess.xnb"));

            // Serialized once rather than once per model, since the bytes are the same for all of
            // them.
            byte[] modelEffect = Effects.ModelEffect().ToBytes();
            Models.Save(Models.Tile(), "tile", modelEffect, Path.Combine(root, "Models", "Tile", "tile.xnb"));
            Models.Save(Models.Kunai(), "Kunai", modelEffect, Path.Combine(root, "Models", "Wand", "Kunai.xnb"));
            Models.Save(Models.Ant(), "ant", modelEffect, Path.Combine(root, "Models", "Ant", "ant.xnb"));
            Models.Save(Models.Beetle(), "beetle", modelEffect, Path.Combine(root, "Models", "Beetle", "beetle.xnb"));
            Models.Save(Models.Grasshopper(), "grasshopper", modelEffect, Path.Combine(root, "Models", "Grasshopper", "grasshopper.xnb"));
            Models.Save(Models.Queen(), "queen", modelEffect, Path.Combine(root, "Models", "Queen", "queen.xnb"));
            Models.Save(Models.Spider(), "spider", modelEffect, Path.Combine(root, "Models", "Spider", "spider.xnb"));
            Models.Save(Models.Pillbug(), "pillbug", modelEffect, Path.Combine(root, "Models", "Pillbug", "pillbug.xnb"));
            return 0;
        }

        /// <summary>
        /// Checks the current directory and then each parent in turn, and returns the first one
        /// that holds Hive.csproj.
        /// </summary>
        static string FindRepositoryRoot()
        {
            for (var dir = new DirectoryInfo(Directory.GetCurrentDirectory()); dir != null; dir = dir.Parent)
            {
                if (File.Exists(Path.Combine(dir.FullName, "Hive.csproj")))
                {
                    return dir.FullName;
                }
            }
            // Reached only after the filesystem root has been checked without a match.
            throw new InvalidOperationException("Hive.csproj not found above the current directory; pass the Content folder as the first argument.");
        }
    }
}
