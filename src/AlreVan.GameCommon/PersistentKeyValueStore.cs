using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using Microsoft.Xna.Framework;

namespace AlreVan.GameCommon {
	/// <summary>
	/// Keeps track of all our persistent key/value pairs
	/// This class also provides singleton instance creation/retrieval.
	/// And also simple wrapper methods around get/set operations.
	/// </summary>
	public class PersistentKeyValueStore : GameComponent {
		public PersistentKeyValueStore(Microsoft.Xna.Framework.Game game): base(game) {
		}
		
		/// <summary>
		/// Each pair is written as key, KEY_VALUE_DELIM, value, and pairs are joined by PAIR_DELIM.
		/// Keys and values are written as they are, so neither may contain a delimiter. Neither
		/// delimiter has regex metacharacters, so Regex.Split matches them literally.
		/// </summary>
		private const string KEY_VALUE_DELIM = "=%=KEY=%=";
		private const string PAIR_DELIM = "%=%PAIR%=%";

		private static string FILENAME = "keyValueStore_2.dat";

		
		private string _sanitizedFileName;

		private string FileName
		{
			get
			{
				// The file name is sanitized once and then cached.
				if(_sanitizedFileName == null)
				{
					_sanitizedFileName = FILENAME;
					foreach (char invalidCh in System.IO.Path.GetInvalidPathChars()) {
						_sanitizedFileName = _sanitizedFileName.Replace(invalidCh, '_');
					}
				}
				return _sanitizedFileName;
			}
		}

		Dictionary<string, string> _keyValueStore;

		public override void Initialize() {
			Load();
			base.Initialize();
		}

		protected override void Dispose(bool disposing) {
			base.Dispose(disposing);
		}

		/// <summary>
		/// We're here to save some settings data.
		/// </summary>
		public void Save() {
			// The whole store is rewritten on every Set.
			try
			{
				// serialize our settings.
				using (IsolatedStorageFileStream fileStream = _isoFile.CreateFile(FileName))
				{
					using (StreamWriter streamWriter = new StreamWriter(fileStream))
					{
						streamWriter.Write(DictionaryToString(_keyValueStore));
					}
				}
			}
			catch (Exception ex)
			{
				// After a failed write the file is deleted, so the next Load starts from an empty
				// store.
				AlreVan.GameCommon.Logger.log(LogLevel.ERROR, "There was a problem while saving the PersistentKeyValueStore." + ex.Message);
				
				// whoops.  I guess things are all messed up.
				_isoFile.DeleteFile(FileName);
			}
		}
		
		/// <summary>
		/// Load our singleton store.
		/// </summary>
		public void Load() {
			// Reset our values
			_keyValueStore = null;

			// Get the file
			if (_isoFile.FileExists(FileName))
			{
				// Any read error leaves an empty store, and what the file held is lost.
				try
				{
					using (IsolatedStorageFileStream fileStream = _isoFile.OpenFile(FileName, FileMode.Open))
					{
						// We need to convert the string to something reasonable.
						using (StreamReader streamReader = new StreamReader(fileStream))
						{
							_keyValueStore = StringToDictionaryStringString(streamReader.ReadToEnd());
						}
					}
				}
				catch (Exception ex)
				{
					AlreVan.GameCommon.Logger.log(LogLevel.ERROR, "There was a problem while loading the PersistentKeyValueStore." + ex.Message);
					_keyValueStore = new Dictionary<string, string>();
					// Erm... we're so sorry about that.
				}
			}
			else
			{
				_keyValueStore = new Dictionary<string, string>();
			}
		}

		public static string DictionaryToString(Dictionary<string, string> dictionary) {
			System.Text.StringBuilder sbString = new System.Text.StringBuilder();
			foreach (KeyValuePair<string, string> kvPair in dictionary) {
				if (sbString.Length > 0) {
					sbString.Append(PAIR_DELIM);
				}
				sbString.Append(kvPair.Key).Append(KEY_VALUE_DELIM).Append(kvPair.Value);
			}
			return sbString.ToString();
		}
		
