/*
 * Runs the tutorial screen as a small state machine kept in static fields. Init builds a
 * full-screen background and the localized menu, and Update is called each frame with the frame
 * time to either draw the six-entry menu and read mouse input, or play the chosen tutorial video
 * with timed captions. Etat drives the flow: 0 shows the menu, 1 waits for the loaded movie to be
 * ready, 2 slides the video plane in and shows captions, and 3 slides it out and calls FreeMovie
 * before returning to 0. InitMovie and FreeMovie bracket each playback, saving and restoring the
 * vsync and frame-rate settings, and Free tears down what Init created.
 */
using System.IO; 
using UnityEngine;

public static class TutorialScript
{
    /// <summary>
    /// Hold the vSyncCount and targetFrameRate in force before InitMovie zeroed them, so FreeMovie
    /// can put them back.
    /// </summary>
    static int vsyncprevious =0;
    static int frprevious =0;
    /// <summary>
    /// Material of the video plane; InitMovie assigns the movie texture to it and Update writes
    /// _OffsetNoise on it during playback.
    /// </summary>
    static Material mat;
    /// <summary>
    /// Index into GameController.PoolAudioSource of the source playing the movie's soundtrack, or
    /// -1 when none was started.
    /// </summary>
    static int AudioChannel;
    /// <summary>
    /// Accumulates 30 per second of frame time; each whole unit reached triggers one _OffsetNoise
    /// change.
    /// </summary>
    static float cpt;
    /// <summary>
    /// Remaining cooldown, in seconds, before hovering another menu entry may move the selection
    /// again.
    /// </summary>
    static float DelayCpt;
	/// <summary>
	/// Background created by Init and destroyed by Free.
	/// </summary>
	static GameObject TutorialBack = null;
    /// <summary>
    /// Movie and its audio clip for the current playback; set in InitMovie and cleared in
    /// FreeMovie.
    /// </summary>
    static MovieTexture MTexture = null;
    static AudioClip SoundClip = null;

    /// <summary>
    /// Seconds since the movie started playing; counted only in Etat 2 and reset when a menu entry
    /// is validated.
    /// </summary>
    static float CurrentTime;
    /// <summary>
    /// TotalList is how many caption entries were filled in ListDelay and ListText for the current
    /// movie, CurrentList is the entry being shown, and TextSound is the last entry whose caption
    /// sound was played, or -1 for none.
    /// </summary>
    static int TotalList;
    static int CurrentList;
    static int TextSound;

    /// <summary>
    /// Starts loading the named movie from the streaming assets folder, attaches it to the video
    /// plane, sizes the plane, and sets Etat to 1 so Update waits until the movie is ready; the
    /// soundtrack taken is the movie's own audioClip.
    /// </summary>
    static void InitMovie(string name, string namesound)
    {
        string path = Path.Combine(Application.streamingAssetsPath, name);
        WWW www = new WWW("file://" + path + ".ogv");
        MTexture = www.movie;
        mat = GameController.GCO.VideoPlane.renderer.sharedMaterial;
        mat.mainTexture = MTexture;
        // From here on Update polls isReadyToPlay each frame; the plane is not activated until
        // then.
        Etat = 1;
        // The plane starts at x = 10, and Update lerps it toward x = 0 once playback begins, so it
        // slides in.
        GameController.GCO.VideoPlane.transform.position = new Vector3(10, 0, 3);

        int width = GameController.TheCamera.camera.pixelWidth;
        int height = GameController.TheCamera.camera.pixelHeight;
        Vector3 posillu = new Vector3(0, 0, 3);

        // A screen point a quarter of the way in from the bottom-left corner, at depth 3 where the
        // plane sits. With the camera at the origin facing forward, as Init sets it, its world x
        // and y are minus a quarter of the visible width and height there, so doubling their
        // absolute values gives a scale of half the visible size. For a 1280 x 720 view the point
        // is (320, 180).
        posillu.x = width/4;
        posillu.y = height/4;
        Vector3 scale = GameController.TheCamera.camera.ScreenToWorldPoint(posillu);
        GameController.GCO.VideoPlane.transform.localScale = new Vector3(Mathf.Abs(scale.x) * 2f, Mathf.Abs(scale.y) * 2f, 1f);

        SoundClip = MTexture.audioClip;
        // Saved before being zeroed and restored in FreeMovie, so the zero settings last only
        // while a movie is loaded.
        vsyncprevious = QualitySettings.vSyncCount;
        frprevious = Application.targetFrameRate;
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 0;
        // Cleared so FreeMovie stops a pool source only if Update actually started the soundtrack.
        AudioChannel = -1;
    }

