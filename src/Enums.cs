/// <summary>
/// Small enums and holder types shared across the game: effect, reward, event and weapon kinds,
/// plus an empty list-data type.
/// </summary>
public enum EffectType
{
	None,
	HitEffect,
	WorldMapBombEffect
}

public enum TakeType
{
	gold,
	stone,
	unit,
	friendPoint,
	item,
	star
}

public class EventData
{
	public enum EventType
	{
		None,
		StageGroup
	}
}

public class WeaponObject : UnityEngine.MonoBehaviour
{
	public enum WeaponType
	{
		Effect
	}
}

public class TacticsObjectData : ListDataBase
{
}
