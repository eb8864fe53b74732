/*
 * Drives game components directly through the Host harness, stepping frames and calling their
 * Init, Update and Free where the game's phase loop would otherwise do it. The tests cover level
 * path reading, writing, combining and clamping, the movie and image players, touch zones,
 * bounding spheres, math helpers, and several scene scripts for camera, fading, shaders, lightmaps
 * and fog. PathBytes builds serialized paths that LevelPathManager then loads, so the path tests
 * depend on Write and the reader agreeing. Host, GameController and RenderSettings are static and
 * shared, so each test first resets or boots them before building its own scene.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The parts that nothing in the game starts: each run the way the engine or a caller would run it.
public class UnusedPartsTests
{
	/// <summary>
	/// Compares by distance under 1e-3 rather than exact equality, so rounding from quaternions and
	/// path math still passes; the message prints both vectors in full.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected.x + "," + expected.y + "," + expected.z + " got " + actual.x + "," + actual.y + "," + actual.z);
	}

	// n frames; a part with no caller gets its update after each, as its caller would run it.
	static void Frames(int n, Action<float> update = null)
	{
		for (int i = 0; i < n; i++)
		{
			Host.Step();
			// The update gets the frame time the step just produced, so a component driven by hand
			// advances exactly as far as the engine's own components in that step.
			if (update != null) update(Time.deltaTime);
		}
	}

	/// <summary>
	/// The key is down for exactly one step and up again before the next, which gives one press per
	/// call.
	/// </summary>
	static void Key(KeyCode key)
	{
		Host.SetKey(key, true);
		Host.Step();
		Host.SetKey(key, false);
	}

	// A path through the centres, planes 2 wide and 1 high facing along it, as MovementPath.Write
	// saves it.
	static byte[] PathBytes(params Vector3[] centres)
	{
		MovementPath path = new MovementPath();
		path.numPathPoints = centres.Length;
		path.pathPoints = new MovementPathData[centres.Length];
		for (int i = 0; i < centres.Length; i++)
		{
			// Each plane faces the next centre, and the last one faces along the final segment.
			// For (0,0,0), (0,0,3), (4,0,3), plane 0 faces +z while planes 1 and 2 face +x.
			Vector3 along = i + 1 < centres.Length ? centres[i + 1] - centres[i] : centres[i] - centres[i - 1];
			path.pathPoints[i].pathPlane.planeCenter = centres[i];
			path.pathPoints[i].pathPlane.radiusX = 2f;
			path.pathPoints[i].pathPlane.radiusY = 1f;
			path.pathPoints[i].pathPlane.localToWorldRotation = Quaternion.LookRotation(along);
			// The stored inverse keeps the world-to-local rotation consistent with the
			// local-to-world one.
			path.pathPoints[i].pathPlane.worldToLocalRotation = Quaternion.Inverse(Quaternion.LookRotation(along));
		}
		// Distances are recalculated first and percentages updated after, both before Write,
		// because the round-trip test expects a reloaded path to write identical bytes.
		path.RecalculatePlaneDistances();
		path.UpdatePathPercentages();
		MemoryStream stream = new MemoryStream();
		path.Write(new BinaryWriter(stream));
		return stream.ToArray();
	}

	static TextAsset Asset(byte[] bytes)
	{
		TextAsset asset = new TextAsset();
		asset.bytes = bytes;
		return asset;
	}

	[Fact]
	public void ALevelPathReadFromWrittenBytesGivesBackThePathItsLengthAndPercentages()
	{
		byte[] bytes = PathBytes(new Vector3(0, 0, 0), new Vector3(0, 0, 3), new Vector3(4, 0, 3));
		LevelPathManager m = new LevelPathManager(Asset(bytes), 1f, false);
		Assert.Equal(3, m.levelPath.numPathPoints);
		Near(new Vector3(0, 0, 3), m.levelPath.pathPoints[1].pathPlane.planeCenter);
		// The segments are 3 and 4 long, so the total is 7.
		Assert.Equal(7f, m.GetTotalPathLength(), 4);
		// Point 1 sits 3 of the 7 units along the path, which is 42.86 percent, and the last point
		// is at 100.
		Assert.Equal(300f / 7f, m.GetHumanReadablePercentage(m.levelPath.pathPoints[1]), 3);
		Assert.Equal(100f, m.GetHumanReadablePercentage(m.levelPath.pathPoints[2]), 3);
		MemoryStream again = new MemoryStream();
		m.levelPath.Write(new BinaryWriter(again));
		// With scale 1 and no reversal, the loaded path writes back byte for byte what it was read
		// from.
		Assert.Equal(bytes, again.ToArray());
	}

	[Fact]
	public void AReversedScaledLevelPathRunsBackwardsWithDoubledHeights()
	{
		byte[] bytes = PathBytes(new Vector3(0, 1, 0), new Vector3(0, 1, 3), new Vector3(4, 1, 3));
		LevelPathManager m = new LevelPathManager(bytes, 2f, true);
		// Reversal puts (4,1,3) first, and scale 2 turns each height of 1 into 2 while x and z
		// stay as they were.
		Near(new Vector3(4, 2, 3), m.levelPath.pathPoints[0].pathPlane.planeCenter);
		Near(new Vector3(0, 2, 0), m.levelPath.pathPoints[2].pathPlane.planeCenter);
		// The 4-long segment now comes first, so point 1 lies at 4/7 of the path.
		Assert.Equal(400f / 7f, m.GetHumanReadablePercentage(m.levelPath.pathPoints[1]), 3);
		Vector3 normal = Vector3.zero;
		LevelPathManager.GetMovementPathNormal(m.levelPath.pathPoints[0], ref normal);
		// The reversed path runs from (4,2,3) toward (0,2,3), so the normal at its first point is
		// -x.
		Near(new Vector3(-1, 0, 0), normal);
	}

	[Fact]
	public void CombinedPathsJoinAtTheirOffsetsAndGiveEachPieceItsShare()
	{
		TextAsset[] pieces = { Asset(PathBytes(new Vector3(0, 0, 0), new Vector3(0, 0, 3))), Asset(PathBytes(new Vector3(0, 0, 0), new Vector3(4, 0, 0))) };
		Vector3[] offsets = { Vector3.zero, new Vector3(0, 0, 3) };
		LevelPathManager m = new LevelPathManager(LevelPathManager.CombinePaths(pieces, offsets), 1f, false);
		// The second piece, moved by (0,0,3), starts at (0,0,3), which is where the first piece
		// ends. The combined path has 3 points, not 4.
		Assert.Equal(3, m.levelPath.numPathPoints);
		Near(new Vector3(4, 0, 3), m.levelPath.pathPoints[2].pathPlane.planeCenter);
		Assert.Equal(7f, m.GetTotalPathLength(), 4);
		float[] shares = new float[2];
		// This overload fills shares with each piece's fraction of the total length, here 3/7 and
		// 4/7.
		LevelPathManager.CombinePaths(pieces, offsets, 2, ref shares);
		Assert.Equal(3f / 7f, shares[0], 4);
		Assert.Equal(4f / 7f, shares[1], 4);
		// One offset for two pieces gives null instead of a path.
		Assert.Null(LevelPathManager.CombinePaths(pieces, new Vector3[] { Vector3.zero }));
	}

	[Fact]
	public void APointNearThePathGetsItsPercentageAndIsClampedAndCollidedOnItsPlane()
	{
		LevelPathManager m = new LevelPathManager(Asset(PathBytes(new Vector3(0, 0, 0), new Vector3(0, 0, 3), new Vector3(4, 0, 3))), 1f, false);
		MovementPathData here = new MovementPathData();
		// (1.8,0.5,3.2) projects onto the segment from (0,0,3) to (4,0,3) at x 1.8. That gives
		// left plane 1 and centre (1.8,0,3), and puts the point 3 + 1.8 = 4.8 of 7 units along,
		// which is 480/7 percent.
		m.InitPathData(ref here, new Vector3(1.8f, 0.5f, 3.2f));
		Assert.Equal(1, here.indexToLeftPathPlane);
		Near(new Vector3(1.8f, 0, 3), here.pathPlane.planeCenter);
		Assert.Equal(480f / 7f, m.GetHumanReadablePercentage(here), 2);

		// Across this plane local x runs along world -z and local y up; it is 2 wide and 1 high.
		Vector3 inside = new Vector3(1.8f, 0.5f, 3.2f);
		Quaternion turn = Quaternion.identity;
		// The point is 0.2 across and 0.5 up from the centre, so it needs no clamping: the call
		// returns false and the position stays unchanged.
		Assert.False(LevelPathManager.ClampPositionToPathSquare(here, ref inside, ref turn, 0.5f, 0.5f));
		Near(new Vector3(1.8f, 0.5f, 3.2f), inside);
		Vector3 wide = new Vector3(1.8f, 0, 6);
		Assert.True(LevelPathManager.ClampPositionToPathSquare(here, ref wide, ref turn, 0.5f, 0.5f));
		// Three units across becomes one unit across, and the call returns true to report that it
		// clamped.
		Near(new Vector3(1.8f, 0, 4), wide);
		Near(Vector3.forward, turn * Vector3.forward);
		Vector3 high = new Vector3(1.8f, 2, 6);
		Assert.True(LevelPathManager.ClampPositionToPathCircle(here, ref high, ref turn, 0.5f));
		// The offset (0,2,3) from the centre comes back as (0,1,1), and the rotation faces along
		// that offset.
		Near(new Vector3(1.8f, 1, 4), high);
		Near(new Vector3(0, 1, 1).normalized, turn * Vector3.forward);

		Vector3 outside = new Vector3(1.8f, 2, 0);
		Vector4 rel = Vector4.zero;
		// The point is 3 across (local +x, which is world -z) and 2 up, which is past both the
		// 2-wide and 1-high edges. Both flags are set and the point is pushed back to (1.8,1,1) on
		// those edges.
		uint hit = m.CollidePathInfo(here, ref outside, ref rel, 1f);
		Assert.Equal((uint)(LevelPathManager.CollidingPlane.Right | LevelPathManager.CollidingPlane.Up), hit);
		Near(new Vector3(1.8f, 1, 1), outside);
		Assert.Equal(1.5f, rel.z, 3);
		Assert.Equal(2f, rel.w, 3);
	}

	// The test is the caller in the phase loop's place: the boot scene is up, then the
	// GameController's own phases stop and the player's Init, Update each frame and Free run.
	static TestGame BootWithoutPhases()
	{
		// Five frames let the boot scene create GameController, and disabling it stops its phases
		// so that each test calls the player itself.
		TestGame g = new TestGame().Run("frames 5");
		GameController.GCO.enabled = false;
		return g;
	}

	/// <summary>
	/// Returns the pooled source that is currently playing the clip, or null when none is. Tests
	/// use null to show that a sound has stopped.
	/// </summary>
	static AudioSource Playing(AudioClip clip)
	{
		foreach (GameObject go in GameController.PoolAudioSource)
		{
			if (go != null && go.audio.clip == clip && go.audio.isPlaying) return go.audio;
		}
		return null;
	}

	[Fact]
	public void MoviePlayer2PlaysTheMovieOnTheVideoPlaneWithItsSoundAndEndsWithIt()
	{
		BootWithoutPhases();
		AudioClip track = new AudioClip();
		track.length = 2f;
		MovieTexture movie = new MovieTexture();
		movie.duration = 2f;
		movie.width = 640;
		movie.height = 360;
		movie.audioClip = track;
		// Registering under this name lets Init load a 2-second movie that carries its own sound
		// track.
		Host.Register("extra.ogv", movie);

		MoviePlayer2Script.Init("extra.ogv");
		Frames(1, MoviePlayer2Script.Update);
		Assert.True(GameController.GCO.VideoPlane.activeSelf);
		Texture shown = GameController.GCO.VideoPlane.renderer.material.mainTexture;
		// The plane shows a RenderTexture at the movie's width, not the movie texture itself.
		Assert.IsType<RenderTexture>(shown);
		Assert.Equal(640, shown.width);
		Assert.NotNull(Playing(track));
		Frames(100, MoviePlayer2Script.Update);
		// At 60 frames a second, 101 frames is about 1.68 s, still short of the 2-second movie. By
		// 131 frames it has ended.
		Assert.False(GameController.WantExit);
		Frames(30, MoviePlayer2Script.Update);
		Assert.True(GameController.WantExit);
		// Reaching the end requests an exit with a fade speed of 2.
		Assert.Equal(2f, GameController.SpeedFade);
		MoviePlayer2Script.Free();
		// Free hides the plane and clears its texture.
		Assert.False(GameController.GCO.VideoPlane.activeSelf);
		Assert.Null(GameController.GCO.VideoPlane.renderer.material.mainTexture);

		// A skip stops the sound with the picture.
		MoviePlayer2Script.Init("extra.ogv");
		Frames(1, MoviePlayer2Script.Update);
		// Setting the button directly stands in for the A press that skips the movie.
		TheJoyScript.JoyButton = TheJoyScript.JOY_A;
		Frames(1, MoviePlayer2Script.Update);
		Assert.True(GameController.WantExit);
		Assert.Null(Playing(track));
		MoviePlayer2Script.Free();
	}

	[Fact]
	public void ATouchZoneHitIsTakenOnceAndAgainOnlyAfterTheButtonIsReleased()
	{
		BootWithoutPhases();
		// (100, 620) in Unity's pixels, y up, is (100, 100) of the 1280x720 layout, y down.
		Host.SetMouse(100, 620, true, false);
		TheJoyScript.Run();
		Assert.True(TheJoyScript.TouchZone(50, 50, 100, 100));
		TheJoyScript.Run();
		// While the button stays held, a second Run does not report the same zone again.
		Assert.False(TheJoyScript.TouchZone(50, 50, 100, 100));
		Host.SetMouse(100, 620, false, false);
		TheJoyScript.Run();
		Host.SetMouse(100, 620, true, false);
		TheJoyScript.Run();
		// After a release and a new press the zone is taken again, and its index is 0.
		Assert.Equal(0, TheJoyScript.TouchZoneIndex(50, 50, 100, 100));
	}

	[Fact]
	public void ImagePlayerShowsEachImageOfTheSequenceWithItsSoundAndEndsAfterTheLastFrame()
	{
		BootWithoutPhases();
		AudioClip sound = new AudioClip();
		sound.length = 10f;
		// The sound is registered under the sequence name itself, and images use that name
		// followed by a four-digit index.
		Host.Register("seq", sound);
		Texture2D image10 = new Texture2D(4, 4);
		Host.Register("seq0010", image10);

		// 600 images a second: ten a frame, so the 2618th is passed after 262 frames.
		ImagePlayerScript.Init("seq", 600f);
		Frames(1, ImagePlayerScript.Update);
		// After one frame the index has reached 10, so seq0010 is the texture shown.
		Assert.Same(image10, GameController.GCO.VideoPlane.renderer.material.mainTexture);
		AudioSource channel = Playing(sound);
		Assert.NotNull(channel);
		Frames(250, ImagePlayerScript.Update);
		Assert.False(GameController.WantExit);
		Frames(20, ImagePlayerScript.Update);
		Assert.True(GameController.WantExit);
		// Ending the sequence clears the channel's clip and stops it.
		Assert.Null(channel.clip);
		Assert.False(channel.isPlaying);
		ImagePlayerScript.Free();
		Assert.False(GameController.GCO.VideoPlane.activeSelf);
	}

	[Fact]
	public void BoundingSphereContainsPointsInsideItAndIntersectsOverlappingSpheres()
	{
		BoundingSphere a = new BoundingSphere();
		a.radius = 3f;
		// The centre is zero and the radius 3, so 2.9 is inside. At exactly 3 the point does not
		// count as contained.
		Assert.True(a.Contains(new Vector3(0, 2.9f, 0)));
		Assert.False(a.Contains(new Vector3(3, 0, 0)));
		BoundingSphere b = new BoundingSphere();
		b.center = new Vector3(6, 0, 0);
		b.radius = 4f;
		// The centres are 6 apart and the radii sum to 7, so the spheres overlap. At 7.5 apart
		// they do not.
		Assert.True(a.Intersects(b));
		b.center = new Vector3(7.5f, 0, 0);
		Assert.False(a.Intersects(b));
		// The distance is 5 against 3 + 2.5 = 5.5, so they intersect. With radius 1.5 the sum is
		// 4.5 and they do not.
		Assert.True(a.Intersects(new Vector3(0, 0, 5), 2.5f));
		Assert.False(a.Intersects(new Vector3(0, 0, 5), 1.5f));
	}

	[Fact]
	public void MathFcnsProjectsOntoASegmentAndCyclesValues()
	{
		Vector3 closest;
		// (3,1,4) projects to z 4 on a 10-long segment, giving t = 0.4 and closest point (0,0,4).
		Assert.Equal(0.4f, MathFcns.GetClosetPointOnALine(Vector3.zero, new Vector3(0, 0, 10), new Vector3(3, 1, 4), out closest), 4);
		Near(new Vector3(0, 0, 4), closest);
		// A point past the end clamps to t = 1.
		Assert.Equal(1f, MathFcns.GetClosetPointOnALine(Vector3.zero, new Vector3(0, 0, 10), new Vector3(0, 0, 14)));
		// This is the squared distance 9 + 16 + 0 = 25, with no square root.
		Assert.Equal(25f, MathFcns.CalculateDistanceNoSqrt(new Vector3(1, 2, 3), new Vector3(4, 6, 3)));
		Quaternion q;
		MathFcns.GetRotationTowardPoint(new Vector3(1, 0, 0), new Vector3(1, 0, 5), Vector3.up, out q);
		Near(Vector3.forward, q * Vector3.forward);
		float v = 7.5f;
		MathFcns.Cycle(ref v, 2f);
		// 7.5 wraps by steps of 2 down to 1.5, while a negative value is left as it is.
		Assert.Equal(1.5f, v, 4);
		v = -1f;
		MathFcns.Cycle(ref v, 2f);
		Assert.Equal(-1f, v);
	}

	[Fact]
	public void TaltevelCamGoesToTheCornerAnArrowKeyChoosesOnlyOnceNearItsTargetAndEscapeQuits()
	{
		StringWriter log = new StringWriter();
		Host.Reset();
		// Capturing Host output is how the test detects the Application.Quit call that Escape
		// triggers.
		Host.Output = delegate(string s) { log.WriteLine(s); };
		GameObject cam = null;
		Host.Load(delegate
		{
			cam = new GameObject("TaltevelCam");
			cam.transform.position = new Vector3(-10, 5, -10);
			cam.AddComponent<TaltevelCamScript>();
		});
		Key(KeyCode.LeftArrow);
		Frames(60);
		// Each frame covers 1/60 of the gap to the next corner (-10, 5, 10).
		Near(new Vector3(-10, 5, 10 - 20 * (float)Math.Pow(59.0 / 60.0, 60)), cam.transform.position);
		Near(-cam.transform.position.normalized, cam.transform.forward);
		// After 60 frames z is about 2.7, still far from the corner at z 10, so this press changes
		// nothing and the camera keeps going to +z.
		Key(KeyCode.RightArrow);
		Frames(300);
		Assert.True(cam.transform.position.z > 9.9f);
		// Now that the camera is at its corner, a press picks the next corner, which is at z -10.
		Key(KeyCode.RightArrow);
		Frames(300);
		Assert.True(cam.transform.position.z < -9.5f);
		Assert.DoesNotContain("Application.Quit", log.ToString());
		Key(KeyCode.Escape);
		Assert.Contains("Application.Quit", log.ToString());
	}

	[Fact]
	public void AutoRotateTurnsItsObjectBySpeedOverTheGameTime()
	{
		new TestGame().Run("frames 5");
		GameObject top = null;
		Host.Load(delegate
		{
			top = new GameObject("Top");
			top.AddComponent<AutoRotateScript>().Speed = new Vector3(0, 30, 0);
		});
		float time = 0f;
		for (int i = 0; i < 120; i++)
		{
			Host.Step();
			// Summing DeltaTimeFloat gives the game time that the rotation is expected to use.
			time += GameController.DeltaTimeFloat;
		}
		Assert.True(time > 1f);
		// 30 degrees a second times the summed time; since more than one second has passed, the
		// turn is at least 30 degrees.
		Assert.Equal(30f * time, Vector3.Angle(Vector3.forward, top.transform.forward), 1);
	}

	[Fact]
	public void FadeGroupHidesItsChildrenWhileTheCameraIsNearTheirCentreAndShowsThemAgain()
	{
		new TestGame().Run("frames 5");
		Transform cam = GameObject.Find("Main Camera").transform;
		GameObject[] parts = new GameObject[2];
		Host.Load(delegate
		{
			GameObject group = new GameObject("Tree");
			group.AddComponent<FadeGroupScript>();
			for (int i = 0; i < 2; i++)
			{
				parts[i] = new GameObject("Part" + i);
				parts[i].transform.parent = group.transform;
				// Their centre is 1 unit from the camera across, 30 above: height does not count.
				parts[i].transform.position = cam.position + new Vector3(i * 2, 30, 0);
			}
		});
		Host.Step();
		Assert.False(parts[0].activeSelf);
		Assert.False(parts[1].activeSelf);
		cam.position += new Vector3(10, 0, 0);
		// Ten units away across, the children show again after one step.
		Host.Step();
		Assert.True(parts[0].activeSelf);
		Assert.True(parts[1].activeSelf);
	}

	[Fact]
	public void CharaTalkTurnsTheBodyTowardTheCamera()
	{
		Host.Reset();
		GameObject chara = null;
		Host.Load(delegate
		{
			GameObject cam = new GameObject("Cam");
			cam.transform.position = new Vector3(10, 1.5f, 0);
			chara = new GameObject("Chara");
			chara.AddComponent<Animator>();
			chara.AddComponent<CharaTalkScript>().TheCam = cam;
		});
		Frames(1200);
		// The body starts at the origin and the camera is at +x, so after 1200 frames it faces +x
		// to within 2 degrees.
		Assert.True(Vector3.Angle(Vector3.right, chara.transform.forward) < 2f);
	}

	[Fact]
	public void RemapShaderPutsItsShaderOnItsOwnRendererOnly()
	{
		Host.Reset();
		Shader diffuse = Shader.Find("Diffuse");
		Shader remap = Shader.Find("Remap");
		Material shared = new Material(diffuse);
		MeshRenderer r = null;
		Host.Load(delegate
		{
			GameObject go = new GameObject("Wall");
			r = go.AddComponent<MeshRenderer>();
			r.sharedMaterial = shared;
			go.AddComponent<RemapShaderScript>().Remapper = remap;
		});
		// The renderer ends up with a different material carrying the remap shader, while the
		// shared material keeps Diffuse.
		Assert.Same(remap, r.sharedMaterial.shader);
		Assert.Same(diffuse, shared.shader);
	}

	[Fact]
	public void SetLightmapSetsLightmapFogAndAmbientKeepsThemEachFrameAndRestoresThemOnDestroy()
	{
		Host.Reset();
		Color ambient = new Color(0.5f, 0.5f, 0.5f, 1);
		RenderSettings.fog = false;
		RenderSettings.fogEndDistance = 300f;
		RenderSettings.ambientLight = ambient;
		// These values are saved so the test can check that destroying the scene puts them back.
		LightmapData[] before = LightmapSettings.lightmaps;
		Texture2D near = new Texture2D(4, 4);
		GameObject scene = null;
		Host.Load(delegate
		{
			scene = new GameObject("StatusScene");
			SetLightmapScript s = scene.AddComponent<SetLightmapScript>();
			s.Near = near;
			s.FogColor = new Color(1, 0, 0, 1);
			s.NearFog = 5f;
			s.FarFog = 50f;
			s.SetFog = true;
		});
		// As PHASE_status does when its scene shows.
		scene.GetComponent<SetLightmapScript>().Set();
		Assert.Same(near, LightmapSettings.lightmaps[0].lightmapNear);
		Assert.True(RenderSettings.fog);
		Assert.Equal(50f, RenderSettings.fogEndDistance);
		RenderSettings.ambientLight = Color.white;
		Host.Step();
		// Ambient set to white in between is back to 0.31 after one step, which shows the script
		// reapplies it each frame.
		Assert.Equal(new Color(0.31f, 0.31f, 0.31f, 1), RenderSettings.ambientLight);
		UnityEngine.Object.Destroy(scene);
		Host.Step();
		// Destroying the object restores the saved lightmaps, fog and ambient light.
		Assert.Same(before, LightmapSettings.lightmaps);
		Assert.False(RenderSettings.fog);
		Assert.Equal(300f, RenderSettings.fogEndDistance);
		Assert.Equal(ambient, RenderSettings.ambientLight);
	}

	[Fact]
	public void LevelSetsFogAndAmbientOnAwakeAndRestoresThemOnDestroy()
	{
		Host.Reset();
		Color ambient = new Color(0.5f, 0.5f, 0.5f, 1);
		RenderSettings.fog = false;
		RenderSettings.fogStartDistance = 0f;
		RenderSettings.ambientLight = ambient;
		GameObject room = null;
		Host.Load(delegate
		{
			room = new GameObject("TheRoom");
			LevelScript level = room.AddComponent<LevelScript>();
			level.AmbientColor = new Color(0.2f, 0.1f, 0.1f, 1);
			level.FogColor = new Color(0, 0, 1, 1);
			level.NearFog = 10f;
			level.FarFog = 80f;
		});
		// Fog and ambient are already set during Load, with no call from the test, because the
		// level applies them on Awake.
		Assert.True(RenderSettings.fog);
		Assert.Equal(FogMode.Linear, RenderSettings.fogMode);
		Assert.Equal(10f, RenderSettings.fogStartDistance);
		Assert.Equal(new Color(0, 0, 1, 1), RenderSettings.fogColor);
		Assert.Equal(new Color(0.2f, 0.1f, 0.1f, 1), RenderSettings.ambientLight);
		UnityEngine.Object.Destroy(room);
		Host.Step();
		Assert.False(RenderSettings.fog);
		Assert.Equal(0f, RenderSettings.fogStartDistance);
		// Destroying the room puts back the fog state, start distance and ambient light from
		// before the load.
		Assert.Equal(ambient, RenderSettings.ambientLight);
	}
}
