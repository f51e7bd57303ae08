/*
 * Scrolls a fixed list of credit lines up the screen while the GameObject named "FormAbout" is
 * active, and removes them when it goes inactive. Update watches that panel and touch input, then
 * drives HandleCreditUpdate every frame. HandleCreditUpdate switches between running and paused,
 * fades each line by its height, spawns the next entry when a timer runs out and destroys lines
 * that pass the top. SproutLine fills the first free slot of a ten-entry pool that
 * HandleCreditUpdate and CreditsCleanUp also walk. When the marked last line reaches FREEZE_Y, it
 * and every line at or below that height stop, which ends the scroll.
 */
using UnityEngine;

public class CreditsSpawner : MonoBehaviour
{
	public GameObject CreditLine;
	private const int MAX_NUM_STRINGS = 10;
	private const float DEFAULT_FONTSIZE = 0.15f;
	private const float HEADER_FONTSIZE = 0.2f;
	private const float SPAWN_INTERVAL = 0.5f;
	private const float HEAD_INTERVAL = 1f;	//Headers need to spawn after a little bit of the last line reaches the top
	/// <summary>
	/// Upward speed in units per second. With SPAWN_INTERVAL, ordinary lines end up 0.5 * 1.25 =
	/// 0.625 units apart, and the gap before a header is 1 * 1.25 = 1.25 units.
	/// </summary>
	private const float VELOCITY_MOD = 1.25f;
	private const float FREEZE_Y = 0f;//screen center
	/// <summary>
	/// Lines at or below this height fade in. Between this height and the fade-out start, alpha is
	/// left as it is.
	/// </summary>
	private const float ALPHA_IN_LIM = -0.5f;
	/// <summary>
	/// Fade-out begins at fYHeight - ALPHA_OUT_START, which is 1.95 - 1.9 = 0.05 with the default
	/// fYHeight.
	/// </summary>
	private const float ALPHA_OUT_START = 1.9f;
	
	struct CreditInfo
	{
		public string sLine;
		public float fFontSize;
	}
	
