/*
 * Runs a two-dice throw cut-scene and decides whether the combined roll meets a target. Init hides
 * the room, spawns the dice table and stores the target. The caller then calls Update every frame,
 * ThrowDices to start the roll, and Free once Update returns true. Update moves Mode from 0
 * (camera orbit) to 1 (camera follows the dice until both DiceScript instances report sleeping) to
 * 2 (dice read, aligned and slid apart, total shown). The dice write their sleeping flags into the
 * shared DiceIsSleeping array, indexed by the id each was given at launch.
 */
using UnityEngine;

public static class DiceBoardScript
{
	public static byte Mode=0; //0:AnimIn, 1:Throw, 2:Idle
    
    static float anglecamera;

    static float delay;
    static Quaternion dice_frozen1,dice_frozen2;
    public static int indexboardunit_from;
    public static int indexboardunit_to;

    static GameObject DiceDizaine=null,DiceUnit=null;
    static GameObject DiceBoard=null;

    public static bool[] DiceIsSleeping = new bool[2];
    static int[] ValueDice=new int[2];

    static string InfoString;
    static float CptF;

    /// <summary>
    /// Ten records of seven floats: a face value followed by two direction vectors in the die's
    /// local space. Readers negate the x and z parts of each vector and use the normalized sum of
    /// the pair as that face's direction.
    /// </summary>
    static float[] facenormals=new float[]{
        9f,0.365301f,0.674326f,0.641748f,0.078474f,0.675032f,0.733604f,
        3f,0.724809f,0.673431f,0.145408f,0.724809f,0.67343f,-0.145408f,
        1f,0.078474f,0.675032f,-0.733603f,0.365301f,0.674326f,-0.641748f,
        7f,-0.675264f,0.676852f,-0.293068f,-0.489197f,0.676407f,-0.550599f,
        5f,-0.489197f,0.676407f,0.550599f,-0.675265f,0.676852f,0.293069f,
        0f,-0.253385f,-0.707449f,0.659782f,-0.183621f,-0.707471f,0.682472f,
        4f,0.555081f,-0.707671f,0.437135f,0.587049999f,-0.707678f,0.393146f,
        6f,0.587049999f,-0.707678f,-0.393146f,0.555081f,-0.707671f,-0.437135f,
        2f,-0.183621f,-0.707471f,-0.682472f,-0.253385f,-0.707449f,-0.659782f,
        8f,-0.705637f,-0.707296f,-0.042535f,-0.705637f,-0.707296f,0.042535f};

    /// <summary>
    /// ValueToBeat is the threshold used by Result; LocalResult is -1 before the dice settle, 1 on
    /// a win and 0 on a loss.
    /// </summary>
    static int ValueToBeat=-1,LocalResult=-1;
    static GameObject TheRoom=null;

    /// <summary>
    /// Places the cut-scene camera for mode m: 0 orbits the origin at a yaw of anglecamera, 1 eases
    /// toward a point above the dice, and 2 eases toward a fixed view close above the origin.
    /// </summary>
    static void MoveCamera(int m,float dt)
    {
        if (m==0)
        {
            Vector3 p=Quaternion.Euler(0,anglecamera,0) * new Vector3(0,21,-31);
            GameController.TheCameraCutScene.transform.position = p;
            GameController.TheCameraCutScene.transform.rotation = Quaternion.LookRotation(Vector3.zero - p);
        }

        if (m==1)
        {
            // Averages both dice with the origin, so the view stays pulled toward the table
            // centre; zeroing y keeps the camera height fixed while the dice bounce.
            Vector3 target=(DiceDizaine.transform.position+DiceUnit.transform.position+Vector3.zero)/3f;
            target.y=0;
            Vector3 p=target+new Vector3(0,21,-21);
            Vector3 cur_p=GameController.TheCameraCutScene.transform.position;
            // A lerp factor of dt*0.5 gives a slow follow: at 60 fps it closes about 0.8% of the
            // gap per frame.
            p=Vector3.Lerp(cur_p,p,dt*0.5f);
            GameController.TheCameraCutScene.transform.position = p;
            GameController.TheCameraCutScene.transform.rotation = Quaternion.LookRotation(target-p);
        }

        if (m==2)
        {
            Vector3 p=Quaternion.Euler(0,0,0) * new Vector3(0,21,-10);
            Vector3 cur_p=GameController.TheCameraCutScene.transform.position;
            p=Vector3.Lerp(cur_p,p,dt*4);
            GameController.TheCameraCutScene.transform.position = p;
            GameController.TheCameraCutScene.transform.rotation = Quaternion.LookRotation(Vector3.zero - p);
        }

    }


   
	/// <summary>
	/// Must run before ThrowDices or Update, because both use the dice objects found here. The dice
	/// start hidden, and the camera starts at orbit angle 0.
	/// </summary>
	public static void Init(int value_to_beat,int indexboardunit_f,int indexboardunit_t,string s)
	{
        GameController.SetCameraCutScene(true,true);

        //Hack
        TheRoom=GameObject.Find("TheRoom");
        TheRoom.SetActive(false);

        DiceBoard = (GameObject)GameObject.Instantiate(Resources.Load("DiceTablePrefab") as GameObject, Vector3.zero, Quaternion.identity);

        DiceDizaine=GameController.GetChild(DiceBoard,"dice-red");
        DiceUnit=GameController.GetChild(DiceBoard,"dice");
        DiceUnit.SetActive(false);
        DiceDizaine.SetActive(false);

        // Clearing the flags matters because DiceScript only ever sets them to true.
        DiceIsSleeping[0]=DiceIsSleeping[1]=false;
        Mode=0;
        anglecamera=0;
        MoveCamera(0,1);
        ValueToBeat=value_to_beat;
        indexboardunit_from=indexboardunit_f;
        indexboardunit_to=indexboardunit_t;
        InfoString=s;
        CptF=0;
        LocalResult=-1;
	}

