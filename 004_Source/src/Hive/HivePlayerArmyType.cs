using AlreVan.GameCommon;

namespace AlreVan.BoardGames.Hive
{
    public class HivePlayerArmyType : PlayerArmyType
    {
        public override void GetValidArmyTypes(BSet<string> armyTypes)
        {
        }

        public override PlayerArmyType OtherType()
        {
            return null;
        }
    }
}
