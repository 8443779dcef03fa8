/*
 * Builds the stage catalogue from either a CSV table or a list of JSON objects, and keeps it in
 * two static collections shared by all callers. Each record is read field by field into locals
 * seeded with defaults, turned into one StageData, and then routed by its ID. IDs below 5000 go
 * into a dictionary keyed by ID, and IDs of 5000 and above go into a separate list. The CSV path
 * goes through LoadTable and the Parse override, and InitTable reads the same fields from JSON
 * keys. Every entry point clears both collections first, so each load replaces the whole catalogue
 * rather than merging into it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Parse and VarifyKey override base-parser members; everything else is static, so one StageTable
/// instance exists only for the length of a load call.
/// </summary>
public class StageTable : CSVParser {

	/// <summary>
	/// Holds stages with IDs below 5000, keyed by ID. For a repeated ID the first record read is
	/// kept and later ones are dropped.
	/// </summary>
	private static Dictionary<int,StageData> s_stageDataList = new Dictionary<int, StageData> ();
	/// <summary>
	/// Returns the shared dictionary itself, so a caller that adds or removes entries changes the
	/// table for every other reader.
	/// </summary>
	public static Dictionary<int,StageData> stageDataList
	{
		get{ return s_stageDataList;}
	}

	/// <summary>
	/// Holds stages with IDs of 5000 and above. Because it is a list, records with the same ID are
	/// all kept. After either LoadTable overload it is in ascending ID order.
	/// </summary>
	private static List<StageData> s_infinityStageDatas = new List<StageData>();
	private static List<StageData> infinityStageDataList
	{
		get{ return s_infinityStageDatas;}
	}

	/// <summary>
	/// The JSON keys InitTable looks up. A key in the object that is not in this array is never
	/// read. The order does not matter, because each key writes its own local.
	/// </summary>
	private static string[] keyNames = new string[]{
		"class", "id", "appearNpcUnit", "appearNpcUnitHp", "appearNpcUnitLv", "appearNpcUnitRatio", "appearNpcUnitTime",
		"appearUnitCounts", "appearUnitLvs", "appearUnitRatios", "appearUnitTimes", "appearUnits", "bgm",
		"boss", "bossAppearTime", "bossHp", "bossLv", "commandCenter", "description", "descriptionEng",
		"endPos", "farMapType", "mapType", "name", "nameEng", "nearMapType", "rewardExp", "rewardMoney",
		"rewardUnitRatios", "rewardUnits", "semiBoss", "semiBossAppearTime", "semiBossHp", "semiBossLv",
		"startPos", "towerCount", "vConditionType", "vConditionValue", "clearLimitSecond"
	};

	/// <summary>
	/// Loads from the resource path "Table/StageTable" through the base loader. The clears come
	/// first, so a reload never leaves stages from an earlier table behind.
	/// </summary>
	public static void LoadTable()
	{
		s_stageDataList.Clear ();
		s_infinityStageDatas.Clear ();

		StageTable _loadTable = new StageTable();
		_loadTable.LoadFile("Table/StageTable");

		// Sorts ascending by stageID; for example, 5002, 5000, 5001 becomes 5000, 5001, 5002.
		// Equal IDs compare as 0, and List.Sort is not stable, so duplicates may swap places.
		s_infinityStageDatas.Sort (delegate(StageData x, StageData y) {
			if (x.stageID < y.stageID)
				return -1;
			else if (x.stageID > y.stageID)
				return 1;
			return 0; 
		});
	}

	/// <summary>
	/// Same as the parameterless overload, but parses CSV text passed in directly instead of
	/// reading the resource file.
	/// </summary>
	public static void LoadTable(string text)
	{
		s_stageDataList.Clear ();
		s_infinityStageDatas.Clear ();

		StageTable _loadTable = new StageTable();
		_loadTable.LoadText(text);
		
		// Uses the same ascending-ID sort as the file overload, so both CSV paths leave the list
		// ordered the same way.
		s_infinityStageDatas.Sort (delegate(StageData x, StageData y) {
			if (x.stageID < y.stageID)
				return -1;
			else if (x.stageID > y.stageID)
				return 1;
			return 0; 
		});
	}

	/// <summary>
	/// Fills the collections from JSON objects. It does not sort the list, so stages of 5000 and
	/// above stay in the order they appear in datas. A null element makes data.Get throw
	/// NullReferenceException, and the collections stay half-filled because they were already
	/// cleared.
	/// </summary>
	public static void InitTable(List<JSONObject> datas){
		s_stageDataList.Clear ();
		s_infinityStageDatas.Clear ();
		
		foreach(JSONObject data in datas){
			// Defaults apply to any key that is absent. For example, a stage with no endPos gets
			// 3000, one with no towerCount gets 1, and one with no commandCenter gets 10000. With
			// no id the stage keeps -1 and lands in the dictionary under key -1.
			int _stageID = -1;
			int _mapType = 0;
			int _nearMapType = -1;
			int _farMapType = -1;
			string _name = string.Empty;
			string _name_eng = string.Empty;
			string _descript = string.Empty;
			string _descript_eng = string.Empty;
			SoundManager.bgmSoundName _bgm = SoundManager.bgmSoundName.ingame_basic;
			StageData.VConditionType _vConditionType = StageData.VConditionType.Nomal;
			int _vConditionValue = 0;
			float _stageStartPos = 0;
			float _stageEndPos = 3000;
			int _towerCount = 1;
			int _rewardMoney = 0;
			int _rewardExp = 0;
			int[] _rewardUnit = null;
			int _appearNpcUnit = 0;
			int _appearNpcUnitRatio = 0;
			int _appearNpcUnitLv = 1;
			int _appearNpcUnitHP = 0;
			int _appearNpcUnitTime = 0;
			int _commandCenter = 10000;
			int[] _appearUnit = null;
			int[] _appearUnitLv = null;
			int[] _appearUnitRatio = null;
			string[] _appearUnitCount = null;
			int[] _appearUnitTime = null;
			int[] _semiBoss = null;
			int[] _semiBossLv = null;
			int[] _semiBossHp = null;
			int[] _semiBossAppearTime = null;
			int[] _boss = null;
			int[] _bossLv = null;
			int[] _bossHp = null;
			int[] _bossAppearTime = null;
			int _clearLimitSecond = 0;
			
			foreach(string keyName in keyNames)
			{
				// An absent key leaves the default from above in place, so sparse objects are
				// accepted.
				if(data.Get(keyName)==null)
					continue;
				
				switch (keyName)
				{
				case "id":
					_stageID = data.GetInt(keyName);
					break;
				case "mapType":
					_mapType = data.GetInt(keyName);
					break;
				case "nearMapType":
					_nearMapType = data.GetInt(keyName);
					break;
				case "farMapType":
					_farMapType = data.GetInt(keyName);
					break;
				case "name":
					_name = data.GetString(keyName);
					break;
				case "nameEng":
					_name_eng = data.GetString(keyName);
					break;
				case "description":
					_descript = data.GetString(keyName);
					break;
				case "descriptionEng":
					_descript_eng = data.GetString(keyName);
					break;
				case "bgm":
					_bgm = Util.Parse<SoundManager.bgmSoundName>(data.GetString(keyName));
					break;
				case "vConditionType":
					// An empty string keeps the Nomal default instead of being handed to
					// Util.Parse.
					if(data.GetString(keyName) != string.Empty){
						_vConditionType = Util.Parse<StageData.VConditionType>(data.GetString(keyName));
					}
					break;
				case "vConditionValue":
					_vConditionValue = data.GetInt(keyName);
					break;
				case "towerCount":
					_towerCount = data.GetInt(keyName);
					break;
				case "startPos":
					_stageStartPos = data.GetInt(keyName);
					break;
				case "endPos":
					_stageEndPos = data.GetInt (keyName);
					break;
				case "rewardMoney":
					_rewardMoney = data.GetInt (keyName);
					break;
				case "rewardExp":
					_rewardExp = data.GetInt (keyName);
					break;
				case "rewardUnits":
					// Splits on '/', so "3/7/12" gives [3, 7, 12]. An empty string leaves the
					// array null. A piece that is not an integer, including the empty piece from
					// "3//12" or a trailing '/', makes int.Parse throw FormatException and ends
					// InitTable partway through.
					if(data.GetString(keyName) != string.Empty){
						string[] rewardUnitIds = (data.GetString(keyName)).Split('/');
						if(rewardUnitIds != null)
						{
							_rewardUnit = new int[rewardUnitIds.Length];
							for(int j = 0; j < _rewardUnit.Length; j++){
								_rewardUnit[j] = int.Parse(rewardUnitIds[j]);
							}
						}
					}
					break;
				case "appearNpcUnit":
					_appearNpcUnit = data.GetInt (keyName);
					break;
				case "appearNpcUnitRatio":
					_appearNpcUnitRatio = data.GetInt (keyName);
					break;
				case "appearNpcUnitLv":
					_appearNpcUnitLv = data.GetInt (keyName);
					break;
				case "appearNpcUnitHp":
					_appearNpcUnitHP = data.GetInt (keyName);
					break;
				case "appearNpcUnitTime":
					_appearNpcUnitTime = data.GetInt (keyName);
					break;
				case "commandCenter":
					_commandCenter = data.GetInt (keyName);
					break;
				// The appear-unit arrays are parsed independently of each other, and nothing here
				// checks that appearUnits, appearUnitLvs, appearUnitRatios and appearUnitTimes
				// have matching lengths.
				case "appearUnits":
					if(data.GetString(keyName) != string.Empty){
						string[] appearUnitIds = (data.GetString(keyName)).Split('/');
						if(appearUnitIds != null)
						{
							_appearUnit = new int[appearUnitIds.Length];
							for(int j = 0; j < _appearUnit.Length; j++){
								_appearUnit[j] = int.Parse(appearUnitIds[j]);
							}
						}
					}
					break;
				case "appearUnitLvs":
					if(data.GetString(keyName) != string.Empty){
						string[] appearUnitLvs = (data.GetString(keyName)).Split('/');
						if(appearUnitLvs != null)
						{
							_appearUnitLv = new int[appearUnitLvs.Length];
							for(int j = 0; j < _appearUnitLv.Length; j++){
								_appearUnitLv[j] = int.Parse(appearUnitLvs[j]);
							}
						}
					}
					break;
				case "appearUnitRatios":
					if(data.GetString(keyName) != string.Empty){
						string[] appearUnitRs = (data.GetString(keyName)).Split('/');
						if(appearUnitRs != null)
						{
							_appearUnitRatio = new int[appearUnitRs.Length];
							for(int j = 0; j < _appearUnitRatio.Length; j++){
								_appearUnitRatio[j] = int.Parse(appearUnitRs[j]);
							}
						}
					}
					break;
				// Counts are split but kept as raw strings with no int.Parse, so any text is
				// accepted; for example, "a/b" gives ["a", "b"].
				case "appearUnitCounts":
					if(data.GetString(keyName) != string.Empty){
						string[] appearUnitCounts = (data.GetString(keyName)).Split('/');
						if(appearUnitCounts != null)
						{
							_appearUnitCount = new string[appearUnitCounts.Length];
							for(int j = 0; j < _appearUnitCount.Length; j++){
								_appearUnitCount[j] = appearUnitCounts[j];
							}
						}
					}
					break;
				case "appearUnitTimes":
					if(data.GetString(keyName) != string.Empty){
						string[] appearUnitT = (data.GetString(keyName)).Split('/');
						if(appearUnitT != null)
						{
							_appearUnitTime = new int[appearUnitT.Length];
							for(int j = 0; j < _appearUnitTime.Length; j++){
								_appearUnitTime[j] = int.Parse(appearUnitT[j]);
							}
						}
					}
					break;
				// Semi-boss and boss fields follow the same split-and-parse rule. An empty string
				// leaves the array null, and a bad piece throws FormatException.
				case "semiBoss":
					if(data.GetString(keyName) != string.Empty){
						string[] semiBossIds = (data.GetString(keyName)).Split('/');
						
						if(semiBossIds != null)
						{
							_semiBoss = new int[semiBossIds.Length];
							for(int j = 0; j < _semiBoss.Length; j++){
								_semiBoss[j] = int.Parse(semiBossIds[j]);
							}
						}
					}
					break;
				case "semiBossLv":
					if(data.GetString(keyName) != string.Empty){
						string[] semiBossLvs = (data.GetString(keyName)).Split('/');
						
						if(semiBossLvs != null)
						{
							_semiBossLv = new int[semiBossLvs.Length];
							for(int j = 0; j < _semiBossLv.Length; j++){
								_semiBossLv[j] = int.Parse(semiBossLvs[j]);
							}
						}
					}
					break;
				case "semiBossHp":
					if(data.GetString(keyName) != string.Empty){
						string[] semiBossHps = (data.GetString(keyName)).Split('/');
						
						if(semiBossHps != null)
						{
							_semiBossHp = new int[semiBossHps.Length];
							for(int j = 0; j < _semiBossHp.Length; j++){
								_semiBossHp[j] = int.Parse(semiBossHps[j]);
							}
						}
					}
					break;
				case "semiBossAppearTime":
					if(data.GetString(keyName) != string.Empty){
						string[] semiBossAppearTimes = (data.GetString(keyName)).Split('/');
						
						if(semiBossAppearTimes != null)
						{
							_semiBossAppearTime = new int[semiBossAppearTimes.Length];
							for(int j = 0; j < _semiBossAppearTime.Length; j++){
								_semiBossAppearTime[j] = int.Parse(semiBossAppearTimes[j]);
							}
						}
					}
					break;
				case "boss":
					if(data.GetString(keyName) != string.Empty){
						string[] bossIds = (data.GetString(keyName)).Split('/');
						
						if(bossIds != null)
						{
							_boss = new int[bossIds.Length];
							for(int j = 0; j < _boss.Length; j++){
								_boss[j] = int.Parse(bossIds[j]);
							}
						}
					}
					break;
				case "bossLv":
					if(data.GetString(keyName) != string.Empty){
						string[] bossLvs = (data.GetString(keyName)).Split('/');
						
						if(bossLvs != null)
						{
							_bossLv = new int[bossLvs.Length];
							for(int j = 0; j < _bossLv.Length; j++){
								_bossLv[j] = int.Parse(bossLvs[j]);
							}
						}
					}
					break;
				case "bossHp":
					if(data.GetString(keyName) != string.Empty){
						string[] bossHps = (data.GetString(keyName)).Split('/');
						
						if(bossHps != null)
						{
							_bossHp = new int[bossHps.Length];
							for(int j = 0; j < _bossHp.Length; j++){
								_bossHp[j] = int.Parse(bossHps[j]);
							}
						}
					}
					break;
				case "bossAppearTime":
					if(data.GetString(keyName) != string.Empty){
						string[] bossAppearTimes = (data.GetString(keyName)).Split('/');
						
						if(bossAppearTimes != null)
						{
							_bossAppearTime = new int[bossAppearTimes.Length];
							for(int j = 0; j < _bossAppearTime.Length; j++){
								_bossAppearTime[j] = int.Parse(bossAppearTimes[j]);
							}
						}
					}
					break;
				case "clearLimitSecond":
					_clearLimitSecond = data.GetInt (keyName);
					break;
				}
			}
			// Arguments are matched by position to StageData's parameters. Many of them are ints
			// or int arrays, so two swapped arguments would still compile.
			StageData _data = new StageData( 
			                                _stageID,
			                                _mapType,
			                                _nearMapType,
			                                _farMapType,
			                                _name,
			                                _name_eng,
			                                _descript,
			                                _descript_eng,
			                                _bgm,
			                                _vConditionType,
			                                _vConditionValue,
			                                _stageStartPos,
			                                _stageEndPos,
			                                _towerCount,
			                                _rewardMoney,
			                                _rewardExp,
			                                _rewardUnit,
			                                _appearNpcUnit,
			                                _appearNpcUnitRatio,
			                                _appearNpcUnitLv,
			                                _appearNpcUnitHP,
			                                _appearNpcUnitTime,
			                                _commandCenter,
			                                _appearUnit,
			                                _appearUnitLv,
			                                _appearUnitRatio,
			                                _appearUnitCount,
			                                _appearUnitTime,
			                                _semiBoss,
			                                _semiBossLv,                                
			                                _semiBossHp,
			                                _semiBossAppearTime,
			                                _boss,
			                                _bossLv,
			                                _bossHp,
			                                _bossAppearTime,
			                                _clearLimitSecond
			                                );
			// Routes by ID: for example, 4999 goes into the dictionary and 5000 is appended to the
			// list. ContainsKey keeps the first record for a repeated ID instead of letting Add
			// throw ArgumentException.
			if(_stageID < 5000)
			{
				if(!s_stageDataList.ContainsKey(_stageID)){
					s_stageDataList.Add(_stageID, _data);
				}
			}
			else
			{
				// Appends with no duplicate check, so two rows with ID 5000 both stay in the list.
				s_infinityStageDatas.Add(_data);
			}
		}
	}

	/// <summary>
	/// Handles one CSV row. _Header holds the column names, and inputData[i] is the cell under
	/// _Header[i].
	/// </summary>
	public override void Parse(string[] inputData)
	{
		// A row with fewer cells than headers adds no stage at all. Cells beyond the header count
		// are ignored, because the loop runs only to _Header.Length.
		if (inputData.Length < _Header.Length) {
			return;
		} else {
			
			int _stageID = -1;
			int _mapType = 0;
			int _nearMapType = -1;
			int _farMapType = -1;
			string _name = string.Empty;
			string _name_eng = string.Empty;
			string _descript = string.Empty;
			string _descript_eng = string.Empty;
			SoundManager.bgmSoundName _bgm = SoundManager.bgmSoundName.ingame_basic;
			StageData.VConditionType _vConditionType = StageData.VConditionType.Nomal;
			int _vConditionValue = 0;
			float _stageStartPos = 0;
			float _stageEndPos = 3000;
			int _towerCount = 1;
			int _rewardMoney = 0;
			int _rewardExp = 0;
			int[] _rewardUnit = null;
			int _appearNpcUnit = 0;
			int _appearNpcUnitRatio = 0;
			int _appearNpcUnitLv = 1;
			int _appearNpcUnitHP = 0;
			int _appearNpcUnitTime = 0;
			int _commandCenter = 10000;
			int[] _appearUnit = null;
			int[] _appearUnitLv = null;
			int[] _appearUnitRatio = null;
			string[] _appearUnitCount = null;
			int[] _appearUnitTime = null;
			int[] _semiBoss = null;
			int[] _semiBossLv = null;
			int[] _semiBossHp = null;
			int[] _semiBossAppearTime = null;
			int[] _boss = null;
			int[] _bossLv = null;
			int[] _bossHp = null;
			int[] _bossAppearTime = null;
			int _clearLimitSecond = 0;
			
			for(int i = 0; i < _Header.Length; i++)
			{
				// A null or empty cell keeps the default set above, just as an absent key does in
				// InitTable.
				if(inputData[i] != null && inputData[i] != string.Empty )
				{
					// Case labels must match the header text exactly, including letter case and
					// spellings such as "Decript" and "SemiBossAppearTIme". A column whose header
					// matches no label is ignored.
					switch (_Header[i])
					{
					case "StageID":
						// int.Parse throws FormatException on text such as "12.0" or "abc".
						// Integer cells are parsed with the current culture.
						_stageID = int.Parse(inputData[i]);
						break;
					case "MapType":
						_mapType = int.Parse(inputData[i]);
						break;
					case "NearMapType":
						_nearMapType = int.Parse(inputData[i]);
						break;
					case "FarMapType":
						_farMapType = int.Parse(inputData[i]);
						break;
					case "Name":
						_name = inputData[i];
						break;
					case "NameEng":
						_name_eng = inputData[i];
						break;
					case "Decript":
						_descript = inputData[i];
						break;
					case "Decript_ENG":
						_descript_eng = inputData[i];
						break;
					case "Bgm":
						_bgm = Util.Parse<SoundManager.bgmSoundName> (inputData [i]);
						break;
					case "VConditionType":
						if(inputData[i] != null && inputData[i] != string.Empty)
						{
							_vConditionType = Util.Parse<StageData.VConditionType> (inputData [i]);
						}
						break;
					case "VConditionValue":
						if(inputData[i] != null && inputData[i] != string.Empty)
						{
							_vConditionValue = int.Parse (inputData [i]);
						}
						break;
					case "TowerCount":
						_towerCount = int.Parse (inputData [i]);
						break;
					case "StageStartPos":
						// InvariantCulture makes "12.5" parse as twelve and a half even where the
						// device culture uses a comma as the decimal separator.
						_stageStartPos = float.Parse(inputData[i], CultureInfo.InvariantCulture);
						break;
					case "StageEndPos":
						_stageEndPos = float.Parse (inputData [i], CultureInfo.InvariantCulture);
						break;
					case "RewardMoney":
						_rewardMoney = int.Parse (inputData [i]);
						break;
					case "RewardExp":
						_rewardExp = int.Parse (inputData [i]);
						break;
					case "RewardUnit":
						// The cell is known to be non-empty here, so "10/20" gives [10, 20]. An
						// empty piece, as in "10//20", still throws FormatException.
						string[] rewardUnitIds = inputData [i].Split('/');

						if(rewardUnitIds != null)
						{
							_rewardUnit = new int[rewardUnitIds.Length];
							for(int j = 0; j < _rewardUnit.Length; j++){
								_rewardUnit[j] = int.Parse(rewardUnitIds[j]);
							}
						}
						break;
					case "AppearNpcUnit":
						if(inputData[i] != null && inputData[i] != string.Empty)
						{
							_appearNpcUnit = int.Parse (inputData [i]);		
						}
						break;
					case "AppearNpcUnitRatio":
						if(inputData[i] != null && inputData[i] != string.Empty)
						{
							_appearNpcUnitRatio = int.Parse (inputData [i]);
						}
						break;
					case "AppearNpcUnitLv":
						if(inputData[i] != null && inputData[i] != string.Empty)
						{
							_appearNpcUnitLv = int.Parse (inputData [i]);
						}
						break;
					case "AppearNpcUnitHP":
						if(inputData[i] != null && inputData[i] != string.Empty)
						{
							_appearNpcUnitHP = int.Parse (inputData [i]);
						}
						break;
					case "AppearNpcUnitTime":
						_appearNpcUnitTime = int.Parse (inputData [i]);
						break;
					case "CommandCenter":
						_commandCenter = int.Parse (inputData [i]);
						break;
					case "AppearUnit":
						string[] appearUnitIds = inputData [i].Split('/');
						
						if(appearUnitIds != null)
						{
							_appearUnit = new int[appearUnitIds.Length];
							for(int j = 0; j < _appearUnit.Length; j++){
								_appearUnit[j] = int.Parse(appearUnitIds[j]);
							}
						}
						break;
					case "AppearUnitLv":
						string[] appearUnitLvs = inputData [i].Split('/');
						
						if(appearUnitLvs != null)
						{
							_appearUnitLv = new int[appearUnitLvs.Length];
							for(int j = 0; j < _appearUnitLv.Length; j++){
								_appearUnitLv[j] = int.Parse(appearUnitLvs[j]);
							}
						}
						break;
					case "AppearUnitRatio":
						string[] appearUnitRs = inputData [i].Split('/');
						
						if(appearUnitRs != null)
						{
							_appearUnitRatio = new int[appearUnitRs.Length];
							for(int j = 0; j < _appearUnitRatio.Length; j++){
								_appearUnitRatio[j] = int.Parse(appearUnitRs[j]);
							}
						}
						break;
					// Kept as raw strings, the same as the appearUnitCounts key in InitTable.
					case "AppearUnitCount":
						string[] appearUnitCounts = inputData [i].Split('/');
						
						if(appearUnitCounts != null)
						{
							_appearUnitCount = new string[appearUnitCounts.Length];
							for(int j = 0; j < _appearUnitCount.Length; j++){
								_appearUnitCount[j] = appearUnitCounts[j];
							}
						}
						break;
					case "AppearUnitTime":
						string[] appearUnitT = inputData [i].Split('/');
						
						if(appearUnitT != null)
						{
							_appearUnitTime = new int[appearUnitT.Length];
							for(int j = 0; j < _appearUnitTime.Length; j++){
								_appearUnitTime[j] = int.Parse(appearUnitT[j]);
							}
						}
						break;
					case "SemiBoss":
						string[] semiBossIds = inputData [i].Split('/');
						
						if(semiBossIds != null)
						{
							_semiBoss = new int[semiBossIds.Length];
							for(int j = 0; j < _semiBoss.Length; j++){
								_semiBoss[j] = int.Parse(semiBossIds[j]);
							}
						}
						break;
					case "SemiBossLv":
						string[] semiBossLvs = inputData [i].Split('/');
						
						if(semiBossLvs != null)
						{
							_semiBossLv = new int[semiBossLvs.Length];
							for(int j = 0; j < _semiBossLv.Length; j++){
								_semiBossLv[j] = int.Parse(semiBossLvs[j]);
							}
						}
						break;
					case "SemiBossHp":
						string[] semiBossHps = inputData [i].Split('/');
						
						if(semiBossHps != null)
						{
							_semiBossHp = new int[semiBossHps.Length];
							for(int j = 0; j < _semiBossHp.Length; j++){
								_semiBossHp[j] = int.Parse(semiBossHps[j]);
							}
						}
						break;
					case "SemiBossAppearTIme":
						string[] semiBossAppearTimes = inputData [i].Split('/');
						
						if(semiBossAppearTimes != null)
						{
							_semiBossAppearTime = new int[semiBossAppearTimes.Length];
							for(int j = 0; j < _semiBossAppearTime.Length; j++){
								_semiBossAppearTime[j] = int.Parse(semiBossAppearTimes[j]);
							}
						}
						break;
					case "Boss":
						string[] bossIds = inputData [i].Split('/');
						
						if(bossIds != null)
						{
							_boss = new int[bossIds.Length];
							for(int j = 0; j < _boss.Length; j++){
								_boss[j] = int.Parse(bossIds[j]);
							}
						}
						break;
					case "BossLv":
						string[] bossLvs = inputData [i].Split('/');
						
						if(bossLvs != null)
						{
							_bossLv = new int[bossLvs.Length];
							for(int j = 0; j < _bossLv.Length; j++){
								_bossLv[j] = int.Parse(bossLvs[j]);
							}
						}
						break;
					case "BossHp":
						string[] bossHps = inputData [i].Split('/');
						
						if(bossHps != null)
						{
							_bossHp = new int[bossHps.Length];
							for(int j = 0; j < _bossHp.Length; j++){
								_bossHp[j] = int.Parse(bossHps[j]);
							}
						}
						break;
					case "BossAppearTime":
						string[] bossAppearTimes = inputData [i].Split('/');
						
						if(bossAppearTimes != null)
						{
							_bossAppearTime = new int[bossAppearTimes.Length];
							for(int j = 0; j < _bossAppearTime.Length; j++){
								_bossAppearTime[j] = int.Parse(bossAppearTimes[j]);
							}
						}
						break;
					// This header is matched in lower camel case, unlike the other columns, so a
					// column named "ClearLimitSecond" would be ignored.
					case "clearLimitSecond":
						_clearLimitSecond = int.Parse (inputData [i]);
						break;
					}
				}
			}

			StageData _data = new StageData( 
			                                _stageID,
			                                _mapType,
			                                _nearMapType,
			                                _farMapType,
			                                _name,
			                                _name_eng,
			                                _descript,
			                                _descript_eng,
			                                _bgm,
			                                _vConditionType,
			                                _vConditionValue,
			                                _stageStartPos,
			                                _stageEndPos,
			                                _towerCount,
			                                _rewardMoney,
			                                _rewardExp,
			                                _rewardUnit,
			                                _appearNpcUnit,
			                                _appearNpcUnitRatio,
			                                _appearNpcUnitLv,
			                                _appearNpcUnitHP,
			                                _appearNpcUnitTime,
			                                _commandCenter,
			                                _appearUnit,
			                                _appearUnitLv,
			                                _appearUnitRatio,
			                                _appearUnitCount,
			                                _appearUnitTime,
			                                _semiBoss,
			                                _semiBossLv,                                
			                                _semiBossHp,
			                                _semiBossAppearTime,
			                                _boss,
			                                _bossLv,
			                                _bossHp,
			                                _bossAppearTime,
			                                _clearLimitSecond
			                                );
			
			// Uses the same routing as InitTable: below 5000 goes into the dictionary with the
			// first record kept, and 5000 or above is appended to the list.
			if(_stageID < 5000)
			{
				if(!s_stageDataList.ContainsKey(_stageID)){
					s_stageDataList.Add(_stageID, _data);
				}
			}
			else
			{
				s_infinityStageDatas.Add(_data);
			}
		}
	}

	/// <summary>
	/// Accepts any key that is not null or empty. Whitespace such as " " passes.
	/// </summary>
	public override bool VarifyKey(string keyValue)
	{
		return keyValue != null && keyValue != string.Empty;
	}
}
