/*
 * Queues asynchronous Resources loads for battle assets and, once each one finishes, hands the
 * loaded asset to the game system that asked for it. Each request method fills the next entry of a
 * fixed array of 32 slots with a type, its parameters and a ResourceRequest, then advances
 * TotalAsyncSlot. Run is polled repeatedly: it scans the used slots, dispatches each finished one
 * by its type and clears its requests. Reset and Free both clear every slot and empty the queue.
 */
using UnityEngine;

public static class AsyncReqScript
{
	public enum AsyncType
	{
		AddItem,
		AddCharacter,
		AddVoice,
		LoadItem,
		LoadAttackMotion,
		LoadSuperAttackSkyBox,
		LoadStatus
	}
	
	/// <summary>
	/// One queued load. Only the fields its type needs are written; the others keep whatever an
	/// earlier use of the same entry left. A null Request marks the slot as handled or free.
	/// </summary>
	public struct AsyncSlot
	{
		// Info for when all resources are done loading
		public AsyncType type;
		public int xCase;
		public int zCase;
		public int Orientation;
		public ItemDataScript.ItemID idItem;
		public int mode_arrive;
		public int Nb;
		public CharacterDataScript.CharacterID idChar;
		public ResourceRequest Request;
		public ResourceRequest Request2;
		public string PrefabName;
	}
	
	private static AsyncSlot[] AllAsyncSlots = new AsyncSlot[32];
	/// <summary>
	/// Count of slots in use, counted from the start of the array. It grows by one per request and
	/// shrinks by at most one per Run call, so finished slots in the middle stay in place as
	/// cleared holes.
	/// </summary>
	public static int TotalAsyncSlot = 0;

	
	// Reset will destroy all current slots
	public static void Reset()
	{
		for (int i = 0; i < AllAsyncSlots.Length; ++i)
		{
			AllAsyncSlots[i].Request = null;
			AllAsyncSlots[i].Request2 = null;
		}
		TotalAsyncSlot = 0;
	}
	
	public static void Free()
	{
		for (int i = 0; i < AllAsyncSlots.Length; ++i)
		{
			AllAsyncSlots[i].Request = null;
			AllAsyncSlots[i].Request2 = null;
		}
		TotalAsyncSlot = 0;
	}
	
	public static void AddItemToBattle(ItemDataScript.ItemID id, int nb, int xcase, int zcase, int orientation, int mode_arrive)
	{
		// When all 32 slots are used, the request is dropped without notice: nothing is loaded and
		// no callback runs for it.
		if (TotalAsyncSlot == AllAsyncSlots.Length)
		{
			// This should never happen
			return;
		}
		
		AllAsyncSlots[TotalAsyncSlot].type = AsyncType.AddItem;
		
		// Store the info
		AllAsyncSlots[TotalAsyncSlot].xCase = xcase;
		AllAsyncSlots[TotalAsyncSlot].zCase = zcase;
		AllAsyncSlots[TotalAsyncSlot].idItem = id;
		AllAsyncSlots[TotalAsyncSlot].Orientation = orientation;
		AllAsyncSlots[TotalAsyncSlot].Nb = nb;
		AllAsyncSlots[TotalAsyncSlot].mode_arrive = mode_arrive;

		// LoadAsync the prefab
		string PrefabName = ItemDataScript.GetPrefabName(id);
		// Position, count, orientation and arrival mode are kept so that Run can pass them to
		// GameScript.AddItemToBattle together with the finished request.
		AllAsyncSlots[TotalAsyncSlot].Request = Resources.LoadAsync(PrefabName);
		AllAsyncSlots[TotalAsyncSlot].PrefabName = PrefabName;
		TotalAsyncSlot++;
	}
	
	public static void LoadItem()
	{
		if (TotalAsyncSlot == AllAsyncSlots.Length)
		{
			// This should never happen
			return;
		}
		
		AllAsyncSlots[TotalAsyncSlot].type = AsyncType.LoadItem;
		
		// Store the info
		AllAsyncSlots[TotalAsyncSlot].idItem = ItemBuilderScript.TheID;
		// Item id and count are copied from ItemBuilderScript now, but the receiving unit is read
		// from ItemBuilderScript.IndexBoardUnit_from only when Run processes the slot.
		AllAsyncSlots[TotalAsyncSlot].Nb = ItemBuilderScript.Current_ItemCarryNb;

		// LoadAsync the prefab
		string PrefabName = ItemDataScript.GetPrefabName(ItemBuilderScript.TheID);
		AllAsyncSlots[TotalAsyncSlot].Request = Resources.LoadAsync(PrefabName);
		AllAsyncSlots[TotalAsyncSlot].PrefabName = PrefabName;
		TotalAsyncSlot++;
	}
	
	public static void AddVoice(int chapter, int voicenumber)
	{
		if (TotalAsyncSlot == AllAsyncSlots.Length)
		{
			// This should never happen
			return;
		}
		AllAsyncSlots[TotalAsyncSlot].type = AsyncType.AddVoice;

		// LoadAsync the prefab
		string VoiceName = "chapter" + chapter.ToString() + "/chapter" + chapter.ToString() + "-" + voicenumber.ToString();
		// For chapter 3 and voice 12 the path is "chapter3/chapter3-12"; Run hands the finished
		// asset to DialogScript as an AudioClip.
		AllAsyncSlots[TotalAsyncSlot].Request = Resources.LoadAsync(VoiceName);
		AllAsyncSlots[TotalAsyncSlot].PrefabName = VoiceName;
		TotalAsyncSlot++;
	}
	
