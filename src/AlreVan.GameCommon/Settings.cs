/*
 * Holds the game's basic configuration as public fields whose initialisers serve as defaults. Load
 * reads them from an XML file in the title container through XmlSerializer.
 */
using System;
using System.Xml.Serialization;

namespace AlreVan.GameCommon
{
    public class Settings
    {
        public string MediaPath = @"Content\";
        public string WindowTitle = @"AlreVan Game Studios";
        public string CONTAINER_NAME = @"AlreVan";
        public string GAME_NAME = @"Hive";
        public string AudioFile = @"Audio\hive";
        public string VERSION = @"0.9";
        public string MENUFONT = @"Fonts/BankGothicMedium";
       
        public static Settings Load(string fileName)
        {
            Settings returnSettings;
            try
            {
                using (System.IO.Stream stream = Microsoft.Xna.Framework.TitleContainer.OpenStream(fileName))
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(Settings));
                    // XmlSerializer constructs the object first, so elements absent from the file
                    // keep their initialiser values.
                    returnSettings = (Settings)xmlSerializer.Deserialize(stream);
                }
            }
            catch (Exception e)
            {
                // Any failure, such as a missing file or malformed XML, is logged and replaced by
                // a fresh instance, so the caller still gets the default values.
                Logger.log(LogLevel.ERROR, "Exception while trying to open and read Settings file \"" + fileName + "\": ");
                Logger.log(LogLevel.ERROR, e.ToString());
                Logger.log(LogLevel.ERROR, "Will fall back to using default settings for now.");
                returnSettings = new Settings();
            }
            return returnSettings;
        }
    }
}
