/*
 * Holds stat multipliers per growth type and fills one static map from either CSV rows or a list
 * of JSON objects. LoadTable clears the map and hands a resource path or raw text to the inherited
 * CSV loader, and the Parse override turns one row into an entry. InitTable does the same work for
 * JSON objects. Both paths key the map by UnitData.GrowthType and keep only the first entry for
 * each type, so later duplicates are dropped.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using SGuard;

/// <summary>
/// UnitGrowthData는 유닛 성장 타입과 배율을 담고 있습니다.
/// hpRate는 체력에, attackRate는 공격력에,
/// speedRate는 이동속도에, enegryRate는 소환비용 재사용에 대한 배율을 나타냅니다.
/// </summary>
public class UnitGrowthData
{
	/// <summary>
	/// Each value lives in a CSecureVar and is reached only through its Get and Set, by way of the
	/// properties below.
	/// </summary>
	CSecureVar<int> se_growthType = new CSecureVar<int>();
	CSecureVar<float> se_hpRate = new CSecureVar<float>();
	CSecureVar<float> se_attackRate = new CSecureVar<float>();
	CSecureVar<float> se_speedRate = new CSecureVar<float>();
	CSecureVar<float> se_enegryRate = new CSecureVar<float>();

	/// <summary>
	/// Stores the five values once; the setters are private, so an instance cannot change after
	/// construction. The growth type arrives as an int cast from UnitData.GrowthType.
	/// </summary>
	public UnitGrowthData(int growthType, float hpRate, float attackRate, float speedRate, float enegryRate)
	{
		this.growthType = growthType; 
		this.hpRate = hpRate;
		this.attackRate = attackRate;
		this.speedRate = speedRate;
		this.enegryRate = enegryRate;
	}

	public int growthType
	{
		get{return se_growthType.Get();}
		private set{se_growthType.Set(value);}
	}
	public float hpRate
	{
		get{return se_hpRate.Get();}
		private set{se_hpRate.Set(value);}
	}
	public float attackRate
	{
		get{return se_attackRate.Get();}
		private set{se_attackRate.Set(value);}
	}
	public float speedRate
	{
		get{return se_speedRate.Get();}
		private set{se_speedRate.Set(value);}
	}
	public float enegryRate
	{
		get{return se_enegryRate.Get();}
		private set{se_enegryRate.Set(value);}
	}
}

/// <summary>
/// 유닛 성장 정도 테이블에서 필요한 데이터를 제공합니다.
/// </summary>
public class UnitGrowthTable : CSVParser
{
	/// <summary>
	/// Shared by every load path: each one clears this same instance and refills it, so a reference
	/// taken from growthDataList before a reload sees the new contents.
	/// </summary>
	static Dictionary<UnitData.GrowthType, UnitGrowthData> s_growthDataList = new Dictionary<UnitData.GrowthType, UnitGrowthData>();
    /// <summary>
    /// Key names InitTable tries on each JSON object, in this order; a name changes a value only if
    /// InitTable's switch has a case for it.
    /// </summary>
    static string[] keyNames = new string[7] {"class", "id", "attackRate", "energyRate", "hpRate", "speedRate", "type"};
	public static Dictionary<UnitData.GrowthType, UnitGrowthData> growthDataList{get{return s_growthDataList;}}
	
	public static void LoadTable()
	{
		s_growthDataList.Clear();
		UnitGrowthTable table = new UnitGrowthTable();
		table.LoadFile("Table/UnitGrowthTable");
	}

    public static void LoadTable(string text)
    {
		s_growthDataList.Clear();
        UnitGrowthTable table = new UnitGrowthTable();
        table.LoadText(text);
    }

    /// <summary>
    /// Builds entries from JSON objects instead of CSV. A missing or empty type leaves Defense, and
    /// missing rate keys leave 0; an object with only type and hpRate 1.2 yields hpRate 1.2 with
    /// the other three rates at 0.
    /// </summary>
    public static void InitTable(List<JSONObject> datas)
    {
        s_growthDataList.Clear();

        foreach (JSONObject jsonObject in datas)
        {
            UnitData.GrowthType type = UnitData.GrowthType.Defense;
            float hpRate = 0.0f, attackRate = 0.0f, speedRate = 0.0f, enegryRate = 0.0f;
                        
            foreach (string name in keyNames)
            {                
                if (jsonObject.Get(name) != null)
                {
                    switch (name)
                    {
                        case "type":
                            if (jsonObject.GetString(name) != string.Empty)
                                type = Util.Parse<UnitData.GrowthType>(jsonObject.GetString(name));
                            break;
                        case "hpRate":
                            hpRate = jsonObject.GetFloat(name);
                            break;
                        case "attackRate":
                            attackRate = jsonObject.GetFloat(name);
                            break;
                        case "speedRate":
                            speedRate = jsonObject.GetFloat(name);
                            break;
                        case "energyRate":
                            enegryRate = jsonObject.GetFloat(name);
                            break;
                    }
                }
            }

            // First object per type wins; a later object with the same type is skipped, and
            // objects without a type all share the Defense key.
            if (!s_growthDataList.ContainsKey(type)) {
                UnitGrowthData newGrowthData = new UnitGrowthData((int)type, hpRate, attackRate, speedRate, enegryRate);
                s_growthDataList.Add(type, newGrowthData);        
            }
        }
    }

	/// <summary>
	/// Columns are found by header name, so their order does not matter. A row with fewer fields
	/// than the header is dropped, and extra trailing fields are never read.
	/// </summary>
	public override void Parse(string[] inputData)
	{
		if(inputData.Length < _Header.Length)
			return;

		UnitData.GrowthType type = UnitData.GrowthType.Defense;
        float hpRate = 0.0f, attackRate = 0.0f, speedRate = 0.0f, enegryRate = 0.0f;
        for (int idxText = 0 ; idxText < _Header.Length ; ++idxText)
        {
            switch (_Header[idxText])
            {
                case "GrowthType":
                    type = Util.Parse<UnitData.GrowthType>(inputData[idxText]);
                    break;
                case "HPRate":
                    // InvariantCulture makes 1.5 parse as one and a half whatever the device's
                    // decimal separator is.
                    hpRate = float.Parse(inputData[idxText], CultureInfo.InvariantCulture);
                    break;
                case "AttackRate":
                    attackRate = float.Parse(inputData[idxText], CultureInfo.InvariantCulture);
                    break;
                case "SpeedRate":
                    speedRate = float.Parse(inputData[idxText], CultureInfo.InvariantCulture);
                    break;
                case "EnegryRate":
                    enegryRate = float.Parse(inputData[idxText], CultureInfo.InvariantCulture);
                    break;
            }
        }
		// Same first-wins rule as InitTable: a repeated GrowthType row is discarded.
		if(!s_growthDataList.ContainsKey(type))
        {
			UnitGrowthData newGrowthData = new UnitGrowthData((int)type, hpRate, attackRate, speedRate, enegryRate);
            s_growthDataList.Add(type, newGrowthData);        		
		}
    }

    /// <summary>
    /// Any non-null, non-empty value counts as valid, including text made only of spaces.
    /// </summary>
    public override bool VarifyKey(string keyValue)
    {
        return (keyValue != null && keyValue != string.Empty);
    }
}
