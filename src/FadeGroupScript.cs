/*
 * Hides every descendant of this object while the main camera is horizontally close to the
 * descendants' average position, and shows them again once it moves away. Awake collects the
 * transforms and the fixed center once. Update compares squared ground-plane distance against a
 * scaled threshold, and uses a flag so SetActive runs only when the state flips.
 */
using UnityEngine;

public class FadeGroupScript : MonoBehaviour
{
    Vector3 Center;
    public float SqrDistance = 5.0f;
    bool Enable = true;
    GameObject TheCam;
    Component[] transforms;

    void Awake()
    {
        // The true argument includes inactive children. This matters because Update deactivates
        // them and must find them again to reactivate. The first entry is this object's own
        // Transform, which is why the loops skip index 0.
        transforms = gameObject.GetComponentsInChildren(typeof(Transform), true);

        Center = Vector3.zero;
        float p = 0f;
        int i = 0;
        foreach (Transform t in transforms)
        {
            if (i > 0)
            {
                Center += t.position;
                p += 1f;
            }
            i++;
        }
        // Center is computed only here, so children moved later do not shift the fade point.
        Center /= p;

        TheCam = GameObject.Find("Main Camera");
    }

    void Update()
    {
        if (TheCam == null)
        {
            return;
        }

        Vector3 TheDist = Center - TheCam.transform.position;
        // Dropping Y makes camera height irrelevant, so only the ground-plane distance counts.
        TheDist.y = 0;
        float sqrLength = TheDist.sqrMagnitude;
        // Both sides are squared lengths, so no square root is needed. SqrDistance is itself a
        // squared value.
        if (sqrLength < SqrDistance * GameScript.CameraMultiplierFadeObject)
        {
            // Enable records the current visibility, so the children are toggled once per
            // transition rather than every frame.
            if (Enable)
            {
                Enable = false;
                int i = 0;
                foreach (Transform t in transforms)
                {
                    if (i > 0)
                    {
                        t.gameObject.SetActive(false);
                    }
                    i++;
                }
            }
        }
        else
        {
            if (!Enable)
            {
                Enable = true;
                int i = 0;
                foreach (Transform t in transforms)
                {
                    if (i > 0)
                    {
                        t.gameObject.SetActive(true);
                    }
                    i++;
                }
            }
        }
    }
}