    /// <summary>
    /// Shows and launches both dice. The unit die gets id 1 and the tens die gets id 0, matching
    /// the ValueDice order used by Result.
    /// </summary>
    public static void ThrowDices()
    {
        DiceUnit.SetActive(true);
        DiceDizaine.SetActive(true);
        DiceUnit.GetComponent<DiceScript>().Launch(1);
        DiceDizaine.GetComponent<DiceScript>().Launch(0);
        Mode=1;
        GameController.PlayExtra2D(GameController.GCO.Sound_Fouit,0.5F,0.7F,0.25F);
    }

    static void DrawDiceShadow(GameObject g)
    {
        //Shadow
        GameController.SpriteEffectCutScene.SetRenderingParametersIndex(0);
        Vector3 p=g.transform.position;
        // The shadow fades with height: y=1 gives the full alpha of 0.4, y=2 gives h=0.5 and alpha
        // 0.2, and a y of 3 or more gives no shadow.
        float h=(p.y-1f)*0.5f;
        if(h<0) h=0;
        if(h>1) h=1;
        h=1f-h;
        // Projects the shadow onto the y=1 plane beneath the die.
        p.y=1;
        GameController.SpriteEffectCutScene.Insert3DSpriteShadow(p,1.6F,0,0.4F*h,0.035F);
    }

    public static void Free()
    {
        // The null check makes repeated calls harmless; the room and the normal camera come back
        // only when a board exists.
        if (DiceBoard!=null)
        {
            GameObject.DestroyImmediate(DiceBoard);
            DiceBoard=null;
            DiceUnit=null;
            DiceDizaine=null;

            TheRoom.SetActive(true);
            TheRoom=null;

            GameController.SetCameraCutScene(false,false);
        }
    }

    /// <summary>
    /// Eases the die toward x on the z=0 line while keeping its height, and turns it toward frozen,
    /// both at a rate of dt*4 per call.
    /// </summary>
    static void MoveDice(GameObject g,Quaternion frozen,float x,float dt)
    {
        Vector3 p=g.transform.position;
        Quaternion q=g.transform.rotation;

        Vector3 target=p;
        target.x=x;
        target.z=0;

        g.transform.position = Vector3.Lerp(p,target,dt*4);
        g.transform.rotation = Quaternion.Lerp(q,frozen,dt*4);
    }

    /// <summary>
    /// Rotates q about the world vertical so that the die's local up axis (odd v) or down axis
    /// (even v), projected flat, points to +z. The result is the pose the die settles into in mode
    /// 2.
    /// </summary>
    static Quaternion AlignFrozen(Quaternion q,int v)
    {
        Vector3 v_source=q * new Vector3(0,1,0);

        if ((v&1)==0)
            v_source=q * new Vector3(0,-1,0);
         
        v_source.y=0;
        v_source.Normalize();
        Vector3 v_target=new Vector3(0,0,1);
        Quaternion qq=Quaternion.FromToRotation(v_source,v_target);
        return qq*q;
    }

    /// <summary>
    /// Debug only: draws the world direction of face n from the die's centre, using the same
    /// direction rule as GetFaceValue.
    /// </summary>
    static void DrawRay(GameObject g,int n)
    {
        Quaternion q0=Quaternion.identity;
        Quaternion q=g.transform.rotation;
        for(int i=0;i<10*7;i+=7)
        {
            if (facenormals[i]==n)
            {
                Vector3 v1=q0 * new Vector3(-facenormals[i+1],facenormals[i+2],-facenormals[i+3]);
                Vector3 v2=q0 * new Vector3(-facenormals[i+4],facenormals[i+5],-facenormals[i+6]);
                v1.Normalize();
                v2.Normalize();
                v1+=v2;
                v1.Normalize();
                v1=q*v1;
                Debug.DrawRay(g.transform.position,v1);
                break;
            }
        }
    }


