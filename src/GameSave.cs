/*
 * Saves the game's progress and player-built rooms with BinaryFormatter under
 * Application.persistentDataPath, and rebuilds scenes from them. GameData holds story and sandbox
 * progress in one static instance: the GameSave component loads it in Awake, the static setters
 * change it in memory, and Save writes it to a single file. RoomData holds one room's objects and
 * weapon levels in a file of its own. ObjectType records a placed object's transform through the
 * serializable vector and quaternion structs, which convert implicitly to and from Unity's types.
 * Every binary read sets SaveDataBinder, and IN_LOAD_GAME is raised while saved objects are
 * recreated on the PlacementGrid.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using Steamworks;
using System;

[System.Serializable]
public class GameData
{
	/// <summary>
	/// Euros and dollars are copied in from PlayerMoney by Save only outside sandbox mode, and
	/// handed back to PlayerMoney by ParseData.
	/// </summary>
	public int m_euros = 0;
	/// <summary>
	/// Read here only by ParseData, to seed m_damageRecordStory when a loaded save has no
	/// m_openedWeaponsStory array.
	/// </summary>
	public int m_damageRecord = 0;
	public bool m_cartoonShown = false;
	public int m_tutorialProgress = 0;
	public bool m_sandboxOpened = false;
	public bool m_sandboxAvaible = false;
	public List<ObjectType> m_objects = new List<ObjectType>();
	public List<ObjectType> m_objectsSandbox = new List<ObjectType>();
	public List<int> m_upgrades = new List<int>();
	/// <summary>
	/// Same array that GameSave.m_completedAchievements points to after ParseData, so writes
	/// through either one reach the other.
	/// </summary>
	public bool[] m_completedAchievements = new bool[BaseAchievement.STORY_ACHIEVEMENTS_COUNT];
	/// <summary>
	/// Indexed by the A_ constants in GameSave, which run from 0 to TOTAL_STEAM_ACHIEVEMENTS - 1.
	/// </summary>
	public bool[] m_completedSteamAchievements = new bool[GameSave.TOTAL_STEAM_ACHIEVEMENTS];
	public int m_dollars = GameCenter.START_DOLLAR_COUNT;
	public int m_damageRecordStory = 0;
	public int m_damageRecordSandbox = 0;
	/// <summary>
	/// Save adds one to this before every write, so it counts saves from its starting value.
	/// </summary>
	public int m_version = 550;
	/// <summary>
	/// ParseData replaces a null array with a new all-false one; LoadLabStory opens each weapon
	/// whose entry is true.
	/// </summary>
	public bool[] m_openedWeaponsStory = new bool[BaseWeapon.TYPE_COUNT];
}

[System.Serializable]
public class RoomData
{
	public List<ObjectType> m_objects = new List<ObjectType>();
	public List<int> m_weaponsLevels = new List<int>();
	public string m_roomName = string.Empty;
	public int m_saveVersion = GameSave.ROOM_DATA_SAVE_VERSION_1;
	/// <summary>
	/// Needs an array of at least BaseWeapon.TYPE_COUNT entries; only that many are copied, in
	/// order, after the old levels are cleared.
	/// </summary>
	public void SetupUpgrades(int[] ugrades)
	{
		m_weaponsLevels.Clear();
		for(int i = 0; i < BaseWeapon.TYPE_COUNT; ++i)
		{
			m_weaponsLevels.Add(ugrades[i]);
		}
	}
}

[System.Serializable]
public class ObjectType
{
	/// <summary>
	/// Loaders keep only x and y of this and place the object at z = 0.
	/// </summary>
	public SerializableVector3 pos;
	public SerializableVector3 scale;
	public SerializableQuaternion rotation;
	public int type;
	public int placementType;
	public float rotationSpeed;
}

[System.Serializable]
public struct SerializableVector3
{
	public float x;
	public float y;
	public float z;
	
	/// <summary>
	/// The implicit operators below let ObjectType fields take transform.position and localScale
	/// directly, and let loaders read them back as Vector3.
	/// </summary>
	public SerializableVector3(float rX, float rY, float rZ)
	{
		x = rX;
		y = rY;
		z = rZ;
	}
	
	public override string ToString()
	{
		return string.Format("[{0}, {1}, {2}]", x, y, z);
	}
	
	public static implicit operator Vector3(SerializableVector3 rValue)
	{
		return new Vector3(rValue.x, rValue.y, rValue.z);
	}
	
	public static implicit operator SerializableVector3(Vector3 rValue)
	{
		return new SerializableVector3(rValue.x, rValue.y, rValue.z);
	}
}
[System.Serializable]
public struct SerializableQuaternion
{
	public float x;
	public float y;
	public float z;
	public float w;
	
	public SerializableQuaternion(float rX, float rY, float rZ, float rW)
	{
		x = rX;
		y = rY;
		z = rZ;
		w = rW;
	}
	
	public override string ToString()
	{
		return string.Format("[{0}, {1}, {2}, {3}]", x, y, z, w);
	}
	
	/// <summary>
	/// Lets LoadRoom and the lab loaders assign a stored rotation straight to a Quaternion local.
	/// </summary>
	public static implicit operator Quaternion(SerializableQuaternion rValue)
	{
		return new Quaternion(rValue.x, rValue.y, rValue.z, rValue.w);
	}
	
	public static implicit operator SerializableQuaternion(Quaternion rValue)
	{
		return new SerializableQuaternion(rValue.x, rValue.y, rValue.z, rValue.w);
	}
}

sealed class SaveDataBinder : SerializationBinder
{
	/// <summary>
	/// Called by BinaryFormatter for each type named in the stream. It resolves the type, unwraps
	/// nested array element types, and accepts only primitives, string and the listed save types.
	/// For example, bool[] is checked as bool and passes, while any other class throws before it is
	/// built.
	/// </summary>
	public override Type BindToType(string assemblyName, string typeName)
	{
		Type type = Type.GetType(typeName + ", " + assemblyName);
		Type checkType = type;
		// A type that does not resolve leaves checkType null, so allowed is false and the
		// exception below is thrown.
		while(checkType != null && checkType.IsArray)
		{
			checkType = checkType.GetElementType();
		}
		bool allowed = checkType != null && (checkType.IsPrimitive || checkType == typeof(string)
			|| checkType == typeof(GameData) || checkType == typeof(RoomData) || checkType == typeof(ObjectType)
			|| checkType == typeof(SerializableVector3) || checkType == typeof(SerializableQuaternion)
			|| checkType == typeof(List<ObjectType>) || checkType == typeof(List<int>));
		if(!allowed)
		{
			// Load catches this; the room readers do not, so there it reaches their caller.
			throw new SerializationException("Unexpected type in save data: " + typeName);
		}
		return type;
	}
}

public class GameSave : MonoBehaviour 
{
	#region achievements

	/// <summary>
	/// Indexes into GameData.m_completedSteamAchievements. A_BEGINNING, A_FIRST_ACHIEVEMENT, A_HALF
	/// and A_TUTORIAL_COMPLETED are also passed to SetVisibleAchievements by the lab loaders.
	/// </summary>
	public const int A_BEGINNING = 0, A_FIRST_ACHIEVEMENT = 1, A_HALF = 2, A_ALL_ACHIEVEMENTS = 3;
	public const int A_TUTORIAL_COMPLETED = 4;
	public const int A_BULETALITY = 5;
	public const int A_Plasmality = 6;
	public const int A_Bladeality = 7;
	public const int A_Sawality = 8;
	public const int A_Portality = 9;
	public const int A_Fireality = 10;
	public const int A_Rocketality = 11;
	public const int A_Blackholeality = 12;
	public const int A_Bombality = 13;
	public const int A_Lightningality = 14;
	public const int A_Gravitality = 15;
	public const int A_Maceality = 16;
	public const int A_Shurikenality = 17;
	public const int A_Piranhality = 18;
	public const int A_Shotgunality = 19;
	public const int A_Discality = 20;
	public const int A_Laserality = 21;
	public const int A_Fatality = 22;
	public const int A_Stakeality = 23;
	public const int A_Poisonality = 24;
	public const int A_Spikeality = 25;
	public const int A_Monstrality = 26;
	public const int A_Frozenality = 27;
	public const int A_Grenadality = 28;
	public const int A_Wallality = 29;
	public const int A_dummy = 30;
	public const int A_D20000 = 31;
	public const int A_D30000 = 32;
	public const int A_boss = 33;
	public const int A_Springality = 34;
	public const int A_Crossbowality = 35;
	public const int A_Minality = 36;
	/// <summary>
	/// Count of the A_ ids above, 0 to 36, and the length of the Steam achievement array.
	/// </summary>
	public const int TOTAL_STEAM_ACHIEVEMENTS = 37;
	#endregion achievements

	#region tutorial steps
	public const int TUTORIAL_0 = 0, TUTORIAL_1 = 1, TUTORIAL_2 = 2, TUTORIAL_3 = 3, TUTORIAL_4 = 4,
	TUTORIAL_5 = 5, TUTORIAL_6 = 6, TUTORIAL_7 = 7, TUTORIAL_8 = 8;
	#endregion tutorial steps

	/// <summary>
	/// The main save always lives at Application.persistentDataPath + SaveName; the leading slash
	/// supplies the path separator.
	/// </summary>
	private const string RELEASE_SAVE_NAME = "/gameSave0182.gd";
	private const string SaveName = "/gameSave0182.gd";
	private const string STEAM_CLOUD_FILE_NAME = "HAPPY_ROOM_ACHIEVEMENTS_SAVE_1.02";
	private const string SUB_ROOM_FILE_EXT = ".subroom";
	public const int ROOM_DATA_SAVE_VERSION_1 = 1;
	/// <summary>
	/// Single in-memory copy of all progress; Save writes it and Load replaces it.
	/// </summary>
	private static GameData m_gameData = new GameData();
	public static bool IN_LOAD_GAME = false;

	/// <summary>
	/// Holds its own array until ParseData points it at the loaded GameData array. After that,
	/// CompleteAchievement writes into the save data directly.
	/// </summary>
	static bool[] m_completedAchievements = new bool[BaseAchievement.STORY_ACHIEVEMENTS_COUNT];
	static bool m_brokenAchievementsUnlocked = false;

	/// <summary>
	/// Frame counter used by Update to clear IN_LOAD_GAME a few frames after a successful Load.
	/// </summary>
	private static int m_counter = 0;
	private static bool m_canSkipCartoon = false;
	private static bool m_inExitLoadGame = false;

	public static GameData gameData
	{
		get
		{
			return m_gameData;
		}
		// Replacing the whole object does not move m_completedAchievements over; that alias is
		// only remade by ParseData.
		set
		{
			m_gameData = value;
		}
	}

	void Awake()
	{
		// Keeps the component, and its Update that ends the load phase, alive across scene
		// changes.
		DontDestroyOnLoad(this);
		m_gameData = new GameData();
		Load();
	}

	/// <summary>
	/// Load sets m_inExitLoadGame and m_counter = 0. Update calls then see counter 0, 1 and 2, and
	/// on the third call both flags are cleared, so objects spawned in the first frames still see
	/// IN_LOAD_GAME.
	/// </summary>
	void Update()
	{
		if(m_inExitLoadGame)
		{
			if(m_counter >= 2)
			{
				m_inExitLoadGame = false;
				IN_LOAD_GAME = false;
			}
			m_counter++;
		}
	}

	/// <summary>
	/// Copies exactly BaseWeapon.TYPE_COUNT levels, so the array must be at least that long.
	/// </summary>
	public static void SetUpgrades(int[] upgrades)
	{
		m_gameData.m_upgrades.Clear();
		for(int i = 0; i < BaseWeapon.TYPE_COUNT; ++i)
		{
			m_gameData.m_upgrades.Add(upgrades[i]);
		}
	}

	/// <summary>
	/// Each GameObject must carry a GridElement and a BaseWeapon component. Position, scale and
	/// rotation are taken in world terms except scale, which is local, and the result is a new list
	/// in the same order as the input.
	/// </summary>
	public static List<ObjectType> SaveObjectsToList(List<GameObject> objects)
	{
		List<ObjectType> objectsToSave = new List<ObjectType>();
		for(int i = 0; i < objects.Count; ++i)
		{
			GameObject go = objects[i];
			GridElement element = go.GetComponent<GridElement>();
			
			ObjectType objType = new ObjectType();
			objType.pos = go.transform.position;
			objType.scale = go.transform.localScale;
			objType.rotation = go.transform.rotation;
			objType.type = element.GetWeaponType();
			objType.placementType = element.GetMyPlacement();
			objType.rotationSpeed = go.GetComponent<BaseWeapon>().m_rotationSpeed;
			
			objectsToSave.Add(objType);
		}
		return objectsToSave;
	}

	public static void SetObjects(List<GameObject> objects)
	{
		m_gameData.m_objects.Clear();
		// Replaces the list with a fresh one from SaveObjectsToList after emptying the old
		// instance.
		m_gameData.m_objects = SaveObjectsToList(objects);
	}

	/// <summary>
	/// Builds the same records as SaveObjectsToList but fills the existing sandbox list in place.
	/// </summary>
	public static void SetSandboxObjects(List<GameObject> objects)
	{
		m_gameData.m_objectsSandbox.Clear();
		for(int i = 0; i < objects.Count; ++i)
		{
			GameObject go = objects[i];
			GridElement element = go.GetComponent<GridElement>();

			ObjectType objType = new ObjectType();
			objType.pos = go.transform.position;
			objType.scale = go.transform.localScale;
			objType.rotation = go.transform.rotation;
			objType.type = element.GetWeaponType();
			objType.placementType = element.GetMyPlacement();
			objType.rotationSpeed = go.GetComponent<BaseWeapon>().m_rotationSpeed;
			
			m_gameData.m_objectsSandbox.Add(objType);
		}
	}

	public static void CompleteAchievement(int id)
	{
		m_completedAchievements[id] = true;
	}

	/// <summary>
	/// Counts true entries over the first STORY_ACHIEVEMENTS_COUNT slots; for example, [true,
	/// false, true] gives 2.
	/// </summary>
	public static uint GetCompletedAchievementNum()
	{
		uint completedCount = 0;
		for(int i = 0; i < BaseAchievement.STORY_ACHIEVEMENTS_COUNT; ++i)
		{
			if(m_completedAchievements[i] == true)
			{
				completedCount++;
			}
		}
		return completedCount;
	}

	public static bool CartoonShown()
	{
		return m_gameData.m_cartoonShown;
	}

	public static void SetCartoonShown()
	{
		m_gameData.m_cartoonShown = true;
	}

	public static int GetTutorialProgress()
	{
		return m_gameData.m_tutorialProgress;
	}

	public static void SetTutorialProgress(int val)
	{
		m_gameData.m_tutorialProgress = val;
	}

	/// <summary>
	/// Only ids 0, 1 and 4 are read from the saved flags; every other id returns false.
	/// </summary>
	public static bool IsSteamAchievementOpened(int id)
	{
		if(id == A_BEGINNING || id == A_FIRST_ACHIEVEMENT || id == A_TUTORIAL_COMPLETED)
		{
			return m_gameData.m_completedSteamAchievements[id];
		}
		return false;
	}

	public static bool IsSandboxAvaible()
	{
		return m_gameData.m_sandboxAvaible;
	}

	/// <summary>
	/// Acts only on the first call: it shows the unlock screen through the "Canvas" GUIManager,
	/// sets the flag and saves at once, so later calls do nothing.
	/// </summary>
	public static void OpenSandbox()
	{

		if(m_gameData.m_sandboxAvaible == false)
		{
			GameObject.Find("Canvas").GetComponent<GUIManager>().ShowSandboxOpen();
			m_gameData.m_sandboxAvaible = true;
			Save();
		}
	}

	public static void OpenSteamAchievement(int id, uint param1 = 0, uint param2 = 0, bool doSave = true)
	{
	}

	/// <summary>
	/// A_boss is requested only when every weapon achievement listed is set; A_dummy, A_D20000 and
	/// A_D30000 are not part of the check.
	/// </summary>
	private static void CheckAllFatalitiesOpened()
	{
		bool allFatalitiesOpened = m_gameData.m_completedSteamAchievements[A_BULETALITY] && m_gameData.m_completedSteamAchievements[A_Plasmality]
			&& m_gameData.m_completedSteamAchievements[A_Bladeality] && m_gameData.m_completedSteamAchievements[A_Sawality] 
			&& m_gameData.m_completedSteamAchievements[A_Portality] && m_gameData.m_completedSteamAchievements[A_Fireality] && m_gameData.m_completedSteamAchievements[A_Rocketality] && m_gameData.m_completedSteamAchievements[A_Blackholeality] && m_gameData.m_completedSteamAchievements[A_Bombality]
			&& m_gameData.m_completedSteamAchievements[A_Lightningality] && m_gameData.m_completedSteamAchievements[A_Gravitality] && m_gameData.m_completedSteamAchievements[A_Maceality] && m_gameData.m_completedSteamAchievements[A_Shurikenality]
			&& m_gameData.m_completedSteamAchievements[A_Piranhality] && m_gameData.m_completedSteamAchievements[A_Shotgunality] && m_gameData.m_completedSteamAchievements[A_Discality] && m_gameData.m_completedSteamAchievements[A_Laserality]
			&& m_gameData.m_completedSteamAchievements[A_Fatality] && m_gameData.m_completedSteamAchievements[A_Stakeality] && m_gameData.m_completedSteamAchievements[A_Poisonality] && m_gameData.m_completedSteamAchievements[A_Spikeality]
			&& m_gameData.m_completedSteamAchievements[A_Monstrality] && m_gameData.m_completedSteamAchievements[A_Frozenality] && m_gameData.m_completedSteamAchievements[A_Grenadality] && m_gameData.m_completedSteamAchievements[A_Wallality]
				&& m_gameData.m_completedSteamAchievements[A_Springality] && m_gameData.m_completedSteamAchievements[A_Crossbowality] && m_gameData.m_completedSteamAchievements[A_Minality];
		if(allFatalitiesOpened)
		{
			OpenSteamAchievement(A_boss);
		}
	}

	/// <summary>
	/// Run after a successful deserialize, and before anything reads money or story achievements.
	/// It fills in the story weapon array and record when absent, pushes money to PlayerMoney, and
	/// aliases the achievement array.
	/// </summary>
	public static void ParseData()
	{
		if(m_gameData.m_openedWeaponsStory == null)
		{
			m_gameData.m_openedWeaponsStory = new bool[BaseWeapon.TYPE_COUNT];
			m_gameData.m_damageRecordStory = m_gameData.m_damageRecord;
		}
		PlayerMoney.LoadMoney(m_gameData.m_dollars, m_gameData.m_euros);
		m_completedAchievements = m_gameData.m_completedAchievements;
	}

	public static void Save()
	{
		// In sandbox mode, PlayerMoney holds sandbox values, so story money and achievements in
		// m_gameData are left as they are.
		if(!GameMode.GetInSandbox())
		{
			m_gameData.m_euros = PlayerMoney.GetEuros();
			m_gameData.m_dollars = PlayerMoney.GetDollars();
			m_gameData.m_completedAchievements = m_completedAchievements;
		}
		m_gameData.m_version++;
		BinaryFormatter bf = new BinaryFormatter();
		// FileMode.Create truncates any existing save, so each write replaces the whole file.
		FileStream file = File.Open(Application.persistentDataPath + SaveName, FileMode.Create);
		bf.Serialize(file, m_gameData);
		file.Close();
		Debug.Log(Application.persistentDataPath + SaveName);
		string json = JsonUtility.ToJson(m_gameData);
		byte[] jsonBytes = new byte[System.Text.Encoding.UTF8.GetByteCount(json)];
		System.Text.Encoding.UTF8.GetBytes(json, 0, json.Length, jsonBytes, 0);
	}

	public static void Load()
	{
		bool loaded = false;

		// With no file, loaded stays false and m_gameData keeps the instance it had, which is a
		// new GameData when called from Awake.
		if(File.Exists(Application.persistentDataPath + SaveName))
		{
			// Raised before reading so anything reacting during the load can tell; on success
			// Update lowers it later, and on a failed read it is lowered in the catch.
			IN_LOAD_GAME = true;
			BinaryFormatter bf = new BinaryFormatter();
			bf.Binder = new SaveDataBinder();
			FileStream file = File.Open(Application.persistentDataPath + SaveName, FileMode.Open);
			try
			{
				m_gameData = bf.Deserialize(file) as GameData;
				loaded = true;
			}
			catch(SerializationException)
			{
				// A corrupt or partly written save is not read: a fresh game is set up below, as
				// with no file.
				IN_LOAD_GAME = false;
				m_gameData = new GameData();
			}
			finally
			{
				file.Close();
			}
		}

		// On success the data is applied, the delayed clear of IN_LOAD_GAME in Update is started,
		// and the three achievements are requested once per run when the story damage record is
		// above 70.
		if(loaded)
		{
			ParseData();
			m_inExitLoadGame = true;
			m_counter = 0;

			if(m_gameData.m_damageRecordStory > 70 && m_brokenAchievementsUnlocked == false)
			{
				m_brokenAchievementsUnlocked = true;
				OpenSteamAchievement(A_BEGINNING, 0, 0, true);
				OpenSteamAchievement(A_FIRST_ACHIEVEMENT, 0, 0, true);
				OpenSteamAchievement(A_TUTORIAL_COMPLETED, 0, 0, true);
			}
		}

		// Set on every path, loaded or fresh.
		m_gameData.m_cartoonShown = true;
		// A fresh game gets one zero upgrade level per weapon type and reset money. It is saved at
		// once, so the next launch finds a file.
		if(loaded == false)
		{
			for(int i = 0; i < BaseWeapon.TYPE_COUNT; ++i)
			{
				m_gameData.m_upgrades.Add(0);
			}
			PlayerMoney.ResetMoney();
			Save();
		}
		else
		{
			// Only a successfully read save lets the intro cartoon be skipped.
			m_canSkipCartoon = true;
		}
	}

	/// <summary>
	/// Reads a binary room file, converts it to JSON with JsonUtility and hands the string to the
	/// Steam Workshop with the name, description and an empty string array. A missing file does
	/// nothing.
	/// </summary>
	public static void ShareRoom(string name, string roomFilePath, string shareDescription)
	{
		if(File.Exists(roomFilePath))
		{
			//deserialize room file
			BinaryFormatter bf = new BinaryFormatter();
			bf.Binder = new SaveDataBinder();
			FileStream file = File.Open(roomFilePath, FileMode.Open);
			RoomData data = bf.Deserialize(file) as RoomData;
			file.Close();
			string dataStr = JsonUtility.ToJson(data);
			SteamWorkshop.singleton.SaveToWorkshop(name, dataStr, name, shareDescription, new string[0]);
		}
	}
	/// <summary>
	/// Writes the room to persistentDataPath/roomName.room with the current weapon levels from the
	/// UpgradesGUI. GetRoomsList finds the file by its .room extension.
	/// </summary>
	public static void SaveRoom(string roomName, List<GameObject> objects)
	{
		UpgradesGUI gui = GameObject.Find("Canvas").GetComponent<GUIManager>().GetUpgradesGUI();
		RoomData data = new RoomData();
		data.m_roomName = roomName;
		data.m_objects = SaveObjectsToList(objects);
		data.SetupUpgrades(gui.GetWeaponLevels());
		BinaryFormatter bf = new BinaryFormatter();
		string roomFilePath = Application.persistentDataPath + "/" + roomName + ".room";
		FileStream file = File.Open(roomFilePath, FileMode.OpenOrCreate);
		bf.Serialize(file, data);
		file.Close();
	}

	/// <summary>
	/// Turns JSON received for a subscribed room back into RoomData and writes it in the same
	/// binary form as SaveRoom, with the .subroom extension that GetWorkshopRoomsList looks for.
	/// </summary>
	public static void SaveSubscribedRoom(string roomData)
	{
		//parse data back to room data
		BinaryFormatter bf = new BinaryFormatter();
		RoomData data = JsonUtility.FromJson<RoomData>(roomData);
		// Path.GetFileName drops any directory part of the stored name, so "a/b/Room" becomes
		// "Room" and the file stays in persistentDataPath.
		string roomName = Path.GetFileName(data.m_roomName);
		if(string.IsNullOrEmpty(roomName))
		{
			roomName = "no_name";
		}

		//save parsed room data to file
		string roomFilePath = Application.persistentDataPath + "/" + roomName + SUB_ROOM_FILE_EXT;
		FileStream file = File.Open(roomFilePath, FileMode.OpenOrCreate);
		bf.Serialize(file, data);
		file.Close();
	}

	/// <summary>
	/// Each path is deleted only if it exists, so either may already be gone.
	/// </summary>
	public static void DeleteRoom(string roomFilePath, string roomImgFilePath)
	{
		if(File.Exists(roomFilePath))
		{
			File.Delete(roomFilePath);
		}
		if(File.Exists(roomImgFilePath))
		{
			File.Delete(roomImgFilePath);
		}
	}

	/// <summary>
	/// Sums PlacementGrid.GetCost over the room's objects. For example, two objects costing 50 and
	/// 20 give 70; a missing file gives 0.
	/// </summary>
	public static int GetRoomCost(string roomFilePath)
	{
		int cost = 0;
		if(File.Exists(roomFilePath))
		{
			BinaryFormatter bf = new BinaryFormatter();
			bf.Binder = new SaveDataBinder();
			FileStream file = File.Open(roomFilePath, FileMode.Open);
			RoomData data = bf.Deserialize(file) as RoomData;
			file.Close();

			PlacementGrid pGrid = GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>();

			for(int i = 0; i < data.m_objects.Count; ++i)
			{
				ObjectType obj = data.m_objects[i];
				cost += pGrid.GetCost(obj.type);
			}
		}
		return cost;
	}

	//false - not used, true - used
	public static bool[] GetUsedWeapons(string roomFilePath)
	{
		bool[] usedWeapons = new bool[BaseWeapon.TYPE_COUNT];
		if(File.Exists(roomFilePath))
		{
			BinaryFormatter bf = new BinaryFormatter();
			bf.Binder = new SaveDataBinder();
			FileStream file = File.Open(roomFilePath, FileMode.Open);
			RoomData data = bf.Deserialize(file) as RoomData;
			file.Close();
			
			PlacementGrid pGrid = GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>();
			
			for(int i = 0; i < data.m_objects.Count; ++i)
			{
				ObjectType obj = data.m_objects[i];
				usedWeapons[obj.type] = true;
			}
		}
		return usedWeapons;
	}

	/// <summary>
	/// Returns the deserialized list itself, or a new empty list when the file does not exist.
	/// </summary>
	public static List<int> GetUsedUpgrades(string roomFilePath)
	{
		List<int> upgradesList = new List<int>();
		if(File.Exists(roomFilePath))
		{
			BinaryFormatter bf = new BinaryFormatter();
			bf.Binder = new SaveDataBinder();
			FileStream file = File.Open(roomFilePath, FileMode.Open);
			RoomData data = bf.Deserialize(file) as RoomData;
			file.Close();

			upgradesList = data.m_weaponsLevels;
		}
		return upgradesList;
	}
	/// <summary>
	/// Empties the grid silently, then recreates every stored object at z = 0. Unlike Load, it
	/// lowers IN_LOAD_GAME right after the loop instead of a few frames later.
	/// </summary>
	public static void LoadRoom(string roomFilePath)
	{
		if(File.Exists(roomFilePath))
		{
			IN_LOAD_GAME = true;
			BinaryFormatter bf = new BinaryFormatter();
			bf.Binder = new SaveDataBinder();
			FileStream file = File.Open(roomFilePath, FileMode.Open);
			RoomData data = bf.Deserialize(file) as RoomData;
			file.Close();
			
			PlacementGrid pGrid = GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>();
			pGrid.DoCLearAllSilent();
			
			for(int i = 0; i < data.m_objects.Count; ++i)
			{
				ObjectType obj = data.m_objects[i];
				Vector3 pos = new Vector3(obj.pos.x, obj.pos.y, 0);
				Quaternion rotation = obj.rotation;
				pGrid.CreateObject(obj.type, rotation, pos, false, false, obj.placementType, obj.scale, obj.rotationSpeed);
			}
			IN_LOAD_GAME = false;
		}
	}

	public static List<string> GetRoomsList()
	{
		List<string> list = new List<string>();
		// Directory.GetFiles returns full paths, and those are what callers pass back to the room
		// readers.
		string[] fileNames = Directory.GetFiles(Application.persistentDataPath + "/", "*.room");
		foreach(string name in fileNames)
		{
			list.Add(name);
		}
		return list;
	}

	public static List<string> GetWorkshopRoomsList()
	{
		List<string> list = new List<string>();
		string[] fileNames = Directory.GetFiles(Application.persistentDataPath + "/", "*" + SUB_ROOM_FILE_EXT);
		foreach(string name in fileNames)
		{
			list.Add(name);
		}
		return list;
	}

	/// <summary>
	/// Rebuilds the story lab from m_gameData: placed objects, upgrade levels, opened weapons, and
	/// the damage record. It also shows achievements unlocked by tutorial progress, showing A_HALF
	/// and A_TUTORIAL_COMPLETED only once m_tutorialProgress reaches the matching TutorialState
	/// value.
	/// </summary>
	public static void LoadLabStory()
	{
		PlacementGrid pGrid = GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>();
		IN_LOAD_GAME = true;
		for(int i = 0; i < m_gameData.m_objects.Count; ++i)
		{
			ObjectType obj = m_gameData.m_objects[i];
			Vector3 pos = new Vector3(obj.pos.x, obj.pos.y, 0);
			Quaternion rotation = obj.rotation;
			pGrid.CreateObject(obj.type, rotation, pos, false, false, obj.placementType, obj.scale, obj.rotationSpeed);
		}
		IN_LOAD_GAME = false;
		GUIManager gui = GameObject.Find("Canvas").GetComponent<GUIManager>();
		gui.GetUpgradesGUI().SetWeaponLevels(m_gameData.m_upgrades);
		// Uses the array's own length, so it relies on ParseData having replaced a null array.
		for(int i = 0; i < m_gameData.m_openedWeaponsStory.Length; ++i)
		{
			if(m_gameData.m_openedWeaponsStory[i])
			{
				gui.GetBuildingGUI().OpenWeapon(i, false);
			}
		}
		gui.GetBaseGUI().SetVisibleAchievements(GameSave.A_FIRST_ACHIEVEMENT);
		if(m_gameData.m_tutorialProgress >= TutorialState.READY_TO_LAUNCH_WEAPONS)
		{
			gui.GetBaseGUI().SetVisibleAchievements(GameSave.A_HALF);
		}
		if(m_gameData.m_tutorialProgress >= TutorialState.ACHIEVEMENTS_INFO)
		{
			gui.GetBaseGUI().SetVisibleAchievements(GameSave.A_TUTORIAL_COMPLETED);
		}
		gui.GetAchievementProgress().UpdateProgress();
		gui.GetHealthGUI().SetRecordDamage(m_gameData.m_damageRecordStory, false, true);
	}

	/// <summary>
	/// Rebuilds the sandbox lab from its own object list, then sets every weapon to max level,
	/// opens all weapons and sets euros to zero, so nothing depends on story progress.
	/// </summary>
	public static void LoadLabSandbox()
	{
		PlacementGrid pGrid = GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>();
		IN_LOAD_GAME = true;
		for(int i = 0; i < m_gameData.m_objectsSandbox.Count; ++i)
		{
			ObjectType obj = m_gameData.m_objectsSandbox[i];
			Vector3 pos = new Vector3(obj.pos.x, obj.pos.y, 0);
			Quaternion rotation = obj.rotation;
			pGrid.CreateObject(obj.type, rotation, pos, false, false, obj.placementType, obj.scale, obj.rotationSpeed);
		}
		IN_LOAD_GAME = false;
		GUIManager gui = GameObject.Find("Canvas").GetComponent<GUIManager>();
		gui.GetUpgradesGUI().SetWeaponLevelsToMax();
		gui.GetBaseGUI().SetVisibleAchievements(GameSave.A_BEGINNING);
		gui.GetBaseGUI().ShowSendboxLabel();
		gui.GetHealthGUI().SetRecordDamage(m_gameData.m_damageRecordSandbox, false, true);
		gui.GetHealthGUI().HideWeaponsBar();
		gui.GetBuildingGUI().OpenAllWeapons();
		gui.GetBuildingGUI().ShowStartGame();
		gui.HideTutorialHolder();
		gui.GetAchievementProgress().Hide();
		PlayerMoney.ZeroEuros();
	}

	public static  void SetInLoadGame(bool val)
	{
		IN_LOAD_GAME = val;
	}

	public static void ClearStoryObjects()
	{
		m_gameData.m_objects.Clear();
	}

	public static void ClearStoryWeapons()
	{
		m_gameData.m_openedWeaponsStory = new bool[BaseWeapon.TYPE_COUNT];
	}

	/// <summary>
	/// Returns the first index from startFrom whose story achievement is not done, or
	/// ACHIEVEMENTS_ORDER.Count when none remain. For example, [true, true, false] from 0 gives 2.
	/// ACHIEVEMENTS_ORDER.Count must not exceed the achievement array's length.
	/// </summary>
	public static int GetNextAchievementId(int startFrom)
	{
		for(int i = startFrom; i < BaseAchievement.ACHIEVEMENTS_ORDER.Count; ++i)
		{
			if(m_completedAchievements[i] == false)
			{
				return i;
			}
		}
		return BaseAchievement.ACHIEVEMENTS_ORDER.Count;
	}
	public static void ResetTutorialProgress()
	{
		m_gameData.m_tutorialProgress = 0;
	}

	/// <summary>
	/// The id must be within 0 to BaseWeapon.TYPE_COUNT - 1; the change is kept only once Save
	/// runs.
	/// </summary>
	public static void OpenStoryWeapon(int id)
	{
		m_gameData.m_openedWeaponsStory[id] = true;
	}

	public static void UpdateLabStoryDamageRecord(int val)
	{
		m_gameData.m_damageRecordStory = val;
	}

	public static void UpdateLabSandboxDamageRecord(int val)
	{
		m_gameData.m_damageRecordSandbox = val;
	}

	public static int GetDamageRecord()
	{
		return m_gameData.m_damageRecordStory;
	}

	public static int GetDamageRecordSandbox()
	{
		return m_gameData.m_damageRecordSandbox;
	}

	public static bool CanSkipCartoon()
	{
		return m_canSkipCartoon;
	}

	/// <summary>
	/// Clears story objects, upgrades, story achievements, money and the story record, then saves.
	/// Sandbox data, tutorial progress, opened story weapons and Steam achievement flags are left
	/// untouched.
	/// </summary>
	public static void ResetStoryProgress()
	{
		m_gameData.m_objects.Clear();
		m_gameData.m_upgrades.Clear();
		for(int i = 0; i < BaseWeapon.TYPE_COUNT; ++i)
		{
			m_gameData.m_upgrades.Add(0);
		}
		for(int i = 0; i < BaseAchievement.STORY_ACHIEVEMENTS_COUNT; ++i)
		{
			m_completedAchievements[i] = false;
		}
		// After ParseData both names refer to the same array; the assignment also links them when
		// they were still separate.
		m_gameData.m_completedAchievements = m_completedAchievements;
		m_gameData.m_euros = 0;
		m_gameData.m_dollars = GameCenter.START_DOLLAR_COUNT;
		m_gameData.m_damageRecordStory = 0;
		PlayerMoney.ResetMoney();
		Save();
	}

}
