/*
 * Animates a character's blinks, mouth and gaze using an Animator and the skinned meshes under it.
 * Awake finds blend shapes whose names contain fixed substrings, counting them in one pass to size
 * an array and filling it in a second. Each shape is tagged as blink (0), mouth open (1) or mouth
 * narrow (2). Update runs a timed blink cycle and a mouth open/close pulse and writes weights
 * through ApplyBlendShape. OnAnimatorIK clamps and applies the look-at weight that Update ramps at
 * the speed set by SetLookTarget.
 */
using UnityEngine;

public class CharacterDialogScript : MonoBehaviour
{
    struct BlenshapeItem
    {
        public int indexmesh;
        public int indexblenshape;
        public int action;
    }
    private Animator anim;
    Vector3 viewTarget=Vector3.zero;
    private float viewTargetWeight = 0;
    private float viewTargetSpeed;

    private SkinnedMeshRenderer[] AllSkinnedRenderer;
    private BlenshapeItem[] AllBlendShapeItem;
   
    private float DelayBlink;
    private float DirectionBlink;
    private float BlinkW;

    private float MouthW;
    private float MouthAperture;
    private float MouthDirection;
    private int MouthCpt;
    private float MouthNarrow;

    /// <summary>
    /// Uses the same substring test as RegisterBlendShape, so Awake's count matches the number of
    /// slots the second pass fills.
    /// </summary>
    int GetNbBlendShape(Mesh m, string name)
    {
        int nb = 0;
        for (int i = 0; i < m.blendShapeCount; i++)
        {
            string blendShapeName = m.GetBlendShapeName(i);
            if (blendShapeName.Contains(name))
            {
                nb++;
            }
            

        }
        return nb;
    }
    /// <summary>
    /// Writes matches starting at slot index and returns the next free slot, so calls can be
    /// chained across meshes and names.
    /// </summary>
    int RegisterBlendShape(int index,Mesh m, int indexmesh, string name, int action)
    {
        for (int blendShapeIndex = 0; blendShapeIndex < m.blendShapeCount; blendShapeIndex++)
        {
            string blendShapeName = m.GetBlendShapeName(blendShapeIndex);
            if (blendShapeName.Contains(name))
            {
                AllBlendShapeItem[index].action = action;
                AllBlendShapeItem[index].indexmesh = indexmesh;
                AllBlendShapeItem[index].indexblenshape = blendShapeIndex;
                index++;
            }
        }
        return index;
    }
    void Awake()
    {
        anim = GetComponent<Animator>();
        AllSkinnedRenderer = GetComponentsInChildren<SkinnedMeshRenderer>();

        int nb =0;
        for (int i = 0; i < AllSkinnedRenderer.Length; i++)
        {
            nb += GetNbBlendShape(AllSkinnedRenderer[i].sharedMesh,"Blink_Left");
            nb += GetNbBlendShape(AllSkinnedRenderer[i].sharedMesh, "Blink_Right");
            nb += GetNbBlendShape(AllSkinnedRenderer[i].sharedMesh, "MouthOpen");
            nb += GetNbBlendShape(AllSkinnedRenderer[i].sharedMesh, "MouthNarrow_Left");
            nb += GetNbBlendShape(AllSkinnedRenderer[i].sharedMesh, "MouthNarrow_Right");
        }
        // With no matching shapes the array stays null, and Update then skips all blink and mouth
        // work.
        if (nb > 0)
        {
            AllBlendShapeItem = new BlenshapeItem[nb];
            nb = 0;
            for (int i = 0; i < AllSkinnedRenderer.Length; i++)
            {
                nb = RegisterBlendShape(nb, AllSkinnedRenderer[i].sharedMesh, i, "Blink_Left", 0);
                nb = RegisterBlendShape(nb, AllSkinnedRenderer[i].sharedMesh, i, "Blink_Right", 0);
                nb = RegisterBlendShape(nb, AllSkinnedRenderer[i].sharedMesh, i, "MouthOpen", 1);
                nb = RegisterBlendShape(nb, AllSkinnedRenderer[i].sharedMesh, i, "MouthNarrow_Left", 2);
                nb = RegisterBlendShape(nb, AllSkinnedRenderer[i].sharedMesh, i, "MouthNarrow_Right", 2);
            }

        }
        else
        {
            AllBlendShapeItem = null;
        }

        DirectionBlink = 0;
        BlinkW = 0;
        // The first blink comes 1 to 2 seconds after Awake.
        DelayBlink = Random.Range(1f, 2f);


        MouthW = 0;
        MouthAperture = 0;
        MouthDirection = 0;
        MouthCpt = 0;
        MouthNarrow = 0;
    }

  
    void OnAnimatorIK(int layerIndex)
    {
        // Runs only while the weight is ramping or above zero. The weight is clamped to 0..1 here,
        // not in Update. For example, speed 2 takes the weight from 0 to 1 in 0.5 s.
        if (Mathf.Abs(viewTargetSpeed)> 0 || viewTargetWeight>0)
        {
            if (viewTargetSpeed > 0 && viewTargetWeight >= 1)
            {
                viewTargetSpeed = 0;
                viewTargetWeight = 1;
            }
            if (viewTargetSpeed < 0 && viewTargetWeight <= 0)
            {
                viewTargetSpeed = 0;
                viewTargetWeight = 0;
            }

            anim.SetLookAtPosition(viewTarget);
            anim.SetLookAtWeight(viewTargetWeight);
        }

    }
    /// <summary>
    /// A positive speed fades the gaze in toward t. A negative speed fades it out and keeps the
    /// last target. Zero freezes the current weight.
    /// </summary>
    public void SetLookTarget(float speed,Vector3 t)
    {
        viewTargetSpeed = speed;
        if (speed > 0)
        {
            viewTarget = t;
        }
    }
    public void GoAnimation(string str)
    {
        anim.SetTrigger("Go"+str);
    }
    /// <summary>
    /// Every fifth call starts a new mouth pulse, and other calls only count. v is capped at 1 from
    /// above. For example, v = 0.5 gives an aperture of 5..15 and a narrow value of 0..50.
    /// </summary>
    public void OpenMouth(float v)
    {
        MouthCpt++;
        if(MouthCpt>4)
        {
            if (v > 1)
            {
                v=1;
            }
            MouthAperture = Random.RandomRange(10*v, 30*v);
            MouthDirection = 100;
            MouthCpt = 0;
            MouthNarrow = Random.RandomRange(0, 100 * v);
        }

    }
    /// <summary>
    /// Gives the same weight to every registered shape with this action across all meshes. Callers
    /// must ensure the array is not null.
    /// </summary>
    void ApplyBlendShape(int action, float  w)
    {
        for (int i = 0; i < AllBlendShapeItem.Length; i++)
        {
            if (AllBlendShapeItem[i].action == action)
            {
                AllSkinnedRenderer[AllBlendShapeItem[i].indexmesh].SetBlendShapeWeight(AllBlendShapeItem[i].indexblenshape, w);
            }




        }
    }
    void Update()
    {
        float deltatime = GameController.DeltaTimeFloat;


        // The weight can overshoot 1 or drop below 0 here until OnAnimatorIK clamps it.
        viewTargetWeight += deltatime * viewTargetSpeed;


        if (AllBlendShapeItem != null)
        {


            #region blink
            // While the delay counts down, no blink weight is written, so the last value of 0
            // stays on the meshes.
            if (DelayBlink > 0)
            {
                DelayBlink -= deltatime;
                if (DelayBlink <= 0)
                {
                    DelayBlink = 0;
                    DirectionBlink = 600;
                    BlinkW = 0;
                }
            }
            else
            {
                // At 600 per second the eyes close from 0 to 100 in about 0.17 s and reopen in the
                // same time. The next delay is then 1 to 7 s.
                BlinkW += DirectionBlink * deltatime;
                if (BlinkW >= 100 && DirectionBlink > 0)
                {
                    BlinkW = 100;
                    DirectionBlink = -600;
                }
                if (BlinkW <= 0 && DirectionBlink < 0)
                {
                    BlinkW = 0;
                    DelayBlink = Random.Range(1f, 7f);
                }
                ApplyBlendShape(0, BlinkW);

            }
            #endregion
            #region mouth

            // MouthW rises at 100 per second to MouthAperture, then falls to 0 and stops. An
            // aperture of 20 takes 0.2 s each way. Both branches can run in the same frame the
            // peak is reached.
            if (Mathf.Abs(MouthDirection) > 0)
            {
                if (MouthDirection > 0)
                {

                    MouthW += MouthDirection * deltatime;
                    if (MouthW >= MouthAperture)
                    {
                        MouthW = MouthAperture;
                        MouthDirection = -100;
                    }

                }
                if (MouthDirection < 0)
                {
                    MouthW += MouthDirection * deltatime;
                    if (MouthW <= 0)
                    {
                        MouthW = 0;
                        MouthDirection = 0;
                    }

                }


                ApplyBlendShape(1, MouthW);
                // The narrow weight follows the opening. For example, MouthNarrow 50 and MouthW 20
                // give 50 × 20 × 0.05 = 50.
                ApplyBlendShape(2, MouthNarrow * MouthW * 0.05f);
            }
            #endregion
        }
    }
}
