/*
 * Drives one physics die. It remembers its start position and is thrown from there by Launch with
 * a random downward impulse. It plays a sound on hard impacts, and once its rigidbody sleeps it
 * sets its flag in DiceBoardScript.DiceIsSleeping.
 */
using UnityEngine;

public class DiceScript : MonoBehaviour
{
    Rigidbody rb;
    Vector3 OriginlPos;
    float delay;

    int TheID=-1;

    void OnCollisionEnter(Collision collision)
    {
        // Play a sound if the colliding objects had a big impact.
        if (collision.relativeVelocity.magnitude > 2)
        {
            GameController.PlayExtra3D(transform.position,GameController.GCO.Sound_Cursor,1,0.25F);
        }
    }

    public void Launch(int id)
    {
        TheID=id;
        transform.position=OriginlPos;

        // The direction always leans down and toward negative x; after normalizing, the impulse
        // magnitude is 2.
        Vector3 v=new Vector3(Random.Range(-0.5f,-1f),-1f,Random.Range(-0.2f,0.2f));
        v.Normalize();
        
        rb.AddForce(v*2,ForceMode.Impulse);
    }

	void Awake()
	{
        rb = GetComponent<Rigidbody>();
        OriginlPos=transform.position;
	}


    public void SetKinetic()
    {
        rb.isKinematic = true;
    }

    void Update()
    {
        if (rb.IsSleeping())
        {
            DiceBoardScript.DiceIsSleeping[TheID]=true;
        }
    }

}