	public static void LoadAttackMotion(int n)
	{
		if (TotalAsyncSlot == AllAsyncSlots.Length)
		{
			// This should never happen
			return;
		}
		AllAsyncSlots[TotalAsyncSlot].type = AsyncType.LoadAttackMotion;
		
		// n indexes AttackDataScript.Attacks directly, and the MotionFile of that attack is the
		// resource path.
		string MotionName = AttackDataScript.Attacks[n].MotionFile;
		AllAsyncSlots[TotalAsyncSlot].Request = Resources.LoadAsync(MotionName);
		AllAsyncSlots[TotalAsyncSlot].PrefabName = MotionName;
		TotalAsyncSlot++;
	}
	public static void LoadSuperAttackSkyBox(string prefabname)
	{
		if (TotalAsyncSlot == AllAsyncSlots.Length)
		{
			// This should never happen
			return;
		}
		AllAsyncSlots[TotalAsyncSlot].type = AsyncType.LoadSuperAttackSkyBox;
		
		AllAsyncSlots[TotalAsyncSlot].Request = Resources.LoadAsync(prefabname);
		AllAsyncSlots[TotalAsyncSlot].PrefabName = prefabname;
		TotalAsyncSlot++;
	}
	public static void LoadStatus()
	{
		if (TotalAsyncSlot == AllAsyncSlots.Length)
		{
			// This should never happen
			return;
		}
		AllAsyncSlots[TotalAsyncSlot].type = AsyncType.LoadStatus;
		
		AllAsyncSlots[TotalAsyncSlot].Request = Resources.LoadAsync("StatusScene");
		TotalAsyncSlot++;
	}

	
	public static void Run()
	{
		// This early return also guarantees that TotalAsyncSlot is at least 1 for the last-slot
		// check at the end.
		if (TotalAsyncSlot == 0) return;
		
		// Iterator of the slots
		int iter;
		
		// check every slot that is still waiting
		for (iter = 0; iter < TotalAsyncSlot; ++iter)
		{
			if (AllAsyncSlots[iter].Request != null)
			{
				bool Ready = true;
				if (!AllAsyncSlots[iter].Request.isDone)
				{
					Ready = false;
				}
				// A second request, when one is set, must also be done before the slot counts as
				// ready.
				if (AllAsyncSlots[iter].Request2 != null)
				{
					if (!AllAsyncSlots[iter].Request2.isDone)
					{
						Ready = false;
					}
				}
				
				if (Ready)
				{
					// it is ready, process it
					switch(AllAsyncSlots[iter].type)
					{
						
						///// ADD ITEM /////////////////////////////
					case AsyncType.AddItem:
						// Add the asset to the battle
						GameScript.AddItemToBattle(AllAsyncSlots[iter].idItem, AllAsyncSlots[iter].Nb,
							AllAsyncSlots[iter].xCase, AllAsyncSlots[iter].zCase, AllAsyncSlots[iter].Orientation, true,
							AllAsyncSlots[iter].Request, AllAsyncSlots[iter].mode_arrive);	
						break;
						
						///// LOAD ITEM /////////////////////////////
					case AsyncType.LoadItem:
						// Give the asset to the character
						int bi = ItemBuilderScript.IndexBoardUnit_from;
						// Requires the unit at that board index to have a 3D character that
						// carries a CharacterGameScript.
						GameObject gc3d = GameScript.BoardUnit[bi].GameChara3D;
						CharacterGameScript cgs = gc3d.GetComponent<CharacterGameScript>();
						cgs.ItemSetTheReq(AllAsyncSlots[iter].Request);
						break;
						
						///// ADD CHARACTER /////////////////////////////
					case AsyncType.AddCharacter:
						// Nothing is done for this type apart from clearing the slot below.
						break;
						
						///// ADD VOICE /////////////////////////////
					case AsyncType.AddVoice:
						DialogScript.VoiceLoaded(AllAsyncSlots[iter].Request.asset as AudioClip);
						break;
						
						///// LOAD ATTACK MOTION /////////////////////////////
					case AsyncType.LoadAttackMotion:
						// Send message about loading done, Send message for the loading of the weapon
						PHASE_play_attack.SetTheReq(AllAsyncSlots[iter].Request);
						break;
						
						///// LOAD SUPER ATTACK SKYBOX /////////////////////////////
					case AsyncType.LoadSuperAttackSkyBox:
						// Object.Instantiate gives the cut-scene camera its own copy of the loaded
						// material; the flag then tells PHASE_play_attack that the skybox is in
						// place.
						Material Mat = Object.Instantiate(AllAsyncSlots[iter].Request.asset as Material) as Material;
						Skybox sb = GameController.TheCameraCutScene.GetComponent<Skybox>();
						sb.material = Mat;
						PHASE_play_attack.SuperAttackSkyBoxLoaded = true;
						break;
						
						///// LOAD STATUS /////////////////////////////
					case AsyncType.LoadStatus:
						// Instantiate the status scene, hidden
						PHASE_status.StatusScene = Object.Instantiate(AllAsyncSlots[iter].Request.asset as GameObject, new Vector3(0,-1.5f,4f), Quaternion.Euler(0,90,0)) as GameObject;
						PHASE_status.StatusScene.SetActive(false);
						break;
						
					}
					// Clean slot
					AllAsyncSlots[iter].Request = null;
					AllAsyncSlots[iter].Request2 = null;
				}
			}
			
		}
		
		// Update the number of useful slots
		if (AllAsyncSlots[TotalAsyncSlot-1].Request == null)
		{
			// Only the last used slot is trimmed, and only one per call. With three slots, if slot
			// 2 finishes first the count drops to 2. If slot 0 finishes first, it stays a cleared
			// hole until the slots after it have been trimmed.
			TotalAsyncSlot--;
		}
	}
}
