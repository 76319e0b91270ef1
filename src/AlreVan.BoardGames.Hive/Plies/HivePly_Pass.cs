/*
 * A pass ply that records only whether the pass was automatic. Initialize or a constructor sets
 * the flag and CopyTo copies it. Write appends it after the base data, and BuildFromReader reads
 * it back and builds the ply through the generic factory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using AlreVan.BoardGames.Hive.GamePieces;
using AlreVan.GameCommon;
using Microsoft.Xna.Framework.Steam.Net;

namespace AlreVan.BoardGames.Hive.Plies
{
    public class HivePly_Pass : HivePly<HivePly_Pass>
    {
        public Boolean WasAutomatic;

        [Obsolete]
        public HivePly_Pass() : base()
        {
        }

        [Obsolete]
        public HivePly_Pass(Boolean wasAutomatic)
            : base()
        {
            WasAutomatic = wasAutomatic;
        }

        public override HivePlyType GetHivePlyType() { return HivePlyType.HivePly_Pass; }

        /// <summary>
        /// Sets the same automatic-pass flag as the Boolean constructor.
        /// </summary>
        public override void Initialize(Boolean Setting)
        {
            WasAutomatic = Setting;
        }

        public override void CopyTo(HivePly_Pass Dest)
        {
            base.CopyTo(Dest);

            Dest.WasAutomatic = WasAutomatic;
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        public override String ToString()
        {
            // DeclaringType resolves to HivePly_Pass itself, giving for example
            // "AlreVan.BoardGames.Hive.Plies.HivePly_Pass{WasAutomatic: True}".
            return MethodBase.GetCurrentMethod().DeclaringType + "{WasAutomatic: " + WasAutomatic + "}";
        }

        /// <summary>
        /// Yields "Pass" for a manual pass and "Pass(Automatic)" for an automatic one.
        /// </summary>
        public override String ToShortString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Pass");
            if (WasAutomatic)
            {
                sb.Append("(Automatic)");
            }
            return sb.ToString();
        }

        public override void PlaySound(AlreVan.GameCommon.IGameController gameController)
        {
            Sound.PlayEffect(HiveSound.EndTurn);
        }

        /// <summary>
        /// The hash depends only on the flag: 17 + 0 = 17 for a manual pass and 17 + 1 = 18 for an
        /// automatic one.
        /// </summary>
        public override int GetHashCode()
        {
            int tempInt;
            int retVal;

            retVal = 17;

            tempInt = WasAutomatic ? 1 : 0;

            retVal += tempInt;
            return retVal;
        }

        public override void Write(PacketWriter packetWriter)
        {
            base.Write(packetWriter);
            packetWriter.Write(WasAutomatic);
        }

        /// <summary>
        /// Reads just one Boolean, so the reader must already be positioned at the value that Write
        /// appends last.
        /// </summary>
        public static HivePly_Pass BuildFromReader(BinaryReader packetReader)
        {
            bool wasAutomatic;

            wasAutomatic = packetReader.ReadBoolean();

            return Factory<HivePly_Pass>.Create(wasAutomatic);
        }
    }
}
