/*
 * Plays effects and music through two AudioSources it adds in Awake. The static PlaySound sends
 * any looped call, and every ID from eBattleMusic up, to the music source, where a new track
 * replaces the old one. Other sounds play as one-shots that can overlap. The mute flags are static
 * and so outlive the instance: muting music stops the current track, while muting sounds only
 * blocks new ones. PauseMusicFor plays a track once and schedules ResumeMusic with Invoke.
 */
using UnityEngine;

// The sound manager on "SoundManager": Clips holds one clip per eSoundID; sounds play once, music on its own source.
public class Sound : MonoBehaviour
{
	public enum eSoundFlag
	{
		eSound,
		eMusic,
	}

	public enum eSoundID
	{
		eNone = 0,
		eAccept,
		eError,
		eWindowOpen,
		ePurchase,
		eAward0,
		eLevelUp,
		eConstruction,
		eFarm,
		eUnitPickup,
		eUnitDrop1 = 10,	//GridMaster.Move plays 10 or 11
		eUnitDrop2,
		eAetherPickup,
		eGoldPickup1 = 13,	//CollectableControl plays 13 to 15 for gold
		eGoldPickup2,
		eGoldPickup3,
		eXPPickup1 = 16,	//and 16 to 18 for experience
		eXPPickup2,
		eXPPickup3,
		eEnergyPickup,
		eLogLight,			//one log sound per tree, in Amb_Tree1 to Amb_Tree8 order
		eLogTree2,
		eLogTree3,
		eLogTree4,
		eLogTree5,
		eLogTree6,
		eLogTree7,
		eLogTree8,
		eTargetPress,
		eTargetRelease,
		eBattleMiss,
		eHitMetalBullet,
		eHitMetalExplosion,
		eHitMetalMelee,
		eHitFleshBullet,
		eHitFleshExplosion,
		eHitFleshMelee,
		eBoostHealth,
		eBoostRepair,
		eBoostReinforce,
		eBoostCourage,
		eBoostSkyfire,
		eBoostHaste,
		eBoostGhost,
		eBoostCritical,
		eBattleMusic,		//music from here on
		eMusicWin,
		eMusicLose,
		eRewardMusic,
		eSoundID_Count,
	}

	public AudioClip[] Clips;	//indexed by eSoundID

	public static Sound instance;
	public static float fMusicVolume = 1.0f;

	private static bool bSoundMuted = false;
	private static bool bMusicMuted = false;

	private AudioSource mSounds;
	private AudioSource mMusic;
	private eSoundID eResumeMusic = eSoundID.eNone;

	void Awake()
	{
		instance = this;
		mSounds = gameObject.AddComponent<AudioSource>();
		mMusic = gameObject.AddComponent<AudioSource>();
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public static void PlaySound(eSoundID inID)
	{
		// Music IDs use fMusicVolume; effects play at full volume.
		PlaySound(inID, inID >= eSoundID.eBattleMusic ? fMusicVolume : 1.0f, false);
	}

	public static void PlaySound(eSoundID inID, float inVolume, bool inLoop)
	{
		// Before Awake, or after the instance is destroyed, every call does nothing.
		if (instance == null)
		{
			return;
		}

		AudioClip theClip = instance.GetClip(inID);

		// A looped call takes the music source even for an effect ID, which replaces the music
		// that was playing.
		if (inLoop || inID >= eSoundID.eBattleMusic)
		{
			instance.PlayMusic(theClip, inVolume, inLoop);
		}
		else if (theClip != null && !bSoundMuted)
		{
			instance.mSounds.PlayOneShot(theClip, inVolume);
		}
	}

	public static void SetMute(eSoundFlag inFlag, bool inMute)
	{
		if (inFlag == eSoundFlag.eMusic)
		{
			bMusicMuted = inMute;
			if (inMute && instance != null)
			{
				instance.mMusic.Stop();
			}
		}
		else
		{
			bSoundMuted = inMute;
		}
	}

	//stops the music for inMusic, played once; after inSeconds inResume loops (eSoundID_Count: nothing)
	public void PauseMusicFor(eSoundID inMusic, eSoundID inResume, float inSeconds)
	{
		PlayMusic(GetClip(inMusic), fMusicVolume, false);

		eResumeMusic = inResume;
		// eNone or eSoundID_Count schedules nothing, so the played track just ends and no music
		// follows it.
		if (inResume > eSoundID.eNone && inResume < eSoundID.eSoundID_Count)
		{
			Invoke("ResumeMusic", inSeconds);
		}
	}

	void ResumeMusic()
	{
		PlayMusic(GetClip(eResumeMusic), fMusicVolume, true);
	}

	AudioClip GetClip(eSoundID inID)
	{
		int nIndex = (int)inID;
		// eNone (0), negative IDs and IDs past the end of a short Clips array give null, so those
		// IDs stay silent instead of throwing.
		if (Clips == null || nIndex <= 0 || nIndex >= Clips.Length)
		{
			return null;
		}

		return Clips[nIndex];
	}

	void PlayMusic(AudioClip inClip, float inVolume, bool inLoop)
	{
		// The stop comes first, so a missing clip or muted music still silences the current track.
		mMusic.Stop();
		if (inClip == null || bMusicMuted)
		{
			return;
		}

		mMusic.clip = inClip;
		mMusic.loop = inLoop;
		mMusic.volume = inVolume;
		mMusic.Play();
	}
}
