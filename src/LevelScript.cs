/*
 * Applies a level's ambient light, linear fog and light probes to Unity's global RenderSettings
 * and LightmapSettings in Awake, after saving the fog start, end, color, on/off state and ambient
 * color. In OnDestroy it puts those saved values back and clears the probes, so the level's look
 * lasts only as long as this component.
 */
using UnityEngine;

public class LevelScript : MonoBehaviour {

  public Color AmbientColor = new Color (0.31f, 0.31f, 0.31f, 1.0f);

  public Color FogColor;
  public float NearFog;
  public float FarFog;

  public LightProbes LightProbe;
  float copyfogstart;
  float copyfogend;
  Color copyambientcolor;
  Color copyfogcolor;
  bool copyfogenable;
	// Use this for initialization
	void Awake () {

    copyfogstart = RenderSettings.fogStartDistance;
    copyfogend = RenderSettings.fogEndDistance;
    copyfogcolor = RenderSettings.fogColor;
    copyambientcolor = RenderSettings.ambientLight;
    copyfogenable = RenderSettings.fog;
    RenderSettings.ambientLight = AmbientColor;
    // A FarFog of 0 or below turns fog off for the level.
    if (FarFog>0.0f)
    {
      RenderSettings.fog = true;
      RenderSettings.fogColor = FogColor;
      RenderSettings.fogMode = FogMode.Linear;
      RenderSettings.fogStartDistance = NearFog;
      RenderSettings.fogEndDistance = FarFog;
    }
    else { RenderSettings.fog = false; }

    LightmapSettings.lightProbes = LightProbe;
	}

  void OnDestroy()
  {
    LightmapSettings.lightProbes = null;
    RenderSettings.fogStartDistance = copyfogstart;
    RenderSettings.fogEndDistance =copyfogend;
    RenderSettings.fogColor = copyfogcolor;
    RenderSettings.ambientLight = copyambientcolor;
    RenderSettings.fog = copyfogenable;
  }

}