	/// <summary>
	/// Entries spawn in array order. An entry counts as a header for timing only because its
	/// fFontSize differs from DEFAULT_FONTSIZE. SproutLine marks as the last line the entry whose
	/// text contains its case-sensitive substring.
	/// </summary>
	static CreditInfo[] sCredits = 
	{
		//each name header needs an extra spawn interval because the line wrap adds padding on it's own
		new CreditInfo { sLine = "** Programming **", fFontSize = HEADER_FONTSIZE },
		new CreditInfo { sLine = "Alex Morrow - Programmer", fFontSize = DEFAULT_FONTSIZE },
		new CreditInfo { sLine = "Ben Ortega - Programmer", fFontSize = DEFAULT_FONTSIZE },
		new CreditInfo { sLine = "Carl Dunmore - Sr. Programmer", fFontSize = DEFAULT_FONTSIZE },
		new CreditInfo { sLine = "** Design **", fFontSize = HEADER_FONTSIZE},
		new CreditInfo { sLine = "Dana Whitfield - Designer", fFontSize = DEFAULT_FONTSIZE },
		new CreditInfo { sLine = "Eli Brandt - Sr. Designer", fFontSize = DEFAULT_FONTSIZE },
		new CreditInfo { sLine = "** Art **", fFontSize = HEADER_FONTSIZE },
		new CreditInfo { sLine = "Fiona Hale - Illustrator", fFontSize = DEFAULT_FONTSIZE },
		new CreditInfo { sLine = "Gabe Linton - 2D Artist", fFontSize = DEFAULT_FONTSIZE },
		new CreditInfo { sLine = "Hugo Petrak - Animator", fFontSize = DEFAULT_FONTSIZE },
		new CreditInfo { sLine = "Ivan Colby - Lead Artist", fFontSize = DEFAULT_FONTSIZE },
		new CreditInfo { sLine = "** Audio **", fFontSize = HEADER_FONTSIZE },
		new CreditInfo { sLine = "Jonah Reyes - Sound Designer", fFontSize = DEFAULT_FONTSIZE },
		new CreditInfo { sLine = "** Management **", fFontSize = HEADER_FONTSIZE },
		new CreditInfo { sLine = "Kurt Halvorsen - Creative Director", fFontSize = DEFAULT_FONTSIZE },
		new CreditInfo { sLine = "Leo Tanaka - Technical Director", fFontSize = DEFAULT_FONTSIZE },
		new CreditInfo { sLine = "Maya Dorsey - Director of Operations", fFontSize = DEFAULT_FONTSIZE },
		new CreditInfo { sLine = "Nate Calloway - VP/EP", fFontSize = DEFAULT_FONTSIZE },
		new CreditInfo { sLine = "Owen Prescott - President/CCO", fFontSize = DEFAULT_FONTSIZE },
		new CreditInfo { sLine = "Paul Renner - CEO", fFontSize = DEFAULT_FONTSIZE },
		new CreditInfo { sLine = "** Additional Art Support **", fFontSize = HEADER_FONTSIZE },
		new CreditInfo { sLine = "Quinn Albright - Concept Artist", fFontSize = DEFAULT_FONTSIZE },
		new CreditInfo { sLine = "Rita Vance - 3D Artist", fFontSize = DEFAULT_FONTSIZE },
		new CreditInfo { sLine = "** Bluefin Publishing **", fFontSize = HEADER_FONTSIZE },
		new CreditInfo { sLine = "Simon Kessler - VP Developer Partnerships", fFontSize = DEFAULT_FONTSIZE },
		new CreditInfo { sLine = "Tara Lindqvist - Director of Publishing", fFontSize = DEFAULT_FONTSIZE },
		new CreditInfo { sLine = "Uma Castell - Developer Relations Mngr", fFontSize = DEFAULT_FONTSIZE },
		new CreditInfo { sLine = "Victor Soames - Developer Relations Mngr", fFontSize = DEFAULT_FONTSIZE },
		new CreditInfo { sLine = "** Special Thanks To **", fFontSize = HEADER_FONTSIZE },
		new CreditInfo { sLine = "All The Family Members whose", fFontSize = DEFAULT_FONTSIZE },
		new CreditInfo { sLine = "support made this game possible", fFontSize = DEFAULT_FONTSIZE },
		new CreditInfo { sLine = "and the entire Aldaza family!", fFontSize = DEFAULT_FONTSIZE },
		new CreditInfo { sLine = "Thanks For Playing!", fFontSize = HEADER_FONTSIZE },
		new CreditInfo { sLine = "Upgrades Coming Soon!", fFontSize = DEFAULT_FONTSIZE },
		new CreditInfo { sLine = "Powered By Unity", fFontSize = DEFAULT_FONTSIZE },
		new CreditInfo { sLine = "http://www.aldaza.example", fFontSize = DEFAULT_FONTSIZE },
		new CreditInfo { sLine = "Gaslight", fFontSize = HEADER_FONTSIZE },
		new CreditInfo { sLine = "Copyright Aldaza LLC 2011", fFontSize = DEFAULT_FONTSIZE },
	};
	
	/// <summary>
	/// Pool of live line objects in which a null slot is free. When every slot is taken, SproutLine
	/// skips the entry with a warning.
	/// </summary>
	GameObject[] pThisLine = new GameObject[MAX_NUM_STRINGS];
	/// <summary>
	/// Slot in pThisLine that holds the marked last line, or -1 when none is pending.
	/// </summary>
	int nLastLineIndex = -1;
	/// <summary>
	/// Index into sCredits of the entry spawned most recently. It keeps counting past the end,
	/// where nothing more spawns.
	/// </summary>
	int nIndex;
	float fTimeLeft;
	
	/// <summary>
	/// Height at which lines are destroyed, and the reference point for the fade-out start.
	/// </summary>
	float fYHeight = 1.95f;
	
