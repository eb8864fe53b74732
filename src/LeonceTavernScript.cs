/*
 * Sets up the tavern battle and plays its opening cutscene. Awake registers the location name and
 * the win and lose texts in three language slots, builds the grid, places Leandre, a captain,
 * three soldiers and two items, then marks the level as loaded. Update runs a small state machine.
 * Mode 0 waits for the event phase. Mode 1 issues the whole cutscene as ES calls in a single frame
 * and closes it with ES.End. Mode 100 advances it with ES.RunProgramm each frame until it reports
 * completion, then flags the event finished and returns to mode 0.
 */
using UnityEngine;

public class LeonceTavernScript : MonoBehaviour
{
	/// <summary>
	/// Cutscene state: 0 waits, 1 builds the ES script, 100 runs it. Any other value makes Update
	/// do nothing.
	/// </summary>
	public int CurrentMode;
	/// <summary>
	/// BangDoor plays once for each of the three knocks, and OpenDoor plays once as the door
	/// swings. Both are played through ES.PlaySfx3D.
	/// </summary>
	public AudioClip BangDoor;
	public AudioClip OpenDoor;

	private void Awake()
	{
		// The last argument selects the language slot: 0 English, 1 Japanese, 2 French. The same
		// numbering is used by the SetConditions and SetDialog calls.
		GameScript.SetLocationName("The Tavern", 0);
		GameScript.SetLocationName("オーベルジュ", 1);
		GameScript.SetLocationName("La Taverne", 2);
		// Judging by the strings, the arguments are the date, the win condition and the lose
		// condition, in that order.
		PHASE_show_condition.SetConditions("August 20, 1789", "Keep the police busy 10 turns until Leandre's father is back home.", "Leandre falls during the battle.", 0);
		PHASE_show_condition.SetConditions("1789年8月20日", "レオンドルの父が帰宅するまでポリスとバトル10ターン", "レオンドルバトルに負ける", 1);
		PHASE_show_condition.SetConditions("20 Aout 1789", "Gardez la police occupe pendant 10 tours en attendant le retour du père de Léandre.", "Leandre tombe pendant la bataille.", 2);
		GameScript.SetCameraIntroData(new Vector3(0f, 1f, 0f), new Vector3(0f, 5f, 11f), 45f, 2f, 2f);
		// The grid is built first. The four SetGridType calls then change cells 1, 2, 7 and 8
		// along index 0 to type 1, before any unit or item is placed.
		GridScript.InitGrid(10, 9, 1.2f, new Vector3(-8.400001f, 0f, -6f));
		GridScript.SetGridType(0, 1, 1);
		GridScript.SetGridType(0, 2, 1);
		GridScript.SetGridType(0, 7, 1);
		GridScript.SetGridType(0, 8, 1);
		// The 10 matches the ten turns named in the win condition text.
		GameScript.ResetBattle(10);
		GameScript.AddToBattle(CharacterDataScript.CharacterID.C_Leandre, 6, 4, 3, false);
		// The captain's index is kept so the three EquipeGameCharacter calls attach their items to
		// him. The soldiers' returned indices are discarded, so they receive nothing.
		int num = GameScript.AddToBattleTemporary(CharacterDataScript.CharacterID.C_Captain, 1, 4, 1, 1, 500, false, null, null);
		GameScript.EquipeGameCharacter(num, ItemDataScript.ItemID.I_LongSaber, 1);
		GameScript.EquipeGameCharacter(num, ItemDataScript.ItemID.I_Bread, 1);
		GameScript.EquipeGameCharacter(num, ItemDataScript.ItemID.I_GoldBag, 10);
		GameScript.AddToBattleTemporary(CharacterDataScript.CharacterID.C_Soldier, 0, 5, 1, 1, 250, false, null, null);
		GameScript.AddToBattleTemporary(CharacterDataScript.CharacterID.C_Soldier, 0, 4, 1, 1, 200, false, null, null);
		GameScript.AddToBattleTemporary(CharacterDataScript.CharacterID.C_Soldier, 0, 3, 1, 1, 260, false, null, null);
		GameScript.AddItemToBattle(ItemDataScript.ItemID.I_Bread, 1, 8, 7, 0, false, (ResourceRequest)null, 0);
		GameScript.AddItemToBattle(ItemDataScript.ItemID.I_Riffle, 1, 9, 0, 0, false, (ResourceRequest)null, 0);
		// These are global shader values, so they reach every material that reads _MinimumY or
		// _MinimumY2.
		Shader.SetGlobalFloat("_MinimumY", 100f);
		Shader.SetGlobalFloat("_MinimumY2", 100f);
		// Mode 0 in Update checks this flag, so the cutscene cannot begin before this setup has
		// run.
		PHASE_loading.LevelLoaded = true;
	}

