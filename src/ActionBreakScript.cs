/*
 * Fades this object's material alpha toward a goal. SetDestAlpha sets the goal, Update moves
 * CurrentAlpha toward it by GameController.DeltaTimeFloatReal each frame and clamps at the goal,
 * and SetCurrentAlpha jumps at once. Awake caches the material and starts fully transparent.
 */
using UnityEngine;

public class ActionBreakScript : MonoBehaviour
{
	private Material mat;
	private Color original_color;
	private float CurrentAlpha;
	private float DestAlpha;

	private void ApplyAlpha()
	{
		// Only alpha changes; the color channels stay as read in Awake.
		original_color.a = CurrentAlpha;
		mat.color = original_color;
		renderer.material = mat;
	}

	private void Awake()
	{
		mat = renderer.material;
		original_color = mat.color;
		CurrentAlpha = 0f;
		DestAlpha = 0f;
		ApplyAlpha();
	}

	public void SetDestAlpha(float alpha)
	{
		DestAlpha = alpha;
	}

	public void SetCurrentAlpha(float alpha)
	{
		CurrentAlpha = alpha;
		ApplyAlpha();
	}

	// Update is called once per frame
	void Update()
	{
		float dt = GameController.DeltaTimeFloatReal;
		if(CurrentAlpha > DestAlpha)
		{
			CurrentAlpha -= dt;
			if(CurrentAlpha < DestAlpha)
			{
				CurrentAlpha = DestAlpha;
			}
			ApplyAlpha();
		}
		if(CurrentAlpha < DestAlpha)
		{
			CurrentAlpha += dt;
			if(CurrentAlpha > DestAlpha)
			{
				CurrentAlpha = DestAlpha;
			}
			ApplyAlpha();
		}	
	}
}