	/// <summary>
	/// Pause and UnPause each last one frame: HandleCreditUpdate acts on them and then turns them
	/// into Paused and Running.
	/// </summary>
	enum eCreditsState
	{
		eCreditsState_Inactive = -1,
		eCreditsState_Running = 0,
		eCreditsState_Pause = 1,
		eCreditsState_Paused = 2,
		eCreditsState_UnPause = 3,
	};
	
	eCreditsState eCurState = eCreditsState.eCreditsState_Inactive;
	
	GameObject	CreditPanel;
	/// <summary>
	/// Panel state seen on the previous frame, so that kickoff and cleanup run only when it
	/// changes.
	/// </summary>
	bool bCreditPanelActive;
	public bool bDelayedKickoff;
	public float fDelayStartTime;
	/// <summary>
	/// Set once the last line halts. After that, lines at or below FREEZE_Y are stopped and touch
	/// no longer pauses or resumes.
	/// </summary>
	bool bFreezeAllRemaining;
	bool bLastLine;
	
	bool	bKickedOff;
	/// <summary>
	/// Seconds left before a delayed kickoff. It counts down only while bKickedOff is false and the
	/// panel is active.
	/// </summary>
	float fKickOffTime;
		
	// Use this for initialization
	void Start ()
	{
	}
	
	void Update()
	{
		if(null == CreditPanel)
		{
			CreditPanel = GameObject.Find("FormAbout");
		}
		if(CreditPanel)
		{
			if(bCreditPanelActive != CreditPanel.active)
			{
				bCreditPanelActive = CreditPanel.active;
				if(bCreditPanelActive)
				{
					if(!bDelayedKickoff)
					{
						KickOffCredits();
					}
					else
					{
						// The countdown below calls KickOffCredits once this drops under zero, so
						// an fDelayStartTime of 2 starts the credits about two seconds after the
						// panel appears.
						fKickOffTime = fDelayStartTime;
					}
				}
				else
				{
					CreditsCleanUp();
				}
			}
			
			// Without a delay, KickOffCredits has already set bKickedOff, so this block only
			// serves a scheduled start.
			if(!bKickedOff && CreditPanel.active)
			{
				fKickOffTime -= Time.deltaTime;
				if(fKickOffTime < 0)
				{
					KickOffCredits();					
				}
			}
		}
		
		// Any touch requests a pause while running, and releasing every touch requests a resume
		// while paused. Both are ignored after the freeze so that frozen lines are not set moving
		// again.
		if(Input.touchCount > 0 && eCreditsState.eCreditsState_Running == eCurState)
		{
			if(!bFreezeAllRemaining)
			{
				eCurState = eCreditsState.eCreditsState_Pause;
			}
		}
		else if(Input.touchCount <= 0 && eCreditsState.eCreditsState_Paused == eCurState)
		{
			if(!bFreezeAllRemaining)
			{
				eCurState = eCreditsState.eCreditsState_UnPause;
			}
		}
	
		HandleCreditUpdate();
	}
	
	/// <summary>
	/// Leaves the pool untouched, since CreditsCleanUp empties it first. The other flags are reset
	/// by KickOffCredits.
	/// </summary>
	void ResetCreditsData()
	{		
		eCurState = eCreditsState.eCreditsState_Inactive;
		
		nIndex = 0;
		
		bKickedOff = false;
	}
	
	/// <summary>
	/// Spawns the entry at nIndex (0 after a reset) at once, then gives the next entry the ordinary
	/// interval whether or not it is a header.
	/// </summary>
	void KickOffCredits()
	{
		SproutLine(sCredits[nIndex]);
		fTimeLeft = SPAWN_INTERVAL;
		
		eCurState = eCreditsState.eCreditsState_Running;
		bFreezeAllRemaining = false;
		bLastLine = false;
		nLastLineIndex = -1;
		
		bKickedOff = true;
		fKickOffTime = 0f;
	}
	
