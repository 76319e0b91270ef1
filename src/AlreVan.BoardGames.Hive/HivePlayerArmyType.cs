using AlreVan.GameCommon;

namespace AlreVan.BoardGames.Hive
{
    /// <summary>
    /// The two sides of a Hive game. There is exactly one instance of each side (White and Black),
    /// so army types may be compared with == and used as dictionary keys.
    /// </summary>
    public class HivePlayerArmyType : PlayerArmyType
    {
        private const string WHITE = "White";
        private const string BLACK = "Black";

        /// <summary>
        /// The white side.
        /// </summary>
        public static readonly HivePlayerArmyType White = new HivePlayerArmyType(WHITE);

        /// <summary>
        /// The black side.
        /// </summary>
        public static readonly HivePlayerArmyType Black = new HivePlayerArmyType(BLACK);

        /// <summary>
        /// Private, so White and Black stay the only instances; the == comparison in OtherType
        /// depends on that.
        /// </summary>
        private HivePlayerArmyType(string armyTypeName)
            : base(armyTypeName)
        {
        }

        /// <summary>
        /// Adds the names carried by the two sides, so the set holds exactly the names White and
        /// Black were built with.
        /// </summary>
        public override void GetValidArmyTypes(BSet<string> armyTypes)
        {
            armyTypes.Add(WHITE);
            armyTypes.Add(BLACK);
        }

        /// <summary>
        /// The opposing side: Black for White, White for Black.
        /// </summary>
        public override HivePlayerArmyType OtherType()
        {
            return this == White ? Black : White;
        }

        /// <summary>
        /// "White" or "Black", as read back by the piece XML loader.
        /// </summary>
        public override string ToString()
        {
            return ArmyTypeName;
        }
    }
}
