/*
 * Runs a title menu through three static calls that must come in order: Init loads
 * language-dependent textures, attaches two sprite renderers to the 2D camera, spawns the title,
 * sky and bird prefabs and resets the shared counters; Update, given the frame time, animates that
 * scene, draws four menu entries and reads mouse hover and the A button; Free destroys what Init
 * made. Update and Free dereference the objects Init creates, so neither may run first. Confirming
 * an entry stores its index in the public Decided field and, after a short blink, sets
 * GameController.WantExit and SpeedFade.
 */
using DestMath;

using UnityEngine;




/***************************************************************************************/
/* ☆☆☆☆                             Title Script                              ☆☆☆☆ */
/***************************************************************************************/

public static class TitleScript
{
    // region

    /***************************************************************************************/
    /* ★★★★                      Public TitleScript data structures                      ★★★★ */
    /***************************************************************************************/
    
    // Title Screen Choices
    private enum CHOICES : int { MODE1 = 0, MODE2 = 1, MODE3 = 2, QUIT = 3, CHOICES_NB = 4 };
    
    
    
    /***************************************************************************************/
    /* ★★★★                       Private TitleScript variables                       ★★★★ */
    /***************************************************************************************/
    
    // Title Zoom
    private static float   ZoomCpt                             = 0f;
    
    // ImageZoom
    private static float   ImageZoom                           = 0f;
    private static Vector3 ImagePos                            = Vector3.zero;

    // Flag
    private static float   FlagCpt                             = 0f;
    
    // Title Animation
    private static float   TitleCptChange                      = 0f;
    /// <summary>
    /// TheTitle, TheSky and TheBirds are instantiated in Init and destroyed in Free; the two lights
    /// below are found under TheTitle.
    /// </summary>
    private static GameObject TheTitle                         = null;
    private static GameObject ThePointLight                    = null;
    private static GameObject TheDirectionalLight              = null;
    private static GameObject TheSky                           = null;
    private static GameObject TheBirds                         = null;
    // Title screen texture
    private static Texture2D TitleScr                          = null;
    
    // Title screen textures
    private static Texture2D titletex0                         = null;
    /// <summary>
    /// titletex0 and titletex1 are handed together to the first sprite's AddInfo, so each pair
    /// loaded in Init must match that sprite info.
    /// </summary>
    private static Texture2D titletex1                         = null;

    // Sprite
    private static SpriteRenderer sprite                       = null;
    
    // Sprite
    private static SpriteRenderer sprite2                      = null;
    
    // Current choice
    private static int CurrentChoice                           = 0;
         
    // Decided choice
    public  static int Decided                                 = -1;
    
    // Temporization avant changement de sélection
    private static float DelayCpt                              = 1f;
    
    // Select Fades
    private static float[] SelectFade                          = new float[(int)(CHOICES.CHOICES_NB)];
    
    // Enabled
    private static bool[] Enabled                              = new bool[(int)(CHOICES.CHOICES_NB)];

    // endregion



    /***************************************************************************************/
    /* ★★★★                            Init() function                             ★★★★ */
    /***************************************************************************************/

