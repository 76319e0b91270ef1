using System;

namespace AlreVan.GameCommon
{
    /// <summary>
    /// Represents the various modes a character's turn can go through.
    /// </summary>
    public class TurnMode
    {
        #region Known Names
        private const string INACTIVE_STR = "inactive";
        private const string ACTIVE_STR = "active";
        #endregion

        /// <summary>
        /// Doesn't do anything, and can't do anything.
        /// </summary>
        public static TurnMode Inactive = new TurnMode(INACTIVE_STR);

        /// <summary>
        /// It may not have a turn, but it's active.
        /// </summary>
        public static TurnMode Active = new TurnMode(ACTIVE_STR);


        String turnModeName;
        public String TurnModeName { get { return turnModeName; } }

        /// <summary>
        /// Cache of the valid turn modes.  It's initalized the first time it's needed.
        /// </summary>
        private BSet<String> validTurnModesCache;

        /// <summary>
        /// All valid turn modes are returned by this.  Not all valid turn modes are accessible, as
        /// some common ones are provided as constants.
        /// </summary>
        /// <returns>All valid turn modes.</returns>
        public virtual BSet<String> GetValidTurnModes()
        {
            // Builds a new set on every call. The static Inactive and Active instances depend on
            // both names being listed here.
            BSet<String> lst = new BSet<String>();
            lst.Add(INACTIVE_STR);
            lst.Add(ACTIVE_STR);
            return lst;
        }

        /// <summary>
        /// Creates a new TurnMode with the specified introduced text
        /// </summary>
        /// <param name="turnModeName"></param>
        public TurnMode(String turnModeName)
        {
            // This runs from the constructor. A subclass override of GetValidTurnModes therefore
            // executes before the subclass constructor body, and it must not rely on subclass
            // fields.
            if (IsValidTurnMode(turnModeName))
            {
                this.turnModeName = turnModeName;
            }
            else
            {
                // An invalid name throws, so no TurnMode exists with a name outside the valid set.
                String exceptionMsg = "Tried to create a TurnMode named \"" + turnModeName + "\"";
                exceptionMsg += " but that is not a valid name.  Valid names are: ";
                exceptionMsg += GetValidTurnModes();
                throw new ArgumentException(exceptionMsg);
            }
        }

        private bool IsValidTurnMode(String turnModeName)
        {
            // The cache is per instance and is filled during construction, so each instance builds
            // its set once.
            if (validTurnModesCache == null)
            {
                validTurnModesCache = GetValidTurnModes();
            }

            return validTurnModesCache.Contains(turnModeName);
        }

        public override string ToString()
        {
            // Active gives TurnMode{'active'}.
            return "TurnMode{'" + turnModeName + "'}";
        }
    }
}
