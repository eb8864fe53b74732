/*
 * Lets the player pick a friendly unit on the grid and view its stats in a separate status scene.
 * Update runs a state machine on Phase. In 0 a unit is highlighted by the cursor and confirmed by
 * clicking it again. In 1 it waits for the fade, then switches to the cutscene camera and hides
 * TheRoom. In 2 it waits until StatusScene is set after the load request, then shows the unit's
 * dialog model and draws the stat octagon and name window. In 100 it fades out and restores the
 * board. Free performs the same teardown as phase 100 from outside.
 */
using UnityEngine;

public static class PHASE_status
{
	/// <summary>
	/// Values used are 0, 1, 2 and 100.
	/// </summary>
	public static int Phase;
	/// <summary>
	/// -1 means no unit is highlighted yet.
	/// </summary>
	static int indexboardselected;
	static GameObject TheRing = null;
	public static GameObject StatusScene = null;
	static GameObject Chara3D = null;
	static GameObject TheRoom = null;
	static StatusNameWindowScript NameWindow = new StatusNameWindowScript();
	static Vector3 NameWindowPos = Vector3.zero;
	/// <summary>
	/// Animates from 0 toward 1.1; AfficheOcto clamps it to 1.
	/// </summary>
	static float OctoScale = 0.0f;

	/// <summary>
	/// Acts only when a status scene exists, and checks TheRoom and Chara3D for null, so it can run
	/// at any point after the scene has been loaded.
	/// </summary>
	public static void Free()
	{
		if (StatusScene != null)
		{
			GameController.SetCameraCutScene(false, false);
			DialogScript.ActiveCameraDialog(false);
			if (TheRoom != null)
				TheRoom.SetActive(true);
			TheRoom = null;
			TheJoyScript.JoyRebond |= TheJoyScript.JOY_B;
			PHASE_command_window.Start();
			GameController.ColorFade.a = 1.0f;
			GameController.SpeedFade = -2.0f;
			GameObject.DestroyImmediate(StatusScene);
			StatusScene = null;
			if (Chara3D != null)
				Chara3D.SetActive(false);
			Chara3D = null;
		}
	}

	static void ResetIndicators()
	{
		if (TheRing != null)
			TheRing.SetActive(false);
		TheRing = null;
	}

	/// <summary>
	/// Releases the previous ring, then takes a new golden ring from the pool at the centre of the
	/// unit's cell.
	/// </summary>
	static void SetIndicator(int index)
	{
		ResetIndicators();
		int xcase = GameScript.BoardUnit[index].XCase;
		int zcase = GameScript.BoardUnit[index].ZCase;
		Vector3 pos = GridScript.CurrentGrid[xcase, zcase].Center;
		if (TheRing == null)
			TheRing = GameController.GetRingFromPool(pos, new Color(1.0f, 0.8f, 0.0f, 1.0f));
		else
		{
			TheRing.transform.position = pos;
		}
	}

