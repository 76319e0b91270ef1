using System;
using System.Collections.Generic;
using AlreVan.GameCommon.FakeNunit;
using System.Reflection;

namespace AlreVan.GameCommon {
	/// <summary>
	/// This class provides a specialized enum type-safe class that defines the valid 'army types' that can be used by players.
	/// Each game defines its own set of army types by creating a subclass of PlayerArmyType.
	/// To use an army type, one must create a player using a valid PlayerArmyType - we use a factory method that checks
	/// that the PlayerArmyType is valid, and then associates that playerArmyType type with a specific type of player/player type.
	/// This provides a type-safe mechanism to associate player types with army types.
	/// 
	/// This class includes static references to create those PlayerArmyTypes, but we pull them off of a pre-populated list of 'un-claimed' army types.
	/// The first time a specific army type is requested, it is taken off of the list and assigned to that user.  There shouldn't ever be an error condition
	/// where we request an army type and it's not there, because at a minimum there should be enough armytypes for one player per army type.
	/// 
	/// *NOTE* Subclasses of PlayerArmyType *MUST* override obj.ToString(), else the portions of this class that are designed to be type-safe will not work.
	/// </summary>
	public abstract class PlayerArmyType {
		private string armyTypeName;
		private BSet<string> validArmyTypeCache;
		/// <summary>
		/// Static, so it is shared by every instance and subclass. It is filled from whichever
		/// instance first needs it, and nothing here returns a claimed name to it.
		/// </summary>
		private static BSet<string> unclaimedArmyTypes;

		public string ArmyTypeName { get { return armyTypeName; } }

		protected PlayerArmyType(string armyTypeName) {
			// This runs the subclass's GetValidArmyTypes before the subclass constructor body, so
			// that override must not depend on subclass fields.
			if (IsValidArmyType(armyTypeName)) {
				this.armyTypeName = armyTypeName;
			} else {
				// Lists the valid names in the message, disposing the set before the throw.
				BSet<string> validArmyTypes = Factory<BSet<string>>.Create();
				GetValidArmyTypes(validArmyTypes);
				string message = "Tried to create a PlayerArmyType named \"" + armyTypeName + "\"";
				message += " but that is not a valid name.  Valid names are: ";
				message += validArmyTypes;
				validArmyTypes.Dispose();
				throw new ArgumentException(message);
			}
		}

		public void GetAllOtherArmyTypes(BSet<string> armyTypes) {
			GetValidArmyTypes(armyTypes);
			armyTypes.Remove(this.ArmyTypeName);
		}

		public string OtherTypeString() {
			BSet<string> validArmyTypes = Factory<BSet<string>>.Create();
			GetAllOtherArmyTypes(validArmyTypes);
			// Only meaningful when exactly one other army type exists.
			if (validArmyTypes.Count != 1) { Assert.Fail("Do not call " + MethodBase.GetCurrentMethod().Name + " unless this is a two-player game!"); }
			string otherType = validArmyTypes[0];

			validArmyTypes.Dispose();
			return otherType;
		}

		public abstract void GetValidArmyTypes(BSet<string> armyTypes);

		public abstract PlayerArmyType OtherType();

		private bool IsValidArmyType(string armyTypeName) {
			if (validArmyTypeCache == null) {
				validArmyTypeCache = Factory<BSet<string>>.Create();
				GetValidArmyTypes(validArmyTypeCache);
			}
			bool result = validArmyTypeCache.Contains(armyTypeName);
			validArmyTypeCache.Dispose();
			return result;
		}

		private bool IsUnclaimedArmyType(string armyTypeName) {
			if (unclaimedArmyTypes == null) {
				unclaimedArmyTypes = Factory<BSet<string>>.Create();
				GetValidArmyTypes(unclaimedArmyTypes);
			}
			return unclaimedArmyTypes.Contains(armyTypeName);
		}

		public bool ClaimArmyType(PlayerArmyType playerArmyTypeToClaim) {
			return ClaimArmyType(playerArmyTypeToClaim.armyTypeName);
		}

		/// <summary>
		/// Each name can be claimed once across all instances; unknown or already claimed names
		/// return false.
		/// </summary>
		public bool ClaimArmyType(string armyTypeName) {
			bool claimSuccess = false;
			if (unclaimedArmyTypes == null) {
				unclaimedArmyTypes = Factory<BSet<string>>.Create();
				GetValidArmyTypes(unclaimedArmyTypes);
			}
			if (unclaimedArmyTypes.Contains(armyTypeName)) {
				unclaimedArmyTypes.Remove(armyTypeName);
				claimSuccess = true;
			} 

			return claimSuccess;
		}

		public override string ToString() {
			return "PlayerArmyType{'" + armyTypeName + "'}";
		}
	}
}