	void HandleCreditUpdate()
	{
		if(eCreditsState.eCreditsState_Running == eCurState)
		{
			fTimeLeft -= Time.deltaTime;
			
			for(int i = 0; i < MAX_NUM_STRINGS; ++i)
			{
				if(pThisLine[i])
				{
					// Alpha moves one step per frame, so a fade-in from 0 takes 50 frames and a
					// fade-out from 1 takes 34.
					float fHeight = pThisLine[i].transform.position.y;
					
					//do something with alpha value
					if(fHeight >= (fYHeight - ALPHA_OUT_START))
					{
						DoAlphaFade(false, ref pThisLine[i]);
					}
					else if(fHeight <= ALPHA_IN_LIM)
					{
						DoAlphaFade(true, ref pThisLine[i]);						
					}
										
					//make a special condition for the last line.. it should halt once it hits y = 0
					
					
					if(bLastLine && nLastLineIndex == i && fHeight >= FREEZE_Y && pThisLine[i].rigidbody.velocity != Vector3.zero)
					{
						// The last line halts on the first frame it is at or above FREEZE_Y.
						// Clearing bLastLine stops this check from repeating.
						pThisLine[i].rigidbody.velocity = Vector3.zero;
						bLastLine = false;
						nLastLineIndex = -1;
						bFreezeAllRemaining = true;
					}
					
					if(bFreezeAllRemaining && fHeight <= FREEZE_Y)
					{
						// Lines above FREEZE_Y keep rising until they are destroyed at fYHeight.
						pThisLine[i].rigidbody.velocity = Vector3.zero;
					}
					//do death testing
					if(fHeight >= fYHeight)
					{
						DestroyImmediate(pThisLine[i]);
						// Setting the slot to null is what frees it for SproutLine.
						pThisLine[i] = null;						
					}
				}
			}
			
			if(fTimeLeft <= 0f)
			{
				bool	bNeedExtraTime = false;
				++nIndex;
				float fTimeToAdd = 0f;
				if(nIndex < sCredits.Length)
				{
					SproutLine(sCredits[nIndex]);
					// A header next gets the longer wait. After entry 3 is spawned, entry 4 is a
					// header, so it spawns after 1 s instead of 0.5 s.
					if((nIndex+1 < sCredits.Length) 
						&& (sCredits[nIndex + 1].fFontSize != DEFAULT_FONTSIZE))
					{
						bNeedExtraTime = true;
					}
					
					if(sCredits[nIndex].sLine.Contains("\n"))
					{
						// Each newline adds 5 s, so two newlines give 0.5 + 10 = 10.5 s. This
						// applies only when no header follows.
						fTimeToAdd = 5f * CountStringOccurrences(sCredits[nIndex].sLine, "\n");
					}
				}
				fTimeLeft = bNeedExtraTime ? HEAD_INTERVAL : SPAWN_INTERVAL;
				if(Mathf.Approximately(fTimeLeft, SPAWN_INTERVAL) &&
					fTimeToAdd > 0f)
				{
					fTimeLeft += fTimeToAdd;
				}
				 
			}
		}
		else if(eCreditsState.eCreditsState_Pause == eCurState)
		{
			for(int i = 0; i < MAX_NUM_STRINGS; ++i)
			{
				if(pThisLine[i])
				{
					// Rising or still lines stop. Only a line with negative vertical velocity
					// keeps moving.
					if(pThisLine[i].rigidbody.velocity.y >= 0f)
					{
						pThisLine[i].rigidbody.velocity = Vector3.zero;
					}
				}
			}
			eCurState = eCreditsState.eCreditsState_Paused;
		}
		else if(eCreditsState.eCreditsState_UnPause == eCurState)
		{
			for(int i = 0; i < MAX_NUM_STRINGS; ++i)
			{
				if(pThisLine[i])
				{
					// Every live line gets the standard upward velocity again.
					ApplyMovement(ref pThisLine[i]);
				}
			}
			eCurState = eCreditsState.eCreditsState_Running;
		}
	}
	