    public static void Init()
    {
        /***************************************************************************************/
        /* !!!!                     Load Textures according to language                   !!!! */
        /***************************************************************************************/
        switch (GameController.CurrentLanguage)
        {
            // Only language values 0, 1 and 2 load anything; any other value matches no case, so
            // all three textures keep their previous values, which is null at start or after Free.
            case 0 :
                
                // Title new texture
                TitleScr = Resources.Load("title", typeof(Texture2D)) as Texture2D;
                
                // Case 0 uses the base texture names, while cases 1 and 2 swap in the "titlejp"
                // and "titlefr" pairs; "title" is the same in all three.
                titletex0 = Resources.Load("titleTexture0", typeof(Texture2D)) as Texture2D;
                titletex1 = Resources.Load("titleTexture1", typeof(Texture2D)) as Texture2D;
                break;

            case 1:

                // Title new texture
                TitleScr = Resources.Load("title", typeof(Texture2D)) as Texture2D;

                titletex0 = Resources.Load("titlejpTexture0", typeof(Texture2D)) as Texture2D;
                titletex1 = Resources.Load("titlejpTexture1", typeof(Texture2D)) as Texture2D;
                break;

            case 2:

                // Title new texture
                TitleScr = Resources.Load("title", typeof(Texture2D)) as Texture2D;

                titletex0 = Resources.Load("titlefrTexture0", typeof(Texture2D)) as Texture2D;
                titletex1 = Resources.Load("titlefrTexture1", typeof(Texture2D)) as Texture2D;
                break;
                
        }

        /***************************************************************************************/
        /* !!!!                       Create the rendering parameters                         !!!! */
        /***************************************************************************************/
        SpriteRenderer.RenderingParameters[] RenderingParams = new SpriteRenderer.RenderingParameters[3];
        // Three rendering parameter sets are indexed later in Update: 0 draws the background, 2
        // the plain menu labels and 1 the additive glow over them; the glow set has the highest
        // renderQueue value (4004).
        RenderingParams[0].blending      = SpriteRenderer.Blending.Alpha;   
        RenderingParams[0].renderQueue   = 4001; 
        RenderingParams[0].autoResetList = true;
        RenderingParams[0].quadCount     = 128;
        RenderingParams[1].blending      = SpriteRenderer.Blending.AlphaAdditive;   
        RenderingParams[1].renderQueue   = 4004; 
        RenderingParams[1].autoResetList = true;
        RenderingParams[1].quadCount     = 64;
        RenderingParams[2].blending      = SpriteRenderer.Blending.Alpha;   
        RenderingParams[2].renderQueue   = 4003; 
        RenderingParams[2].autoResetList = true;
        RenderingParams[2].quadCount     = 128;

        /***************************************************************************************/
        /* !!!!                             Create the Sprite                                 !!!! */
        /***************************************************************************************/
        // Create a Sprite instance
        sprite = GameController.TheCamera2D.AddComponent<SpriteRenderer>();
        
        // Initialize the Sprite
        sprite.Initialize(SpriteRenderer.CameraType.CameraType2D,GameController.LAYER.SPRITE2D, 128, RenderingParams, 2);
    
        // Add the Sprite Info
        sprite.AddInfo(titleSpriteInfo.spriteInfo,new Texture2D[]{titletex0, titletex1});

        /***************************************************************************************/
        /* !!!!                       Create the rendering parameters                         !!!! */
        /***************************************************************************************/
        RenderingParams[0].blending      = SpriteRenderer.Blending.Alpha;   
        // The same three entries are written again with the same values before the array is passed
        // to the second sprite.
        RenderingParams[0].renderQueue   = 4001; 
        RenderingParams[0].autoResetList = true;
        RenderingParams[0].quadCount     = 128;
        RenderingParams[1].blending      = SpriteRenderer.Blending.AlphaAdditive;   
        RenderingParams[1].renderQueue   = 4004; 
        RenderingParams[1].autoResetList = true;
        RenderingParams[1].quadCount     = 64;
        RenderingParams[2].blending      = SpriteRenderer.Blending.Alpha;   
        RenderingParams[2].renderQueue   = 4003; 
        RenderingParams[2].autoResetList = true;
        RenderingParams[2].quadCount     = 128;
        
        /***************************************************************************************/
        /* !!!!                             Create the Sprite                                 !!!! */
        /***************************************************************************************/
        // Create a Sprite instance
        sprite2 = GameController.TheCamera2D.AddComponent<SpriteRenderer>();
        
        // Initialize the Sprite
        sprite2.Initialize(SpriteRenderer.CameraType.CameraType2D,GameController.LAYER.SPRITE2D, 128, RenderingParams, 2);
    
        // Add the Sprite Info
        sprite2.AddInfo(titleTextureInfo.textureInfo,new Texture2D[]{TitleScr});

        /***************************************************************************************/
        /* !!!!                      Common action at the end of the Init() phase               !!!! */
        /***************************************************************************************/        
        
        // Set InitPhaseGameDone to true
        GameController.InitPhaseGameDone = true;
        
        // Reset Counter
        GameController.VblCounter_Display = 0;
        
        // Reset exit request
        GameController.WantExit = false;
        
        // Reset Speed fade
        GameController.SpeedFade = -1f;
        
        // Reset Joy rebond
        TheJoyScript.JoyRebond = uint.MaxValue;
        
        // Reset Current Choice
        CurrentChoice = 0;
        
        // Reset Decided choice
        Decided = -1;
        
        // Reset Zoom
        ZoomCpt = 0f;
        
        // Reset Delay
        DelayCpt = 1f;
        
        // Reset Title Change Counter
        TitleCptChange = 0f;
        
        // Reset camera
        GameController.TheCamera.transform.position = new Vector3(0f, 0f, 0f);
        // The 3D camera is put back at the origin with no rotation, which the positions of the
        // spawned prefabs below are set against.
        GameController.TheCamera.transform.rotation = Quaternion.identity;

        // Reset Select Fades
        for (int i = 0; i < (int)(CHOICES.CHOICES_NB); i++)
        {
            // Reset SelectFade
            SelectFade[i] = 0f;
        }

        // Load the TheTitle Instance
        TheTitle = Object.Instantiate(Resources.Load("TitlePrefab") as GameObject, new Vector3(0f, 9.9f , 12.5f), Quaternion.Euler(0f, 180f, 0f)) as GameObject;
    
        // Load The SkySphere Instance
        TheSky = Object.Instantiate (Resources.Load("SkySphereTitlePrefab") as GameObject, new Vector3(0f, -32f + 0f, 0f), Quaternion.identity) as GameObject;
    
        // Load The Birds Instance
        TheBirds = Object.Instantiate (Resources.Load("TitleBirdsPrefab") as GameObject, new Vector3(0f, 0f + 0f, 0f), Quaternion.identity) as GameObject;
        
        // Update reads and moves ThePointLight every frame and Free only nulls it, so this lookup
        // must find a child.
        ThePointLight = GameController.GetChild(TheTitle,"PointLight");
        
        // Update changes this light's Light component each frame, so the child must carry one.
        TheDirectionalLight = GameController.GetChild(TheTitle,"DirectionalLight");
        
        // Restarting FlagCpt at zero starts the flag blend at full weight on shape 0, since cos(0)
        // is 1.
        FlagCpt = 0f;
        
        // Change mood to Title
        MusicManagerScript.ChangeMood(MusicManagerScript.Mood.Title,false);
        
        // Clearing the button bits keeps a state left from an earlier screen from reaching the
        // confirm check in the first Update, unless it is set again before then.
        TheJoyScript.JoyButton = 0;
        
        TheJoyScript.JoyRebond = uint.MaxValue;

        // Only MODE1 and QUIT can be hovered; CurrentChoice starts at 0 and changes only through a
        // hover on an enabled entry, so confirmation never lands on MODE2 or MODE3.
        Enabled[(int)(CHOICES.MODE1)] = true;
        Enabled[(int)(CHOICES.MODE2)] = false;
        Enabled[(int)(CHOICES.MODE3)] = false;
        Enabled[(int)(CHOICES.QUIT)] = true;
    }

