// The start: what Unity does for the game. It builds the boot scene with the inspector values,
// registers the assets and scenes the game loads by name, runs the frames and turns the typed
// commands into input. Art is left to the stand-in's blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;

public class Player
{
	TextWriter output;
	string lastPhaseGame = string.Empty;
	string lastGamePhase = string.Empty;

	/// <summary>
	/// The game keeps its high-level phase in a non-public static field, so it is read through
	/// reflection. If GameController has no such field, GetField returns null and every later
	/// PhaseGame read throws.
	/// </summary>
	static readonly FieldInfo PhaseGameField = typeof(GameController).GetField("ThePhaseGame", BindingFlags.NonPublic | BindingFlags.Static);

	public Player(TextWriter output)
	{
		// This writer receives every report: phase changes from Frame, State dumps, the note about
		// a missing cell, and through Host.Output whatever the host prints.
		this.output = output;
		// Order matters here: the host and the game's statics are cleared first, and the host's
		// output is hooked up before the assets, the tavern scene and finally the boot scene are
		// set up.
		Host.Reset();
		ResetGame();
		Host.Output = delegate(string s) { output.WriteLine(s); };
		// Named assets and the tavern builder are registered before Host.Load, so they are in
		// place when the boot scene is built.
		RegisterAssets();
		Host.RegisterScene("RoomLeonceTavern", BuildTavern);
		Host.Load(BuildBoot);
	}

	/// <summary>
	/// The field is read fresh on each call, and its ToString is the text that Frame compares and
	/// prints.
	/// </summary>
	public string PhaseGame { get { return PhaseGameField.GetValue(null).ToString(); } }