	/// <summary>
	/// Draws a background sprite and the eight stat numbers around it, all scaled by OctoScale so
	/// they count up from zero. It then draws an octagon whose corners are the stats normalised to
	/// the largest one.
	/// </summary>
	static void AfficheOcto()
	{
		int gameindex = GameScript.BoardUnit[indexboardselected].GameCharacterInstanceIndex;
		
		float STR = GameScript.GameCharacters[gameindex].STR;
		float DEX = GameScript.GameCharacters[gameindex].DEX;
		float SPD = GameScript.GameCharacters[gameindex].SPD;
		float STH = GameScript.GameCharacters[gameindex].STH;
		float INT = GameScript.GameCharacters[gameindex].INT;
		float LUK = GameScript.GameCharacters[gameindex].LUK;
		float AWR = GameScript.GameCharacters[gameindex].AWR;
		float DEF = GameScript.GameCharacters[gameindex].DEF;

		SpriteRenderer spr = GameController.SpriteOverlay;
		spr.SetRenderingParametersIndex(0);

		Vector3 center = new Vector3(620, 470, 1);
		spr.Insert2DSprite32(center, new Vector3(0.85f, 0.85f, 1), 108);
		// The lerp target of 1.1 overshoots 1, so this clamp lets the animation reach full size in
		// finite time instead of only approaching it.
		if (OctoScale > 1.0f)
			OctoScale = 1.0f;

		// Example: STR 40 with OctoScale 0.5 shows 20.
		GameScript.AfficheDigit(spr, center + new Vector3(0, -159.0f, 0), (int)(STR * OctoScale), new Vector3(0.6f, 0.6f, 1), new Color32(64, 32, 32, 160), 1);
		GameScript.AfficheDigit(spr, center + new Vector3(134.0f, -112, 0), (int)(DEX * OctoScale), new Vector3(0.6f, 0.6f, 1), new Color32(64, 32, 32, 160), 1);
		GameScript.AfficheDigit(spr, center + new Vector3(175, 9, 0), (int)(SPD * OctoScale), new Vector3(0.6f, 0.6f, 1), new Color32(64, 32, 32, 160), 1);
		GameScript.AfficheDigit(spr, center + new Vector3(134, 130, 0), (int)(STH * OctoScale), new Vector3(0.6f, 0.6f, 1), new Color32(64, 32, 32, 160), 1);
		GameScript.AfficheDigit(spr, center + new Vector3(0, 178, 0), (int)(INT * OctoScale), new Vector3(0.6f, 0.6f, 1), new Color32(64, 32, 32, 160), 1);
		GameScript.AfficheDigit(spr, center + new Vector3(-130, 130, 0), (int)(LUK * OctoScale), new Vector3(0.6f, 0.6f, 1), new Color32(64, 32, 32, 160), 1);
		GameScript.AfficheDigit(spr, center + new Vector3(-175, 9, 0), (int)(AWR * OctoScale), new Vector3(0.6f, 0.6f, 1), new Color32(64, 32, 32, 160), 1);
		GameScript.AfficheDigit(spr, center + new Vector3(-130, -112, 0), (int)(DEF * OctoScale), new Vector3(0.6f, 0.6f, 1), new Color32(64, 32, 32, 160), 1);

		// M is the largest of the eight stats, so after division the largest becomes 1.0 and the
		// rest are proportional: STR 40 and DEX 20 give 1.0 and 0.5.
		float M = STR;
		if (DEX > M) M = DEX;
		if (SPD > M) M = SPD;
		if (STH > M) M = STH;
		if (INT > M) M = INT;
		if (LUK > M) M = LUK;
		if (AWR > M) M = AWR;
		if (DEF > M) M = DEF;
		STR /= M;
		DEX /= M;
		SPD /= M;
		STH /= M;
		INT /= M;
		LUK /= M;
		AWR /= M;
		DEF /= M;
		spr.SetRenderingParametersIndex(2);
		// Drawn twice: first a pass 4 units larger in the dark colour, then the red-yellow shape
		// on top at radius 140 * OctoScale.
		spr.Insert2DOcto32(center, STR, DEX, SPD, STH, INT, LUK, AWR, DEF, 140 * OctoScale + 4,
					new Color32(0, 0, 0, 0), new Color32(64, 32, 32, 160));
		spr.Insert2DOcto32(center, STR, DEX, SPD, STH, INT, LUK, AWR, DEF, 140 * OctoScale,
					new Color32(255, 0, 0, 200), new Color32(255, 255, 0, 200));
	}
	public static void Start()
	{
		Phase = 0;
		GameScript.DisableAllSilhouette();
		// Index -1 clears both info windows.
		GameScript.InfoWindow[0].SetActiveCharacterIndex(-1, 0, 430);
		GameScript.InfoItemWindow.SetActiveItemIndex(-1, 1, 430, 0);
		GameScript.GamePhase = GameScript.GamePhaseMode.PHASE_status;
		GridScript.SetCursor(GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].XCase, GameScript.BoardUnit[GameScript.CurrentBoardUnitSelected].ZCase);
		GridScript.ResetGrid(70);
		GridScript.SetGridSelectColor(new Color32(255, 200, 50, 200), new Color32(255, 255, 160, 255), new Color32(200, 200, 0, 200), true);
		// After this only friendly cells are lit to full intensity, which is what Update requires
		// (LineIntensity >= 255) for a cell to count as a selectable unit.
		GridScript.GetOccupiedSideGrid(CharacterDataScript.Side.Friend);
		HelpBarScript.Reset();
		HelpBarScript.SetHelpTitle(AllTextScript.TXT.TARGET_SELECTION_MODE);
		HelpBarScript.AddHelp(HelpBarScript.Control.JOY_DIR_ALL, AllTextScript.TXT.CAMERA);
		HelpBarScript.AddHelp(HelpBarScript.Control.MOUSE_LEFT, AllTextScript.TXT.SELECT);
		HelpBarScript.AddHelp(HelpBarScript.Control.MOUSE_RIGHT, AllTextScript.TXT.BACK);
		indexboardselected = -1;
		TheRing = null;
		GridScript.ShowCursor(true);
		// Puts the cutscene camera at the origin, the reference for the fixed model position set
		// in phase 2.
		GameController.TheCameraCutScene.transform.position = Vector3.zero;
		GameController.TheCameraCutScene.transform.rotation = Quaternion.identity;
		OctoScale = 0.0f;
	}

	public static void Update(float dt)
	{
		if (Phase == 0)
		{
			GameScript.MoveCameraGame(dt, true, 2.0f, 1.0f);
			GridScript.DrawGrid(dt);
			// A click first moves the cursor. Confirmation needs the cursor to land on the unit
			// already highlighted, so clicking a new unit only highlights it, through the hover
			// code below, and a second click confirms.
			if ((TheJoyScript.JoyButton & TheJoyScript.JOY_A) != 0)
			{
				TheJoyScript.JoyRebond |= TheJoyScript.JOY_A;
				GridScript.RayCastGridSelection();
				if (indexboardselected >= 0 && GridScript.CursorX == GameScript.BoardUnit[indexboardselected].XCase
					&& GridScript.CursorZ == GameScript.BoardUnit[indexboardselected].ZCase)
				{
					ResetIndicators();
					GameScript.DisableAllSilhouette();
					GameScript.InfoWindow[1].SetActiveCharacterIndex(-1, 1, 430);
					GameScript.InfoWindow[0].SetActiveCharacterIndex(-1, 0, 430);
					Phase = 1;
					GameController.SpeedFade = 2.0f;
					HelpBarScript.Reset();
					HelpBarScript.SetHelpTitle(AllTextScript.TXT.STATUS_MODE);
					HelpBarScript.AddHelp(HelpBarScript.Control.MOUSE_LEFT, AllTextScript.TXT.SELECT);
					HelpBarScript.AddHelp(HelpBarScript.Control.MOUSE_RIGHT, AllTextScript.TXT.BACK);
					Chara3D = null;
					StatusScene = null;
					// StatusScene stays null until the load completes; phase 2 polls for it while
					// the loading display is on.
					AsyncReqScript.LoadStatus();
					GameScript.DisplayLoading = true;
					NameWindow.GetData(indexboardselected);
					// The name window starts off-screen at x -1000 and slides to x 32 in phase 2.
					NameWindowPos = new Vector3(-1000.0f, 30.0f, 1);
					return;
				}
			}
			if ((TheJoyScript.JoyButton & TheJoyScript.JOY_B) != 0)
			{
				GameScript.DisableAllSilhouette();
				GameScript.InfoWindow[1].SetActiveCharacterIndex(-1, 1, 430);
				GameScript.InfoWindow[0].SetActiveCharacterIndex(-1, 0, 430);
				ResetIndicators();
				TheJoyScript.JoyRebond |= TheJoyScript.JOY_B;
				PHASE_command_window.Start();
				GameController.PlayExtra2D(GameController.GCO.Sound_Back, 0.5f, 1.0f, 0.0f);
				return;
			}
			int idsel = -1;
			// Cells below full intensity give no selection even when occupied.
			if (GridScript.CurrentGrid[GridScript.CursorX, GridScript.CursorZ].LineIntensity >= 255)
				idsel = GridScript.CurrentGrid[GridScript.CursorX, GridScript.CursorZ].Occupied;
			// Runs only when the highlighted unit changes, so the sound and silhouette fire once
			// per new unit.
			if (idsel >= 0 && idsel != indexboardselected)
			{
				indexboardselected = idsel;
				GameScript.InfoWindow[1].SetActiveCharacterIndex(GameScript.BoardUnit[indexboardselected].GameCharacterInstanceIndex, 1, 430);
				GameScript.DisableAllSilhouette();
				GameScript.EnableSilhouette(indexboardselected, new Color(1.0f, 1, 0, 0.9f));
				GameController.PlayExtra2D(GameController.GCO.Sound_Flash, 1.0f, 1.0f, 0);
				SetIndicator(indexboardselected);
			}
		}
		if (Phase == 1)
		{
			// Waits for the fade started on confirmation to finish, which shows as SpeedFade back
			// at exactly zero.
			if (GameController.SpeedFade == 0.0f)
			{
				GameController.SetCameraCutScene(true, false);
				DialogScript.ActiveCameraDialog(true);
				GameController.ColorFade.a = 0.0f;

				// The board room is hidden while the status scene is shown, and shown again on
				// exit.
				TheRoom = GameObject.Find("TheRoom");
				TheRoom.SetActive(false);
				Phase = 2;
			}
		}
		if (Phase == 2)
		{
			// True only on the first frame after the scene arrives, because Chara3D is set here.
			if (StatusScene != null && Chara3D == null)
			{
				Chara3D = GameScript.BoardUnit[indexboardselected].DialogChara3D;
				Chara3D.SetActive(true);
				Chara3D.transform.position = new Vector3(0.0f, 0.25f, 2.2f);
				Chara3D.transform.rotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
				Chara3D.GetComponent<CharacterDialog2DScript>().CloseMouth();

				GameScript.DisplayLoading = false;
				StatusScene.SetActive(true);
				StatusScene.GetComponent<SetLightmapScript>().Set();
				GameController.ColorFade.a = 1.0f;
				GameController.SpeedFade = -2.0f;
			}
			if (StatusScene != null && Chara3D != null)
			{
				if ((TheJoyScript.JoyButton & TheJoyScript.JOY_B) != 0)
				{
					GameController.PlayExtra2D(GameController.GCO.Sound_Back, 0.5f, 1.0f, 0.0f);
					GameController.SpeedFade = 2.0f;
					Phase = 100;
					return;
				}
				// At dt 0.016 each frame closes about 6.4% of the gap to 1.1.
				OctoScale = Mathf.Lerp(OctoScale, 1.1f, dt * 4.0f);
				AfficheOcto();

				// At dt 0.016 each frame closes about 26% of the remaining distance in x; y is
				// kept.
				NameWindowPos = Vector3.Lerp(NameWindowPos, new Vector3(32.0f, NameWindowPos.y, 1.0f), dt * 16.0f);
				NameWindow.Draw(NameWindowPos, GameController.SpriteOverlay, dt);
			}
		}
		// Same teardown as Free, but without null checks, since phases 1 and 2 have set TheRoom
		// and Chara3D by now.
		if (Phase == 100)
		{
			if (GameController.SpeedFade == 0.0f)
			{
				GameController.SetCameraCutScene(false, false);
				DialogScript.ActiveCameraDialog(false);
				TheRoom.SetActive(true);
				TheRoom = null;
				TheJoyScript.JoyRebond |= TheJoyScript.JOY_B;
				PHASE_command_window.Start();
				GameController.ColorFade.a = 1.0f;
				GameController.SpeedFade = -2.0f;
				// The loaded scene is destroyed, while Chara3D belongs to the board unit and is
				// only deactivated.
				GameObject.DestroyImmediate(StatusScene);
				StatusScene = null;
				Chara3D.SetActive(false);
				Chara3D = null;
			}
		}
	}
}
