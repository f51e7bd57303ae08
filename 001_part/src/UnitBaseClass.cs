/*
 * Base for units placed on the grid: holds footprint, atlas frame lists and build timing, and
 * animates by rewriting mesh UVs through GridMaster.GetTheArray. PlayBuildAnim and PlayNextIdle
 * each advance one frame per call, so callers set the frame rate. A progress bar above the child
 * named theHouse compares nActionComplete with Game.nServerTime once a second and shrinks away
 * when the action is due.
 */
using UnityEngine;

public class UnitBaseClass : SaveableMono
{
	
	public Vector2 size = new Vector2 (1, 1);
	public int sizeOnBoard = 1;
	public Vector2[] idle = new Vector2[0];
	public Vector2[] move = new Vector2[0];
	private Vector2[] build = new Vector2[0];
	public Vector2[] idle2 = new Vector2[0];
	private Vector2[] build2 = new Vector2[0];
	public Object theDB;
	
	public eEntity theEntity;
	public Vector2 theGridLocation;
	
	/// <summary>
	/// Server time at which the current action finishes, in the same units as Game.nServerTime.
	/// </summary>
	public int nActionComplete;
	public bool bFinishedBuilding;
	public int nBuildTime;
	
	public int idleAtlasNum;
	public int moveAtlasNum;
	public int buildAtlasNum;
	
	public int resourceCost;
	
	protected Transform theChild;
	
	protected Progressbar Progressbar;
	/// <summary>
	/// Full length of the tracked action, the denominator of the bar's percentage.
	/// </summary>
	protected int nProgressRange;
	
	/// <summary>
	/// Cursors into the frame lists; idleIndex serves both idle and idle2.
	/// </summary>
	protected int idleIndex;
	protected int moveIndex;
	protected int buildIndex;
	protected int x;
	protected int y;
	
	void OnEnable ()
	{
		// Build frames are fixed here on every enable: build for one-cell units, build2 for larger
		// ones.
		build = new Vector2[2];
		build [0] = new Vector2 (2, 7);
		build [1] = new Vector2 (2, 6);
		
		build2 = new Vector2[2];
		build2 [0] = new Vector2 (4, 2);
		build2 [1] = new Vector2 (6, 2);
		
		theChild = transform.FindChild ("theHouse");
	}

	public Transform GetPlane ()
	{
		return theChild;
	}
	
	public virtual void PlayBuildAnim ()
	{
		// Both build lists hold two frames, so the third call and any later one do nothing.
		if (buildIndex >= build.Length) {
			return;
		}
		
		x = (int)theGridLocation.x;
		y = (int)theGridLocation.y;
		
		if (!theChild) {
			theChild = transform.FindChild ("theHouse");
		}
		
		if (buildIndex == 1) {
			ParticleController.PlaceParticle (ParticleController.eParticleType.eDust, theChild.position);
		}
		
		if (sizeOnBoard == 1) {
			// Build frames go to the grid cell's child object, not to theChild.
			GridMaster.theGrid [x, y].theChildGO.GetComponent<MeshFilter> ().mesh.uv = GridMaster.GetTheArray ((int)build [buildIndex].x, (int)build [buildIndex].y, (int)size.x, (int)size.y);
			buildIndex++;
		} else {
			GridMaster.theGrid [x, y].theChildGO.GetComponent<MeshFilter> ().mesh.uv = GridMaster.GetTheArray ((int)build2 [buildIndex].x, (int)build2 [buildIndex].y, (int)size.x, (int)size.y);
			buildIndex++;
		}
		
		return;
	}
	
	public virtual void PlayNextIdle ()
	{
		x = (int)theGridLocation.x;
		y = (int)theGridLocation.y;
		
		if (!theChild) {
			theChild = transform.FindChild ("theHouse");
		}
		
		// Atlas materials load on first use and stay cached in GridMaster.theAtlases for every
		// unit.
		if (GridMaster.theAtlases [idleAtlasNum] == null) {
			GridMaster.theAtlases [idleAtlasNum] = (Material)Resources.Load (GridMaster.THEATLASPATHS [idleAtlasNum]);
		}
		
		if (GridMaster.theAtlases [idleAtlasNum] != theChild.renderer.material) {
			theChild.renderer.material = GridMaster.theAtlases [idleAtlasNum];
		}
		
		// Coalition members use idle2 only on objects that also carry a BuildingClass.
		if (Game.bIsMemberOfCoalition && gameObject.GetComponent<BuildingClass>()) {
			if (idle2.Length > 0) {
				theChild.GetComponent<MeshFilter> ().mesh.uv = GridMaster.GetTheArray ((int)idle2 [idleIndex].x, (int)idle2 [idleIndex].y, (int)size.x, (int)size.y);
				
				// Wraps after the last frame: with three frames the index runs 0, 1, 2, 0.
				if (idleIndex < idle2.Length - 1) {
					idleIndex++;
				} else {
					idleIndex = 0;
				}
			} else {
				Debug.Log ("error no idle anim set");
			}
		} else if (idle.Length > 0) {
			theChild.GetComponent<MeshFilter> ().mesh.uv = GridMaster.GetTheArray ((int)idle [idleIndex].x, (int)idle [idleIndex].y, (int)size.x, (int)size.y);
			
			if (idleIndex < idle.Length - 1) {
				idleIndex++;
			} else {
				idleIndex = 0;
			}
		} else {
			theChild.GetComponent<MeshFilter> ().mesh.uv = GridMaster.GetTheArray (3, 4, 1, 1);
		}
	}
	
	public void CreateProgressBar (int inProgressRange, float inHeightAboveUnit)
	{
		nProgressRange = inProgressRange;
		Transform theParent = this.transform.FindChild ("theHouse");
		// Placed inHeightAboveUnit along theHouse's forward axis with a fixed 30/45 degree tilt.
		GameObject progressbarGO = (GameObject)Instantiate (Resources.Load ("Prefabs/Gui/Generic/Progressbar"), theParent.position + theParent.forward * inHeightAboveUnit, Quaternion.Euler (30.0f, 45.0f, 0.0f));
		this.Progressbar = progressbarGO.GetComponent<Progressbar> ();
		UpdateProgressbar ();
		// Cancelling first keeps repeated calls from stacking extra once-a-second updates.
		CancelInvoke ("UpdateProgressbar");
		InvokeRepeating ("UpdateProgressbar", 1.0f, 1.0f);
	}
	
	public void ShrinkProgressBar ()
	{
		CancelInvoke ("UpdateProgressbar");
		Invoke ("DestroyProgressbar", 0.5f);
		if (this.Progressbar) {
			this.Progressbar.animation.Play ("Shrink");
		}
	}
	
	public void UpdateProgressbar ()
	{
		if (this.Progressbar) {
			int timeRemaining = this.nActionComplete - Game.nServerTime;
			// Range 100 with 25 left gives 0.75; an overdue action has a negative remainder and
			// clamps to 1.
			float percent = Mathf.Clamp (1 - (float)timeRemaining / (float)nProgressRange, 0.0f, 1.0f);
			
			this.Progressbar.SetPercent (percent);
			if (this.Progressbar.Text != null) {
				this.Progressbar.Text.text = PxUtil.FormatTime (timeRemaining);
			}
			
			// Shrinking cancels the repeating invoke, so this branch runs once.
			if (percent >= 1.0f) {
				ShrinkProgressBar ();
			}
		}
	}
	
	public void DestroyProgressbar ()
	{
		if (this.Progressbar) {
			Destroy (this.Progressbar.gameObject);
			// Clearing the field makes later update and shrink calls skip the bar.
			this.Progressbar = null;
		}
	}
}