	int CountStringOccurrences(string text, string pattern)
	{
		int nCount = 0;
		int i = 0;
		// Resumes the search after each match, so matches are counted without overlap: "a\nb\n"
		// with "\n" gives 2.
		while((i = text.IndexOf(pattern, i)) != -1)
		{
			i += pattern.Length;
			++nCount;
		}
		
		return nCount;
	}
	
	void DoAlphaFade(bool bFadeIn, ref GameObject pObj)
	{
		if(pObj && pObj.renderer && pObj.renderer.material)
		{
			Color pCurColor = pObj.renderer.material.color;
			
			float fAlphaMax;
			float fAlphaDecS;
			bool bAlphaLimit;
			
			// Steps alpha by +0.02 toward 1 or by -0.03 toward 0, and stops once it has reached or
			// passed that target. Objects without a renderer or material are skipped.
			if(bFadeIn)
			{
				fAlphaMax = 1f;
				fAlphaDecS = 0.02f;
				
				bAlphaLimit = pCurColor.a < fAlphaMax;
			}
			else
			{
				fAlphaMax = 0f;
				fAlphaDecS = -0.03f;
				
				bAlphaLimit = pCurColor.a > fAlphaMax;
			}
			if(bAlphaLimit)
			{				
				pCurColor.a += fAlphaDecS;
				pObj.renderer.material.color = pCurColor;				
			}
		}
	}
	
	/// <summary>
	/// Copies CreditLine at the spawner's position and rotation and sets it rising. It starts fully
	/// transparent so the fade-in reveals it, then takes the entry's text and character size. An
	/// empty sLine keeps the copy's own text.
	/// </summary>
	void SproutLine(CreditInfo pInfo)
	{
		for(int i = 0; i < MAX_NUM_STRINGS; ++i)
		{
			if(null == pThisLine[i])
			{
				pThisLine[i] = Instantiate(CreditLine.gameObject, transform.position, transform.rotation) as GameObject;
				if(null == pThisLine[i])
				{
					Debug.Log("Line is NULL");
					return;
				}
				ApplyMovement(ref pThisLine[i]);
				
				if(pThisLine[i].renderer && pThisLine[i].renderer.material)
				{
					Color pCurColor = pThisLine[i].renderer.material.color;
					pCurColor.a = 0f;
					pThisLine[i].renderer.material.color = pCurColor;
				}
				if(string.Empty != pInfo.sLine)
				{
					TextMesh pText = pThisLine[i].GetComponent<TextMesh>();
					if(pText)
					{
						pText.text = pInfo.sLine;
						pText.characterSize = pInfo.fFontSize;
						// Contains is case-sensitive. A match records this slot so that
						// HandleCreditUpdate can halt it at FREEZE_Y.
						if(pInfo.sLine.Contains("aldaza"))
						{
							bLastLine = true;
							nLastLineIndex = i;
						}
					}
					else
					{
						Debug.LogWarning("Text Mesh DOES NOT Exist");
					}
				}
				return;
			}
		}
		
		// Reached only when all MAX_NUM_STRINGS slots are busy. The entry is lost, since nIndex
		// has already moved past it.
		Debug.LogWarning("Need a bigger array");
	}
	
	void ApplyMovement(ref GameObject pObj)
	{
		pObj.rigidbody.velocity = Vector3.up * VELOCITY_MOD;
	}
	
	void CreditsCleanUp()
	{
		//destroy remaining
		for(int i = 0; i < MAX_NUM_STRINGS; ++i)
		{
			if(pThisLine[i])
			{
				// DestroyImmediate removes lines at once, so a reopened panel starts with an empty
				// pool.
				DestroyImmediate(pThisLine[i]);
				pThisLine[i] = null;
			}
		}
		
		ResetCreditsData();
	}
}