    /// <summary>
    /// Returns the face whose direction, rotated by q, points most upward. Only positive dot
    /// products with world up count, so 0 is returned if no face points above horizontal.
    /// </summary>
    public static int GetFaceValue(Quaternion q)
    {
        float best_d=0;
        int best_index=0;

        float dotx=Vector3.Dot(new Vector3(1,0,0).normalized,new Vector3(0,1,0).normalized);
        for (int i=0;i<10*7;i+=7)
        {
            Vector3 v1=new Vector3(-facenormals[i+1],facenormals[i+2],-facenormals[i+3]);
            Vector3 v2=new Vector3(-facenormals[i+4],facenormals[i+5],-facenormals[i+6]);
            v1.Normalize();
            v2.Normalize();
            v1+=v2;v1.Normalize();

            v1=q*v1;
            float dy=Vector3.Dot(v1,new Vector3(0,1,0));

            if (dy>best_d)
            {
                best_d=dy;
                best_index=(int)facenormals[i];
            }
        }
        return best_index;
    }

    public static bool Result()
    {
        // Die 0 is the tens digit: faces 7 and 3 give 73, which wins when ValueToBeat is 73 or
        // less.
        int v=ValueDice[0]*10+ValueDice[1];
        if (v>=ValueToBeat)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Draws the overlay and advances the state held in Mode. Returns true only in mode 2, after
    /// the dice have been resting for more than two seconds.
    /// </summary>
    public static bool Update(float dt,SpriteRenderer s)
	{
		bool b=false;

        s.SetRenderingParametersIndex(7);
        // Pulses brightness between 145 and 255, so the byte cast stays in range.
        byte gg=(byte)(200+55*Mathf.Sin(CptF*4));
        // Sprite 77 stays visible before the roll is read and after a loss, and disappears on a
        // win.
        if (LocalResult<1)
        {
            s.Insert2DSprite32(new Vector3(640,550,1),new Vector3(0.75f,0.8f,1),new Color32(gg,gg,gg,255),77);
        }

        
        s.SetRenderingParametersIndex(0);
        s.Insert2DSprite32(new Vector3(0-10,768-98,1),37);

        CptF+=dt;
        // Hides the info text for the first 0.1 s of every 2 s cycle, giving a blink that
        // continues until mode 2.
        if ((CptF%2f>0.1f) && (Mode<2))
            s.Insert2DFont32(0,new Vector3(640f,768-76,1f),new Vector3(0.8f,0.8f,1f),new Color32(255,0,0,240),InfoString,FontStyle.Bold,true);

        if (Mode>=2)
        {
            GameScript.AfficheDigit(s,new Vector3(640+4,400+4,1),ValueDice[0]*10+ValueDice[1],new Vector3(1.5f,1.5f,1),new Color32(0,0,0,200),1);
            GameScript.AfficheDigit(s,new Vector3(640+0,400+0,1),ValueDice[0]*10+ValueDice[1],new Vector3(1.5f,1.5f,1),new Color32(255,200,0,255),1);
        }
        
		if (Mode==0)
		{
            anglecamera-=dt*4;
            MoveCamera(0,dt);
		}
        if (Mode==1)
		{
            MoveCamera(1,dt);
            // Waits until both dice report sleeping. The transition block then runs only once,
            // because Mode leaves 1.
            if ((DiceIsSleeping[0]) && (DiceIsSleeping[1]))
            {
                Mode=2;
                delay=0;

                dice_frozen1=DiceDizaine.transform.rotation;
                dice_frozen2=DiceUnit.transform.rotation;

                ValueDice[0]=GetFaceValue(dice_frozen1);
                ValueDice[1]=GetFaceValue(dice_frozen2);

                dice_frozen1=AlignFrozen(dice_frozen1,ValueDice[0]);
                dice_frozen2=AlignFrozen(dice_frozen2,ValueDice[1]);

                // Making the bodies kinematic stops physics from moving the dice while they are
                // placed by script in mode 2.
                DiceUnit.GetComponent<DiceScript>().SetKinetic();
                DiceDizaine.GetComponent<DiceScript>().SetKinetic();

                InfoString=(ValueDice[0]*10+ValueDice[1]).ToString();


                if (Result())
                {
                    LocalResult=1;
                    GameScript.InfoWindow[0].SetActiveCharacterIndex(-1,0,430f);
                    GameScript.InfoWindow[1].SetActiveCharacterIndex(-1,1,430f);
                    GameController.PlayExtra2D(GameController.GCO.Sound_Break,1,0.7F,0);
                }
                else
                {
                    LocalResult=0;
                    GameController.PlayExtra2D(GameController.GCO.Sound_Bad,1,0.7F,0);
                }

            }
        }
       
        if (Mode==2)
        {
            MoveCamera(2,dt);
            // The tens die goes left and the unit die right, so the pair reads as the two-digit
            // total.
            MoveDice(DiceDizaine,dice_frozen1,-1,dt);
            MoveDice(DiceUnit,dice_frozen2,1,dt);
            delay+=dt;
            if (delay>2f)
            {
                b=true;
            }
         }

        if (Mode>0)
        {
            DrawDiceShadow(DiceUnit);
            DrawDiceShadow(DiceDizaine);
        }

		return b;
    }
    

}
