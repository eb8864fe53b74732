using UnityEngine;
using System;
using System.Collections;
using DestMath;

// Managing macro music engine

public static class MusicManagerScript
{
	// One block, from mood source to mood dest
	public struct MusicBlock
	{
		// Mood of the music
		public Mood TheMoodSource;
		public Mood TheMoodDest;
		// Transition ?
		public bool IsTransition;
		// Music Clip
		public AudioClip Clip;
		// Length of the clip
		public float LengthTime;
		// Volume ratio of the clip
		public float Volume;
	}


	// Storage of the blocks
	static MusicBlock[] TheMusicBlock=new MusicBlock[64];

	// Total Number of block
	static int TotalMusicBlock=0;


	public enum Mood
	{
		None,
		Title,
		Tension,
		PlayerTurn,
		EnemyTurn,
		TensionFast,
		GameOver,
	};

	// Current mood
	static Mood CurrentMood = Mood.None;

	// Last played block music for not playing 2 times the same
	static int LastBlockIndex = -1;
	
	public enum ChannelStatus
	{
		Idle,

		PlayingBlock,
		QueuePlayingBlock,

		PlayingTransition,
		QueuePlayingTransition,

		FadeOut,

		QueueWaitEndPlayingBlock
	}
	
	
	// Status of one music channel
	public struct MusicChannel
	{
		// Status of the channel
		public ChannelStatus Status;
		// Dsp time to play
		public double StartDSPTime;
		// Dsp time for the end
		public double EndDSPTime;
		// Source Mood if that channel is for transition
		public Mood TheMoodSource;
		// Mood of the channel
		public Mood TheMoodDest;
		// Index of the current block
		public int BlockIndex;

		// FastMode Transition ?
		public bool FastMode;
	}


	// Storage of the channel
	static MusicChannel[] TheMusicChannel;
	
	// Number of channel
	static int NbMusicChannel;


	// Fade Out Speed
	static float FadeOutSpeed = 1.0f;

	// All registration of music blocks

	// Register single block
	static void RegisterBlock(Mood m, AudioClip a, float time, float volume)
	{
		// A plain block has the same source and destination mood, which is what
		// GetListOfBlock(CurrentMood, CurrentMood, false) matches.
		TheMusicBlock[TotalMusicBlock].TheMoodSource=TheMusicBlock[TotalMusicBlock].TheMoodDest=m;
		TheMusicBlock[TotalMusicBlock].IsTransition=false;
		TheMusicBlock[TotalMusicBlock].Clip=a;
		TheMusicBlock[TotalMusicBlock].LengthTime=time;
		TheMusicBlock[TotalMusicBlock].Volume=volume;
		// No bounds check: registering more than 64 blocks overruns TheMusicBlock.
		TotalMusicBlock++;
	}
	
	// Register transition block
	static void RegisterTransition(Mood ms, Mood md, AudioClip a, float time, float volume)
	{
		TheMusicBlock[TotalMusicBlock].TheMoodSource=ms;
		TheMusicBlock[TotalMusicBlock].TheMoodDest=md;
		TheMusicBlock[TotalMusicBlock].IsTransition=true;
		TheMusicBlock[TotalMusicBlock].Clip=a;
		TheMusicBlock[TotalMusicBlock].LengthTime=time;
		TheMusicBlock[TotalMusicBlock].Volume=volume;
		TotalMusicBlock++;
	}


	public static void Init()
	{
		// No Block
		TotalMusicBlock=0;

		// LengthTime is the clip length minus 2 seconds, so the next block is scheduled to start 2
		// seconds before this clip ends and the two overlap. A 30 s clip gives LengthTime 28.
		RegisterBlock(Mood.Title, GameController.GCO.Z01block, GameController.GCO.Z01block.length-2.0f, 0.8f);
		RegisterBlock(Mood.Tension, GameController.GCO.Y01block, GameController.GCO.Y01block.length-2.0f, 0.8f);
		RegisterBlock(Mood.TensionFast, GameController.GCO.Y02block, GameController.GCO.Y02block.length-2.0f, 0.8f);
		RegisterBlock(Mood.PlayerTurn, GameController.GCO.P01block, GameController.GCO.P01block.length-2.0f, 0.8f);
		RegisterBlock(Mood.EnemyTurn, GameController.GCO.E01block, GameController.GCO.E01block.length-2.0f, 0.8f);
		RegisterBlock(Mood.GameOver, GameController.GCO.GameOverblock, GameController.GCO.GameOverblock.length-2.0f, 0.7f);

		// No Current mood
		CurrentMood = Mood.None;

		// One channel per music AudioSource; channel i always drives AudioSourceMusic[i].
		NbMusicChannel = GameController.AudioSourceMusic.Length;
		TheMusicChannel=new MusicChannel[NbMusicChannel];
		// DebugChannel must be sized with the channels because Manage compares it entry by entry.
		DebugChannel=new ChannelStatus[NbMusicChannel];

		for(int i=0; i<NbMusicChannel; i++)
		{
			TheMusicChannel[i].Status=ChannelStatus.Idle;
			DebugChannel[i]=ChannelStatus.Idle;
		}


		// Reset so the first block picked after Init is not excluded.
		LastBlockIndex=-1;
		FadeOutSpeed = 1.0f;
	}

