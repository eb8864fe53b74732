/*
 * Draws a curved trail of small arrows from one point to another and animates a highlight running
 * along it. Init lays a cubic spline through start, a raised midpoint and end, places an arrow
 * prefab instance about every 0.15 of arc length with its own material, and points each along the
 * curve. Update then steps the highlight forward. Reset, also run on destroy and at the start of
 * Init, destroys the spline object, the arrows and their materials.
 */
using UnityEngine;

public class ArrowIndicatorScript : MonoBehaviour
{

	private Dest.Math.CubicSpline3 Spline;
	private float Length;
	private GameObject[] Arrows;
	private Material[] ArrowMat;
	private float[] Intensity;

	private float ArrowAnimate;


	private Color Original_Color;

	private void Awake()
	{

	}

	private void OnDestroy()
	{
		Reset();
	}

	public void Reset()
	{
		if(Spline != null)
		{
			Destroy(Spline.gameObject);
			Spline = null;
		}
		if(Arrows != null)
		{
			for(int i = 0; i < Arrows.Length; i++)
			{
				Destroy(Arrows[i]);
				Arrows[i] = null;
			}
			Arrows = null;
		}
		if(ArrowMat != null)
		{
			for(int i = 0; i < ArrowMat.Length; i++)
			{
				Destroy(ArrowMat[i]);
				ArrowMat[i] = null;
			}
			ArrowMat = null;
		}
		if(Intensity != null)
		{
			Intensity = null;
		}
	}

	public void GetData(float a, out Dest.Math.PositionTangent data)
	{
		// Maps a fraction of the curve, 0 to 1, to arc length; 0.5 gives the point halfway along.
		a *= Length;
		Spline.EvalPositionTangentParametrized(a, out data);
	}

	public void Init(Vector3 start, Vector3 end, float yajout, Color col)
	{
		Reset();
		Spline = Dest.Math.CubicSpline3.Create();
		Spline.AddVertexLast(start);
		Vector3 middle = (start + end) * 0.5f;
		transform.position = middle;
		middle.y += yajout;
		Spline.AddVertexLast(middle);
		Spline.AddVertexLast(end);

		Length = Spline.ParametrizeByArcLength(3);

		// The count truncates: a length of 1.0 gives 6 arrows, spaced 1/7 apart from 1/7 to 6/7,
		// so none sits at either end. A curve shorter than 0.15 gets no arrows.
		int nbarrows = (int)(0 + Length / 0.15f);

		Arrows = new GameObject[nbarrows];
		ArrowMat = new Material[nbarrows];
		Intensity = new float[nbarrows];

		Dest.Math.PositionTangent p1, p2;
		float a = 0;
		float da = Length / (1 + nbarrows);
		Original_Color = col;
		Original_Color.a = 1f;
		a += da;
		for(int i = 0; i < nbarrows; i++)
		{
			Spline.EvalPositionTangentParametrized(a, out p1);
			// The point one step further gives each arrow its facing.
			Spline.EvalPositionTangentParametrized(a + da, out p2);
			GameObject arrow = (GameObject)Instantiate(GameController.GCO.ArrowPointerPrefab);
			arrow.transform.position = p1.Position;
			ArrowMat[i] = arrow.renderer.material;
			ArrowMat[i].color = Original_Color;
			Intensity[i] = 1f;
			arrow.renderer.material = ArrowMat[i];
			
			Quaternion qrot = Quaternion.LookRotation(p2.Position - p1.Position);
			qrot = Quaternion.LookRotation(p2.Position - p1.Position, qrot * (new Vector3(-1f, 1f, 0f)));//doux reglage :(
			
			arrow.transform.rotation = qrot;
			
			Arrows[i] = arrow;
			a += da;
		}
		ArrowAnimate = 0;
		// A first pass with dt 1 drops every arrow but the first from intensity 1 straight to the
		// 0.25 floor.
		ApplyAnimation(1f);
	}

	private void ApplyAnimation(float dt)
	{
		if(ArrowMat.Length == 0) return;
		// The highlighted arrow is ArrowAnimate truncated and wrapped: 14.3 with 6 arrows gives
		// index 2. It gets full intensity and scale 1.15, while the rest fade by dt toward 0.25 at
		// alpha 0.75.
		int animate = (int)ArrowAnimate;
		animate %= ArrowMat.Length;
		Intensity[animate] = 1;
		ArrowMat[animate].color = Original_Color * Intensity[animate];
		float coef = Intensity[animate] + 0.15f;
		Arrows[animate].transform.localScale = new Vector3(coef, coef, coef);

		for(int i = 0; i < ArrowMat.Length; i++)
		{
			// Arrows already at the floor are left untouched.
			if(Intensity[i] <= 0.25f){continue;}

			if(i != animate)
			{
				Intensity[i] -= dt * 1f;
				if(Intensity[i] < 0.25f)
				{
					Intensity[i] = 0.25f;
				}
				Color col = Original_Color * Intensity[i];
				col.a = 0.75f;
				ArrowMat[i].color = col;

				coef = Intensity[i] * 0.9f + 0.15f;
				Arrows[i].transform.localScale = new Vector3(coef, coef, coef);
			}
			Arrows[i].renderer.material = ArrowMat[i];
		}
	}

	private void Update()
	{
		// Nothing runs before Init builds a spline or after Reset clears it.
		if(Spline == null) return;
		float dt = GameController.DeltaTimeFloatReal;

		ApplyAnimation(dt);

		// The highlight advances 12 arrows per unit of DeltaTimeFloatReal.
		ArrowAnimate += dt * 12f;
	}
}