    /// <summary>
    /// Stops playback and the soundtrack, restores the display settings saved by InitMovie,
    /// detaches the texture and hides the plane. It dereferences MTexture, so it must follow an
    /// InitMovie call; Update calls it once the plane has slid back past x = 9.
    /// </summary>
    static void FreeMovie()
    {
        MTexture.Stop();
        // The pool source is stopped and its clip cleared before the index is reset, so the shared
        // source no longer holds the movie's clip.
        if (AudioChannel >= 0)
        {
            GameController.PoolAudioSource[AudioChannel].audio.Stop();
            GameController.PoolAudioSource[AudioChannel].audio.clip = null;
            AudioChannel = -1;
        }

        QualitySettings.vSyncCount = vsyncprevious;
        Application.targetFrameRate = frprevious;
        GameController.GCO.VideoPlane.renderer.material.mainTexture = null;
        GameController.GCO.VideoPlane.SetActive(false);
        SoundClip = null;
        MTexture = null;
    }

    /// <summary>
    /// Screen state: 0 menu, 1 movie loading, 2 movie playing, 3 plane sliding out. The value 1000,
    /// set when Back to Title is chosen, matches no branch of Update, so nothing more is drawn or
    /// read.
    /// </summary>
    static int Etat = 0;

    /// <summary>
    /// Menu labels filled by Init for the current language; with any language other than 0, 1 or 2
    /// they keep their earlier values, which are empty strings on first use.
    /// </summary>
    static string[] menu = new string[6] { "", "", "", "", "", "" };
    static int choice = 0;
    /// <summary>
    /// Caption start times in seconds from playback start, with the matching texts; entries must be
    /// in ascending time order because Update only moves forward through them. Ten slots cover the
    /// longest list, which has seven.
    /// </summary>
    static float[] ListDelay = new float[10];
    static string[] ListText = new string[10];
                        

