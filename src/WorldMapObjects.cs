using UnityEngine;

/// <summary>
/// One finger (or the mouse) as the world map follows it; fingerId is -1 while the slot is free.
/// </summary>
public class CustomTouchInfo
{
	public int fingerId = -1;
	public bool visited;
	public TouchPhase phase;
	public GameObject pickObject;
	public Vector2 startPos;
	public Vector2 prevPos;
	public Vector2 endPos;
	public Vector2 deltaPos;

	public void Set(Touch touch)
	{
		DebugSet(touch.phase, touch.position);
		fingerId = touch.fingerId;
		deltaPos = touch.deltaPosition;
	}

	// The delta is taken from the last position.
	public void DebugSet(TouchPhase phase, Vector2 position)
	{
		if (!visited)
		{
			startPos = position;
			endPos = position;
			visited = true;
		}
		this.phase = phase;
		prevPos = endPos;
		endPos = position;
		deltaPos = endPos - prevPos;
	}

	public void Reset()
	{
		fingerId = -1;
		visited = false;
		pickObject = null;
		startPos = prevPos = endPos = deltaPos = Vector2.zero;
	}
}

public class StageObjectBase : MonoBehaviour
{
	// Where the selection marker sits on this object.
	public virtual Vector3 selectPosition { get { return transform.position; } }

	public virtual void Refresh()
	{
	}
}

/// <summary>
/// A stage marker on the map: locked, open or cleared.
/// </summary>
public class StageObject : StageObjectBase
{
	public int stageId;
	public Transform selectObj;
	public GameObject lockObj;
	public GameObject openObj;
	public GameObject clearObj;

	public override void Refresh()
	{
		// Stages past the last one the map has shown stay locked until MoveClearStage opens them.
		bool isLock = stageId > User.myInfo.stage.prevClearStageId + 1;
		bool isClear = !isLock && stageId <= User.myInfo.stage.clearStageId;
		lockObj.SetActive(isLock);
		openObj.SetActive(!isLock && !isClear);
		clearObj.SetActive(isClear);
	}

	void TouchEnd()
	{
		if (Stage.isLock(stageId))
			return;
		User.myInfo.stage.currentStageId = stageId;
		WorldMapScript.Instance.Refresh(stageId);
	}
}

/// <summary>
/// The cloud over a stage, gone once the stage is open.
/// </summary>
public class StageCloud : StageObjectBase
{
	public int stageId;

	public override void Refresh()
	{
		gameObject.SetActive(Stage.isLock(stageId));
	}
}

public class ExtraArea : MonoBehaviour
{
	public StageObject[] stageObject;
	public EventData.EventType eventType;
	public int stageGroupId;

	public void Refresh()
	{
		foreach (StageObject stage in stageObject)
			stage.Refresh();
	}
}

/// <summary>
/// The player's icon, on the current stage's marker.
/// </summary>
public class WorldMapMapIcon : MonoBehaviour
{
	public void Refresh()
	{
		StageObjectBase stage;
		if (WorldMapScript.Instance.stageObjects.TryGetValue(User.myInfo.stage.currentStageId, out stage))
			transform.position = stage.selectPosition;
	}
}

/// <summary>
/// A cloud drifting along x, wrapping at the map's width.
/// </summary>
public class CloudObject : MonoBehaviour
{
	float m_width;
	float m_speed;

	public void StartMove(float width, float speed)
	{
		m_width = width;
		m_speed = speed;
	}

	void Update()
	{
		Vector3 position = transform.localPosition;
		position.x += m_speed * Time.deltaTime;
		if (position.x > m_width)
			position.x -= m_width;
		transform.localPosition = position;
	}
}

public class FBPhoto : MonoBehaviour
{
	public UILabel nameLabel;
	public UITexture photo;

	public void SetUserInfo(User user)
	{
		nameLabel.text = user.fullname;
		ImageLoader.DisplayImage(photo, user.picture);
	}
}

/// <summary>
/// The friends' pictures under a stage marker, side by side.
/// </summary>
public class WorldMapFriendsTable : AlignTools
{
	public static WorldMapFriendsTable CreateFriendTable(int stageId)
	{
		WorldMapFriendsTable table = new GameObject(string.Format("FriendsTable{0}", stageId)).AddComponent<WorldMapFriendsTable>();
		table.spacing = 0.3f;
		return table;
	}

	public void AddFriend(User.FriendInfo friend)
	{
		GameObject picture = new GameObject(friend.fullname);
		picture.transform.parent = transform;
		picture.transform.localPosition = Vector3.zero;
		ImageLoader.DisplayImage(picture.AddComponent<UITexture>(), friend.GetImgURL(0));
	}

	public void SetAlign()
	{
		SetAllign();
	}
}

public class EffectObject : MonoBehaviour
{
	// The world map's bomb is a Spine effect.
	public static EffectObject CreateEffectObject(EffectType effectType)
	{
		GameObject effect = new GameObject(effectType.ToString());
		EffectObject effectObject = effectType == EffectType.WorldMapBombEffect ? effect.AddComponent<SpineEffect>() : effect.AddComponent<EffectObject>();
		return effectObject;
	}
}

public class SpineEffect : EffectObject
{
	public SkeletonAnimation skeletonAnimation;

	public void ShowObject()
	{
		gameObject.SetActive(true);
		skeletonAnimation.AnimationName = "animation";
	}
}
