/*
 * Swaps the scene to a single near/far lightmap pair with its own ambient light and linear fog,
 * and puts the previous values back when the object is destroyed. Set copies the current lightmap
 * array, fog and ambient settings into private fields before overwriting them, and OnDestroy
 * writes those copies back. While SetFog is true, Update reapplies the same ambient and fog values
 * every frame.
 */
using UnityEngine;

public class SetLightmapScript : MonoBehaviour {

	public Color AmbientColor = new Color(0.31f , 0.31f, 0.31f , 1.0f);
	LightmapData[] Copy;
	public Texture2D Near;
	public Texture2D Far;
	public Color FogColor;
	public float NearFog;
	public float FarFog;
	float copyfogstart;
	float copyfogend;
	Color copyambientcolor;
	Color copyfogcolor;
	bool copyfogenable;
	public bool SetFog;
	public void Set () {
		copyfogstart = RenderSettings.fogStartDistance;
		copyfogend = RenderSettings.fogEndDistance;
		copyfogcolor = RenderSettings.fogColor;
		copyambientcolor = RenderSettings.ambientLight;
		copyfogenable = RenderSettings.fog;

		Copy = LightmapSettings.lightmaps;
		LightmapData[]  LightArray =  new LightmapData[1];
		LightArray[0] = new LightmapData();	
		LightArray[0].lightmapNear = Near;
		LightArray[0].lightmapFar = Far;
		
		LightmapSettings.lightmaps = LightArray;
		RenderSettings.ambientLight = AmbientColor;
		// FarFog also works as the on switch: zero or less turns fog off and ignores NearFog and
		// FogColor, while NearFog 10 with FarFog 60 gives linear fog from 10 to 60 units.
		if(FarFog > 0)
		{
			RenderSettings.fog = true;
			RenderSettings.fogColor = FogColor;
			RenderSettings.fogMode = FogMode.Linear;
			RenderSettings.fogStartDistance = NearFog;
			RenderSettings.fogEndDistance = FarFog;
		}
		else
		{
			RenderSettings.fog = false;
		}

	}
	void OnDestroy()
	{
		LightmapSettings.lightmaps = Copy;

		RenderSettings.fogStartDistance=copyfogstart;
		RenderSettings.fogEndDistance=copyfogend;
		
		RenderSettings.fogColor=copyfogcolor;
		RenderSettings.ambientLight=copyambientcolor;

		RenderSettings.fog=copyfogenable;

	}

	void Update()
	{

		if(SetFog)
		{
			RenderSettings.ambientLight = AmbientColor;
			if(FarFog > 0)
			{
				RenderSettings.fog = true;
				RenderSettings.fogColor = FogColor;
				RenderSettings.fogMode = FogMode.Linear;
				RenderSettings.fogStartDistance = NearFog;
				RenderSettings.fogEndDistance = FarFog;
			}
			else
			{
				RenderSettings.fog = false;
			}
		}
	}
}
