/*
 * Builds UnitData records from either CSV rows or JSON objects and files each one into one of
 * three static dictionaries chosen by its id: above 4000 for summons, above 1000 for enemies, and
 * the rest for players. LoadTable clears the dictionaries and hands a resource path or raw text to
 * the inherited CSV loader, and the Parse override turns one row into a record; InitTable walks a
 * JSON list itself. Both paths start every field at the same defaults, overwrite only what the
 * input supplies, and keep the first record per id. GetUnitData reads back with the same id
 * ranges.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class UnitTable : CSVParser
{    
    /// <summary>
    /// One dictionary per id range, keyed by unit id. They are static, so every UnitTable instance
    /// and every load share the same three maps, and a load made through a temporary instance still
    /// fills them.
    /// </summary>
    static Dictionary<int, UnitData> s_playerUnitDataList = new Dictionary<int, UnitData>();
    static Dictionary<int, UnitData> s_enemyUnitDataList = new Dictionary<int, UnitData>();
    static Dictionary<int, UnitData> s_summonUnitDataList = new Dictionary<int, UnitData>();
	/// <summary>
	/// Each getter returns the live dictionary, not a copy, so a reference held across a reload
	/// sees it emptied and refilled, and edits made through it change what GetUnitData returns.
	/// </summary>
	public static Dictionary<int, UnitData> playerUnitDataList{get{return s_playerUnitDataList;}}
    public static Dictionary<int, UnitData> enemyUnitDataList { get { return s_enemyUnitDataList; } }
    public static Dictionary<int, UnitData> summonUnitDataList { get { return s_summonUnitDataList; } }

    /// <summary>
    /// 유닛 데이터 테이블에서 ID에 해당하는 UnitData를 반환합니다.
    /// 만약에 해당하는 UnitData가 없으면 null을 반환합니다.
    /// </summary>
    /// <param name="unitID">반환할 유닛의 ID</param>
    /// <returns>UnitData 또는 null</returns>
    public static UnitData GetUnitData(int unitID)
    {
        // The larger bound is tested first: 4001 goes to the summon map, 4000 and 1001 to the
        // enemy map, and 1000, 0 or any negative id to the player map. These bounds must stay in
        // step with the ones used when storing in InitTable and Parse, or lookups search the wrong
        // map.
        if (unitID > 4000) return GetSummonUnitData(unitID);
        if (unitID > 1000) return GetEnemyUnitData(unitID);
        else return GetPlayerUnitData(unitID);
    }

    /// <summary>
    /// ContainsKey before the indexer turns a miss into null instead of the KeyNotFoundException
    /// the indexer would throw; the enemy and player helpers below follow the same pattern.
    /// </summary>
    static UnitData GetSummonUnitData(int unitID)
    {
        if (s_summonUnitDataList.ContainsKey(unitID))
            return s_summonUnitDataList[unitID];
        else
            return null;
    }

    static UnitData GetEnemyUnitData(int unitID)
    {
        if (s_enemyUnitDataList.ContainsKey(unitID))
            return s_enemyUnitDataList[unitID];
        else
            return null;
    }

    static UnitData GetPlayerUnitData(int unitID)
    {
        if (s_playerUnitDataList.ContainsKey(unitID))
            return s_playerUnitDataList[unitID];
        else
            return null;        
    }

    /// <summary>
    /// Fills the three maps from a list of JSON objects, one unit per object, as an alternative to
    /// the CSV path. Keys are looked up by the names of the keyNames enum, and any key absent from
    /// an object leaves the default set below. The conversions differ from Parse in places, such as
    /// the [.] replacement in text fields.
    /// </summary>
    public static void InitTable(List<JSONObject> datas)
    {
        // Cleared up front so a reload replaces rather than merges; because later duplicates are
        // skipped, entries left here would shadow new data with the same id.
        s_playerUnitDataList.Clear();
        s_enemyUnitDataList.Clear();
        s_summonUnitDataList.Clear();

        foreach (JSONObject jsonObject in datas)
        {
            // Objects whose name reads as empty or as the literal text null are skipped whole,
            // before any other key is read, so no record is made for them.
            if (jsonObject.GetString("name") == "null" || jsonObject.GetString("name") == string.Empty)
            {
                continue;
            }

            // Every field starts at a default so that a key missing from the object still yields a
            // complete record: id -1, draw flag true, numbers at 0, enum fields at the values
            // listed, sounds at none. These defaults are repeated in Parse and should change in
            // both places together.
            int id = -1;        
	  		int _grade = 0;
            bool _isDrawUnit = true;
            string _name = string.Empty;        
            string _nameEng = string.Empty;
            string _description = string.Empty;
            string _descriptionEng = string.Empty;
            int _hitPoint = 0;      
            UnitData.GrowthType __growthType = UnitData.GrowthType.Defense;     
            UnitData.AttackType __attackType = UnitData.AttackType.Nomal;               
            EffectType __attackEffect = EffectType.None;
            EffectType __attackHitEffect = EffectType.HitEffect;
            int __attack = 0;
            float __attackSpeed = 0.0f;            
            float __attackRange = 0.0f;
            float __attackAreaRange = 0.0f;         
            UnitData.AttackType __specialAttackType = UnitData.AttackType.Nomal;
            EffectType __specialAttackEffect = EffectType.None;
            EffectType __specialAttackHitEffect = EffectType.HitEffect;           
            int __specialAttackRate = 0;
            int _specialAttack = 0;
            float _specialAttackRange = 0.0f;
            float _specialAttackAreaRange = 0.0f;
            float _moveSpeed = 0.0f;        
            float _delayTime = 0.0f;        
            int _spendResource = 0;     
            int _depth = 0;     
            float _size = 0.0f;
            UnitData.UnitType _type = UnitData.UnitType.Balance;
            SoundManager.characterSoundName _appearSound = SoundManager.characterSoundName.none;
            SoundManager.characterSoundName _attackSound = SoundManager.characterSoundName.none;
            SoundManager.characterSoundName _attackVoiceSound = SoundManager.characterSoundName.none;
            SoundManager.characterSoundName _attackHitSound = SoundManager.characterSoundName.none;
            SoundManager.characterSoundName _specialAttackSound = SoundManager.characterSoundName.none;
            SoundManager.characterSoundName _specialVoiceSound = SoundManager.characterSoundName.none;
            SoundManager.characterSoundName _specialAttackHitSound = SoundManager.characterSoundName.none;
            SoundManager.characterSoundName _damageVoiceSound = SoundManager.characterSoundName.none;
            SoundManager.characterSoundName _throwSound = SoundManager.characterSoundName.none;
            SoundManager.characterSoundName _specialThrowSound = SoundManager.characterSoundName.none;
			// Model and skin both fall back to the same name when the object has no model or skin
			// key.
			string _model = "DisasterGuy";
			string _skin = "DisasterGuy";
			// Bullet types start at Effect and both bullet speeds at 1 rather than 0.
			WeaponObject.WeaponType _bulletType = WeaponObject.WeaponType.Effect;
            int _bulletGuideLineType = 0;
            int _bulletSpeed = 1;
            WeaponObject.WeaponType _specialBulletType = WeaponObject.WeaponType.Effect;
            int _specialBulletGuideLineType = 0;
            int _specialBulletSpeed = 1;

            // Iterates every keyNames member from id up to, but not including, outOfIndex, using
            // the member's name as the JSON key. A key therefore has to be spelled and cased
            // exactly like its enum member, and a member placed after outOfIndex would never be
            // read.
            keyNames endKey = keyNames.outOfIndex;
            for (keyNames name = keyNames.id ; name < endKey ; ++name)
            {
                string keyName = name.ToString();                               
                // A key the object does not have gives null here and is skipped, leaving that
                // field's default in place.
                if (jsonObject.Get(keyName) != null)
                {
                    switch (name)
                    {
                        case keyNames.id:
                            id = jsonObject.GetInt(keyName);                            
                            // The draw flag is first derived from the id: 250 gives true, 500 and
                            // 1200 give false. Since id is the first enum member and isDrawUnit
                            // the second, an explicit isDrawUnit key is always read afterwards and
                            // overrides this derived value.
                            _isDrawUnit = id < 500;
                            break;
                        case keyNames.isDrawUnit:                                   
                            _isDrawUnit = jsonObject.GetBoolean(keyName);
                            break;
                        case keyNames.grade:                            
                            _grade = jsonObject.GetInt(keyName);
                            break;
                        case keyNames.name:
                            _name = jsonObject.GetString(keyName);
                            // Text fields turn each [.] marker into a comma, so Fire[.]Ice becomes
                            // Fire,Ice; the CSV path keeps text as it is.
                            _name = _name.Replace("[.]", ",");
                            break;
                        case keyNames.nameEng:
                            _nameEng = jsonObject.GetString(keyName);
                            _nameEng = _nameEng.Replace("[.]", ",");
                            break;
                        case keyNames.description:
                            _description = jsonObject.GetString(keyName);
                            _description = _description.Replace("[.]", ",");
                            break;
                        case keyNames.descriptionEng:
                            _descriptionEng = jsonObject.GetString(keyName);
                            _descriptionEng = _descriptionEng.Replace("[.]", ",");
                            break;
                        case keyNames.hitPoint:
                            _hitPoint = jsonObject.GetInt(keyName);
                            break;
                        case keyNames.growthType:
                            // Each enum-valued key in this switch is parsed only when its string
                            // is non-empty; an empty string keeps the default, here Defense.
                            if (jsonObject.GetString(keyName) != string.Empty)
                                __growthType = Util.Parse<UnitData.GrowthType>(jsonObject.GetString(keyName));
                            break;
                        case keyNames.attackType:
                            if (jsonObject.GetString(keyName) != string.Empty)
                                __attackType = Util.Parse<UnitData.AttackType>(jsonObject.GetString(keyName));
                            break;
                        case keyNames.attackEffect:
                            if (jsonObject.GetString(keyName) != string.Empty)
                                __attackEffect = Util.Parse<EffectType>(jsonObject.GetString(keyName));
                            break;
                        case keyNames.attackHitEffect:
                            if (jsonObject.GetString(keyName) != string.Empty)
                                __attackHitEffect = Util.Parse<EffectType>(jsonObject.GetString(keyName));
                            break;
                        case keyNames.attack:
                            __attack = jsonObject.GetInt(keyName);
                            break;
                        case keyNames.attackSpeed:
                            __attackSpeed = jsonObject.GetFloat(keyName);
                            break;
                        case keyNames.attackRange:
                            // Range values are divided by 10 on load, so 35 becomes 3.5 and 0
                            // stays 0; all four range fields get this scaling in both the JSON and
                            // CSV paths.
                            __attackRange = jsonObject.GetFloat(keyName) / 10.0f;
                            break;
                        case keyNames.attackAreaRange:
                            __attackAreaRange = jsonObject.GetFloat(keyName) / 10.0f;
                            break;
                        case keyNames.specialAttackType:
                            if (jsonObject.GetString(keyName) != string.Empty)
                                __specialAttackType = Util.Parse<UnitData.AttackType>(jsonObject.GetString(keyName));
                            break;
                        case keyNames.specialAttackEffect:
                            if (jsonObject.GetString(keyName) != string.Empty)
                            __specialAttackEffect = Util.Parse<EffectType>(jsonObject.GetString(keyName));
                            break;
                        case keyNames.specialAttackHitEffect:
                            if (jsonObject.GetString(keyName) != string.Empty)
                            __specialAttackHitEffect = Util.Parse<EffectType>(jsonObject.GetString(keyName));
                            break;
                        case keyNames.specialAttackRate:
                            __specialAttackRate = jsonObject.GetInt(keyName);                            
                            break;
                        case keyNames.specialAttack:
                            _specialAttack = jsonObject.GetInt(keyName);                            
                            break;
                        case keyNames.specialAttackRange:
                            _specialAttackRange = jsonObject.GetFloat(keyName) / 10.0f;                            
                            break;
                        case keyNames.specialAttackAreaRange:
                            _specialAttackAreaRange = jsonObject.GetFloat(keyName) / 10.0f;                            
                            break;
                        case keyNames.moveSpeed:
                            _moveSpeed = jsonObject.GetFloat(keyName);                            
                            break;
                        case keyNames.delayTime:
                            _delayTime = jsonObject.GetFloat(keyName);                            
                            break;
                        case keyNames.spendResource:
                            _spendResource = jsonObject.GetInt(keyName);                            
                            break;
                        case keyNames.depth:
                            _depth = jsonObject.GetInt(keyName);                            
                            break;
                        case keyNames.size:
                            _size = jsonObject.GetFloat(keyName);                            
                            break;     
                        case keyNames.type:
                            if (jsonObject.GetString(keyName) != string.Empty)
                                _type = Util.Parse<UnitData.UnitType>(jsonObject.GetString(keyName));
                            break;       
                        case keyNames.appearVoiceSound:
                            if (jsonObject.GetString(keyName) != string.Empty)
                            	_appearSound = Util.Parse<SoundManager.characterSoundName>(jsonObject.GetString(keyName));
                            break;     
                        case keyNames.attackSound:
                            if (jsonObject.GetString(keyName) != string.Empty)
                                _attackSound = Util.Parse<SoundManager.characterSoundName>(jsonObject.GetString(keyName));
                            break;      
                        case keyNames.attackVoiceSound:
                            if (jsonObject.GetString(keyName) != string.Empty)
                                _attackVoiceSound = Util.Parse<SoundManager.characterSoundName>(jsonObject.GetString(keyName));
                            break;      
                        case keyNames.attackHitSound:
                            if (jsonObject.GetString(keyName) != string.Empty)
                                _attackHitSound = Util.Parse<SoundManager.characterSoundName>(jsonObject.GetString(keyName));
                            break;     
                        case keyNames.specialAttackSound:
                            if (jsonObject.GetString(keyName) != string.Empty)
                                _specialAttackSound = Util.Parse<SoundManager.characterSoundName>(jsonObject.GetString(keyName));
                            break;      
                        case keyNames.specialVoiceSound:
                            if (jsonObject.GetString(keyName) != string.Empty)
                                _specialVoiceSound = Util.Parse<SoundManager.characterSoundName>(jsonObject.GetString(keyName));
                            break;      
                        case keyNames.specialAttackHitSound:
                            if (jsonObject.GetString(keyName) != string.Empty)
                                _specialAttackHitSound = Util.Parse<SoundManager.characterSoundName>(jsonObject.GetString(keyName));
                            break;       
                        case keyNames.damageVoiceSound:
                            if (jsonObject.GetString(keyName) != string.Empty)
                                _damageVoiceSound = Util.Parse<SoundManager.characterSoundName>(jsonObject.GetString(keyName));
                            break;
                        case keyNames.throwSound:
                            if (jsonObject.GetString(keyName) != string.Empty)
                                _throwSound = Util.Parse<SoundManager.characterSoundName>(jsonObject.GetString(keyName));
                            break;
                        case keyNames.specialThrowSound:
                            if (jsonObject.GetString(keyName) != string.Empty)
                                _specialThrowSound = Util.Parse<SoundManager.characterSoundName>(jsonObject.GetString(keyName));
                            break;
						case keyNames.model:
							_model = jsonObject.GetString(keyName);
							break;
						case keyNames.skin:
							_skin = jsonObject.GetString(keyName);
							break;
						case keyNames.bulletType:
							if (jsonObject.GetString(keyName) != string.Empty)
								_bulletType = Util.Parse<WeaponObject.WeaponType>(jsonObject.GetString(keyName));
							break;
						case keyNames.bulletGuideLineType:
							// These four integer reads pass a second argument equal to the local
							// default: 0 for the guide line types and 1 for the bullet speeds.
							_bulletGuideLineType = jsonObject.GetInt(keyName, 0);
							break;
						case keyNames.bulletSpeed:
							_bulletSpeed = jsonObject.GetInt(keyName, 1);
							break;
						case keyNames.specialBulletType:
							if (jsonObject.GetString(keyName) != string.Empty)
								_specialBulletType = Util.Parse<WeaponObject.WeaponType>(jsonObject.GetString(keyName));
							break;
						case keyNames.specialBulletGuideLineType:
							_specialBulletGuideLineType = jsonObject.GetInt(keyName, 0);
							break;
						case keyNames.specialBulletSpeed:
							_specialBulletSpeed = jsonObject.GetInt(keyName, 1);
							break;
                    }
                }                
            }

            // Arguments are positional and many share a type, so a swap still compiles; the same
            // list is repeated in Parse, and any change to UnitData's parameters must be mirrored
            // in both calls.
            UnitData newData = new UnitData(id, _isDrawUnit, _grade, _name, _nameEng, _description, _descriptionEng, _type,
                _hitPoint,
                __growthType, _appearSound, _attackSound, _attackVoiceSound, _attackHitSound, _specialAttackSound, _specialVoiceSound, _specialAttackHitSound, _damageVoiceSound, _throwSound, _specialThrowSound,
                __attackType, _bulletType, _bulletGuideLineType, _bulletSpeed, __attackEffect, __attackHitEffect, __attack, __attackSpeed, __attackRange, __attackAreaRange,
                __specialAttackType, _specialBulletType, _specialBulletGuideLineType, _specialBulletSpeed, __specialAttackEffect, __specialAttackHitEffect, __specialAttackRate, _specialAttack, _specialAttackRange, _specialAttackAreaRange, 
                _moveSpeed, _delayTime, _spendResource, _depth, _size, _model, _skin);

            // Stores by the same ranges GetUnitData reads with, and the first record per id wins;
            // a later object with an existing id is built and then dropped. An object with no id
            // key keeps id -1 and lands in the player map under -1.
            if (id > 4000)
            {
                if (!s_summonUnitDataList.ContainsKey(id))
                    s_summonUnitDataList.Add(id, newData);
            }
            else if (id > 1000)
            {
                if (!s_enemyUnitDataList.ContainsKey(id))
                    s_enemyUnitDataList.Add(id, newData);
            }
            else
            {
                if (!s_playerUnitDataList.ContainsKey(id))
                    s_playerUnitDataList.Add(id, newData);
            }
        }
    }

	/// <summary>
	/// Clears all three maps, then loads the Table/UnitTable resource through the inherited CSV
	/// loader. The instance exists only for parsing; the results live in the static maps.
	/// </summary>
	public static void LoadTable()
	{
		s_playerUnitDataList.Clear();
		s_enemyUnitDataList.Clear();
        s_summonUnitDataList.Clear();

		UnitTable unitTable = new UnitTable();
        unitTable.LoadFile("Table/UnitTable");
	}

    /// <summary>
    /// Parses CSV text that is passed in directly, in place of any earlier load.
    /// </summary>
    public static void LoadTable(string text)
    {
		// All three maps are cleared before parsing because Parse keeps the first record per id;
		// without the clear, ids already present would keep their old data.
		s_playerUnitDataList.Clear();
		s_enemyUnitDataList.Clear();
        s_summonUnitDataList.Clear();

        UnitTable unitTable = new UnitTable();
        unitTable.LoadText(text);
    }

	/// <summary>
	/// Empties the player and enemy maps; GetUnitData returns null for ids in those ranges until
	/// the next LoadTable or InitTable call.
	/// </summary>
	public static void UnLoadTable()
	{
		s_playerUnitDataList.Clear();
		s_enemyUnitDataList.Clear();
	}

	/// <summary>
	/// Turns one CSV row into a UnitData, matching fields to columns by the names in _Header rather
	/// than by position, so columns may come in any order and unknown columns are ignored. Starts
	/// from the same defaults as InitTable and overwrites only fields whose column is in the
	/// header.
	/// </summary>
	public override void Parse(string[] inputData)
	{
        // A row with fewer fields than the header is skipped without a record; a longer row is
        // accepted and its extra fields are never read.
        if (inputData.Length < _Header.Length)
            return;

        int id = -1;        
		int _grade = 0;
        bool _isDrawUnit = true;
        string _name = string.Empty;        
        string _nameEng = string.Empty;
        string _description = string.Empty;
        string _descriptionEng = string.Empty;
        int _hitPoint = 0;      
        UnitData.GrowthType __growthType = UnitData.GrowthType.Defense;     
        UnitData.AttackType __attackType = UnitData.AttackType.Nomal;                
        EffectType __attackEffect = EffectType.None;
        EffectType __attackHitEffect = EffectType.HitEffect;
        int __attack = 0;
        float __attackSpeed = 0.0f;        
        float __attackRange = 0.0f;
        float __attackAreaRange = 0.0f;         
        UnitData.AttackType __specialAttackType = UnitData.AttackType.Nomal;
        EffectType __specialAttackEffect = EffectType.None;
        EffectType __specialAttackHitEffect = EffectType.HitEffect;        
        int __specialAttackRate = 0;
        int _specialAttack = 0;
        float _specialAttackRange = 0.0f;
        float _specialAttackAreaRange = 0.0f;
        float _moveSpeed = 0.0f;        
        float _delayTime = 0.0f;        
        int _spendResource = 0;     
        int _depth = 0;     
        float _size = 0.0f;
        UnitData.UnitType _type = UnitData.UnitType.Balance;
        SoundManager.characterSoundName _appearSound = SoundManager.characterSoundName.none;
        SoundManager.characterSoundName _attackSound = SoundManager.characterSoundName.none;
        SoundManager.characterSoundName _attackVoiceSound = SoundManager.characterSoundName.none;
        SoundManager.characterSoundName _attackHitSound = SoundManager.characterSoundName.none;
        SoundManager.characterSoundName _specialAttackSound = SoundManager.characterSoundName.none;
        SoundManager.characterSoundName _specialVoiceSound = SoundManager.characterSoundName.none;
        SoundManager.characterSoundName _specialAttackHitSound = SoundManager.characterSoundName.none;
        SoundManager.characterSoundName _damageVoiceSound = SoundManager.characterSoundName.none;
        SoundManager.characterSoundName _throwSound = SoundManager.characterSoundName.none;
        SoundManager.characterSoundName _specialThrowSound = SoundManager.characterSoundName.none;
		string _model = "DisasterGuy";
		string _skin = "DisasterGuy";
		WeaponObject.WeaponType _bulletType = WeaponObject.WeaponType.Effect;
        int _bulletGuideLineType = 0;
        int _bulletSpeed = 1;
        WeaponObject.WeaponType _specialBulletType = WeaponObject.WeaponType.Effect;
        int _specialBulletGuideLineType = 0;
        int _specialBulletSpeed = 1;

        // Cells are handled in header order, so when two columns affect one field, the one further
        // right wins.
        for (int idxText = 0 ; idxText < _Header.Length ; ++idxText)
        {
            switch (_Header[idxText])
            {
                case "UnitID":
                    // As in InitTable, the draw flag is first set from the id (499 gives true, 500
                    // false). Here the order follows the header: only an isDrawUnit column to the
                    // right of UnitID overrides it, and one to its left is overwritten by this
                    // line.
                    id = int.Parse(inputData[idxText]);
                    _isDrawUnit = id < 500;
                    break;
                case "isDrawUnit":
                    // bool.Parse accepts true or false in any letter case, with surrounding spaces
                    // allowed; other text, including a blank cell, throws FormatException.
                    _isDrawUnit = bool.Parse(inputData[idxText]);
                    break;
                case "Grade":
					// Numeric columns such as Grade, HitPoint and Attack call int.Parse directly,
					// so each row needs a number in them; a blank cell throws FormatException.
					_grade = int.Parse(inputData[idxText]);
                    break;
                case "Name":
                    // Text cells are stored exactly as read, without the [.] to comma replacement
                    // done in InitTable.
                    _name = inputData[idxText];
                    break;
                case "Name_ENG":
					_nameEng = inputData[idxText];
                    break;
                case "Decript":
                    _description = inputData[idxText];
                    break;
                case "Decript_ENG":
					_descriptionEng = inputData[idxText];
                    break;
                case "HitPoint":
                    _hitPoint = int.Parse(inputData[idxText]);
                    break;
                case "GrowthType":
                    __growthType = Util.Parse<UnitData.GrowthType>(inputData[idxText]);
                    break;
                case "AttackType":
                    __attackType = Util.Parse<UnitData.AttackType>(inputData[idxText]);
                    break;
                case "AttackEffect":
                    // The effect is parsed only for a real name; null, empty, None and none all
                    // keep the default. For the two hit-effect columns that default is HitEffect,
                    // so writing None there keeps HitEffect rather than setting None.
                    if (inputData[idxText] != null && inputData[idxText] != string.Empty && inputData[idxText] != "None" && inputData[idxText] != "none")
                        __attackEffect = Util.Parse<EffectType>(inputData[idxText]);
                    break;
                case "AttackHitEffect":
                    if (inputData[idxText] != null && inputData[idxText] != string.Empty && inputData[idxText] != "None" && inputData[idxText] != "none")
                    __attackHitEffect = Util.Parse<EffectType>(inputData[idxText]);
                    break;
                case "Attack":
                    __attack = int.Parse(inputData[idxText]);
                    break;
                case "AttackSpeed":
                    // InvariantCulture makes 1.5 read as one and a half whatever the device's
                    // locale; under a culture that groups digits with a dot, the same text would
                    // read as 15.
                    __attackSpeed = float.Parse(inputData[idxText], CultureInfo.InvariantCulture);
                    break;                
                case "AttackRange":
                    // Divided by 10 as in InitTable: a cell of 12 gives a range of 1.2.
                    __attackRange = float.Parse(inputData[idxText], CultureInfo.InvariantCulture) / 10.0f;
                    break;
                case "AttackAreaRange":
                    __attackAreaRange = float.Parse(inputData[idxText], CultureInfo.InvariantCulture) / 10.0f;
                    break;	
                case "SpeciaAttackType":
                    __specialAttackType = Util.Parse<UnitData.AttackType>(inputData[idxText]);
                    break;
                case "SpeciaAttackEffect":
                    if (inputData[idxText] != null && inputData[idxText] != string.Empty && inputData[idxText] != "None" && inputData[idxText] != "none")
                        __specialAttackEffect = Util.Parse<EffectType>(inputData[idxText]);
                    break;
                case "SpeciaAttackHitEffect":
                    if (inputData[idxText] != null && inputData[idxText] != string.Empty && inputData[idxText] != "None" && inputData[idxText] != "none")
                    __specialAttackHitEffect = Util.Parse<EffectType>(inputData[idxText]);
                    break;
                case "SpecialAttackRate":
                    __specialAttackRate = int.Parse(inputData[idxText]);
                    break;
                case "SpecialAttack":
                    _specialAttack = int.Parse(inputData[idxText]);
                    break;
                case "SpeciaAttackRange":
                    _specialAttackRange = float.Parse(inputData[idxText], CultureInfo.InvariantCulture) / 10.0f;
                    break;
                case "SpeciaAttackAreaRange":
                    _specialAttackAreaRange = float.Parse(inputData[idxText], CultureInfo.InvariantCulture) / 10.0f;
                    break;
                case "MoveSpeed":
					_moveSpeed = float.Parse(inputData[idxText], CultureInfo.InvariantCulture);
                    break;
                case "DelayTime":
					_delayTime = float.Parse(inputData[idxText], CultureInfo.InvariantCulture);
                    break;
                case "SpendResource":
					_spendResource = int.Parse(inputData[idxText]);
                    break;
                case "Depth":
					_depth = int.Parse(inputData[idxText]);
                    break;
                case "Size":
					_size = float.Parse(inputData[idxText], CultureInfo.InvariantCulture);
                    break;
                case "UnitType":
	                _type = Util.Parse<UnitData.UnitType>(inputData[idxText]);
                    break;
                case "Model":
	                _model = inputData[idxText];
                    break;
                case "Skin":
	                _skin = inputData[idxText];
                    break;
                case "AppearVoiceSound":
                    // An empty sound cell keeps none; any other text is handed to Util.Parse as a
                    // characterSoundName name.
                    if (inputData[idxText] != null && inputData[idxText] != string.Empty)
                		_appearSound = Util.Parse<SoundManager.characterSoundName>(inputData[idxText]);
                    break;
                case "AttackSound":
                    if (inputData[idxText] != null && inputData[idxText] != string.Empty)
                        _attackSound = Util.Parse<SoundManager.characterSoundName>(inputData[idxText]);
                    break;
                case "AttackVoiceSound":
                    if (inputData[idxText] != null && inputData[idxText] != string.Empty)
                        _attackVoiceSound = Util.Parse<SoundManager.characterSoundName>(inputData[idxText]);
                    break;
                case "AttackHitSound":
                    if (inputData[idxText] != null && inputData[idxText] != string.Empty)
                        _attackHitSound = Util.Parse<SoundManager.characterSoundName>(inputData[idxText]);
                    break;
                case "SpacialAttackSound":
                    if (inputData[idxText] != null && inputData[idxText] != string.Empty)
                        _specialAttackSound = Util.Parse<SoundManager.characterSoundName>(inputData[idxText]);
                    break;
                case "SpacialVoiceSound":
                    if (inputData[idxText] != null && inputData[idxText] != string.Empty)
                        _specialVoiceSound = Util.Parse<SoundManager.characterSoundName>(inputData[idxText]);
                    break;
                case "SpacialAttackHitSound":
                    if (inputData[idxText] != null && inputData[idxText] != string.Empty)
                        _specialAttackHitSound = Util.Parse<SoundManager.characterSoundName>(inputData[idxText]);
                    break;
                case "DamageVoiceSound":
                    if (inputData[idxText] != null && inputData[idxText] != string.Empty)
                        _damageVoiceSound = Util.Parse<SoundManager.characterSoundName>(inputData[idxText]);
                    break;
                case "ThrowSound":
                    if (inputData[idxText] != null && inputData[idxText] != string.Empty)
                        _throwSound = Util.Parse<SoundManager.characterSoundName>(inputData[idxText]);
                    break;
				case "BulletType":
					if (inputData[idxText] != null && inputData[idxText] != string.Empty)
						_bulletType = Util.Parse<WeaponObject.WeaponType>(inputData[idxText]);
					break;
                // Bullet guide line and speed cells may be blank, which keeps 0 for guide lines
                // and 1 for speeds; a filled cell must be an integer for int.Parse.
                case "BulletGuideLineType":
                    if (inputData[idxText] != null && inputData[idxText] != string.Empty)
                        _bulletGuideLineType = int.Parse(inputData[idxText]);
                    break;
                case "SpecialBulletType":
                    if (inputData[idxText] != null && inputData[idxText] != string.Empty)
                        _specialBulletType = Util.Parse<WeaponObject.WeaponType>(inputData[idxText]);
                    break;
                case "SpecialBulletGuideLineType":
                    if (inputData[idxText] != null && inputData[idxText] != string.Empty)
                        _specialBulletGuideLineType = int.Parse(inputData[idxText]);
                    break;
                case "BulletSpeed":
                    if (inputData[idxText] != null && inputData[idxText] != string.Empty)
                        _bulletSpeed = int.Parse(inputData[idxText]);
                    break;
                case "SpecialBulletSpeed":
                    if (inputData[idxText] != null && inputData[idxText] != string.Empty)
                        _specialBulletSpeed = int.Parse(inputData[idxText]);
                    break;
            }
        }
        // Same positional argument list as the constructor call in InitTable; keep the two
        // identical.
        UnitData newData = new UnitData(id, _isDrawUnit, _grade, _name, _nameEng, _description, _descriptionEng, _type,
            _hitPoint,
            __growthType, _appearSound, _attackSound, _attackVoiceSound, _attackHitSound, _specialAttackSound, _specialVoiceSound, _specialAttackHitSound, _damageVoiceSound, _throwSound, _specialThrowSound,
            __attackType, _bulletType, _bulletGuideLineType, _bulletSpeed, __attackEffect, __attackHitEffect, __attack, __attackSpeed, __attackRange, __attackAreaRange,
            __specialAttackType, _specialBulletType, _specialBulletGuideLineType, _specialBulletSpeed, __specialAttackEffect, __specialAttackHitEffect, __specialAttackRate, _specialAttack, _specialAttackRange, _specialAttackAreaRange, 
            _moveSpeed, _delayTime, _spendResource, _depth, _size, _model, _skin);

        // Same id ranges and first-wins rule as InitTable: a repeated UnitID row is built and then
        // discarded. A header with no UnitID column leaves id -1 for every row, so only the first
        // such row is kept, in the player map.
        if (id > 4000)
        {
            if (!s_summonUnitDataList.ContainsKey(id))
                s_summonUnitDataList.Add(id, newData);
        }
        else if (id > 1000)
        {
            if (!s_enemyUnitDataList.ContainsKey(id))
                s_enemyUnitDataList.Add(id, newData);
        }
        else
        {
            if (!s_playerUnitDataList.ContainsKey(id))
                s_playerUnitDataList.Add(id, newData);
        }

	}

    /// <summary>
    /// Treats any non-null, non-empty value as a valid key, including text made only of spaces.
    /// </summary>
    public override bool VarifyKey(string keyValue)
    {
		return (keyValue != null && keyValue != string.Empty);
    }

    /// <summary>
    /// Member names double as JSON keys in InitTable, which reads them in declaration order, so
    /// renaming a member changes the key it reads. Order matters where two keys set one field, as
    /// with id and isDrawUnit.
    /// </summary>
    enum keyNames
    {        
        id,
        isDrawUnit,
        appearVoiceSound,
        attack,
        attackAreaRange,
        attackEffect,
        attackHitEffect,
        attackHitSound,
        attackRange,
        attackSound,
        attackSpeed,
        attackType,
        attackVoiceSound,
        bulletGuideLineType,
        bulletSpeed,
        bulletType,
        damageVoiceSound,
        delayTime,
        depth,
        description,
        descriptionEng,
        grade,
        growthType,
        hitPoint,
        model,
        moveSpeed,
        name,
        nameEng,
        size,
        skin,
        specialAttack,
        specialAttackAreaRange,
        specialAttackEffect,
        specialAttackHitEffect,
        specialAttackHitSound,
        specialAttackRange,
        specialAttackRate,
        specialAttackSound,
        specialAttackType,
        specialBulletGuideLineType,
        specialBulletSpeed,
        specialBulletType,
        specialVoiceSound,
        spendResource,
        throwSound,
        specialThrowSound,
        type,
        /// <summary>
        /// Bounds the loop in InitTable and must stay last: the loop stops before it, so it is
        /// never read as a key, and any member placed after it would be skipped too.
        /// </summary>
        outOfIndex
    }
}