		/// <summary>
		/// Takes an encoded string, and coverts it to a hashtable.
		/// </summary>
		/// <param name="serializedString"></param>
		/// <returns></returns>
		private static Dictionary<string, string> StringToDictionaryStringString(string serializedString)
		{
			Dictionary<string, string> hashes = new Dictionary<string, string>();
			string[] arrPairs = System.Text.RegularExpressions.Regex.Split(serializedString, PAIR_DELIM);
			foreach (string key_value_str in arrPairs)
			{
				string[] arrKeyValue = System.Text.RegularExpressions.Regex.Split(key_value_str, KEY_VALUE_DELIM);
				// A piece that does not split into exactly one key and one value is dropped. A key
				// repeated in the file makes Add throw, which Load turns into an empty store.
				if (arrKeyValue.Length == 2)
				{
					hashes.Add(arrKeyValue[0], arrKeyValue[1]);
				}
			}
			return hashes;		
		}

		private void EnsureDataIsLoaded() {
			if (!_isLoaded) {
				Load();
			}
		}
		
		private bool _isLoaded = false;

		//file IO related stuff
		IsolatedStorageFile _isoFile = IsolatedStorageFile.GetUserStoreForDomain();

		#region get/set singleton helper functions
		private static PersistentKeyValueStore TheSingleton {
			get;
			set;
		}

		/// <summary>
		/// For legacy reasons, below are the old methods of getting the key/value -- now I just wrap all that 
		/// special-stuff into these 2-3 methods.
		/// </summary>
		/// <param name="keyName"></param>
		/// <returns></returns>
		public bool ContainsKey(string keyName) {
			EnsureDataIsLoaded();
			return _keyValueStore.ContainsKey(keyName);
		}
		
		public string Get(string keyName) {
			EnsureDataIsLoaded();
			string retVal = null;
			if (ContainsKey(keyName)) {
				retVal = _keyValueStore[keyName];
			}
			return retVal;
		}

		public float GetFloat(string keyName, float defaultValue) {
			string strVal = GetSingleton().Get(keyName);
			// Floats are written and parsed with the current culture. A value that is not a number
			// throws.
			float returnVal = (strVal == null) ? defaultValue : float.Parse(strVal);
			return returnVal;
		}

		public bool GetBool(string keyName, bool defaultValue) {
			string strVal = GetSingleton().Get(keyName);
			// Stored as "1" or "0". Any nonzero integer reads as true; a value that is not an
			// integer throws.
			bool returnVal = (strVal == null) ? defaultValue : int.Parse(strVal) == 0 ? false : true;
			return returnVal;
		}
		
		public void Set(string keyName, string strValue) {
			EnsureDataIsLoaded();
			_keyValueStore[keyName] = strValue;
			Save();
		}
		
		public void Set(string keyName, bool boolValue) {
			Set(keyName, boolValue ? "1" : "0");
		}
		
		public void Set(string keyName, float floatValue) {
			Set(keyName, floatValue.ToString());
		}

		/// <summary>
		/// CreateSingleton should only be used by the main Game class, which is in charge of creating the singletons (because the PersistentKeyValueStore needs references to the Game in the constructor).
		/// GetSingleton can be called anytime to get the singleton values.
		/// </summary>
		/// <param name="game"></param>
		/// <returns></returns>
		public static PersistentKeyValueStore CreateSingleton(Microsoft.Xna.Framework.Game game) {
			// This replaces any earlier singleton. The new store loads its file on Initialize or
			// on first access.
			TheSingleton = new PersistentKeyValueStore(game);
			return GetSingleton();				
		}
		
		/// <summary>
		/// When none was created, a store with a null game is made, so callers always get an
		/// instance.
		/// </summary>
		public static PersistentKeyValueStore GetSingleton() {
            // NOTE: This shouldn't need to be done, but some of the older demos don't create
            // the singleton with anything.  That code needs to be changed, instead of doing this.
            if (TheSingleton == null) {
				Logger.log(LogLevel.WARNING, "The PersistentKeyValueStore singleton had to be created with a NULL game. This should not need to happen because the main Game should create a PersistentKeyValueStore before anything else calls GetSingleton().");
                CreateSingleton(null);
			}
			return TheSingleton;
		}
		#endregion	
	}
}