	// Each start is a new game: the game's static fields go back to their first values, as Unity does
	// with a new domain: cleared, then each type's static initializer runs again.
	static void ResetGame()
	{
		// Every type in the assembly that holds GameController is visited in GetTypes order.
		foreach (Type t in typeof(GameController).Assembly.GetTypes())
		{
			// Open generic types are skipped, because their static fields cannot be read or set
			// without type arguments.
			if (t.ContainsGenericParameters) continue;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				// Constants and readonly fields are left as they are. Every other static is set to
				// its default: a zeroed struct for value types, null for references.
				if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			}
			// A type without a static initializer keeps the defaults just written.
			if (t.TypeInitializer == null) continue;
			// A two-instruction method calls the initializer directly and returns, then runs once
			// through an Action delegate. An initializer that reads another type's statics sees
			// whatever that type holds at this point in the GetTypes order.
			DynamicMethod init = new DynamicMethod("Reinitialize" + t.Name, null, Type.EmptyTypes, t.Module, true);
			ILGenerator il = init.GetILGenerator();
			il.Emit(OpCodes.Call, t.TypeInitializer);
			il.Emit(OpCodes.Ret);
			((Action)init.CreateDelegate(typeof(Action)))();
		}
	}

	// ---- The commands ----

	public void Command(string line)
	{
		// A null separator splits on any whitespace, and RemoveEmptyEntries folds runs of it, so
		// "click  640 360" gives the three words click, 640 and 360.
		string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		// Blank lines, and lines whose first word starts with '#', are ignored.
		if (w.Length == 0 || w[0].StartsWith("#")) return;
		// A missing argument word throws IndexOutOfRangeException, a bad number throws
		// FormatException, an unknown key name throws ArgumentException, and an unknown command
		// throws FormatException carrying the whole line. Program turns all of these into a "?
		// line" reply.
		switch (w[0])
		{
		case "frames": Frames(int.Parse(w[1])); break;
		case "click": Click(float.Parse(w[1]), float.Parse(w[2]), 0); break;
		case "rclick": Click(float.Parse(w[1]), float.Parse(w[2]), 1); break;
		// Enum.Parse here is case-sensitive, so the key name must match the KeyCode member
		// exactly.
		case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); break;
		case "cell": Cell(int.Parse(w[1]), int.Parse(w[2])); break;
		case "state": State(); break;
		default: throw new FormatException(line);
		}
	}

	public void Frames(int n)
	{
		// A count of zero or less runs no frame.
		for (int i = 0; i < n; i++) Frame();
	}

	void Frame()
	{
		// The host advances one frame before the phases are read, so each printed line names the
		// frame that produced the phase.
		Host.Step();
		string pg = PhaseGame;
		// Nothing is written while the phase text stays the same. Since the stored text starts
		// empty, the first frame prints unless its phase text is empty.
		if (pg != lastPhaseGame) output.WriteLine("frame " + Host.Frame + ": " + pg);
		lastPhaseGame = pg;
		string gp = GameScript.GamePhase.ToString();
		// The status screen's steps: 0 picks a unit, 1 fades out, 2 shows it, 100 fades back.
		if (GameScript.GamePhase == GameScript.GamePhaseMode.PHASE_status) gp += " " + PHASE_status.Phase;
		// Because the status step is part of the compared text, moving from "PHASE_status 0" to
		// "PHASE_status 1" prints a line even though GamePhase itself did not change.
		if (gp != lastGamePhase) output.WriteLine("frame " + Host.Frame + ": " + gp);
		lastGamePhase = gp;
	}

	// The pointer comes to (x, y) of the 1280x720 layout, y down, and rests there as a hand would,
	// then the button is pressed for one frame and released for one frame.
	public void Click(float x, float y, int button)
	{
		// Each click takes ten frames in all: eight with the pointer resting in place, one pressed
		// and one released.
		Point(x, y, false, 0);
		Frames(8);
		Point(x, y, true, button);
	}

	void Point(float x, float y, bool press, int button)
	{
		// The layout is scaled to the screen and y is flipped, since screen y runs upward. On a
		// 1920x1080 screen, (640, 180) becomes sx = 960 and sy = 1080 - 270 = 810.
		float sx = x * Screen.width / 1280f, sy = Screen.height - y * Screen.height / 720f;
		// Button 0 sets only the left button and button 1 only the right; any other number presses
		// nothing.
		Host.SetMouse(sx, sy, press && button == 0, press && button == 1);
		// A move without a press runs no frame; the caller decides how long the pointer rests.
		if (!press) return;
		Frame();
		Host.SetMouse(sx, sy, false, false);
		Frame();
	}

	/// <summary>
	/// The key is held for exactly one frame. The release is set afterwards without running a
	/// frame, so the next frame of any later command sees it.
	/// </summary>
	public void Key(KeyCode key)
	{
		Host.SetKey(key, true);
		Frame();
		Host.SetKey(key, false);
	}

	// Clicks where the centre of the grid cell shows through the game camera; the pointer follows
	// the cell while the camera moves.
	public void Cell(int x, int z)
	{
		// A missing battle grid or a cell outside it only prints a note; no frame runs and the
		// pointer does not move. GetLength(0) bounds x and GetLength(1) bounds z.
		if (GridScript.CurrentGrid == null || x < 0 || z < 0 || x >= GridScript.CurrentGrid.GetLength(0) || z >= GridScript.CurrentGrid.GetLength(1))
		{
			output.WriteLine("? no cell (" + x + "," + z + ") on the battle grid");
			return;
		}
		Vector3 s = CellOnScreen(x, z);
		Point(s.x, s.y, false, 0);
		Frames(8);
		// The cell's position is worked out again after the eight frames of rest, because the
		// camera may have moved meanwhile.
		s = CellOnScreen(x, z);
		Point(s.x, s.y, true, 0);
	}

	static Vector3 CellOnScreen(int x, int z)
	{
		// WorldToScreenPoint gives pixels with y up. The result is mapped back into the 1280x720
		// layout, the inverse of Point: on a 1920x1080 screen, (960, 810) gives (640, 180). Depth
		// is dropped.
		Vector3 s = GameController.TheCamera.camera.WorldToScreenPoint(GridScript.CurrentGrid[x, z].Center);
		return new Vector3(s.x * 1280f / Screen.width, 720f - s.y * 720f / Screen.height, 0);
	}

	public void State()
	{
		// The summary line reads turn current/max, then the game phase.
		output.WriteLine("turn " + GameScript.CurrentTurn + "/" + GameScript.MaxTurn + ", " + GameScript.GamePhase);
		for (int i = 0; i < GameScript.TotalBoardUnit; i++)
		{
			GameScript.BoardUnitInstance u = GameScript.BoardUnit[i];
			// Each board unit points to its character by index; HP, items and stats come from the
			// character, while the cell and facing come from the board unit.
			GameScript.GameCharacterInstance c = GameScript.GameCharacters[u.GameCharacterInstanceIndex];
			string carried = string.Empty;
			for (int k = 0; k < c.CarryItemsID.Length; k++)
			{
				// Only slots holding at least one item are listed, each as " IDxN". The slot at
				// CurrentWeaponIndex is marked, as in " I_LongSaberx1(equipped)".
				if (c.CarryItemsNB[k] > 0) carried += " " + c.CarryItemsID[k] + "x" + c.CarryItemsNB[k] + (k == c.CurrentWeaponIndex ? "(equipped)" : "");
			}
			output.WriteLine("unit " + i + ": " + c.ID + " side " + c.SIDE + " cell (" + u.XCase + "," + u.ZCase + ") facing " + u.Orientation
				+ " HP " + c.HP + "/" + c.MAX_HP + " AP " + c.AP + "/" + c.MAX_AP + " LVL " + c.LVL + " EXP " + c.EXP + (c.IsDead ? " dead" : "") + " items:" + carried);
		}
		for (int i = 0; i < GameScript.TotalBoardItem; i++)
		{
			GameScript.BoardItemInstance b = GameScript.BoardItem[i];
			output.WriteLine("item " + i + ": " + b.ID + "x" + b.Nb + " cell (" + b.XCase + "," + b.ZCase + ")");
		}
	}

	// ---- The boot scene ----

	static GameObject Make(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		// With a null parent the object stays at the scene root.
		if (parent != null) go.transform.parent = parent;
		return go;
	}

	static void BuildBoot()
	{
		GameObject cam = Make("Main Camera", null);
		cam.AddComponent<Camera>();
		cam.AddComponent<EffectVignetScript>();
		cam.AddComponent<TaltevelBloomScript>();
		// The reverb filter is added but left disabled.
		cam.AddComponent<AudioReverbFilter>().enabled = false;
		cam.AddComponent<GlowEffect>();
		cam.AddComponent<FlareLayer>();

		GameObject cam2d = Make("Main Camera2D", null);
		Camera c2 = cam2d.AddComponent<Camera>();
		c2.orthographic = true;
		c2.orthographicSize = 1;
		cam2d.AddComponent<MotionBlur>().enabled = false;

		GameObject camDialog = Make("Main CameraDialog", null);
		camDialog.AddComponent<Camera>();
		camDialog.AddComponent<MotionBlur>().enabled = false;
		camDialog.AddComponent<TaltevelBloomScript>();

		GameObject camCut = Make("CutSceneCamera", null);
		camCut.AddComponent<Camera>();
		camCut.AddComponent<Skybox>();
		camCut.AddComponent<TaltevelBloomScript>();

		GameObject light = Make("MainLight", null);
		light.AddComponent<Light>().type = LightType.Directional;
		light.transform.rotation = Quaternion.Euler(50, -30, 0);

		GameObject video = Make("VideoPlane", null);
		video.AddComponent<MeshFilter>();
		video.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("VideoPlane"));
		video.SetActive(false);

		GameObject gc = Make("GameController", null);
		// The music manager's channels: at a change of mood one fades out, one plays the transition
		// and one waits with the new mood's first block.
		gc.AddComponent<AudioSource>();
		gc.AddComponent<AudioSource>();
		gc.AddComponent<AudioSource>();
		GameController g = gc.AddComponent<GameController>();
		// Every public instance field of type Shader, AudioClip or Texture2D is filled from the
		// field's own name: the shader found by that name, a 1-second clip or a 256x256 texture.
		// Fields of other types are set below.
		foreach (FieldInfo f in typeof(GameController).GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (f.FieldType == typeof(Shader)) f.SetValue(g, Shader.Find(f.Name));
			else if (f.FieldType == typeof(AudioClip)) f.SetValue(g, Clip(f.Name, 1.0f));
			else if (f.FieldType == typeof(Texture2D)) f.SetValue(g, Texture(f.Name));
		}
		// This has to follow the loop: it replaces the 1-second length on the loop's clips, giving
		// 30 seconds to the five music blocks and 8 seconds to the game-over block.
		g.P01block.length = g.E01block.length = g.Z01block.length = g.Y01block.length = g.Y02block.length = 30.0f;
		g.GameOverblock.length = 8.0f;
		g.TheFont0 = new Font();
		g.TheFont0.material = new Material(Shader.Find("Font"));
		g.VideoPlane = video;

		// Host.Prefab is called directly here, so this prefab gets only the AudioSource added
		// next.
		GameObject audioSource = Host.Prefab("AudioSourcePrefab");
		audioSource.AddComponent<AudioSource>();
		g.AudioSourcePrefab = audioSource;

		g.Cursor3DPrefab = Prefab("Cursor3DPrefab", typeof(MeshRenderer));
		g.BaseItemPrefab = Prefab("BaseItemPrefab", typeof(MeshRenderer));
		g.ActionBreakPrefab = Prefab("ActionBreakPrefab", typeof(MeshRenderer), typeof(ActionBreakScript));
		g.ArrowPointerPrefab = Prefab("ArrowPointerPrefab", typeof(MeshFilter), typeof(MeshRenderer));
		g.ArrowIndicatorPrefab = Prefab("ArrowIndicatorPrefab", typeof(ArrowIndicatorScript));
		g.NumberProbabilityPrefab = Digits(Prefab("NumberProbabilityPrefab", typeof(NumberProbabilityScript)), "Digit1", "Digit2", "Digit3", "Percent");
		g.NumberHitValuePrefab = Digits(Prefab("NumberHitValuePrefab", typeof(NumberHitValueScript)), "Digit0", "Digit1", "Digit2", "Digit3");
		g.AttributeValuePrefab = Digits(Prefab("AttributeValuePrefab", typeof(AttributeValueScript)), "Plus", "Digit0", "Digit1", "Digit2", "Digit3");
		g.AllNumbersPrefab = Digits(Host.Prefab("AllNumbersPrefab"), "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "P");
		g.AllLettersPrefab = Digits(Host.Prefab("AllLettersPrefab"), "plus", "minus");
		// The letters A to Z become children of the same prefab after plus and minus. The return
		// value is dropped because Digits returns the parent it was given.
		for (char ch = 'A'; ch <= 'Z'; ch++) Digits(g.AllLettersPrefab, ch.ToString());

		g.RingPrefab = Effect("RingPrefab", typeof(RingScript), true);
		g.SpeedLinePrefab = Prefab("SpeedLinePrefab", typeof(SpeedLineScript));
		// The speed-line prefab gets two streak children, Streak0 and Streak1, each with a
		// particle emitter and animator.
		for (int i = 0; i < 2; i++)
		{
			GameObject streak = Make("Streak" + i, g.SpeedLinePrefab.transform);
			streak.AddComponent<ParticleEmitter>();
			streak.AddComponent<ParticleAnimator>();
		}
		g.SmallSmokePrefab = Effect("SmallSmokePrefab", typeof(ImpactScript), false);
		g.PowerUpPrefab = Effect("PowerUpPrefab", typeof(ImpactScript), true);
		g.Impact1Prefab = Effect("Impact1Prefab", typeof(ImpactScript), true);
		g.Impact2Prefab = Effect("Impact2Prefab", typeof(ImpactScript), true);
		g.ImpactSuperPrefab = Effect("ImpactSuperPrefab", typeof(ImpactScript), true);
		g.DeathHitPrefab = Effect("DeathHitPrefab", typeof(ImpactScript), true);
		g.SoulFighterPrefab = Effect("SoulFighterPrefab", typeof(SoulFighterScript), true);
		g.HolePrefab = Effect("HolePrefab", typeof(HoleScript), false);
		g.RayLightPrefab = Effect("RayLightPrefab", typeof(RayLightScript), true);
		g.DebrisTerrePrefab = Effect("DebrisTerrePrefab", typeof(ImpactScript), false);

		g.DeathRootPrefab = Prefab("DeathRootPrefab", typeof(MeshRenderer));
		// "begin" plays once over 4 seconds, and "idle" loops every 2 seconds.
		Animation death = g.DeathRootPrefab.AddComponent<Animation>();
		death.AddClip(AnimClip("begin", 4.0f, false), "begin");
		death.AddClip(AnimClip("idle", 2.0f, true), "idle");
	}

	// ---- Assets ----

	static GameObject Prefab(string name, params Type[] components)
	{
		GameObject go = Host.Prefab(name);
		// Components are added in the order they are listed.
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	// Children with a mesh each, such as digits and letters.
	static GameObject Digits(GameObject parent, params string[] names)
	{
		foreach (string n in names)
		{
			GameObject d = Make(n, parent.transform);
			// Every child gets its own empty mesh.
			d.AddComponent<MeshFilter>().sharedMesh = new Mesh();
			d.AddComponent<MeshRenderer>();
		}
		return parent;
	}

	// A particle effect with its script, and a light where it has one.
	static GameObject Effect(string name, Type script, bool light)
	{
		GameObject go = Prefab(name, script);
		// The particle system sits on a child named "Particles", and the optional light on a child
		// named "Light".
		Make("Particles", go.transform).AddComponent<ParticleSystem>();
		if (light) Make("Light", go.transform).AddComponent<Light>();
		return go;
	}

	static AudioClip Clip(string name, float length)
	{
		AudioClip c = new AudioClip();
		c.name = name;
		c.length = length;
		return c;
	}

	static Texture2D Texture(string name)
	{
		// Every texture made here is 256x256, whatever its name.
		Texture2D t = new Texture2D(256, 256);
		t.name = name;
		return t;
	}

	static AnimationClip AnimClip(string name, float length, bool loop, params string[] events)
	{
		AnimationClip c = new AnimationClip();
		c.name = name;
		c.length = length;
		c.wrapMode = loop ? WrapMode.Loop : WrapMode.Once;
		// The events are spread over the clip, the last one at its end.
		for (int i = 0; i < events.Length; i++)
		{
			AnimationEvent e = new AnimationEvent();
			e.functionName = "NewEvent";
			e.stringParameter = events[i];
			// The time is the clip length times (i + 1) / count. A 1.0-second clip with
			// RightHandImpact and End places them at 0.5 and 1.0. With no events the loop does not
			// run.
			e.time = length * (i + 1) / events.Length;
			c.AddEvent(e);
		}
		return c;
	}

	static SkinnedMeshRenderer Skinned(GameObject go, params string[] blendShapes)
	{
		// Every call makes its own material and empty mesh, and the blend shapes are added to that
		// mesh by name in the order given.
		SkinnedMeshRenderer r = go.AddComponent<SkinnedMeshRenderer>();
		r.sharedMaterial = new Material(Shader.Find("MatCapPerso"));
		r.sharedMesh = new Mesh();
		foreach (string b in blendShapes) r.sharedMesh.AddBlendShape(b);
		return r;
	}

	static void RegisterAssets()
	{
		foreach (string t in new string[] { "bf0", "bf1", "bf2", "bf3", "actionbreakTexture0" }) Host.Register(t, Texture(t));

		GameObject title = Host.Prefab("TitlePrefab");
		Make("PointLight", title.transform).AddComponent<Light>();
		Make("DirectionalLight", title.transform).AddComponent<Light>().type = LightType.Directional;
		Skinned(Make("Flag", title.transform), "wave1", "wave2");
		Host.Register("TitlePrefab", title);
		Host.Register("SkySphereTitlePrefab", Prefab("SkySphereTitlePrefab", typeof(MeshRenderer)));
		Host.Register("TitleBirdsPrefab", Prefab("TitleBirdsPrefab", typeof(MeshRenderer)));
		Host.Register("TutorialBackPrefab", Prefab("TutorialBackPrefab", typeof(MeshRenderer)));
		Host.Register("ThermidorFX", Clip("ThermidorFX", 1.0f));
		// The movies are blank; each runs as long as its subtitles need.
		string[] movies = { "logo.ogv", "4", "opening.ogv", "20", "Navigation.ogv", "30", "Attack.ogv", "21", "Combo.ogv", "12", "Item.ogv", "12", "Abreaks.ogv", "18" };
		// The array holds pairs of file name and duration, read two at a time, so "logo.ogv" lasts
		// 4 seconds.
		for (int i = 0; i < movies.Length; i += 2)
		{
			MovieTexture m = new MovieTexture();
			m.duration = float.Parse(movies[i + 1]);
			Host.Register(movies[i], m);
		}

		// All three character bodies share this one controller. Each state gets a name, a second
		// "Go" name and a clip; the action clips carry their events at evenly spread times.
		RuntimeAnimatorController controller = new RuntimeAnimatorController();
		controller.AddState("Idle", "GoIdle", AnimClip("Idle", 2.0f, true));
		controller.AddState("BattleIdle", "GoBattleIdle", AnimClip("BattleIdle", 2.0f, true));
		controller.AddState("Walk", "GoWalk", AnimClip("Walk", 1.0f, true));
		controller.AddState("Run", "GoRun", AnimClip("Run", 0.6f, true));
		controller.AddState("Attack", "GoAttack", AnimClip("Punch", 1.0f, false, "RightHandImpact", "End"));
		controller.AddState("Eject", "GoEject", AnimClip("Eject", 1.0f, false, "ChocGround", "End"));
		// The loops add Impact1 to Impact4 and Death1 to Death6.
		for (int i = 1; i <= 4; i++) controller.AddState("Impact" + i, "GoImpact" + i, AnimClip("Impact" + i, 0.6f, false, "End"));
		for (int i = 1; i <= 6; i++) controller.AddState("Death" + i, "GoDeath" + i, AnimClip("Death" + i, 1.5f, false, "ChocGround", "End"));

		// Each character gets a battle body registered under its own name, and a dialog portrait
		// registered under "Dialog2D" plus that name.
		foreach (string ch in new string[] { "Leandre", "Captain", "Soldier" })
		{
			GameObject body = Host.Prefab(ch);
			Skinned(Make("Body", body.transform));
			// Both hands hang under the hips, 0.3 to either side, 1.0 up and 0.2 forward in local
			// space.
			Transform hips = Make("mixamorig:Hips", body.transform).transform;
			Make("mixamorig:LeftHand", hips).transform.localPosition = new Vector3(-0.3f, 1.0f, 0.2f);
			Make("mixamorig:RightHand", hips).transform.localPosition = new Vector3(0.3f, 1.0f, 0.2f);
			body.AddComponent<Animator>().runtimeAnimatorController = controller;
			body.AddComponent<CharacterGameScript>();
			Host.Register(ch, body);

			GameObject portrait = Host.Prefab("Dialog2D" + ch);
			Skinned(Make("Perso", portrait.transform), "eyes_close", "brows_up", "breath", "mouthclosed", "mouthnarrow");
			Skinned(Make("Hair", portrait.transform));
			Skinned(Make("Eyes", portrait.transform), "eyes_close");
			portrait.AddComponent<CharacterDialog2DScript>();
			Host.Register("Dialog2D" + ch, portrait);
		}

		// These registered names match the PrefabName entries of the item table, including "Rifle"
		// for I_Riffle.
		foreach (string item in new string[] { "Bread", "Chest", "GoldBag", "LongSaber", "Rifle" })
		{
			GameObject root = Host.Prefab(item);
			GameObject model = Make("Model", root.transform);
			model.AddComponent<MeshFilter>().sharedMesh = new Mesh();
			model.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Item"));
			model.AddComponent<ItemGameScript>();
			// Only the rifle gets a muzzle child, with its shooting script, particles and a light.
			if (item == "Rifle")
			{
				GameObject muzzle = Make("Muzzle", model.transform);
				muzzle.AddComponent<RifleShootingScript>();
				muzzle.AddComponent<ParticleSystem>();
				muzzle.AddComponent<Light>();
			}
			Host.Register(item, root);
		}

		// Fourteen clips, chapter1-0 to chapter1-13, are registered at 2 seconds each.
		for (int i = 0; i <= 13; i++) Host.Register("chapter1/chapter1-" + i, Clip("chapter1-" + i, 2.0f));

		Host.Register("Punch", AnimClip("Punch", 1.0f, false, "Fouit", "RightHandImpact", "End"));
		Host.Register("Kick", AnimClip("Kick", 1.2f, false, "Fouit", "RightFeetImpact", "End"));
		// The super attack lands as many blows as its HitNumber (12): eleven in the air, the last on landing.
		Host.Register("MoonBlow", AnimClip("MoonBlow", 4.0f, false, "SpeedLineUp", "RightHandImpact", "RightFeetImpact", "RightHandImpact", "RightFeetImpact",
			"RightHandImpact", "RightFeetImpact", "RightHandImpact", "RightFeetImpact", "RightHandImpact", "RightFeetImpact", "RightHandImpact", "SpeedLineNone", "LastImpact", "End"));
		Host.Register("SwordSlashAttack", AnimClip("SwordSlashAttack", 1.2f, false, "Fouit", "SwordImpact", "End"));
		Host.Register("Sword360Attack", AnimClip("Sword360Attack", 1.5f, false, "Fouit", "SwordImpact", "End"));
		Host.Register("SwordJumpAttack", AnimClip("SwordJumpAttack", 1.8f, false, "Fouit", "SwordImpact", "End"));
		Host.Register("RifleQuickShoot", AnimClip("RifleQuickShoot", 1.2f, false, "LoadBullet", "BulletShoot", "BulletImpact", "End"));
		Host.Register("RifleSniperShoot", AnimClip("RifleSniperShoot", 1.8f, false, "LoadBullet", "BulletShoot", "BulletImpact", "End"));

		Host.Register("MoonBlowSB", new Material(Shader.Find("Skybox")));
		Host.Register("DefaultSB", new Material(Shader.Find("Skybox")));
		Host.Register("StatusScene", Prefab("StatusScene", typeof(SetLightmapScript)));

		GameObject dice = Host.Prefab("DiceTablePrefab");
		// Each of the two dice starts one unit above the table and has a Rigidbody and a
		// DiceScript.
		foreach (string d in new string[] { "dice-red", "dice" })
		{
			GameObject die = Make(d, dice.transform);
			die.transform.localPosition = new Vector3(0, 1, 0);
			die.AddComponent<Rigidbody>();
			die.AddComponent<DiceScript>();
		}
		Host.Register("DiceTablePrefab", dice);
		Host.Register("RatPrefab", Prefab("RatPrefab", typeof(RatScript)));

		// The array holds pairs of prefab name and word. Each character of the word becomes a
		// child named letter1, letter2 and so on, 1.2 apart, so GAMEOVER's eight letters run from
		// x = 0 to 8.4.
		string[] texts = { "GameOverPrefab", "GAMEOVER", "PlayerTurnPrefab", "PLAYERTURN", "EnemyTurnPrefab", "ENEMYTURN", "LevelClearPrefab", "LEVELCLEAR" };
		for (int i = 0; i < texts.Length; i += 2)
		{
			GameObject text = Host.Prefab(texts[i]);
			for (int k = 0; k < texts[i + 1].Length; k++)
			{
				GameObject letter = Make("letter" + (k + 1), text.transform);
				letter.transform.localPosition = new Vector3(k * 1.2f, 0, 0);
				letter.AddComponent<MeshFilter>().sharedMesh = new Mesh();
				letter.AddComponent<MeshRenderer>();
			}
			Host.Register(texts[i], text);
		}
	}

	// ---- The battle scene ----

	static void BuildTavern()
	{
		// This builder runs when "RoomLeonceTavern" is loaded, as registered in the constructor.
		// It places the room's scripts on TheRoom and the door 10.5 units along negative x.
		GameObject room = Make("TheRoom", null);
		room.AddComponent<LevelScript>();
		room.AddComponent<LeonceTavernScript>();
		GameObject door = Make("TheDoor", room.transform);
		door.transform.localPosition = new Vector3(-10.5f, 0, 0);
		door.AddComponent<MeshRenderer>();
	}
}