    /***************************************************************************************/
    /* ★★★★                           Update() function                            ★★★★ */
    /***************************************************************************************/

    public static void Update(float dt)
    {
        // Set the current rendering parameters
        sprite2.SetRenderingParametersIndex(0);

        // The title background is queued each frame with parameter set 0 before any menu sprite is
        // added.
        sprite2.InsertSCR(new Vector3(0f, 0f, 1f), 1f, 1f, 0);
        
        // Set the current rendering parameters
        sprite.SetRenderingParametersIndex(2);
        
        // Zoom cpt
        ZoomCpt += dt * 4f;
        
        // Flag cpt
        FlagCpt += dt * 4f;
        
        // Point light position
        Vector3 PointLightPos = ThePointLight.transform.position;
        
        // The sky sphere turns about the world up axis by dt * 0.004 every frame, so its speed
        // tracks elapsed time rather than frame count.
        TheSky.transform.RotateAround(Vector3.up, dt * 0.004f);
        
        // The point light slides right at 16 units per second and stops once x reaches 20; the
        // last step can overshoot, e.g. x = 19.9 with dt = 0.02 ends at 20.22.
        if (PointLightPos.x < 20f)
        {
            PointLightPos.x += dt * 16f;
            
            ThePointLight.transform.position = PointLightPos;
        }
        
        // Delay before being able to change current choice
        if (DelayCpt > 0f)
        {
            // Decrement timer
            DelayCpt -= dt;
            
            // End of timer ?
            if (DelayCpt <= 0f)
            {
                // Reset timer
                DelayCpt = 0f;
            }
        }
        
        // Lerp with t = dt closes a fraction dt of the gap to 0.6 each frame, e.g. at dt = 0.02 an
        // intensity of 1.0 becomes 0.992, so it approaches 0.6 without exactly reaching it.
        TheDirectionalLight.GetComponent<Light>().intensity = Mathf.Lerp(TheDirectionalLight.GetComponent<Light>().intensity, 0.6f, dt);
        
        // Init spawns the title at y = 9.9 and it eases toward y = 1.90; with dt = 0.02, t is
        // 0.08, so the first frame moves it 8% of the 8.0 gap, down to 9.26.
        TheTitle.transform.position = Vector3.Lerp(TheTitle.transform.position, new Vector3(0f, 1.90f , 12.5f), dt * 4f);
        
        // FlagCpt grows by 4 per second, so the cosine argument grows by 1 radian per second and
        // the flag cycle lasts about 6.28 seconds.
        float FlagKoeff = Mathf.Cos(FlagCpt * 0.25f);
        
        // The first SkinnedMeshRenderer under the title is looked up again on every frame; both
        // blend shape indices 0 and 1 must exist on it.
        SkinnedMeshRenderer meshRenderer = TheTitle.GetComponentInChildren<SkinnedMeshRenderer>();
        
        // Only one blend shape is driven at a time: positive cosine values weight shape 0 up to 20
        // and negative values weight shape 1, e.g. FlagKoeff = -0.5 gives shape 1 a weight of 10.
        if (FlagKoeff >= 0f)
        {
            // Calcul du biais de deplacement
            meshRenderer.SetBlendShapeWeight (0, FlagKoeff * 20f);
            // Zeroing the other shape stops a weight left from the previous half cycle from adding
            // to this one.
            meshRenderer.SetBlendShapeWeight (1, 0);
        }
        else
        {
            meshRenderer.SetBlendShapeWeight (1, -FlagKoeff * 20f);
            meshRenderer.SetBlendShapeWeight (0, 0);
        }
        
        // Set the current rendering parameters
        sprite.SetRenderingParametersIndex(2);
        
        // Handle title choices options
        for (int i = 0; i < (int)(CHOICES.CHOICES_NB); i++)
        {
            // Choice already decided ?
            if (i == Decided)
            {
                // Once decided, the entry blinks, shown when the display counter's low two bits
                // are 0 or 1, i.e. two counts out of four, and only while ZoomCpt is at most 2;
                // ZoomCpt restarts at confirmation and grows by 4 per second, so the blink lasts
                // 0.5 seconds.
                if ((GameController.VblCounter_Display & 3) < 2 && ZoomCpt <= 2f)
                {
                    // Entries are centred at x = 640 and spaced 80 apart from y = 390, e.g. QUIT
                    // (i = 3) sits at y = 630; frame i is the plain label.
                    sprite.Insert2DSprite32ScaleColor(new Vector3(640f, 390f + 80 * i, 1f),
                                                      0.52f,
                                                      new Color32(255, 255, 255, 255),
                                                      0 + i);
                }
            }
            else if (Decided < 0)
            {
                // Selection
                if (i == CurrentChoice)
                {
                    // Update Coeff
                    SelectFade[i] += dt * 2f;
                
                    // The selected entry's fade rises at 2 per second and is capped at 1, so it
                    // reaches full glow 0.5 seconds after selection.
                    if (SelectFade[i] >= 1f)
                    {
                        SelectFade[i] = 1f;
                    }
                
                    // ColFade pulses between 0.6 and 1.0 times SelectFade; at SelectFade = 1, cos
                    // = -1 gives 0.6 and a glow alpha of 153, while cos = 1 gives 255.
                    float ColFade = (SelectFade[i] * 0.8f);
                    ColFade += (SelectFade[i] * 0.2f) * Mathf.Cos(ZoomCpt);
                    
                    if (ColFade < 0f)
                    {
                        ColFade = 0f;
                    }
                
                    // ZoomCpt restarts at each selection change, so the pulse of the scale and
                    // glow begins at its peak for the newly chosen entry.
                    float c = Mathf.Cos(ZoomCpt);

                    // The selected label is drawn at full white with a scale swinging between 0.54
                    // and 0.56, slightly larger than the 0.52 of the others.
                    sprite.Insert2DSprite32ScaleColor(new Vector3(640f, 390f + 80 * i, 1f),
                                                      0.55f + (c * 0.01f),
                                                      new Color32(255, 255,255, 255),
                                                      0 + i);

                    // The glow copy is drawn with additive set 1 and frame i + 4, so the sprite
                    // info must hold glow frames four indices after the labels.
                    sprite.SetRenderingParametersIndex(1);
                                                    
                    sprite.Insert2DSprite32ScaleColor(new Vector3(640f, 390f + 80 * i, 1f),
                                                      0.55f + (c * 0.01f),
                                                      new Color32(255, 255, 255, (byte)(255f * ColFade)),
                                                      0 + i + 4);

                    // Switching back to set 2 is needed because the next entry's plain label is
                    // queued with whatever set is current.
                    sprite.SetRenderingParametersIndex(2);
                }
                // Non selection
                else
                {
                    // Update Coeff
                    SelectFade[i] -= dt * 1f;
                
                    // Unselected entries lose fade at 1 per second, half the rise rate, so a glow
                    // fades out over up to one second after selection moves away.
                    if (SelectFade[i] <= 0f)
                    {
                        SelectFade[i] = 0f;
                    }

                    // Colorize Coeff
                    float ColFade = (SelectFade[i]* 0.8f);
                    ColFade += (SelectFade[i] * 0.2f) * Mathf.Cos(ZoomCpt);
                    
                    if (ColFade < 0f)
                    {
                        ColFade = 0f;
                    }
                    
                    // Unselected labels are tinted grey (150) at the smaller 0.52 scale; their
                    // fading glow is still drawn on top.
                    sprite.Insert2DSprite32ScaleColor(new Vector3(640f, 390f + 80 * i, 1f),
                                                      0.52f,
                                                      new Color32(150, 150, 150, 255),
                                                      0 + i);
                                             
                    sprite.SetRenderingParametersIndex(1);
                    sprite.Insert2DSprite32ScaleColor(new Vector3(640f, 390f + 80 * i, 1f),
                                                      0.52f,
                                                      new Color32(255, 255, 255, (byte)(255f * ColFade)),
                                                      0 + i + 4);

                    sprite.SetRenderingParametersIndex(2);
                }
            
                // The hover box is 400 pixels wide (x 440 to 840) and 60 high around each entry,
                // e.g. entry 0 spans y 360 to 420; it needs the entry enabled, not already
                // current, and DelayCpt run out.
                int yPos = (390 + 80 * i);
  
                // Choice Still not selected ?
                if (TheJoyScript.MousePosition.x >= 440 &&
                    TheJoyScript.MousePosition.x <= 840 &&
                    TheJoyScript.MousePosition.y >= yPos - 30 &&
                    TheJoyScript.MousePosition.y <= yPos + 30 &&
                    i !=  CurrentChoice &&
                    DelayCpt <= 0f && Enabled[i])
                {
                    // New current choice
                    CurrentChoice = i;
                    
                    // Reset Zoom
                    ZoomCpt = 0f;

                    // Play the choice selection sound
                    GameController.PlayExtra2D(GameController.GCO.Sound_Change, 0.5f, 1.0f, 0f);  
                    
                    // The 0.1 second lockout spaces out selection changes; Init's DelayCpt of 1
                    // blocks hovering for the first second.
                    DelayCpt = 0.1f;
                }

            }
            
        }
        
        // Current Choice not selected ?
        if ((TheJoyScript.JoyButton & TheJoyScript.JOY_A) != 0 && Decided < 0)
        {
            // Confirmation uses the current entry and, since Decided is then non-negative, stops
            // further hover and drawing of the other entries.
            Decided = CurrentChoice;
            
            // Reset Zoom
            ZoomCpt = 0f;
            
            // ZoomCpt was just reset, so the change phase below waits until it passes 2 again, 0.5
            // seconds after this sound.
            GameController.PlayExtra2D(GameController.GCO.Sound_Validation, 1.0f, 1.0f, 0f);
        }
        
        // Handle the change phase
        if (Decided >= 0 && ZoomCpt > 2f)
        {
            // Only once
            if (!GameController.WantExit)
            {
                // GameController want to exit the current game level
                GameController.WantExit = true;
                
                // Speed fade
                GameController.SpeedFade = 1f;
            }
        }
    }

