/*
 * Manages two kinds of particle output from a shared set of emitter prefabs, created off screen in
 * Start, one per eParticleType in RawData order. Repeating emitters are registered against a
 * Transform and grid location, then ticked in FixedUpdate, where each one fires at its object's
 * current position whenever its interval expires. One-shot bursts go through the static
 * PlaceParticle. Because LocalParticle is static, PlaceParticle needs an instance to have run
 * Start first.
 */
using UnityEngine;

public class ParticleController : MonoBehaviour
{
	#region class variables
	/// <summary>
	/// Static and rebuilt in each Start, indexed by (int)eParticleType.
	/// </summary>
	static private GameObject[]		LocalParticle;
	private Camera					MainCam;
	private System.Collections.ArrayList ParticleList = new System.Collections.ArrayList();
	/// <summary>
	/// Spawn position that keeps the emitter prefabs out of view; they only emit at explicit
	/// positions.
	/// </summary>
	private Vector3					vOffScreenLoc = new Vector3(10000, 10000, 10000);
	#endregion

	#region Public / Private enum/consts/struc
	/// <summary>
	/// Values run eDust 0, eInactive 1, eHarvest 2, eGoldHarvest 3, eBurst 4, eCount 5; the marker
	/// entries share values (start = 1, end = 4) and index RawData too.
	/// </summary>
	public enum eParticleType
	{
		// can never remove the first one
		eDust,

		// Higher render queue start
		eHighRenderQueueStart,
		eInactive = eHighRenderQueueStart,
		eHarvest,
		eGoldHarvest,
		eBurst,
		// Higher render queue end
		eHighRenderQueueEnd = eBurst,

		// end
		eCount
	};

	struct ParticleDefinedData
	{
		public string	sLocation;
		public float	fSize;
		public float	fEnergy;
		public float	fInterval;
	}

	public struct ParticleData
	{
		public Vector3			vLoc;
		public float			fEmitTimeLeft;
		public eParticleType	eType;
		public Transform		pObj;
		public Vector2			vGridLoc;
	}
	#endregion

	#region Public / Private static functions
	/// <summary>
	/// Entries without fInterval get 0, so a repeating Dust or Burst would emit on every fixed
	/// step.
	/// </summary>
	static private ParticleDefinedData [] RawData = new ParticleDefinedData [] // order is based on eParticleType
	{
		  new ParticleDefinedData () { sLocation = "Prefabs/Poof 1"				, fSize = 25,	fEnergy = 1.0f }
		, new ParticleDefinedData () { sLocation = "Prefabs/FX/Inactive"		, fSize = 2.5f,	fEnergy = 2.25f,	fInterval = 4.0f }
		, new ParticleDefinedData () { sLocation = "Prefabs/FX/Harvest"			, fSize = 2.5f,	fEnergy = 2.25f,	fInterval = 4.0f }
		, new ParticleDefinedData () { sLocation = "Prefabs/FX/Gold"			, fSize = 2.5f,	fEnergy = 2.25f,	fInterval = 4.0f }
		, new ParticleDefinedData () { sLocation = "Prefabs/FX/Burst"			, fSize = 6,	fEnergy = 1.0f }
    };

	#endregion

	#region Public functions
	void Start()
	{
		// Holds 1 and 4, so the check below covers indices 1 through 4: Inactive, Harvest, Gold
		// and Burst.
		int nHighestIndex = (int)eParticleType.eHighRenderQueueStart;
		int nLowestIndex = (int)eParticleType.eHighRenderQueueEnd;

		int nTotalArraySize = RawData.Length;
		LocalParticle = new GameObject[nTotalArraySize];

		for(int i = 0; i < nTotalArraySize; ++i)
		{
			if(null == LocalParticle[i])
			{
				LocalParticle[i] = (GameObject)GameObject.Instantiate(Resources.Load(RawData[i].sLocation), vOffScreenLoc, transform.rotation);

				// set custom render queue
				if(i >= nHighestIndex && i <= nLowestIndex)
				{
					LocalParticle[i].renderer.material.renderQueue = 3003;
				}
			}
		}


		GameObject cameraObj = GameObject.Find("Main Camera");
		if(cameraObj)
			MainCam = cameraObj.GetComponent<Camera>();
	}

	// Update is called once per frame
	void Update()
	{
		if(Input.GetKeyUp(KeyCode.E))
		{
		}
	}

	void	FixedUpdate()
	{
		UpdateParticleListDraw();
	}