    /// <summary>
    /// Prepares the screen: resets camera, input and music state, creates the background and fills
    /// the menu labels. It must run before the first Update, whose sizing and hit areas rely on the
    /// camera placement made here.
    /// </summary>
    public static void Init()
    {
        // EscapeIsQuit stays false for the life of this screen and is set back to true by Free;
        // during playback Update uses Escape itself to end the video.
        GameController.EscapeIsQuit = false;
        GameController.InitPhaseGameDone = true;
        GameController.VblCounter_Display = 0;
        GameController.WantExit=false ;
        GameController.SpeedFade = -1 ;
        TheJoyScript.JoyRebond = 0xffffffff;
        GameController.TheCamera.transform.position = new Vector3(0, 0, 0);
        GameController.TheCamera.transform.rotation = Quaternion.identity;
        MusicManagerScript.ChangeMood(MusicManagerScript.Mood.None, true);

        // The background is placed at depth 5 in front of the camera, which sits at the origin
        // with no rotation after the lines above.
        TutorialBack = Object.Instantiate(Resources.Load("TutorialBackPrefab") as GameObject, new Vector3(0, 0, 5), Quaternion.identity) as GameObject;
		TutorialBack.transform.position = new Vector3(0, 0, 5);

        int width = GameController.TheCamera.camera.pixelWidth;
        int height = GameController.TheCamera.camera.pixelHeight;
        // Screen point (0, 0) is the bottom-left corner, so at depth 5 its absolute world x and y
        // are half the visible width and height; doubling them scales the background to the whole
        // view at that depth.
        Vector3 posillu = new Vector3(0, 0, 5);
        posillu.y = 0;
        posillu.x = 0;

        Vector3 scale = GameController.TheCamera.camera.ScreenToWorldPoint(posillu);
		TutorialBack.transform.localScale = new Vector3(Mathf.Abs(scale.x) * 2f, Mathf.Abs(scale.y) * 2f, 1f);

        // Input is cleared again just before the menu becomes active, and Etat returns to 0 so the
        // first Update shows the menu.
        TheJoyScript.JoyButton = 0;
        TheJoyScript.JoyRebond = 0xffffffff;
        Etat = 0;
        // Language 0 selects English, 1 Japanese and 2 French; the same three-way test picks the
        // captions in Update.
        if (GameController.CurrentLanguage == 0)
        {
            menu[0] = "How to navigate";
            menu[1] = "How to attack";
            menu[2] = "How to do a super skill";
            menu[3] = "How to use items";
            menu[4] = "About Action-Breaks";
            menu[5] = "Back to Title";
        }
        if (GameController.CurrentLanguage == 1)
        {
            menu[0] = "移動方法";
            menu[1] = "攻撃方法";
            menu[2] = "スーパースキルの使い方";
            menu[3] = "アイテムの使用方法";
            menu[4] = "アクションブレークについて";
            menu[5] = "タイトルに戻る";
        }
        if (GameController.CurrentLanguage == 2)
        {
            menu[0] = "Comment se deplacer";
            menu[1] = "Comment attaquer";
            menu[2] = "Comment faire un super-skill";
            menu[3] = "Comment utiliser les objets";
            menu[4] = "A propos des Action-Breaks";
            menu[5] = "Retour sur la page titre";
        }
        // Selection starts on the first entry and the hover cooldown is cleared, so the first
        // hover moves the highlight at once.
        choice = 0;        
        DelayCpt = 0.0f;
    }

