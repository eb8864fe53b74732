using UnityEngine;

/// <summary>
/// Bar at the bottom of the screen telling the current mode and its controls. Each mode sets its
/// title and its control/text pairs after a Reset; the texts are read in the current language when
/// the bar is drawn.
/// </summary>
public static class HelpBarScript
{
	public enum Control
	{
		MOUSE_LEFT,
		MOUSE_RIGHT,
		JOY_DIR_ALL
	}
	
	const int MAX_HELP = 8;
	// The bar rests with its top at this height and comes up from below the screen.
	const float Y_BAR_SHOWN = 664.0f;
	const float Y_BAR_HIDDEN = 740.0f;
	
	static bool HasTitle = false;
	static AllTextScript.TXT HelpTitle;
	static int TotalHelp = 0;
	static Control[] HelpControl = new Control[MAX_HELP];
	static AllTextScript.TXT[] HelpText = new AllTextScript.TXT[MAX_HELP];
	static float YBar = Y_BAR_HIDDEN;
	
	/// <summary>
	/// Empties the bar; nothing is drawn until a new title or help is set. A mode set in the same
	/// frame keeps the bar where it is.
	/// </summary>
	public static void Reset()
	{
		HasTitle = false;
		TotalHelp = 0;
	}
	
	public static void SetHelpTitle(AllTextScript.TXT title)
	{
		HelpTitle = title;
		HasTitle = true;
	}
	
	/// <summary>
	/// Helps past MAX_HELP are dropped.
	/// </summary>
	public static void AddHelp(Control control, AllTextScript.TXT text)
	{
		if (TotalHelp >= MAX_HELP) return;
		HelpControl[TotalHelp] = control;
		HelpText[TotalHelp] = text;
		TotalHelp++;
	}
	
	static int GetControlSprite(Control control)
	{
		switch (control)
		{
			case Control.MOUSE_LEFT: return (int)EnumSprite.SPR.SPR_mouse_left;
			case Control.MOUSE_RIGHT: return (int)EnumSprite.SPR.SPR_mouse_right;
		}
		return (int)EnumSprite.SPR.SPR_joy_all_direction;
	}
	
	public static void Draw(SpriteRenderer s, float dt)
	{
		// An empty bar goes back below the screen, to come up again with the next mode.
		if (!HasTitle && TotalHelp == 0)
		{
			YBar = Y_BAR_HIDDEN;
			return;
		}
		
		YBar = Mathf.Lerp(YBar, Y_BAR_SHOWN, dt * 8);
		
		s.SetRenderingParametersIndex(0);
		s.Insert2DSprite32(new Vector3(-23, YBar + 1, 1), (int)EnumSprite.SPR.SPR_help_bar);
		
		// Text lines are centred on this height, half way down the visible part of the bar.
		float ytext = YBar + 28;
		
		if (HasTitle)
		{
			s.Insert2DFont32(0, new Vector3(32, ytext, 1), new Vector3(0.7f, 0.7f, 1), new Color32(255, 255, 255, 230), AllTextScript.Get(HelpTitle), FontStyle.BoldAndItalic, false);
		}
		
		// The controls line up from x=560, one slot of 240 each: the icon, then its text.
		Vector3 p = new Vector3(560, ytext, 1);
		for (int i = 0; i < TotalHelp; i++)
		{
			int spr = GetControlSprite(HelpControl[i]);
			float scale = 0.3f;
			if (HelpControl[i] == Control.JOY_DIR_ALL) scale = 0.35f;
			s.Insert2DSprite32(p + new Vector3(16, 0, 0), new Vector3(scale, scale, 1), new Color32(255, 255, 255, 255), spr);
			s.Insert2DFont32(0, p + new Vector3(44, 0, 0), new Vector3(0.6f, 0.6f, 1), new Color32(255, 255, 255, 230), AllTextScript.Get(HelpText[i]), FontStyle.Bold, false);
			p.x += 240;
		}
	}
}