    /***************************************************************************************/
    /* ★★★★                           Free() function                               ★★★★ */
    /***************************************************************************************/

    public static void Free()
    {
        // Destroy sprite instance
        Object.DestroyImmediate (sprite);
        // Nulling the field after DestroyImmediate makes a later Update fail on the null reference
        // instead of using a destroyed component.
        sprite = null;      

        // Destroy sprite instance
        Object.DestroyImmediate (sprite2);
        sprite2 = null;   

        
        // Destroy textures and instances
        TitleScr = null;
        // Only the references are dropped here; with no references left, the UnloadUnusedAssets
        // call below can release the textures.
        titletex0 = null;
        titletex1 = null;
        // The lights are children of the title, so they are destroyed with it; nulling them below only
        // clears the references.
        Object.DestroyImmediate(TheTitle);
        // The sky and bird instances are destroyed at once rather than at the end of the frame.
        Object.DestroyImmediate(TheSky);
        Object.DestroyImmediate(TheBirds);
        
        // Clearing the light references too keeps Update from reaching children destroyed along
        // with the title.
        TheSky = null;
        TheTitle = null;
        ThePointLight = null;
        TheDirectionalLight = null;
        TheBirds = null;
        
        // PrepareNewGameData() : Clear last game data
        GameScript.PrepareNewGameData();
        
        // Unload useless resources from memory
        GameController.FreeAsync = Resources.UnloadUnusedAssets();

    }
}