	private void Update()
	{
		float deltaTime = Time.deltaTime;
		switch (CurrentMode)
		{
		case 0:
			// The scene begins only while the event phase is active and EventFinished is false.
			// Once mode 100 sets EventFinished, this branch no longer fires.
			if (GameScript.GamePhase == GameScript.GamePhaseMode.PHASE_event && !PHASE_event.EventFinished && PHASE_loading.LevelLoaded)
			{
				CurrentMode = 1;
			}
			break;
		case 1:
			// Clears any earlier ES state before the new script is built.
			ES.Reset();
			ES.SetCameraEffectVignetting(1);
			ES.ActiveCameraDialog(1);
			ES.SetFade(new Color32(0, 0, 0, 0), -1f, -1f, 1);
			ES.CanSkipMode(true);
			ES.PlayMusic(MusicManagerScript.Mood.Title, false);
			// The numbers 32 to 36 are handles that later SelectCharacter calls reuse to pick the
			// same actors. Each following SetActive, MoveTo, RotateTo and Animation call applies
			// to the actor selected last.
			ES.SelectCharacter(CharacterDataScript.CharacterID.C_Leandre, 32, 1);
			ES.SetActive(1);
			ES.RotateTo(new Vector3(0f, -90f, 0f));
			ES.Animation("Idle", 0.8f);
			ES.SelectCharacter(CharacterDataScript.CharacterID.C_Captain, 33, 1);
			ES.SetActive(1);
			ES.MoveTo(new Vector3(-11.68f, 0f, 0f));
			ES.RotateTo(new Vector3(0f, 90f, 0f));
			ES.Animation("Idle", 0.8f);
			ES.SelectCharacter(CharacterDataScript.CharacterID.C_Soldier, 34, 1);
			ES.SetActive(1);
			ES.MoveTo(new Vector3(-12.5f, 0f, 0.5f));
			ES.RotateTo(new Vector3(0f, 90f, 0f));
			ES.Animation("Idle", 0.8f);
			ES.SelectCharacter(CharacterDataScript.CharacterID.C_Soldier, 35, 2);
			ES.SetActive(1);
			ES.MoveTo(new Vector3(-12.5f, 0f, -0.5f));
			ES.RotateTo(new Vector3(0f, 90f, 0f));
			ES.Animation("Idle", 0.8f);
			ES.SelectCharacter(CharacterDataScript.CharacterID.C_Soldier, 36, 3);
			ES.SetActive(1);
			ES.MoveTo(new Vector3(-13.18f, 0f, 0.2f));
			ES.RotateTo(new Vector3(0f, 90f, 0f));
			ES.Animation("Idle", 0.8f);
			// The door is selected under handle 1. SelectObj(1) reselects it later for the knocks
			// and the opening rotation.
			ES.SelectObj("TheDoor", 1);
			ES.RotateTo(new Vector3(0f, 0f, 0f));
			ES.SelectCam("Main Camera");
			ES.RotateTo(new Vector3(0f, -90f, 0f));
			ES.MoveTo(new Vector3(-7.6f, 1.5f, -0.25f));
			// Each knock is a shake plus a sound followed by a wait, so the three bangs play one
			// after another instead of together.
			ES.WaitTaskCompletion();
			ES.SelectObj(1);
			ES.Shake(0.03f, 0.6f, new Vector3(1f, 0f, 0f), 1);
			ES.PlaySfx3D(BangDoor, 1f, 1f);
			ES.WaitTaskCompletion();
			ES.Shake(0.03f, 0.6f, new Vector3(1f, 0f, 0f), 1);
			ES.PlaySfx3D(BangDoor, 1f, 1f);
			ES.WaitTaskCompletion();
			ES.Shake(0.03f, 0.6f, new Vector3(1f, 0f, 0f), 1);
			ES.PlaySfx3D(BangDoor, 1f, 1f);
			ES.WaitTaskCompletion();
			// The first argument alternates 0 and 1 between the two sides of the conversation. The
			// fourth is the language slot, and the last is a running line number from 0 to 13
			// across the scene. An @ in the text splits lines.
			ES.SetDialog(0, CharacterDataScript.CharacterID.C_Unknown, "OPEN THE DOOR!!!", 0, 1, 0);
			ES.SetDialog(0, CharacterDataScript.CharacterID.C_Unknown, "開けなさい！", 1, 1, 0);
			ES.SetDialog(0, CharacterDataScript.CharacterID.C_Unknown, "AU NOM DU ROI OUVREZ!!!", 2, 1, 0);
			// StartDialog is called once per conversation. Later lines only need SetDialog
			// followed by WaitDialogDismissed.
			ES.StartDialog(0);
			ES.WaitDialogDismissed();
			ES.SetDialog(1, CharacterDataScript.CharacterID.C_Unknown, "Oui...I'm coming.", 0, 1, 1);
			ES.SetDialog(1, CharacterDataScript.CharacterID.C_Unknown, "Oui...お待ちください", 1, 1, 1);
			ES.SetDialog(1, CharacterDataScript.CharacterID.C_Unknown, "Oui...j’arrive.", 2, 1, 1);
			ES.WaitDialogDismissed();
			// The dialog is closed before the camera and Leandre start moving.
			ES.StopDialog();
			ES.SelectCam();
			ES.RotateTo(new Vector3(15f, 300f, 0f), 3f, 1);
			ES.MoveTo(new Vector3(-2.97f, 3.03f, -5.16f), 3f, 2);
			ES.SelectCharacter(32);
			ES.Animation("Walk", 1f);
			// Walk is set before the linear move and Idle after the wait, so Leandre plays the
			// walk only while crossing to the door.
			ES.MoveToLinear(new Vector3(-9.5f, 0f, -0.3f), 6f, 3);
			ES.WaitTaskCompletion();
			ES.Animation("Idle", 1f);
			ES.SelectCam();
			ES.RotateTo(new Vector3(4f, -90f, 0f));
			ES.MoveTo(new Vector3(-7.9f, 0.5f, 0f));
			ES.MoveTo(new Vector3(-7.9f, 1.1f, 0f), 2.5f, 2);
			ES.SelectObj(1);
			ES.RotateTo(new Vector3(0f, 130f, 0f), 3f, 1);
			ES.WaitTime(0.5f);
			ES.PlaySfx3D(OpenDoor, 1f, 1f);
			ES.WaitTime(1.5f);
			// The pair of SetFade calls, one with 0.5 and one with -0.5, brackets a wait. This
			// covers the cut where the camera and every actor are moved to new spots below.
			ES.SetFade(new Color32(1, 1, 1, 0), 0.5f, -1f, 3);
			ES.WaitTaskCompletion();
			ES.SetFade(new Color32(1, 1, 1, 0), -0.5f, -1f, 1);
			ES.SelectCam();
			ES.RotateTo(new Vector3(15f, 300f, 0f));
			ES.MoveTo(new Vector3(-0.97f, 3.03f, -5.16f));
			ES.SelectCharacter(32);
			ES.MoveTo(new Vector3(-8.24f, 0f, 0.13f));
			ES.RotateTo(new Vector3(0f, 180f, 0f));
			ES.SelectCharacter(33);
			ES.MoveTo(new Vector3(-8.59f, 0f, -0.94f));
			ES.RotateTo(new Vector3(0f, 45f, 0f));
			ES.SelectCharacter(34);
			ES.MoveTo(new Vector3(-10.17f, 0f, 0.2f));
			ES.RotateTo(new Vector3(0f, 130f, 0f));
			ES.SelectCharacter(35);
			ES.MoveTo(new Vector3(-9.6f, 0f, -1.23f));
			ES.SelectCharacter(36);
			ES.MoveTo(new Vector3(-9.96f, 0f, 1.2f));
			ES.RotateTo(new Vector3(0f, 150f, 0f));
			ES.SelectCam();
			ES.RotateToLinear(new Vector3(15f, 240f, 0f), 450f, 5);
			ES.MoveToLinear(new Vector3(-1f, 3f, 3.92f), 450f, 6);
			// The conversation waits for this pan before the captain's first line appears.
			ES.WaitTaskCompletion(1);
			// Each line is registered for all three language slots under the same line number.
			ES.SetDialog(0, CharacterDataScript.CharacterID.C_Captain, "Are you Leonce, the owner of this tavern?", 0, 1, 2);
			ES.SetDialog(0, CharacterDataScript.CharacterID.C_Captain, "君がここの経営者のレオンスか？", 1, 1, 2);
			ES.SetDialog(0, CharacterDataScript.CharacterID.C_Captain, "Etes-vous Léonce, le propriétaire de cette Taverne?", 2, 1, 2);
			ES.StartDialog(0);
			ES.WaitDialogDismissed();
			ES.SetDialog(1, CharacterDataScript.CharacterID.C_Leandre, "No..I am his son. My father is not here.@What is the matter?", 0, 1, 3);
			ES.SetDialog(1, CharacterDataScript.CharacterID.C_Leandre, "いえ...僕はレオンスの息子です@今父はおりませんが、何か...?", 1, 1, 3);
			ES.SetDialog(1, CharacterDataScript.CharacterID.C_Leandre, "Non. Je suis son fils. Mon père est sorti.@Pourquoi que se passe-t-il?", 2, 1, 3);
			ES.WaitDialogDismissed();
			ES.SetDialog(0, CharacterDataScript.CharacterID.C_Captain, "Then, you must be Leandre. By orders of The King@I am here to investigate on the mysterious disappearance@of Mlle Armandine de la Marne.", 0, 1, 4);
			ES.SetDialog(0, CharacterDataScript.CharacterID.C_Captain, "じゃぁ、君がレオンドルだね@マドモワゼル アルマンディーヌドゥラマーンが@行方不明になり、聞き込み調査に訪ねたのだが...", 1, 1, 4);
			ES.SetDialog(0, CharacterDataScript.CharacterID.C_Captain, "Donc, vous êtes Léandre. Par ordre du Roi@Je suis ici pour enquêter sur la disparition mystérieuse@de Mlle Armandine de la Marne.", 2, 1, 4);
			ES.WaitDialogDismissed();
			ES.SetDialog(1, CharacterDataScript.CharacterID.C_Leandre, "Oh..Armandine...", 0, 1, 5);
			ES.SetDialog(1, CharacterDataScript.CharacterID.C_Leandre, "おぉ、 あのアルマンディーヌが...", 1, 1, 5);
			ES.SetDialog(1, CharacterDataScript.CharacterID.C_Leandre, "Oh..Armandine...", 2, 1, 5);
			ES.WaitDialogDismissed();
			ES.SetDialog(0, CharacterDataScript.CharacterID.C_Captain, "What ? Have you lost your tongue?", 0, 1, 6);
			ES.SetDialog(0, CharacterDataScript.CharacterID.C_Captain, "何故沈黙してるんだ？", 1, 1, 6);
			ES.SetDialog(0, CharacterDataScript.CharacterID.C_Captain, "Et bien quoi ? Vous avez perdu votre langue?", 2, 1, 6);
			ES.WaitDialogDismissed();
			ES.SetDialog(1, CharacterDataScript.CharacterID.C_Leandre, "No Captain, but I am so puzzled about what@happened, you see, we just met yesterday ...", 0, 1, 7);
			ES.SetDialog(1, CharacterDataScript.CharacterID.C_Leandre, "いえ...キャプテン@彼女とは昨日出会ったばかりで@何が起こったのか困惑してまして...", 1, 1, 7);
			ES.SetDialog(1, CharacterDataScript.CharacterID.C_Leandre, "Non Capitaine, mais je suis encore sous le choc@à propos de ce qui est arrivé, vous voyez, nous@nous sommes rencontrés seulement hier ...", 2, 1, 7);
			ES.WaitDialogDismissed();
			ES.SetDialog(0, CharacterDataScript.CharacterID.C_Captain, "Ah Yesterday ? So the rumors were true !@You are indeed that young fellow seen with Mlle@Armandine as reported by a couple of witnesses.", 0, 1, 8);
			ES.SetDialog(0, CharacterDataScript.CharacterID.C_Captain, "え、 昨日？やっぱり@君と一緒にいたところを目撃した人がいてね", 1, 1, 8);
			ES.SetDialog(0, CharacterDataScript.CharacterID.C_Captain, "Hier? Donc les rumeurs étaient vraies!@Vous êtes le jeune homme qui a été aperçu avec Mlle@Armandine comme confirmé par plusieurs témoins.", 2, 1, 8);
			ES.WaitDialogDismissed();
			// Leandre's brows are raised for this one line and set back to 0 once it is dismissed.
			ES.SetDialogBrows(1, 100f);
			ES.SetDialog(1, CharacterDataScript.CharacterID.C_Leandre, "I am but wait a minute...I swear I did nothing.@A group of masked people coming out of nowhere@took her and I could not do a thing about it.", 0, 1, 9);
			ES.SetDialog(1, CharacterDataScript.CharacterID.C_Leandre, "待ってください、 僕は何もしてません@彼女は覆面集団に連れ去られてしまい@どうしようもない状況でした", 1, 1, 9);
			ES.SetDialog(1, CharacterDataScript.CharacterID.C_Leandre, "C’est moi mais attendez...je jure que je n’ai rien@fait de mal. Des hommes masqués arrivant de nulle part@l’ont kidnappée et je n’ai rien pu faire.", 2, 1, 9);
			ES.WaitDialogDismissed();
			ES.SetDialogBrows(1, 0f);
			ES.SetDialog(0, CharacterDataScript.CharacterID.C_Captain, "Sure !@Then you will see no problem for my men and I@entering and searching the tavern, won't you?", 0, 1, 10);
			ES.SetDialog(0, CharacterDataScript.CharacterID.C_Captain, "そうか、 君がこの事件に関与してないと言うのなら@中に入って探しても構わないね？", 1, 1, 10);
			ES.SetDialog(0, CharacterDataScript.CharacterID.C_Captain, "Oui! Donc vous ne verrez pas d'inconvénient@à ce que mes hommes et moi-même fouillons la@taverne, n’est-ce pas?", 2, 1, 10);
			ES.WaitDialogDismissed();
			ES.SetDialog(1, CharacterDataScript.CharacterID.C_Leandre, "Captain, there's no one else here but me.@I can't let you come in now. Please come back later.@Surely my father will be here.", 0, 1, 11);
			ES.SetDialog(1, CharacterDataScript.CharacterID.C_Leandre, "今は僕一人なので@父が戻る頃にまたお越しいただけませんか", 1, 1, 11);
			ES.SetDialog(1, CharacterDataScript.CharacterID.C_Leandre, "Capitaine, il n’y a personne ici à par moi.@Je ne peux vous laisser entrer maintenant.@Revenez plus tard quand mon père sera de retour.", 2, 1, 11);
			ES.WaitDialogDismissed();
			// The captain's brow change, the four BattleIdle stances and the Tension music are all
			// set before the player dismisses this outburst, so they appear together with it.
			ES.SetDialogBrows(0, 100f);
			ES.SetDialog(0, CharacterDataScript.CharacterID.C_Captain, "ENOUGH! By the name of the King, my men and I@will enter now, and you shall not resist.", 0, 1, 12);
			ES.SetDialog(0, CharacterDataScript.CharacterID.C_Captain, "いい加減にろ！@我々には家宅捜索を行う権限があるんだ@抵抗するな", 1, 1, 12);
			ES.SetDialog(0, CharacterDataScript.CharacterID.C_Captain, "IL SUFFIT!@Au nom du Roi, mes hommes et moi-même@allons entrer et vous n’opposerez aucune résistance.", 2, 1, 12);
			ES.SelectCharacter(33);
			ES.Animation("BattleIdle", 0.8f);
			ES.SelectCharacter(34);
			ES.Animation("BattleIdle", 0.8f);
			ES.SelectCharacter(35);
			ES.Animation("BattleIdle", 0.8f);
			ES.SelectCharacter(36);
			ES.Animation("BattleIdle", 0.8f);
			ES.PlayMusic(MusicManagerScript.Mood.Tension, false);
			ES.WaitDialogDismissed();
			ES.SetDialog(1, CharacterDataScript.CharacterID.C_Leandre, "Well, then...", 0, 1, 13);
			ES.SetDialog(1, CharacterDataScript.CharacterID.C_Leandre, "分かりました...そうおっしゃるなら...", 1, 1, 13);
			ES.SetDialog(1, CharacterDataScript.CharacterID.C_Leandre, "Très bien mais...", 2, 1, 13);
			ES.WaitDialogDismissed();
			ES.StopDialog();
			ES.DebugLog("finish");
			// Skipping is turned off before the closing fade and the teardown steps that follow.
			ES.CanSkipMode(false);
			ES.SetFade(new Color32(0, 0, 0, 0), 1f, -1f, 1);
			ES.WaitTaskCompletion(1);
			ES.SetCameraEffectVignetting(0);
			// These five deactivations match the five SetActive(1) calls at the start, so every
			// cutscene actor is hidden again.
			ES.SelectCharacter(32);
			ES.SetActive(0);
			ES.SelectCharacter(33);
			ES.SetActive(0);
			ES.SelectCharacter(34);
			ES.SetActive(0);
			ES.SelectCharacter(35);
			ES.SetActive(0);
			ES.SelectCharacter(36);
			ES.SetActive(0);
			ES.ActiveCameraDialog(0);
			// End closes the script, and switching to mode 100 begins running it on later frames.
			ES.End();
			CurrentMode = 100;
			break;
		case 100:
			// RunProgramm receives this frame's deltaTime. Until it returns true, the mode stays
			// 100.
			if (ES.RunProgramm(deltaTime))
			{
				CurrentMode = 0;
				// ES is cleared and EventFinished is set, which also stops mode 0 from starting
				// the scene again.
				ES.Reset();
				PHASE_event.EventFinished = true;
			}
			break;
		}
	}
}