    /// <summary>
    /// Called each frame with the elapsed seconds. Menu and captions are drawn through
    /// GameController.SpriteOverlay on every frame they must stay visible. The branches test Etat
    /// in order, so a change made earlier in a call is picked up later in the same call: Escape
    /// moving 2 to 3 starts the slide-out at once, and a validated entry reaches the readiness
    /// check in that frame.
    /// </summary>
    public static void Update(float dt)
    {

        SpriteRenderer sprite = GameController.SpriteOverlay;

        if (Etat == 0)
        {
            // The cooldown counts down to zero or slightly below and is rearmed to 0.1 s each time
            // hovering changes the selection.
            if (DelayCpt > 0) DelayCpt -= dt;

            // Rows are 64 pixels apart starting at y = 220, giving centres 220, 284, 348, 412, 476
            // and 540 for the six entries.
            float posy = 220f;

            sprite.SetRenderingParametersIndex(2);
            // The Etat test stops drawing and hit-testing the remaining rows as soon as a
            // validated entry has changed the state during this pass.
            for (int k = 0; k < 6 && Etat == 0; k++)
            {
                Color32 fontcolor = new Color32(160, 160, 160, 255);
                // Only the selected row is drawn yellow on a red band made of two boxes meeting at
                // x = 640; the second box swaps the corner alphas of the first, so the band is
                // mirrored about the centre.
                if (k == choice)
                {
                    fontcolor = new Color32(255, 255, 0, 255);
                    Color32[] tabc = new Color32[4];
                    tabc[0] = new Color32(255, 0, 0, 0);
                    tabc[1] = new Color32(255, 0, 0, 200);
                    tabc[2] = new Color32(255, 0, 0, 0);
                    tabc[3] = new Color32(255, 0, 0, 200);
                    sprite.Insert2DBox32(new Vector3(290f, posy - 16, 0f), 350, 52, tabc);

                    tabc[0] = new Color32(255, 0, 0, 200);
                    tabc[1] = new Color32(255, 0, 0, 0);
                    tabc[2] = new Color32(255, 0, 0, 200);
                    tabc[3] = new Color32(255, 0, 0, 0);
                    sprite.Insert2DBox32(new Vector3(640f, posy - 16, 0f), 350, 52, tabc);
                }
                // Labels are drawn centred on x = 640 at the row's y.
                sprite.Insert2DFont32((byte)0, new Vector3(640, posy, 0), new Vector3(1f, 1f, 1f), fontcolor, menu[k], FontStyle.Bold, true);

                // A row is hit when the mouse lies within x 440 to 840 and within 30 pixels of the
                // row centre; with rows 64 apart the bands do not overlap, so y = 250 hits only
                // row 0 (190 to 250) and row 1 starts at 254.
                if ((TheJoyScript.MousePosition.x >= 440) && (TheJoyScript.MousePosition.x <= 840) && (TheJoyScript.MousePosition.y >= posy - 30) && (TheJoyScript.MousePosition.y <= posy + 30))
                {
                    if (k != choice)
                    {
                        // Moving onto another row changes the choice only after the cooldown has
                        // run out, which limits selection sounds and highlight changes to one per
                        // 0.1 s.
                        if (DelayCpt <= 0)
                        {
                            choice = k;
                            GameController.PlayExtra2D(GameController.GCO.Sound_Change, 0.5f, 1.0f, 0f);
                            DelayCpt = 0.1f;
                        }
                    }
                    // Button A validates the current choice, which the hover above has just set to
                    // this row unless the cooldown held it back; in that case the previously
                    // selected entry is the one that starts.
                    if ((TheJoyScript.JoyButton & TheJoyScript.JOY_A) != 0)
                    {
                        GameController.PlayExtra2D(GameController.GCO.Sound_Validation, 1.0f, 1.0f, 0f);
                        TheJoyScript.JoyRebond |= TheJoyScript.JOY_A;
                        // Caption state is reset before the switch fills the lists, so counting
                        // starts at index 0 and the caption sound plays for the first caption.
                        TotalList = 0;
                        CurrentList = 0;
                        CurrentTime = 0;
                        TextSound = -1;
                        // Entries 0 to 4 start a movie and load its captions in the current
                        // language; entry 5 requests the exit.
                        switch (choice)
                        {
                            case 0:
                                // For this movie the delays are 7, 11, 16, 19, 23, 26 and 28
                                // seconds: Update shows the first caption at 7 s, replaces it with
                                // the second at 11 s, and keeps the last one up from 28 s until
                                // playback ends.
                                InitMovie("Navigation", null);

                                if (GameController.CurrentLanguage == 0)
                                {
                                    ListDelay[TotalList] = 7f;                                    
                                    ListText[TotalList++] = "Use the 4 arrow keys to move the camera around the cursor";
                                    ListDelay[TotalList] = 11f;                                    
                                    ListText[TotalList++] = "Click on the grid to move your cursor and select units";
                                    ListDelay[TotalList] = 16f;
                                    ListText[TotalList++] = "Click on the grid where is your character to activate the main menu";
                                    ListDelay[TotalList] = 19f;
                                    ListText[TotalList++] = "Select MOVE and click on the grids to decide the path to follow";
                                    ListDelay[TotalList] = 23f;
                                    ListText[TotalList++] = "Click once more on the destination grid to validate the path";
                                    ListDelay[TotalList] = 26f;
                                    ListText[TotalList++] = "Click on the green arrows to oriente your character";
                                    ListDelay[TotalList] = 28f;
                                    ListText[TotalList++] = "Select END when you want to end your turn";
                                }
                                if (GameController.CurrentLanguage == 1)
                                {
                                    ListDelay[TotalList] = 7f;
                                    ListText[TotalList++] = "カーソルの周りにカメラを移動するために4つの矢印キーを使用してください";
                                    ListDelay[TotalList] = 11f;
                                    ListText[TotalList++] = "カーソルを移動したりユニットを選択するためにはマス目をクリックしてください";
                                    ListDelay[TotalList] = 16f;
                                    ListText[TotalList++] = "メインメニューを有効にするにはあなたのキャラクターがいるマス目をクリックしてください";
                                    ListDelay[TotalList] = 19f;
                                    ListText[TotalList++] = "移動を選択し、目的地を決定するためにマス目ををクリックしてください";
                                    ListDelay[TotalList] = 23f;
                                    ListText[TotalList++] = "進路を確定するために、目的地のマス目をさらにクリックしてください";
                                    ListDelay[TotalList] = 26f;
                                    ListText[TotalList++] = "あなたのキャラクターの方向を決定するためにグリーンの矢印をクリックしてください";
                                    ListDelay[TotalList] = 28f;
                                    ListText[TotalList++] = "ターンを終了するには終了を選択してください ";
                                }
                                if (GameController.CurrentLanguage == 2)
                                {
                                    ListDelay[TotalList] = 7f;
                                    ListText[TotalList++] = "Utilisez les 4 fleches pour déplacer la camera autour du curseur";
                                    ListDelay[TotalList] = 11f;
                                    ListText[TotalList++] = "Cliquez sur les cases pour déplacer votre curseur ou sélectionner des unités";
                                    ListDelay[TotalList] = 16f;
                                    ListText[TotalList++] = "Cliquez sur la case ou se trouve votre personnage pour activer le menu principal";
                                    ListDelay[TotalList] = 19f;
                                    ListText[TotalList++] = "Choisissez DEPLACER et cliquez sur les cases pour decider du chemin à suivre";
                                    ListDelay[TotalList] = 23f;
                                    ListText[TotalList++] = "Cliquez une fois de plus aur la case finale pour valider la destination";
                                    ListDelay[TotalList] = 26f;
                                    ListText[TotalList++] = "Cliquez sur la petite fleche verte pour decider de l'orientation de votre personnage";
                                    ListDelay[TotalList] = 28f;
                                    ListText[TotalList++] = "Choisissez TERMINER pour finir votre tour de jeu";
                                }
                                break;
                            case 1:
                                InitMovie("Attack", null);
                                if (GameController.CurrentLanguage == 0)
                                {
                                    ListDelay[TotalList] = 4f;
                                    ListText[TotalList++] = "Select ATTACK from the main menu";
                                    ListDelay[TotalList] = 6.20f;
                                    ListText[TotalList++] = "Click once on the grid to select the unit you want to attack";
                                    ListDelay[TotalList] =  10.60f;
                                    ListText[TotalList++] = "Click once more on the grid to validate the unit";
                                    ListDelay[TotalList] = 13;
                                    ListText[TotalList++] = "Select the different attacks you want to use";
                                    ListDelay[TotalList] = 17.7f;
                                    ListText[TotalList++] = "Click the ATTACK button to validate";               
                                    ListDelay[TotalList] = 18.8f;
                                    ListText[TotalList++] = "The character is attacking the selected unit";
                                }
                                if (GameController.CurrentLanguage == 1)
                                {
                                    ListDelay[TotalList] = 4f;
                                    ListText[TotalList++] = "メニューからアタックを選択してください";
                                    ListDelay[TotalList] = 6.20f;
                                    ListText[TotalList++] = "あなたが攻撃したいユニットを選択するために一度ボックスをクリックしてください";
                                    ListDelay[TotalList] = 10.60f;
                                    ListText[TotalList++] = "あなたの選択を決定するためにもう一度クリックしてください";
                                    ListDelay[TotalList] = 13;
                                    ListText[TotalList++] = "使用するアタックを選択してください";
                                    ListDelay[TotalList] = 17.7f;
                                    ListText[TotalList++] = "決定するためにアタックのボタンをクリックしてください";
                                    ListDelay[TotalList] = 18.8f;
                                    ListText[TotalList++] = "あなたのキャラクターは選択したユニットにの攻撃を開始します";
                                }
                                if (GameController.CurrentLanguage == 2)
                                {
                                    ListDelay[TotalList] = 4f;
                                    ListText[TotalList++] = "Choisissez ATTAQUER dans le menu principal";
                                    ListDelay[TotalList] = 6.20f;
                                    ListText[TotalList++] = "Cliquez une fois sur la case pour selectionner l'unité que vous souhaitez attaquer";
                                    ListDelay[TotalList] = 10.60f;
                                    ListText[TotalList++] = "Cliquez une fois de plus pour valider votre choix";
                                    ListDelay[TotalList] = 13;
                                    ListText[TotalList++] = "Choisissez les attaques que vous voulez utiliser";
                                    ListDelay[TotalList] = 17.7f;
                                    ListText[TotalList++] = "Clicquez sur le bouton ATTAQUE pour valider";
                                    ListDelay[TotalList] = 18.8f;
                                    ListText[TotalList++] = "Votre personnage lance son attaque sur l'unité choisie";
                                }
                                break;
                            case 2:
                                InitMovie("Combo", null);
                                if (GameController.CurrentLanguage == 0)
                                {
                                    ListDelay[TotalList] = 2.20f;
                                    ListText[TotalList++] = "From the ATTACK MENU, select PUNCH + PUNCH + KICK + KICK";
                                    ListDelay[TotalList] = 7.70f;
                                    ListText[TotalList++] = "You can add one extra attack if you have enough AP left";
                                    ListDelay[TotalList] = 9.00f;
                                    ListText[TotalList++] = "Click the ATTACK button to validate";
                                    ListDelay[TotalList] = 10.5f;
                                    ListText[TotalList++] = "The character is attacking the selected unit";
                                }
                                if (GameController.CurrentLanguage == 1)
                                {
                                    ListDelay[TotalList] = 2.20f;
                                    ListText[TotalList++] = "アタックのメニューからパンチ +パンチ +キック +キックを選択してください";
                                    ListDelay[TotalList] = 7.70f;
                                    ListText[TotalList++] = "APが十分な場合はアタックを追加することができます";
                                    ListDelay[TotalList] = 9.00f;
                                    ListText[TotalList++] = "確定するためにアタックのボタンをクリックしてください";
                                    ListDelay[TotalList] = 10.5f;
                                    ListText[TotalList++] = "あなたのキャラクターは選択したユニッ攻撃を開始します";
                                }
                                if (GameController.CurrentLanguage == 2)
                                {
                                    ListDelay[TotalList] = 2.20f;
                                    ListText[TotalList++] = "Dans le menu ATTAQUE, choisissez PUNCH + PUNCH + KICK + KICK";
                                    ListDelay[TotalList] = 7.70f;
                                    ListText[TotalList++] = "Vous pouvez ajouter une attaque supplémentaire s'il vous reste assez de AP";
                                    ListDelay[TotalList] = 9.00f;
                                    ListText[TotalList++] = "Clicquez sur le bouton ATTAQUE pour valider";
                                    ListDelay[TotalList] = 10.5f;
                                    ListText[TotalList++] = "Votre personnage lance son attaque sur l'unité choisie";
                                }
                                break;

                            case 3:
                                InitMovie("Item", null);
                                if (GameController.CurrentLanguage == 0)
                                {
                                    ListDelay[TotalList] = 1.70f;
                                    ListText[TotalList++] = "From the ITEMS MENU, select your item";
                                    ListDelay[TotalList] = 3.80f;
                                    ListText[TotalList++] = "Click on the USE button to validate your choice";
                                    ListDelay[TotalList] = 10.50f;
                                    ListText[TotalList++] = "Click on the grid to select the unit you want to use your ITEM on";
                                }
                                if (GameController.CurrentLanguage == 1)
                                {
                                    ListDelay[TotalList] = 1.70f;
                                    ListText[TotalList++] = "インベントリーメニューからあなたのアイテムを選択してください";
                                    ListDelay[TotalList] = 3.80f;
                                    ListText[TotalList++] = "選択した内容を確定するために使用のボタンをクリックしてください";
                                    ListDelay[TotalList] = 10.50f;
                                    ListText[TotalList++] = "このアイテムを使用するユニットを選択するために、マス目をクリックしてください";
                                }
                                if (GameController.CurrentLanguage == 2)
                                {
                                    ListDelay[TotalList] = 1.70f;
                                    ListText[TotalList++] = "Depuis le menu OBJETS, choisissez votre objet";
                                    ListDelay[TotalList] = 3.80f;
                                    ListText[TotalList++] = "Cliquez sur le bouton UTILISER pour valider votre choix";
                                    ListDelay[TotalList] = 10.50f;
                                    ListText[TotalList++] = "Cliquez sur la case pour selectionner l'unité qui utilisera cet objet";
                                }
                                break;

                            case 4:
                                InitMovie("Abreaks", null);
                                if (GameController.CurrentLanguage == 0)
                                {
                                    ListDelay[TotalList] = 1.00f;
                                    ListText[TotalList++] = "Based on the path you have decided, units can be aware of your movement";
                                    ListDelay[TotalList] = 5.00f;
                                    ListText[TotalList++] = "In that event, an ACTION BREAK alert will be displayed along your path";
                                    ListDelay[TotalList] = 10.50f;
                                    ListText[TotalList++] = "Throwing the dices will decide the probability to be intercepted";
                                    ListDelay[TotalList] = 16.80f;
                                    ListText[TotalList++] = "The unit is doing an ACTION BREAK on the main character";
                                }
                                if (GameController.CurrentLanguage == 1)
                                {
                                    ListDelay[TotalList] = 1.00f;
                                    ListText[TotalList++] = "選択した進路によってユニットがあなたの存在が見えて、あなたを停止させることもできます";
                                    ListDelay[TotalList] = 5.00f;
                                    ListText[TotalList++] = "この場合、アクションブレークの警告が表示されます";
                                    ListDelay[TotalList] = 10.50f;
                                    ListText[TotalList++] = "サイコロを投げた結果";
                                    ListDelay[TotalList] = 16.80f;
                                    ListText[TotalList++] = "このユニットはメインキャラクターにアクションブレークします";
                                }
                                if (GameController.CurrentLanguage == 2)
                                {
                                    ListDelay[TotalList] = 1.00f;
                                    ListText[TotalList++] = "Suivant le chemin choisi, les unités peuvent vous voir arriver et vous arreter";
                                    ListDelay[TotalList] = 5.00f;
                                    ListText[TotalList++] = "Dans ce cas, une alerte ACTION BREAK sera visible avec la probabilité d'etre intercepté";
                                    ListDelay[TotalList] = 10.50f;
                                    ListText[TotalList++] = "Un lancement de dés determinera alors le résultat";
                                    ListDelay[TotalList] = 16.80f;
                                    ListText[TotalList++] = "Cette unité procede a une ACTION BREAK sur le personnage princinpal";
                                }
                                break;

                            case 5:
                				// Asks GameController to leave this screen, with a fade speed of 1
                				// in place of the -1 set in Init.
                				GameController.WantExit=true ;
                				GameController.SpeedFade=1f ;
                				Etat = 1000;
                                break;
                        }
                    }
                }
                // Advances to the next row centre.
                posy += 64;
            }
        }
        // Etat 1 holds until the movie reports ready; only then does playback start, the
        // soundtrack go to a pool source and the plane become visible.
        if ((Etat == 1) && (MTexture.isReadyToPlay))
        {
            Etat = 2;
            MTexture.Play();
            if (SoundClip != null)
            {
                // The returned value is kept as the pool index that FreeMovie stops and clears.
                AudioChannel = GameController.PlayExtra2D(SoundClip, 0.4f, 1.0f, 0f);
            }
            GameController.GCO.VideoPlane.SetActive(true);
        }

        if (Etat == 2)
        {
            // Time is counted from the frame playback started, so seconds spent loading in Etat 1
            // do not delay the captions.
            CurrentTime += dt;

            // Each frame the plane covers a fraction dt * 4 of its remaining distance to x = 0, an
            // ease-out that slows as it arrives.
            GameController.GCO.VideoPlane.transform.position = Vector3.Lerp(GameController.GCO.VideoPlane.transform.position, new Vector3(0,0,3), dt * 4f);
            // At 60 frames per second each frame adds 0.5, so the noise offset changes every
            // second frame; at 30 it changes every frame. Subtracting 1 instead of zeroing keeps
            // the remainder.
            cpt += 30f * dt;
            if (cpt >= 1f)
            {
                cpt -= 1f;
                mat.SetVector("_OffsetNoise", new Vector4(Random.Range(0f, 1f), Random.Range(0f, 1f), 0f, 0f));
            }

            // Both the movie ending and a held Escape key move to Etat 3; the Etat 3 branch below
            // then runs in this same call.
            if (!MTexture.isPlaying)
            {
                Etat = 3;
            }
            if (Input.GetKey(KeyCode.Escape))
            {
                Etat = 3;
            }


            // With no captions, as for an unlisted language, this block is skipped.
            if (TotalList > 0)
            {
                // A caption shows from its own delay until the next one's; the last has its end
                // pushed 1000 s past its start, so it stays up unless playback runs that long
                // beyond it.
                float delaypop = ListDelay[CurrentList];
                float delaynext = delaypop + 1000f;
                if (CurrentList < (TotalList - 1)) delaynext = ListDelay[CurrentList + 1];

                // Before the first delay nothing is drawn; from then on the current text and a red
                // band of two mirrored boxes meeting at x = 640 are drawn every frame near y =
                // 600.
                if (CurrentTime >= delaypop)
                {
                    sprite.Insert2DFont32((byte)0, new Vector3(640, 600, 0), new Vector3(0.9f, 1f, 1f), new Color32(255, 255, 255, 255), ListText[CurrentList], FontStyle.Bold, true);
                    Color32[] tabc = new Color32[4];
                    tabc[0] = new Color32(255, 0, 0, 0);
                    tabc[1] = new Color32(255, 0, 0, 200);
                    tabc[2] = new Color32(255, 0, 0, 0);
                    tabc[3] = new Color32(255, 0, 0, 200);
                    sprite.Insert2DBox32(new Vector3(90, 584, 0f), 550, 52, tabc);
                    tabc[0] = new Color32(255, 0, 0, 200);
                    tabc[1] = new Color32(255, 0, 0, 0);
                    tabc[2] = new Color32(255, 0, 0, 200);
                    tabc[3] = new Color32(255, 0, 0, 0);
                    sprite.Insert2DBox32(new Vector3(640, 584, 0f), 550, 52, tabc);
                    // TextSound remembers the last caption announced, so the change sound plays
                    // once per caption rather than every frame.
                    if (CurrentList != TextSound)
                    {
                        GameController.PlayExtra2D(GameController.GCO.Sound_Change, 0.5f, 2f, 0f);
                        TextSound = CurrentList;

                    }
                }

                // CurrentList moves at most one step per frame. With delays 4 and 6.2: at 5 s
                // entry 0 shows; at 6.2 s entry 0 is drawn once more, then the index advances and
                // entry 1 shows from the next frame.
                if (CurrentTime >= delaynext)
                {
                    CurrentList++;
                }
            }

        }

        // The plane eases back toward x = 10 by the same dt * 4 fraction; since it only approaches
        // 10, the switch happens past 9. At 60 frames per second, starting from x = 0, the
        // remaining distance shrinks by 1/15 each frame and drops below 1 after 34 frames, about
        // 0.57 s.
        if (Etat == 3)
        {
            GameController.GCO.VideoPlane.transform.position = Vector3.Lerp(GameController.GCO.VideoPlane.transform.position, new Vector3(10, 0, 3), dt * 4f);
            if (GameController.GCO.VideoPlane.transform.position.x > 9f)
            {
                // Releasing the movie and returning to Etat 0 shows the menu again from the next
                // call, with the previous choice still selected.
                FreeMovie();
                Etat = 0;
            }
        }
    }

    /// <summary>
    /// Undoes Init: lets Escape quit again, destroys the background at once and starts an unload of
    /// unused assets, whose operation is stored in GameController.FreeAsync.
    /// </summary>
    public static void Free()
    {
        GameController.EscapeIsQuit = true;
		GameObject.DestroyImmediate(TutorialBack);
		TutorialBack = null ;
        GameController.FreeAsync = Resources.UnloadUnusedAssets();

    }

}
