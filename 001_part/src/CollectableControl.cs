/*
 * A pickup that, once its timer runs out, credits a reward, shows a floating text label and fades
 * away before destroying itself. Start caches the body and label materials and sets the deadline.
 * Update calls GiveBonus once after the deadline. GiveBonus starts the fade by setting
 * bDestructionImminent and fFloatTarget, which Update then reads each frame. bGaveRewards is set
 * only in Update.
 */
using UnityEngine;

public class CollectableControl : MonoBehaviour 
{
	private float fTarget;
	
	public eEntity eBonusType = eEntity.Res_Gold; // Gold, Experience, Aether
	public int nQuantity;
	/// <summary>
	/// Seconds of real time, not scaled game time, before the reward is given, because the deadline
	/// is compared with Time.realtimeSinceStartup.
	/// </summary>
	private float fDuration = 15; // 15 seconds
	private bool bDestructionImminent = false;
	
	/// <summary>
	/// The body's alpha reaches zero this many seconds after the reward. The label lasts
	/// fTextTimeDelta seconds longer, and then the object is destroyed.
	/// </summary>
	private float fFloatTime = .5f;
	private float fTextTimeDelta = .7f;
	private bool bGaveRewards = false;
	
	private Color childColor;
	private Material childMat, theMat;
	
	private float fFloatTarget;
 
	void Start()
	{
		theMat = renderer.material;
		fTarget = Time.realtimeSinceStartup + fDuration;		
		childMat = ((Transform)base.transform.GetChild(0)).GetComponent<MeshRenderer>().material;
		childColor = childMat.color;
		// The label is drawn after the body, which GiveBonus puts in queue 9000.
		childMat.renderQueue = 9999;
		
	}
	
	void Update()
	{		
		if (!bGaveRewards && Time.realtimeSinceStartup > fTarget)
		{
			GiveBonus();
			bGaveRewards = true;
		}
		
		if (bDestructionImminent)
		{
			if (Time.realtimeSinceStartup < fFloatTarget + fTextTimeDelta)
			{
				// Suppose the reward is given at time T, so fFloatTarget is T+0.5. The body alpha
				// starts at 0.25 and reaches 0 at T+0.5. The label alpha starts at 0.6 and reaches
				// 0 at T+1.2, when the else branch destroys the object.
				theMat.SetFloat("_Alpha", (fFloatTarget - Time.realtimeSinceStartup) / 2);
				childColor.a = (fFloatTarget + fTextTimeDelta - Time.realtimeSinceStartup) / 2;
				childMat.color = childColor;
			}
			else
			{		
				Destroy(this.gameObject);
			}
		}
	}
	
	public void GiveBonus() 
	{ 
		switch (eBonusType) 
		{ 
			case eEntity.Res_Gold:
				int lowGold = 13;
				// Random.Range with int arguments excludes the maximum, so this picks sound ID 13,
				// 14 or 15. The XP case does the same with 16 to 18.
				Sound.PlaySound( (Sound.eSoundID)(Random.Range(lowGold, lowGold+3)));
				
				this.GetComponentInChildren<TextMesh>().text = ("+" + nQuantity + " Gold" );
				Economy.nGold += nQuantity;
				break;
			
			case eEntity.Res_Aether:
				Sound.PlaySound(Sound.eSoundID.eAetherPickup);
				this.GetComponentInChildren<TextMesh>().text = ("+" + nQuantity + " Aether" );
				Economy.nAether += nQuantity;
				break;
	
			case eEntity.Res_XP:
				int lowXP = 16;
				Sound.PlaySound( (Sound.eSoundID)(Random.Range(lowXP, lowXP+3)));
				
				this.GetComponentInChildren<TextMesh>().text = ("+" + nQuantity + " Exp" );
				Leveling.IncrementLevelExperience(ref Game.mLevelingData, nQuantity);
				Transform theTransform;
				theTransform = Gui.Forms[Gui.ROOT_STATBARS];
				if (theTransform)
				{
					theTransform.SendMessage("GuiXP");
				}
				break;

			case eEntity.Res_Population:
				this.GetComponentInChildren<TextMesh>().text = ("+" + nQuantity + " Population" );
				Economy.nPopulation += nQuantity;
				break;
			
			case eEntity.Res_Energy:
				Sound.PlaySound(Sound.eSoundID.eEnergyPickup);
				this.GetComponentInChildren<TextMesh>().text = ("+" + nQuantity + " Energy" );
				// Energy is capped at the maximum for the current level. With a cap of 50, energy
				// of 45 and nQuantity of 10, energy becomes 50.
				Economy.nEnergy = Mathf.Min(Economy.nEnergy + nQuantity, Economy.GetMaxEnergy(ref Game.mLevelingData));
				break;
			
			default:
				Debug.LogWarning("wrong eEnt");
				break;					
		}
		
  		// The object now floats up at 8 units per second with gravity off. Its collider is
  		// disabled so it can't be hit again while it fades.
  		bDestructionImminent = true;
		fFloatTarget = Time.realtimeSinceStartup + fFloatTime;
		((Transform)base.transform.GetChild(0)).GetComponent<MeshRenderer>().enabled = true;
		this.collider.enabled = false;
		
		this.renderer.material.shader = Shader.Find("Unlit/Semi Transparent");
		this.renderer.material.renderQueue = 9000;
		
		this.rigidbody.useGravity=false;		
		this.rigidbody.velocity = new Vector3(0, 8, 0);
	}
}
