/*
 * Tests the world map's camera, input handling and stage markers on a map built for a user made up
 * in Open. Tests step the engine frame by frame with a fixed delta of one sixtieth of a second.
 * Mouse or touch input goes in through the Input fields before each step, and the camera position
 * and size are read afterwards. In the built map the current stage 3 sits at (12, 5) and stage 5
 * at (20, 5).
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldMapTests : TestHost
{
	WorldMapScript m_map;

	void Open(string stage = "'clearStageId':2,'currentStageId':3", string friends = "")
	{
		// The stage and friends parts are spliced into a single-quoted template, which is
		// converted to double quotes before parsing.
		User.myInfo = new User(new JSONObject(("{'picture':'me.png','fullname':'Kim','stage':{" + stage + "},'friends':[" + friends + "]}").Replace('\'', '"')));
		Time.deltaTime = 1f / 60f;
		// Clears touches, the left button and the axes so input from an earlier test does not
		// carry over.
		Input.touches = new Touch[0];
		Input.mouseButtons[0] = false;
		Input.axes.Clear();
		m_map = Program.BuildWorldMap();
		// One frame lets the map place its camera and markers before the test reads them.
		EngineLoop.Step(1);
		// The camera lands on its target each frame.
		m_map.m_moveSpeed = 60f;
	}

	Vector3 Camera() { return m_map.cachedCameraTransform.position; }

	/// <summary>
	/// stageObjects is keyed by stage id.
	/// </summary>
	StageObject Marker(int id) { return (StageObject)m_map.stageObjects[id]; }

	Vector2 ScreenOf(Vector3 world)
	{
		// Viewport coordinates run from 0 to 1, so scaling by the screen size gives the pixel a
		// mouse or touch must hit.
		Vector3 viewport = m_map.ingameCamera.camera.WorldToViewportPoint(world);
		return new Vector2(viewport.x * Screen.width, viewport.y * Screen.height);
	}

	void Mouse(bool down, Vector2 position)
	{
		Input.mouseButtons[0] = down;
		Input.mousePosition = position;
		EngineLoop.Step(1);
	}

	void Touches(params Touch[] touches)
	{
		Input.touches = touches;
		EngineLoop.Step(1);
	}

	static Touch Finger(int id, TouchPhase phase, float x, float y, float dx = 0)
	{
		// Only the x delta is set, because the drags here move along x.
		return new Touch() { fingerId = id, phase = phase, position = new Vector2(x, y), deltaPosition = new Vector2(dx, 0) };
	}

	[Fact]
	public void TheMapOpensOnTheCurrentStage()
	{
		Open();
		Assert.Equal(new Vector3(12, 5, 0), Camera());
		Assert.Equal(new Vector3(12, 5, 0), m_map.selectObj.position);
		Assert.Equal(new Vector3(12, 5, 0), m_map.mapIcon.transform.position);
		Assert.Equal(100f, m_map.ingameCamera.CameraSettings.orthographicPixelsPerMeter);
		// Stages 1 to 3, up to the current stage, are unlocked; stages 4 to 6 stay locked.
		Assert.Equal(new[] { false, false, false, true, true, true }, Enumerable.Range(1, 6).Select(id => Marker(id).lockObj.activeSelf));
		Assert.True(Marker(2).clearObj.activeSelf);
		Assert.True(Marker(3).openObj.activeSelf);
		Assert.True(m_map.stageClouds.Single().gameObject.activeSelf);
	}

	[Fact]
	public void OnTheEditorTheMouseDragsAndTheWheelZoomsWithinLimits()
	{
		Open();
		Mouse(true, new Vector2(500, 300));
		Mouse(true, new Vector2(560, 300));
		// A 60-pixel drag moves the camera one unit to the right, from 12 to 13.
		Assert.Equal(13f, Camera().x, 3);
		Mouse(false, new Vector2(560, 300));

		Input.axes["Mouse ScrollWheel"] = -1f;
		EngineLoop.Step(1);
		// Each frame with the wheel at -1 adds 3 to the size, so 100 becomes 103. Ten more frames
		// would reach 133 but stop at the 120 limit.
		Assert.Equal(103f, m_map.cameraSize);
		EngineLoop.Step(10);
		Assert.Equal(120f, m_map.cameraSize);
		Input.axes["Mouse ScrollWheel"] = 1f;
		// Thirty frames at +1 would take 90 off 120, but the size stops at the 50 limit.
		EngineLoop.Step(30);
		Assert.Equal(50f, m_map.cameraSize);
	}

	[Fact]
	public void OnAPhoneTouchesDragAndPinch()
	{
		Open();
		Application.platform = RuntimePlatform.Android;
		Touches(Finger(1, TouchPhase.Began, 500, 300));
		Touches(Finger(1, TouchPhase.Moved, 530, 300, 30));
		// A 30-pixel touch move shifts the camera half a unit, the same rate as the mouse.
		Assert.Equal(12.5f, Camera().x, 3);
		// A finger that was not down at Began takes no slot, so this stays a drag.
		Touches(Finger(1, TouchPhase.Moved, 530, 300, 0), Finger(2, TouchPhase.Moved, 700, 300));
		Assert.Equal(100f, m_map.cameraSize);

		Touches(Finger(1, TouchPhase.Ended, 530, 300));
		Touches();
		// Both fingers begin together, so they form a pinch.
		Touches(Finger(1, TouchPhase.Began, 100, 300), Finger(2, TouchPhase.Began, 300, 300));
		// Spreading the fingers from 200 to 240 pixels apart raises the size to 105; closing them
		// to 220 apart brings it back to 100.
		Touches(Finger(1, TouchPhase.Moved, 80, 300), Finger(2, TouchPhase.Moved, 320, 300));
		Assert.Equal(105f, m_map.cameraSize);
		Touches(Finger(1, TouchPhase.Moved, 90, 300), Finger(2, TouchPhase.Moved, 310, 300));
		Assert.Equal(100f, m_map.cameraSize);
	}

	[Fact]
	public void ATapOnAnOpenStageSelectsItAndASlideOffDoesNot()
	{
		Open();
		Vector2 stage1 = ScreenOf(Marker(1).transform.position);
		Mouse(true, stage1);
		Mouse(false, stage1);
		Assert.Equal(1, User.myInfo.stage.currentStageId);
		Assert.Equal(Marker(1).transform.position, m_map.selectObj.position);
		Assert.Equal(Marker(1).transform.position, m_map.mapIcon.transform.position);

		Vector2 stage2 = ScreenOf(Marker(2).transform.position);
		Mouse(true, stage2);
		// Sliding 400 pixels before release cancels the tap on stage 2.
		Mouse(true, stage2 + new Vector2(400, 0));
		Mouse(false, stage2 + new Vector2(400, 0));
		Vector2 stage5 = ScreenOf(Marker(5).transform.position);
		// Stage 5 is locked, so tapping it changes nothing.
		Mouse(true, stage5);
		Mouse(false, stage5);
		Assert.Equal(1, User.myInfo.stage.currentStageId);
	}

	[Fact]
	public void ATouchOverTheLobbyUiIsRefused()
	{
		LobbyUIManager lobby = Program.BuildLobby();
		GameObject button = new GameObject("Button");
		button.transform.parent = lobby.transform;
		// The map reads this UI-layer collider through the lobby's UI camera, which the Same check
		// below confirms it shares.
		button.layer = LayerMask.NameToLayer("UI");
		button.AddComponent<Collider>().size = new Vector3(2, 2, 1);
		Open();
		Vector2 stage1 = ScreenOf(Marker(1).transform.position);
		Assert.Same(lobby.uiCamera, m_map.uiCamera);
		// The middle of the screen is under the button.
		Mouse(true, new Vector2(568, 320));
		Mouse(true, new Vector2(628, 320));
		// A drag that starts on the button leaves the camera at 12.
		Assert.Equal(12f, Camera().x, 3);
		Mouse(false, new Vector2(628, 320));
		Mouse(true, stage1);
		Mouse(false, stage1);
		// A tap away from the button still selects stage 1.
		Assert.Equal(1, User.myInfo.stage.currentStageId);
	}

	[Fact]
	public void NewlyClearedStagesOpenOneByOne()
	{
		Open();
		User.myInfo.stage.Update(new JSONObject("{\"clearStageId\":4}"));
		// init alone keeps the selection on stage 3 and stages 4 and 5 locked; newly cleared
		// stages wait for CheckMoveClearStage.
		m_map.StartCoroutine(m_map.init());
		Assert.Equal(new Vector3(12, 5, 0), m_map.selectObj.position);
		Assert.Equal(new[] { true, true }, new[] { Marker(4).lockObj.activeSelf, Marker(5).lockObj.activeSelf });
		// Opens the new stages in turn. prevClearStageId catches up to 4, an effect plays at each
		// of two positions, stage 4 shows as cleared and stage 5 as open, and the selection ends
		// on stage 5.
		m_map.CheckMoveClearStage();
		Assert.Equal(4, User.myInfo.stage.prevClearStageId);
		Assert.Equal(new[] { new Vector3(16, 2, 0), new Vector3(20, 5, 0) }, Find<SpineEffect>().Select(e => e.transform.position));
		Assert.All(Find<SpineEffect>(), e => Assert.Equal("animation", e.skeletonAnimation.AnimationName));
		Assert.Equal(new[] { true, true }, new[] { Marker(4).clearObj.activeSelf, Marker(5).openObj.activeSelf });
		Assert.Equal(new Vector3(20, 5, 0), m_map.selectObj.position);
	}

	[Fact]
	public void FriendsSitUnderTheStageAfterTheirLastClear()
	{
		Open(friends: "{'id':31,'fullname':'Ana','picture':'a.png','stage':{'clearStageId':3}},{'id':32,'fullname':'Bo','stage':{'clearStageId':3}},{'id':33,'fullname':'Cy','stage':{'clearStageId':6}}");
		m_map.StartCoroutine(m_map.init());
		// A friend's table is the last child of the stage after that friend's clear, so two
		// friends with clear 3 sit under stage 4.
		Transform table = Marker(4).transform.GetChild(Marker(4).transform.childCount - 1);
		Assert.Equal(new Vector3(16, 1.79f, 0), table.position);
		// The two friends sit 0.15 either side of the table's centre.
		Assert.Equal(new[] { -0.15f, 0.15f }, new[] { table.GetChild(0).localPosition.x, table.GetChild(1).localPosition.x });
		Assert.Equal("a.png", table.GetChild(0).GetComponent<UITexture>().mainTexture.name);
		// A friend with clear 6 goes under stage 6.
		Assert.Equal("FriendsTable6", Marker(6).transform.GetChild(Marker(6).transform.childCount - 1).name);
		Assert.Equal("Kim", m_map.myPhoto.nameLabel.text);
	}

	[Fact]
	public void FollowingZoomsToTheTargetAndReleaseRestores()
	{
		Open();
		Transform outside = new GameObject("Outside").transform;
		outside.position = new Vector3(0, 0, 0);
		m_map.AttachFollowTarget(outside);
		// Following with the default arguments leaves the size at 100.
		Assert.Equal(100f, m_map.cameraSize);

		Transform target = new GameObject("Target").transform;
		target.position = new Vector3(15, 7, 0);
		m_map.AttachFollowTarget(target, moveSpeed: 60, zoomSize: 90, followTime: 0.5f);
		// The zoom size applies as soon as the target is attached.
		Assert.Equal(90f, m_map.cameraSize);
		EngineLoop.Step(1);
		Assert.Equal(15f, Camera().x, 1);
		// Thirty frames at a sixtieth of a second use up the 0.5-second follow time, and the size
		// returns to 100.
		EngineLoop.Step(30);
		Assert.Equal(100f, m_map.cameraSize);

		// A touch breaks a follow only after its force time; release restores the zoom on screen.
		float onScreen = m_map.ingameCamera.CameraSettings.orthographicPixelsPerMeter;
		m_map.AttachFollowTarget(target, zoomSize: 80, followForceTime: 1f);
		Mouse(true, new Vector2(500, 300));
		// The press comes within the 1-second force time, so the follow holds and the size stays
		// 80.
		Assert.Equal(80f, m_map.cameraSize);
		m_map.ReleaseFollowTarget(target, true);
		Assert.Equal(onScreen, m_map.cameraSize);
	}

	[Fact]
	public void TheCameraStaysOnTheMapAndMovesToEventAreas()
	{
		Open();
		m_map.MovePosition(new Vector3(100, 100, 0));
		EngineLoop.Step(1);
		// A far target is clamped to the map's upper corner at (22.72, 12.8) at size 100.
		Assert.Equal(new Vector3(22.72f, 12.8f, 0), Camera());
		m_map.MovePosition(new Vector3(-5, -5, 0));
		EngineLoop.Step(1);
		// A negative target is clamped to the origin.
		Assert.Equal(Vector3.zero, Camera());
		m_map.MoveEventArea(EventData.EventType.StageGroup, 2);
		EngineLoop.Step(1);
		Assert.Equal(Vector3.zero, Camera());
		m_map.MoveEventArea(EventData.EventType.StageGroup, 1);
		m_map.cameraSize = 50;
		m_map.m_zoomSpeed = 60f;
		EngineLoop.Step(2);
		// Two frames with both speeds at 60 reach group 1's area at size 50.
		Assert.Equal(new Vector3(17.04f, 9.6f, 0), Camera());

		m_map.HideUI();
		// HideUI removes the map and clears the static instance.
		Assert.Null(WorldMapScript.Instance);
		Assert.Empty(Find<WorldMapScript>());
	}
}