	static bool HasQueuePlayingBlockMood(Mood m)
	{
		for(int i=0; i<NbMusicChannel; i++)
		{
			if(TheMusicChannel[i].Status==ChannelStatus.QueuePlayingBlock && TheMusicChannel[i].TheMoodDest==m)
			{
				return true;
			}
		}

		return false;
	}

	static bool HasPlayingBlockMood(Mood m)
	{
		for(int i=0; i<NbMusicChannel; i++)
		{
			if(TheMusicChannel[i].Status==ChannelStatus.PlayingBlock && TheMusicChannel[i].TheMoodDest==m)
			{
				return true;
			}
		}
		
		return false;
	}

	static bool HasTransitionPlayingMood(Mood m)
	{
		for(int i=0; i<NbMusicChannel; i++)
		{
			
			if(TheMusicChannel[i].Status==ChannelStatus.PlayingTransition && TheMusicChannel[i].TheMoodDest==m)
			{
				return true;
			}
		}
		
		return false;
	}

	static bool HasQueueTransitionPlayingMood(Mood m)
	{
		for(int i=0; i<NbMusicChannel; i++)
		{
			if(TheMusicChannel[i].Status==ChannelStatus.QueuePlayingTransition && TheMusicChannel[i].TheMoodDest==m)
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Returns the indices of matching blocks in registration order, or null when none match, never
	/// an empty array. Two passes: count first, then fill an exactly sized array.
	/// </summary>
	static int[] GetListOfBlock(Mood ms, Mood md, bool istransition)
	{
		int n=0;

		for(int i=0; i<TotalMusicBlock; i++)
		{
			if(TheMusicBlock[i].IsTransition==istransition)
			{

				if(TheMusicBlock[i].TheMoodSource==ms && TheMusicBlock[i].TheMoodDest==md)
				{
					n++;
				}
			}
		}

		if(n==0) return null;
		
		int[] list=new int[n];
		n=0;

		for(int i=0; i<TotalMusicBlock; i++)
		{
			if(TheMusicBlock[i].IsTransition==istransition)
			{
			
				if(TheMusicBlock[i].TheMoodSource==ms && TheMusicBlock[i].TheMoodDest==md)
				{
					list[n]=i;
					n++;
				}
			}
		}

		return list;
	}
	
	static int GetIdleChannel()
	{
		for(int i=0; i<NbMusicChannel; i++)
		{
			if(TheMusicChannel[i].Status==ChannelStatus.Idle)
			{
				return i;
			}
		}

		return -1;
	}

	// Ready a block for next mood music same as last mood
	static void QueueSameMoodBlock(double starttime)
	{
		// We on the same current mood
		int[] TheList=GetListOfBlock(CurrentMood, CurrentMood, false);

		// GetListOfBlock returns null rather than an empty array, so this reads Length on null
		// when the current mood has no plain block, including Mood.None.
		int len=TheList.Length;
		if(len==0) return;

		int besti=0;


		if(len==1)
		{
			besti=TheList[0];
		}
		else
		{
			// Avoid playing the same block
			besti=UnityEngine.Random.Range(0, len);
			while(TheList[besti]==LastBlockIndex)
			{
				besti++;
				besti%=len;
			}
			besti=TheList[besti];
		}

		// Recorded even if no channel is free below, so the pick still counts as played.
		LastBlockIndex=besti;

		// Get idle channel
		int ch=GetIdleChannel();
		// With every channel busy the follow-up block is simply dropped.
		if(ch<0) return;

		GameController.AudioSourceMusic[ch].Stop();
		GameController.AudioSourceMusic[ch].clip=TheMusicBlock[besti].Clip;
		GameController.AudioSourceMusic[ch].loop=false;
		// Block volume is scaled by the player's music option; FadeOut later lowers this value
		// directly.
		GameController.AudioSourceMusic[ch].volume=GameController.DataOption.MusicVolume*TheMusicBlock[besti].Volume;
		// Scheduled on the DSP clock so the start is sample-accurate and not tied to the frame
		// rate.
		GameController.AudioSourceMusic[ch].PlayScheduled(starttime);
		
		TheMusicChannel[ch].BlockIndex=besti;
		TheMusicChannel[ch].EndDSPTime=starttime+TheMusicBlock[besti].LengthTime;
		TheMusicChannel[ch].StartDSPTime=starttime;
		TheMusicChannel[ch].TheMoodDest=CurrentMood;
		TheMusicChannel[ch].TheMoodSource=CurrentMood;
		// Manage promotes it to PlayingBlock once dspTime reaches StartDSPTime.
		TheMusicChannel[ch].Status=ChannelStatus.QueuePlayingBlock;
	}

	// Change mood
	public static void ChangeMood(Mood m, bool immediatemode)
	{
		// Stop all queue transition except the destination
		for(int i=0; i<NbMusicChannel; i++)
		{
			// Only pending transitions to another mood are cancelled; those already playing keep
			// running and are faded by Manage.
			if(TheMusicChannel[i].Status==ChannelStatus.QueuePlayingTransition && TheMusicChannel[i].TheMoodDest!=m)
			{
				TheMusicChannel[i].Status=ChannelStatus.Idle;
				GameController.AudioSourceMusic[i].Stop();
			}
		}

		// Queue transition to the mood already there
		if(HasQueueTransitionPlayingMood(m))
		{
			return;
		}

		// Have transition to go to mood
		if(HasTransitionPlayingMood(m))
		{
			return;
		}

		// Have block playing with this mood ?
		if(HasPlayingBlockMood(m))
		{
			// Set the current mood because we on a good mood (from transition), but we will set it back to the same
			CurrentMood=m;

			return;
		}


		if(CurrentMood==m)
		{
			// Old mood is the same
			return;
		}


		// Established silence
		if(m==Mood.None)
		{
			CurrentMood=m;
			return;
		}

		
		// We have to transition, get a list of block

		int[] TheList=GetListOfBlock(CurrentMood, m, true);

		// Get an channel
		int ch=GetIdleChannel();
		if(ch<0)
		{
			return;
		}

		// The channel is reserved even if no transition clip exists, so the mood change still
		// happens via the BlockIndex of -1 path in Manage.
		TheMusicChannel[ch].Status=ChannelStatus.QueuePlayingTransition;
		TheMusicChannel[ch].TheMoodSource=CurrentMood;
		TheMusicChannel[ch].TheMoodDest=m;



		TheMusicChannel[ch].FastMode=immediatemode;

		if(TheList!=null)
		{
			int len=TheList.Length;


			if(!immediatemode)
			{
				// Normal changes start about 2 seconds ahead; immediate mode starts at the current
				// DSP time.
				TheMusicChannel[ch].StartDSPTime=MusicPlayerTools.BestTimeForTransition(AudioSettings.dspTime, 2.0);
			}
			else
			{
				TheMusicChannel[ch].StartDSPTime=MusicPlayerTools.BestTimeForTransition(AudioSettings.dspTime, 0.0);
			}

			int besti=UnityEngine.Random.Range(0, len);
			besti=TheList[besti];

			GameController.AudioSourceMusic[ch].Stop();
			GameController.AudioSourceMusic[ch].clip=TheMusicBlock[besti].Clip;
			GameController.AudioSourceMusic[ch].loop=false;
			GameController.AudioSourceMusic[ch].volume=GameController.DataOption.MusicVolume*TheMusicBlock[besti].Volume;
			GameController.AudioSourceMusic[ch].PlayScheduled(TheMusicChannel[ch].StartDSPTime);
			

			TheMusicChannel[ch].BlockIndex=besti;
			TheMusicChannel[ch].EndDSPTime=TheMusicChannel[ch].StartDSPTime+TheMusicBlock[besti].LengthTime;
		}
		else
		{
			// Nothing...
			TheMusicChannel[ch].BlockIndex=-1;
			TheMusicChannel[ch].StartDSPTime=MusicPlayerTools.BestTimeForTransition(AudioSettings.dspTime, 0.0);
		}
	}




	// Debug
	static ChannelStatus[] DebugChannel;
	
	
	static float Cpt=0.0f;
	

	// Managing in update music
	public static void Manage()
	{

		// Time

		double dspNow=AudioSettings.dspTime;



		// Frame time drives fades, while dspTime drives scheduling.
		float DeltaTime=Time.deltaTime;
		Cpt+=DeltaTime;


		// Debug
		bool qdebug=true;
		// Cpt is reset whenever any channel changes status, so it measures time since the last
		// status change.
		for(int i=0; i<NbMusicChannel; i++)
		{
			if(DebugChannel[i]!=TheMusicChannel[i].Status)
			{
				DebugChannel[i]=TheMusicChannel[i].Status;
				qdebug=false;
			}
		}

		if(!qdebug)
		{
			Cpt=0.0f;
		}

		

		for(int c=0; c<NbMusicChannel; c++)
		{
			switch(TheMusicChannel[c].Status)
			{
				case ChannelStatus.Idle:
				{
				}
				break;

				case ChannelStatus.PlayingBlock:
				{
					// Is Dsp times end ?
					if(dspNow>TheMusicChannel[c].EndDSPTime+2.0)
					{
						// We have stop music to ended too much, pass to idle mode
						TheMusicChannel[c].Status=ChannelStatus.Idle;
					}
					else
					{
						if(CurrentMood==TheMusicChannel[c].TheMoodDest)
						{
							// Test if we waiting for the end of music of this block
							if(dspNow>=TheMusicChannel[c].EndDSPTime-2.0)
							{
								// If this mood is current than get another block for a seamless transition
								if(!HasQueuePlayingBlockMood(CurrentMood))
								{
									// Ok we have to queue the next block music
									QueueSameMoodBlock(TheMusicChannel[c].EndDSPTime);
									TheMusicChannel[c].Status=ChannelStatus.QueueWaitEndPlayingBlock;
								}
							}
						}
						else
						{
							// We have no the same mood

							// Do we have a transition of a music have to fade out ?
							if(HasTransitionPlayingMood(CurrentMood) || CurrentMood==Mood.None || HasPlayingBlockMood(CurrentMood))
							{
								// We have to fade out
								TheMusicChannel[c].Status=ChannelStatus.FadeOut;
							}
						}
					}
					
				}
				break;

				case ChannelStatus.PlayingTransition:
				{
					// Test end time

					if(CurrentMood==Mood.None)
					{
						// Fast cut, returning to silence

						// Fast fade out
						TheMusicChannel[c].Status=ChannelStatus.FadeOut;
					}
					else
					{
						// Have we stop playing, for not go waiting block
						if(dspNow>TheMusicChannel[c].EndDSPTime+2.0 || TheMusicChannel[c].BlockIndex<0)
						{
							// We don't wait to have a next block
							TheMusicChannel[c].Status=ChannelStatus.Idle;
						}
					}
				}
				break;

				case ChannelStatus.QueuePlayingBlock:
				{
					if(dspNow>=TheMusicChannel[c].StartDSPTime)
					{
						TheMusicChannel[c].Status=ChannelStatus.PlayingBlock;
					}
				}
				break;

				case ChannelStatus.QueuePlayingTransition:
				{
					if(dspNow>=TheMusicChannel[c].StartDSPTime || TheMusicChannel[c].BlockIndex<0)
					{
						TheMusicChannel[c].Status=ChannelStatus.PlayingTransition;
						// The mood switches when the transition starts, not when it is requested,
						// so old blocks keep playing until then.
						CurrentMood=TheMusicChannel[c].TheMoodDest;

						if(TheMusicChannel[c].FastMode)
						{
							// Immediate changes fade old music in about 1/30 s; from volume 0.8
							// that takes roughly 0.03 s, against 0.8 s at speed 1.
							FadeOutSpeed=30.0f;
						}
						else
						{
							FadeOutSpeed=1.0f;
						}



						double StartEndTime=0;
						
						if(TheMusicChannel[c].BlockIndex<0)
						{
							StartEndTime=TheMusicChannel[c].StartDSPTime;
						}
						else
						{
							// The first block of the new mood is scheduled to start where the
							// transition's LengthTime ends.
							StartEndTime=TheMusicChannel[c].StartDSPTime+TheMusicBlock[TheMusicChannel[c].BlockIndex].LengthTime;
						}

						// Queue next block
						QueueSameMoodBlock(StartEndTime);
					}
				}
				break;

				case ChannelStatus.FadeOut:
				{
					float CurrVolume=GameController.AudioSourceMusic[c].volume;
					// Linear fade in volume units per second; FadeOutSpeed is shared, so the
					// latest transition sets it for every fading channel.
					CurrVolume-=DeltaTime*FadeOutSpeed;
					if(CurrVolume<0.0f) CurrVolume=0.0f;
					GameController.AudioSourceMusic[c].volume=CurrVolume;
					if(CurrVolume==0.0f)
					{
						TheMusicChannel[c].Status=ChannelStatus.Idle;
						GameController.AudioSourceMusic[c].Stop();
					}

				}
				break;

				case ChannelStatus.QueueWaitEndPlayingBlock:
				{
					// We had a delay for testing if we have to go fade out
					
					// Test if we have change mood
					if(CurrentMood!=TheMusicChannel[c].TheMoodDest)
					{
						// Yes fade out
						TheMusicChannel[c].Status=ChannelStatus.FadeOut;
					}
					else
					{
						// Test the end time
						if(dspNow>TheMusicChannel[c].EndDSPTime+2.0)
						{
							// We don't wait to have a next block
							TheMusicChannel[c].Status=ChannelStatus.Idle;
							GameController.AudioSourceMusic[c].Stop();
						}
					}
				}
				break;
			}
		}
	}
}