	void	UpdateParticleListDraw ()
	{
		CleanUpReOccuringParticle();

		if( ParticleList.Count > 0 )
		{
			bool bEmitFlag = true;
			if(MainCam)
			{
				// Repeating particles only emit while the camera is zoomed in to at least
				// fZoomEmitDist; their timers still reset as if they had emitted.
				bEmitFlag = MainCam.orthographicSize <= WorldNavControls.fZoomEmitDist ? true : false;
			}

			for( int i = 0; i < ParticleList.Count; i++ )
			{
				// ParticleData is a struct, so this is a copy; the write-back at the end of the
				// loop is what keeps the timer changes.
				ParticleData aPData = (ParticleData)ParticleList[i];
                // Particles on the selected unit, or on the alert object shown by the fruit or
                // add-object form, are held back.
                bool bIsSelected = (aPData.pObj.parent.gameObject == GridMaster.theSelectedUnitGO) && (GridMaster.bHaveUnitSelected) ? true : false;
			bool bIsUsedByForm = false;
                if( ( Gui.Forms[ (int)Gui.eFormMasterIndex.eFORM_FRUIT_INDEX ].gameObject.active || Gui.Forms[ (int)Gui.eFormMasterIndex.eFORM_ADD_OBJECT ].gameObject.active ) )
				{
                    GameObject goAlert = GridMaster.theGrid[(int)GridMaster.lastClick.x, (int)GridMaster.lastClick.y].alertGameObject;
					if( null != goAlert && goAlert.transform == aPData.pObj )
					{
						bIsUsedByForm = true;
					}
				}
                if (!bIsSelected && !bIsUsedByForm)
				{
					if(aPData.fEmitTimeLeft <= 0.0f)
					{
						// Follows the object if it moved since the last emission.
						if(aPData.vLoc != aPData.pObj.position)
						{
							aPData.vLoc = aPData.pObj.position;
						}

						if(bEmitFlag)
						{
							LocalParticle[(int)aPData.eType].GetComponent<ParticleEmitter>().Emit(aPData.vLoc, Vector3.zero, RawData[(int)aPData.eType].fSize, RawData[(int)aPData.eType].fEnergy, Color.black);
						}
						// Example: Harvest resets to 4, then counts down by the fixed timestep,
						// since FixedUpdate's Time.deltaTime is that step, and emits again at or
						// below 0.
						aPData.fEmitTimeLeft = RawData[(int)aPData.eType].fInterval;
					}
					else
					{
						aPData.fEmitTimeLeft -= Time.deltaTime;
					}
				}
				else
				{
					// Zeroed so the particle emits on the first step after it is no longer held
					// back.
					aPData.fEmitTimeLeft = 0;
				}

				ParticleList[i] = aPData;
			}
		}
	}

	public void PlaceReOccurringParticle(ParticleController.eParticleType ePart, Transform pThisObj, Vector2 vThisGridLoc)
	{
		if(ePart < ParticleController.eParticleType.eCount && null != pThisObj)
		{
			ParticleData newParticleData;
			newParticleData = new ParticleData();
			newParticleData.vLoc = pThisObj.position;
			// Zero makes the first emission happen on the next fixed step.
			newParticleData.fEmitTimeLeft = 0.0f;
			newParticleData.pObj = pThisObj;
			newParticleData.eType = ePart;
			newParticleData.vGridLoc = vThisGridLoc;

			ParticleList.Add(newParticleData);
		}
	}
	public void CleanUpReOccuringParticle()
	{
		if(ParticleList.Count > 0)
		{
			// Walks backwards so RemoveAt does not skip the element that shifts into the removed
			// slot.
			for(int i = ParticleList.Count - 1; i >= 0; --i)
			{
				// Uses Unity's null check, which also matches destroyed Transforms.
				if(((ParticleData)ParticleList[i]).pObj == null)
				{
					ParticleList.RemoveAt(i);
				}
			}
		}
	}
	public void RemoveReOccuringParticleWithGridLoc(Vector2 vThisGridLoc)
	{
		for(int i = 0; i < ParticleList.Count; ++i)
		{
			if(((ParticleData)ParticleList[i]).vGridLoc == vThisGridLoc)
			{
				// Removes only the first entry at that grid location.
				ParticleList.RemoveAt(i);
				break;
			}
		}
	}

	static public void PlaceParticle (ParticleController.eParticleType ePart, Vector3 vLocation)
	{
		// Zero velocity, rotation and spin.
		PlaceParticle(ePart, vLocation, Vector3.zero, Vector3.zero, 0, 0, 0, 0, false);
	}

	static public void PlaceParticle (ParticleController.eParticleType ePart, Vector3 vLocation, Vector3 vVelMin, Vector3 vVelMax, float fRotationInDegreesMin, float fRotationInDegreeMax, float fAngularRotationOverTimeMin, float fAngularRotationOverTimeMax, bool bBillboard)
	{
		int iPart = (int)ePart;
		GameObject obj = LocalParticle[iPart];
		if( null != obj )
		{
			// The upper bound is exclusive for ints, so the count ranges from minEmission to
			// maxEmission - 1, or exactly minEmission when both are equal.
			int nEmitCount = UnityEngine.Random.Range (((int)(obj.particleEmitter.minEmission)), ((int)(obj.particleEmitter.maxEmission)));
			for (int i = 0; i < nEmitCount; ++i )
			{
				float fSize = RawData[iPart].fSize;
				float fEnergy = RawData[iPart].fEnergy;
				float vXVel = UnityEngine.Random.Range(vVelMin.x, vVelMax.x);
				float vYvel = UnityEngine.Random.Range(vVelMin.y, vVelMax.y);
				// Billboard mode reuses x for z and then turns the vector 90 degrees about Y: x 2,
				// y 1 gives (2, 1, 2), which becomes (2, 1, -2).
				float vZvel = bBillboard ? vXVel : UnityEngine.Random.Range(vVelMin.z, vVelMax.z);
				Vector3 vVelocity = new Vector3( vXVel, vYvel, vZvel );
				if(bBillboard)
				{
					Quaternion ansRotation = Quaternion.AngleAxis(90, Vector3.up);
					vVelocity = ansRotation * vVelocity;
				}

				// Colour comes from the first entry of the prefab's ParticleAnimator, and rotation
				// and spin are drawn from their ranges for each particle.
				obj.particleEmitter.Emit(vLocation, vVelocity, fSize, fEnergy, obj.GetComponent<ParticleAnimator>().colorAnimation[0], UnityEngine.Random.Range(fRotationInDegreesMin, fRotationInDegreeMax), UnityEngine.Random.Range(fAngularRotationOverTimeMin, fAngularRotationOverTimeMax));
			}
		}
	}
	#endregion
}
