/*
 * Drives the world map screen. It fits the tk2d camera viewport to a 1136x640 layout and registers
 * stage, cloud and extra-area objects by stage id. It turns touches, or the mouse in the editor,
 * into tap messages, pans and pinch zooms. Input only moves a target position and target zoom.
 * LateUpdate eases the real camera toward both, clamped to backGroundArea. A follow target can
 * take over the target position for a while. Update and LateUpdate do nothing until StartCameraman
 * runs, which ShowUI calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WorldMapScript : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so the last world map to wake is the one Instance
	/// returns.
	/// </summary>
	private static WorldMapScript	s_instance;

	public tk2dCamera		ingameCamera;
	public Camera			uiCamera;

	/// <summary>
	/// World-unit bounds of the map; the camera clamps below keep the view inside this rect.
	/// </summary>
	public Rect				backGroundArea = new Rect(0, 0, 34.08f, 19.2f);
	
	/// <summary>
	/// cameraSize is in pixels per meter, so a larger value zooms in: visible width is 1136 /
	/// cameraSize world units.
	/// </summary>
	public float 			minZoom = 50f;
	/// <summary>
	/// Target zoom; the camera's real pixels-per-meter eases toward it in LateUpdate.
	/// </summary>
	float					m_cameraSize;

	public float 			maxZoom = 120f;

	public float 			moveSen = 1f;

	/// <summary>
	/// Slot 0 holds the first finger and slot 1 the second; _ComputeInput tells them apart by slot,
	/// not by count.
	/// </summary>
	private CustomTouchInfo[]	m_currentTouchInfos;

	public Transform		selectObj;

	public FBPhoto			myPhoto;

	/// <summary>
	/// Keyed by stageId from both stageObjectsParent and extraAreas; Dictionary.Add throws on a
	/// repeated id, so ids must be unique across both.
	/// </summary>
	private Dictionary<int, StageObjectBase>		m_stageObjects = new Dictionary<int, StageObjectBase>();
	private List<StageObjectBase>					m_stageClouds = new List<StageObjectBase>();
	private Dictionary<int, WorldMapFriendsTable>	m_friendTables = new Dictionary<int, WorldMapFriendsTable>();

	public Transform		stageObjectsParent;
	public Transform		skyParent;

	public ExtraArea[]		extraAreas;
	public WorldMapMapIcon mapIcon;
	private List<CloudObject> cloudObjects = new List<CloudObject>();
	
	// (게임 내 카메라와 설정 된 속도에 따라 가변적으로 변화하는)
	// 카메라가 이동해야 할 최종 위치
	private Vector3					m_cameraManPosition = Vector3.zero;
	private Vector3					m_fixedCameraManPosition = Vector3.zero;

	public float					m_moveSpeed = 2;
	public float					m_zoomSpeed = 1;

	private Transform				m_cachedCameraTransform = null;
	public Transform				stageCloudParent;

	private Vector2					scaleFactor = Vector2.one;


	private bool					m_isMove = false;
	
	// 카메라가 실시간으로 이동시키는 최종 위치
	public Transform cachedCameraTransform
	{
		get
		{
			if(m_cachedCameraTransform == null)
				m_cachedCameraTransform = ingameCamera.transform;

			return m_cachedCameraTransform;
		}
	}
	
	// 카메라 사이즈
	public float cameraSize
	{
		get
		{
			return m_cameraSize;
		}
		set
		{
			// The clamp applies to every write, e.g. setting 130 stores 120 and setting 30 stores
			// 50.
			m_cameraSize = Mathf.Clamp( value, minZoom, maxZoom);
		}
	}

	public Dictionary<int, StageObjectBase> stageObjects
	{
		get { return m_stageObjects; }
	}
	public List<StageObjectBase> stageClouds
	{
		get { return m_stageClouds; }
	}

	public float	ManualWidth		= 1136;
	public float	ManualHeight	= 640;
	
	public static WorldMapScript Instance
	{
		get	{ return s_instance; }
	}


	private void Awake()
	{


		// Full-screen viewport by default; one axis is shrunk and centred below to keep the
		// reference aspect.
		float l_offsetX = 0f, l_offsetY = 0f;
		float l_sw = 1f, l_sh = 1f;

		//윈도우기반의 비율계산
		if ((float)Screen.width/Screen.height < ManualWidth/ManualHeight) //레터박스
		{
			// Example at 1024x768: 1.333 < 1.775, so l_sh = 1024*(640/1136)/768 ≈ 0.75117, rounded
			// to three decimals 0.751, and l_offsetY = 0.1245, giving bars top and bottom.
			l_sh = Mathf.RoundToInt(Screen.width * (ManualHeight / ManualWidth) / Screen.height * 1000)/1000.0f;
			l_offsetY = (1 - l_sh) / 2.0f;
		}
		else //필러박스
		{
			l_sw = Mathf.RoundToInt(Screen.height * (ManualWidth / ManualHeight) / Screen.width * 1000)/1000.0f;
			l_offsetX = (1 - l_sw) / 2.0f;
		}
		ingameCamera.CameraSettings.rect = new Rect(l_offsetX, l_offsetY, l_sw, l_sh);


		// Both slots must exist before ShowUI resets them and before any input is read.
		m_currentTouchInfos = new CustomTouchInfo[2];
		for( int i = 0; i < m_currentTouchInfos.Length; i++ )
		{
			m_currentTouchInfos[i] = new CustomTouchInfo();
		}
		
		// 싱글턴 등록
		s_instance = this;

		// 기본 이동속도
		m_defaultMoveSpeed = m_moveSpeed;
		m_defaultZoomSpeed = m_zoomSpeed;

		m_stageObjects.Clear();
		// The true argument includes inactive children, so hidden stages are registered too.
		foreach( StageObject _object in stageObjectsParent.GetComponentsInChildren<StageObject>(true))
		{
			_object.selectObj = selectObj;
			m_stageObjects.Add( _object.stageId, _object);
		}
		foreach (StageCloud _object in stageCloudParent.GetComponentsInChildren<StageCloud>(true))
		{
			m_stageClouds.Add(_object);
		}

		foreach (var ex in extraAreas)
		{
			foreach (var exOb in ex.stageObject)
			{
				exOb.selectObj = selectObj;
				m_stageObjects.Add(exOb.stageId,exOb);
			}
		}

		cloudObjects.Clear();
		foreach (var o in skyParent.GetComponentsInChildren<CloudObject>(true))
		{
			cloudObjects.Add(o);
			// Each cloud drifts across the map width at a speed from Util.Rand(1, 6) divided by
			// 10.
			o.StartMove(backGroundArea.width, Util.Rand(1, 6) / 10f);
		}
		mapIcon.Refresh();
	}



	private void OnDestroy()
	{
		s_instance = null;
	}

	/// <summary>
	/// Coroutine version of Start that spreads the refresh, profile and friends setup over separate
	/// frames before showing the map.
	/// </summary>
	public IEnumerator init()
	{	                   
		Refresh ();
		yield return null;
		myPhoto.SetUserInfo (User.myInfo);
		SetFriendsInfo ();
		yield return null;
		ShowUI ();
	}

	private void Start()
	{	
		Refresh ();
		ShowUI ();
	}

	/// <summary>
	/// An id of -1 refreshes every stage. Otherwise only that stage is refreshed, and if it is the
	/// user's current, unlocked stage, the selection marker moves onto it. Clouds, extra areas and
	/// the map icon are refreshed in both cases.
	/// </summary>
	public void Refresh( int id = -1 )
	{
		if (id == -1) 
		{
			foreach( StageObjectBase _object in m_stageObjects.Values )
			{
				_object.Refresh();
			}
		} 
		else 
		{
			if( m_stageObjects.ContainsKey( id ) )
			{
				m_stageObjects[id].Refresh();
				if (id == User.myInfo.stage.currentStageId)
				{
					if(!Stage.isLock(id))	
						selectObj.transform.position = m_stageObjects[id].selectPosition;
				}
			}
		}
		foreach( StageObjectBase _cloud in m_stageClouds)
		{
			_cloud.Refresh();
		}

		foreach (var ex in extraAreas)
		{
			ex.Refresh();
		}
		mapIcon.Refresh();
	}
	
	public void ShowUI()
	{
		for( int i = 0; i < m_currentTouchInfos.Length; i++ )
		{
			m_currentTouchInfos[i].Reset();
		}

		// Target, saved and real zoom are all set to 100 together, so the map opens without a zoom
		// animation.
		cameraSize = 100;
		m_prevCameraSize = cameraSize;
		ingameCamera.CameraSettings.orthographicPixelsPerMeter = cameraSize;

		// After new clears, the camera starts on the stage after the previously cleared one, so
		// MoveClearStage can walk forward from there. Example: prev 4, clear 6 starts on stage 5.
		if (User.myInfo.stage.prevClearStageId != User.myInfo.stage.clearStageId) 
		{
			if( m_stageObjects.ContainsKey ( User.myInfo.stage.prevClearStageId + 1 ) )
			{
				m_cameraManPosition = m_stageObjects [User.myInfo.stage.prevClearStageId + 1].selectPosition;
				selectObj.transform.position = m_stageObjects [User.myInfo.stage.prevClearStageId + 1].selectPosition;
			} 
			else if( m_stageObjects.ContainsKey ( User.myInfo.stage.currentStageId ) )
			{
				m_cameraManPosition = m_stageObjects [User.myInfo.stage.currentStageId].selectPosition;
				selectObj.transform.position = m_stageObjects [User.myInfo.stage.currentStageId].selectPosition;
			}
			else
			{
				m_cameraManPosition.Set(0,0,0);
			}
		} 
		else
		{
			if(m_stageObjects.ContainsKey( User.myInfo.stage.currentStageId ))
			{
				m_cameraManPosition = m_stageObjects [User.myInfo.stage.currentStageId].selectPosition;
				selectObj.transform.position = m_stageObjects [User.myInfo.stage.currentStageId].selectPosition;
			}
			else
			{
				m_cameraManPosition.Set(0,0,0);
			}
		}

		// The target is clamped before the snap, so the first frame never shows outside the
		// background.
		_CheckCameramanPosition ();
		cachedCameraTransform.position = m_cameraManPosition;

		m_followTimer = 0;
		m_followTarget = null;

		StartCameraman();

		// _AvailableTouch uses this camera to reject touches that land on UI.
		if( LobbyUIManager.Instance != null )
			uiCamera = LobbyUIManager.Instance.uiCamera;
		else
			uiCamera = UICamera.currentCamera;
	}

	/// <summary>
	/// Each friend is shown at the stage after the one they cleared, or, if that stage does not
	/// exist, at the cleared stage itself; friends matching neither are skipped. One table per
	/// stage is created on first use, parented to the stage and placed 0.21 units below it. Every
	/// table is aligned once all friends are added.
	/// </summary>
	public void SetFriendsInfo()
	{
		foreach( User.FriendInfo _friend in User.myInfo.friends.Values )
		{
			if( m_stageObjects.ContainsKey( _friend.stage.clearStageId + 1 ) )
			{
				if( !m_friendTables.ContainsKey( _friend.stage.clearStageId + 1 ) )
				{
					m_friendTables.Add( _friend.stage.clearStageId + 1, WorldMapFriendsTable.CreateFriendTable( _friend.stage.clearStageId + 1 ) );
					m_friendTables[_friend.stage.clearStageId + 1].transform.parent = m_stageObjects[_friend.stage.clearStageId + 1].transform;
					m_friendTables[_friend.stage.clearStageId + 1].transform.localPosition = new Vector3( 0f, -0.21f, 0 );
				}

				m_friendTables[_friend.stage.clearStageId + 1].AddFriend( _friend );
			}
			else if( m_stageObjects.ContainsKey( _friend.stage.clearStageId ) )
			{
				if( !m_friendTables.ContainsKey( _friend.stage.clearStageId ) )
				{
					m_friendTables.Add( _friend.stage.clearStageId, WorldMapFriendsTable.CreateFriendTable( _friend.stage.clearStageId ) );
					m_friendTables[_friend.stage.clearStageId].transform.parent = m_stageObjects[_friend.stage.clearStageId].transform;
					m_friendTables[_friend.stage.clearStageId].transform.localPosition = new Vector3( 0f, -0.21f, 0 );
				}
				
				m_friendTables[_friend.stage.clearStageId].AddFriend( _friend );
			}
		}

		foreach( WorldMapFriendsTable _friendTable in m_friendTables.Values )
		{
			_friendTable.SetAlign();
		}
	}

	/// <summary>
	/// Runs the clear animation only when new clears exist and the stage after the old clear is on
	/// this map.
	/// </summary>
	public void CheckMoveClearStage()
	{
		if (User.myInfo.stage.prevClearStageId != User.myInfo.stage.clearStageId && 
		    m_stageObjects.ContainsKey (User.myInfo.stage.prevClearStageId + 1)) 
		{
			StartCoroutine ("MoveClearStage");
		}
	}

	/// <summary>
	/// Advances the user's prevClearStageId one step at a time up to clearStageId, so the animation
	/// also records progress. For each stage after the new value, it pans there, waits 0.4 s, plays
	/// the effect and refreshes the stage 0.36 s later. Example: prev 4 and clear 6 animate stages
	/// 6 and 7. If the current stage is missing, nothing advances.
	/// </summary>
	IEnumerator MoveClearStage()
	{
		yield return new WaitForSeconds (0.4f);

		if (m_stageObjects.ContainsKey (User.myInfo.stage.currentStageId)) 
		{
			while( User.myInfo.stage.prevClearStageId < User.myInfo.stage.clearStageId )
			{
				User.myInfo.stage.prevClearStageId++;
				if( m_stageObjects.ContainsKey ( User.myInfo.stage.prevClearStageId + 1 ) )
				{
					m_cameraManPosition = m_stageObjects [User.myInfo.stage.prevClearStageId + 1].selectPosition;
					yield return new WaitForSeconds (0.4f);
					EffectObject effect = EffectObject.CreateEffectObject( EffectType.WorldMapBombEffect );
					effect.transform.position = m_stageObjects[ User.myInfo.stage.prevClearStageId + 1 ].selectPosition;
					StartCoroutine( WaitStageObjectRefresh( m_stageObjects[ User.myInfo.stage.prevClearStageId + 1 ] ) );
					((SpineEffect)effect).ShowObject();
				}
			}
			if( m_stageObjects.ContainsKey ( User.myInfo.stage.currentStageId ) )
			{
				selectObj.transform.position = m_stageObjects [User.myInfo.stage.currentStageId].selectPosition;
			}

		}
		Resources.UnloadUnusedAssets ();
		System.GC.Collect ();
	}

	IEnumerator WaitStageObjectRefresh( StageObjectBase stageObject )
	{
		yield return new WaitForSeconds (0.36f);
		stageObject.Refresh ();
	}

	/// <summary>
	/// Destroys the whole world map object, which also clears Instance through OnDestroy.
	/// </summary>
	public void HideUI()
	{
		EndCameraman();
		DestroyObject( gameObject );
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	
	/// <summary>
	/// Only toggles the flag that gates Update and LateUpdate.
	/// </summary>
	public void StartCameraman()
	{
		if( m_isStart == true )
			return;
		
		m_isStart = true;
	}

	public void EndCameraman()
	{
		if( m_isStart == false )
			return;
		
		m_isStart = false;
	}
	
	/// <summary>
	/// Casts from the tk2d screen camera into world objects; without that camera it reports no hit
	/// and returns a default hit.
	/// </summary>
	public bool Raycast(Vector2 touchPosition, out RaycastHit hit)
	{
		Camera camera = ingameCamera.ScreenCamera;
		if(camera != null)
		{
			Ray ray = camera.ScreenPointToRay( touchPosition );
			return Physics.Raycast( ray, out hit, float.MaxValue );
		}

		hit = m_emptyHit;
		return false;
	}

	/// <summary>
	/// Refuses a touch when the UI camera's ray hits any non-WorldMap collider, 3D within 1 unit or
	/// 2D, so taps on UI do not pan or pick the map. With no UI camera every touch is accepted.
	/// </summary>
	protected virtual bool _AvailableTouch(Vector2 touchPosition)
	{
		if( uiCamera == null )
			return true;

		Ray uiRay = uiCamera.ScreenPointToRay( touchPosition );

		RaycastHit hit;
		int notWorldMapLayerMask = ~( 1 << LayerMask.NameToLayer("WorldMap") );
		if( Physics.Raycast( uiRay, out hit, 1f, notWorldMapLayerMask) )
			return false;

		if( Physics2D.Raycast( uiRay.origin, uiRay.direction, 1, notWorldMapLayerMask ) )
			return false;
			
		return true;
	}
	
	/// <summary>
	/// Known fingers update their own slot by fingerId. A new finger takes the first free slot, but
	/// only on Began and off UI. Once both slots are busy, the remaining touches are ignored.
	/// </summary>
	private void _CheckMultiInput()
	{
		if(Input.touchCount < 2)
		{
			m_currentTouchInfos[1].Reset();
		}
		
		foreach( Touch touch in Input.touches )
		{
			if( m_currentTouchInfos[0].fingerId == touch.fingerId )
			{
				m_currentTouchInfos[0].Set( touch );
			}
			else if(m_currentTouchInfos[1].fingerId == touch.fingerId)
			{
				m_currentTouchInfos[1].Set( touch );
			}
			else if( !m_currentTouchInfos[0].visited )
			{
				if( touch.phase == TouchPhase.Began && _AvailableTouch( touch.position ) )
				{
					m_currentTouchInfos[0].Set( touch );
				}
			}
			else if( !m_currentTouchInfos[1].visited )
			{
				if( touch.phase == TouchPhase.Began && _AvailableTouch( touch.position ) )
				{
					m_currentTouchInfos[1].Set( touch );
				}
			}
			else
				break;
		}
	}

	/// <summary>
	/// The left mouse button emulates slot 0. Each scroll-wheel frame changes zoom by 10 * 0.3 *
	/// scaleFactor.x = 3 pixels per meter: scrolling down zooms in and scrolling up zooms out.
	/// </summary>
	private void _CheckInput_UnityEditor()
	{
		bool visited = Input.GetMouseButton (0);
		Vector2 touchPosition = Input.mousePosition;
		if (m_currentTouchInfos[0].visited == false)
		{
			if (visited && _AvailableTouch( touchPosition)) 
			{
				m_currentTouchInfos[0].DebugSet( TouchPhase.Began, touchPosition);
			}
		} 
		else 
		{
			m_currentTouchInfos[0].DebugSet( visited ? TouchPhase.Moved : TouchPhase.Ended, touchPosition);
		}
		cameraSize = Mathf.Clamp( cameraSize - (Input.GetAxis("Mouse ScrollWheel") == 0 ? 0 : (Input.GetAxis("Mouse ScrollWheel") < 0 ? -10 : 10) * dragMoveSpeed * scaleFactor.x ) , minZoom, maxZoom);
	}
	
	/// <summary>
	/// Ended or cancelled slots send TouchEnd only if the release point still hits the picked
	/// object, and are then reset. touchCount sums i + 1 over live slots, so 1 means only slot 0, 2
	/// only slot 1, and 3 both.
	/// </summary>
	private void _ComputeInput()
	{
		int touchCount = 0;
		
		for( int i = 0; i < m_currentTouchInfos.Length; i++ )
		{
			if( m_currentTouchInfos[i].visited == false ) continue;

			if( m_currentTouchInfos[i].phase == TouchPhase.Ended || m_currentTouchInfos[i].phase == TouchPhase.Canceled )
			{
				RaycastHit hit;
				if( m_currentTouchInfos[i].pickObject != null && Raycast( m_currentTouchInfos[i].endPos, out hit ) )
				{
					if( m_currentTouchInfos[i].pickObject == hit.collider.gameObject )
					{
						m_currentTouchInfos[i].pickObject.SendMessage("TouchEnd", SendMessageOptions.DontRequireReceiver );
					}
				}
				
				m_currentTouchInfos[i].Reset();
			}
			else
			{
				touchCount += (i + 1);
			}
		}
		
		switch( touchCount )
		{
		case 1:
			if( m_currentTouchInfos[0].phase == TouchPhase.Began)
			{
				// A touch more than 0.1 s after the last drag stops any remaining glide by pinning
				// the target to where the camera is now.
				if( moveTime + 0.1f < RealTime.time )
				{
					m_cameraManPosition = cachedCameraTransform.position;
				}

				// A tap can break a follow only after the follow's forced time has passed; the
				// saved zoom is restored.
				if (m_followForceTime < m_followTimer)
				{
					ReleaseFollowTarget(m_followTarget, true);
				}
		
				RaycastHit hit;
				if( Raycast( m_currentTouchInfos[0].startPos, out hit ) )
				{
					m_currentTouchInfos[0].pickObject = hit.collider.gameObject;
					m_currentTouchInfos[0].pickObject.SendMessage("TouchBegan", SendMessageOptions.DontRequireReceiver );
				}
			}
			else if( m_followTarget == null )
			{		
				_Move( m_currentTouchInfos[0] );
			}
			break;
		case 2:
			// Slot 1 alone either reports TouchMove to its picked object while still over it, or
			// pans.
			if( m_currentTouchInfos[1].pickObject != null)
			{
				RaycastHit hit;
				if( Raycast( m_currentTouchInfos[1].endPos, out hit ) )
				{
					if( m_currentTouchInfos[1].pickObject == hit.collider.gameObject )
					{
						m_currentTouchInfos[1].pickObject.SendMessage("TouchMove", SendMessageOptions.DontRequireReceiver );
					}
				}
			} 
			else if( m_followTarget == null )
			{
				_Move( m_currentTouchInfos[1] );
			}
			break;
			
		case 3:
			if( m_followTarget == null )
			{
				_PinchZoom( m_currentTouchInfos[0], m_currentTouchInfos[1] );
			}
			break;
		}

		// While following, the target tracks the followed transform each frame until followTime
		// runs out, then the follow is released with the zoom restored.
		if( m_followTarget != null )
		{
			m_followTimer += Time.deltaTime;
			if (m_followTimer < m_followTime)
			{
				m_cameraManPosition = m_followTarget.position;
			}
			else
			{
				ReleaseFollowTarget(m_followTarget, true);
			}
		}
	}

	private void Update()
	{
		// Input is also skipped while SceneManager.isProcess is set.
		if( m_isStart == false || SceneManager.isProcess )
			return;
		
		if( Application.isEditor )
			_CheckInput_UnityEditor();
		else
			_CheckMultiInput();
		_ComputeInput();

	}
	
	private void LateUpdate()
	{
		if( m_isStart == false )
			return;

		// Zoom is applied before the pan, so the pan clamps against the bounds of the new zoom.
		_UpdateCameramanOrthographicPixelsPerMeter();
		_UpdateCameramanPosition();
	}

	/// <summary>
	/// Clamps the target so the view stays inside backGroundArea; width and height are the visible
	/// world size at the camera's real zoom. Example at 100 pixels per meter: width 11.36, so x is
	/// kept within 0 to 34.08 - 11.36 = 22.72.
	/// </summary>
	private void _CheckCameramanPosition()
	{
		float width = 1136f / ingameCamera.CameraSettings.orthographicPixelsPerMeter;
		float height = 640f / ingameCamera.CameraSettings.orthographicPixelsPerMeter;
		if (m_cameraManPosition.x > backGroundArea.xMax - (11.36f + ( width - 11.36f )/2)) 
		{
			m_cameraManPosition.x = backGroundArea.xMax - (11.36f + ( width - 11.36f )/2);
		}
		if (m_cameraManPosition.x < backGroundArea.xMin + ( width - 11.36f )/2) 
		{
			m_cameraManPosition.x = backGroundArea.xMin + ( width - 11.36f )/2;
		}
		if (m_cameraManPosition.y > backGroundArea.yMax - (6.4f + ( height - 6.4f )/2)) 
		{
			m_cameraManPosition.y = backGroundArea.yMax - (6.4f + ( height - 6.4f )/2);
		}
		if (m_cameraManPosition.y < backGroundArea.yMin + ( height - 6.4f )/2) 
		{
			m_cameraManPosition.y = backGroundArea.yMin + ( height - 6.4f )/2;
		}
	}


	float moveTime = 0;
	/// <summary>
	/// Records the drag time read in _ComputeInput and moves the target by the finger's delta,
	/// scaled by frame time, moveSen and scaleFactor.
	/// </summary>
	private void _Move( CustomTouchInfo touchInfo )
	{
		moveTime = RealTime.time;
		
		m_cameraManPosition.x += touchInfo.deltaPos.x * Time.deltaTime * moveSen * scaleFactor.x;
		m_cameraManPosition.y += touchInfo.deltaPos.y * Time.deltaTime * moveSen * scaleFactor.y;
	}

	public void MovePosition(Vector3 position)
	{
		m_cameraManPosition = position;
	}

	/// <summary>
	/// Moves to the first extra area whose event type and stage group match.
	/// </summary>
	public void MoveEventArea(EventData.EventType eventType, int eventValue)
	{
		foreach (var area in extraAreas)
		{
			if (area.eventType == eventType && area.stageGroupId == eventValue)
			{
				MovePosition(area.transform.position);
				break;
			}
		}
		
	}
	
	public float						minPinchSpeed = 0.4f;

	public float						varianceInDistances = 1f;
	
	/// <summary>
	/// Fingers closing by at least varianceInDistances zoom out, and opening by that much zoom in;
	/// smaller changes do nothing. The step is the two fingers' movement * 0.3, capped at 5 per
	/// frame. Example: each finger moves 4 px apart, giving +2.4 pixels per meter.
	/// </summary>
	private void _PinchZoom(CustomTouchInfo touch0, CustomTouchInfo touch1)
	{
		Vector2 prevSub = touch0.prevPos - touch1.prevPos;		
		Vector2 currSub = touch0.endPos - touch1.endPos;

		float touchesPrevPosDiff = (currSub.magnitude - prevSub.magnitude);
		float touch0PinchSpeed = (touch0.endPos - touch0.prevPos).magnitude;		
		float touch1PinchSpeed = (touch1.endPos - touch1.prevPos).magnitude;		
		
		if(touchesPrevPosDiff + varianceInDistances <= 0)
		{
			if(touch0PinchSpeed > minPinchSpeed * Time.deltaTime ||
			   touch1PinchSpeed > minPinchSpeed * Time.deltaTime)
			{
				cameraSize = Mathf.Clamp(cameraSize - Mathf.Clamp((touch0PinchSpeed + touch1PinchSpeed) * scaleFactor.x * dragMoveSpeed, 0, 5), minZoom, maxZoom);
			}
		}
		
		if(touchesPrevPosDiff - varianceInDistances >= 0)
		{
			if(touch0PinchSpeed > minPinchSpeed * Time.deltaTime ||
			   touch1PinchSpeed > minPinchSpeed * Time.deltaTime)
			{
				cameraSize = Mathf.Clamp(cameraSize + Mathf.Clamp((touch0PinchSpeed + touch1PinchSpeed) * scaleFactor.x * dragMoveSpeed, 0, 5), minZoom, maxZoom);
			}
		}
		
		// Keeps the pinched zoom as the value a later follow release restores.
		m_prevCameraSize = cameraSize;
	}

	private void _UpdateCameramanOrthographicPixelsPerMeter()
	{
		if( ingameCamera.CameraSettings.orthographicPixelsPerMeter != cameraSize )
		{
			// Eases the real zoom toward the target and snaps once within 0.04, so the inequality
			// check can stop firing.
			ingameCamera.CameraSettings.orthographicPixelsPerMeter = Mathf.Lerp( ingameCamera.CameraSettings.orthographicPixelsPerMeter, cameraSize, m_zoomSpeed * Time.deltaTime );
			if( Mathf.Abs( ingameCamera.CameraSettings.orthographicPixelsPerMeter - cameraSize ) < 0.04f )
			{
				ingameCamera.CameraSettings.orthographicPixelsPerMeter = cameraSize;
			}

			// Changing zoom changes the visible area, so the camera's current position, not the
			// target, is clamped again here with the same bounds as _CheckCameramanPosition.
			float width = 1136f / ingameCamera.CameraSettings.orthographicPixelsPerMeter;
			float height = 640f / ingameCamera.CameraSettings.orthographicPixelsPerMeter;
			Vector3 _position = cachedCameraTransform.position;
			if (_position.x > backGroundArea.xMax - (11.36f + ( width - 11.36f )/2)) 
			{
				_position.x = backGroundArea.xMax - (11.36f + ( width - 11.36f )/2);
			}
			if (_position.x < backGroundArea.xMin + ( width - 11.36f )/2) 
			{
				_position.x = backGroundArea.xMin + ( width - 11.36f )/2;
			}
			if (_position.y > backGroundArea.yMax - (6.4f + ( height - 6.4f )/2)) 
			{
				_position.y = backGroundArea.yMax - (6.4f + ( height - 6.4f )/2);
			}
			if (_position.y < backGroundArea.yMin + ( height - 6.4f )/2) 
			{
				_position.y = backGroundArea.yMin + ( height - 6.4f )/2;
			}
			cachedCameraTransform.position = _position;
		}
	}

	private void _UpdateCameramanPosition()
	{
		if( m_cameraManPosition != cachedCameraTransform.position )
		{
			_CheckCameramanPosition();
			float distance = Vector3.Distance( m_cameraManPosition, cachedCameraTransform.position );
			if (Mathf.Abs(distance) > 0.001f)
			{
				// Eases by m_moveSpeed * deltaTime each frame and snaps once within 0.001, so the
				// loop ends on an exact match.
				cachedCameraTransform.position = Vector3.Lerp(cachedCameraTransform.position, m_cameraManPosition, m_moveSpeed * Time.deltaTime);
			}
			else
			{
				cachedCameraTransform.position = m_cameraManPosition;
			}
		}
	}

	float m_defaultMoveSpeed;
	float m_defaultZoomSpeed;

	float m_followTime;
	float m_followForceTime;
	float m_followTimer;
	Transform m_followTarget;

	/// <summary>
	/// Without forcing, the call is ignored if something is already followed, the target is null,
	/// or it lies outside the camera viewport. The current real zoom is saved for release. zoomSize
	/// passes through the 50 to 120 clamp, and negative speeds mean the defaults.
	/// </summary>
	public void AttachFollowTarget(Transform followTarget, float moveSpeed = -1, float zoomSpeed = -1, float zoomSize = 90, float followTime = 999, bool forcing = false, float followForceTime = 0)
	{
		if (!forcing)
		{
			if (m_followTarget != null || followTarget == null)
				return;

			var vp = ingameCamera.camera.WorldToViewportPoint(followTarget.position);
			if (vp.x < 0 || vp.x > 1 || vp.y < 0 || vp.y > 1)
				return;
		}

		m_followTarget = followTarget;

		m_followTime = followTime;
		m_followForceTime = followForceTime;
		m_followTimer = 0;

		m_prevCameraSize = ingameCamera.CameraSettings.orthographicPixelsPerMeter;
		cameraSize = zoomSize;

		m_moveSpeed = moveSpeed < 0 ? m_defaultMoveSpeed : moveSpeed;
		m_zoomSpeed = zoomSpeed < 0 ? m_defaultZoomSpeed : zoomSpeed;
	}

	float m_prevCameraSize;
	/// <summary>
	/// Acts only when followTarget matches the current one. Passing null while nothing is followed
	/// still pins zoom and pan to where the camera is now. Speeds always return to the defaults.
	/// </summary>
	public void ReleaseFollowTarget(Transform followTarget, bool restoreCameraSize = false)
	{
		if (m_followTarget == followTarget)
		{
			if (restoreCameraSize && m_followTarget != null)
				cameraSize = m_prevCameraSize;
			else
				cameraSize = ingameCamera.CameraSettings.orthographicPixelsPerMeter;
			
			m_followTarget = null;

			m_cameraManPosition = cachedCameraTransform.position;

			m_moveSpeed = m_defaultMoveSpeed;
			m_zoomSpeed = m_defaultZoomSpeed;
		}
	}

	private UnityEngine.RaycastHit m_emptyHit = new UnityEngine.RaycastHit();
	private bool	m_isStart = false;

	/// <summary>
	/// Scales pinch and scroll-wheel zoom steps.
	/// </summary>
	private float dragMoveSpeed = 0.3f;
}
