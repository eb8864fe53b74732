using UnityEngine;

/// <summary>
/// A rat of the room, kept in a pool of three. Taken from the pool, it stays where it is put and
/// does nothing.
/// </summary>
public class RatScript : MonoBehaviour
{
	public void GoNothing()
	{
		// At rest: no move, no sound, until the pool takes it back.
	}
}
