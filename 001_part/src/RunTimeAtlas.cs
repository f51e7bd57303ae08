using UnityEngine;
using System.Collections.Generic;



public class RunTimeAtlas : MonoBehaviour
{
	
	public Rect[] theTempUVArray; //the dynamic - list of all atlased textures, for use in guis etc via SetTexture
	public Texture2D[] theTextures; //must be assigned in editor - do not add or remove:
	public static Rect[] UVArray; //the final static version used elsewhere
	public static Texture2D theAtlas;// the static atlas used statically
	public Material theTempMat;//set when atlased as mainTexture - used for SetTexture - only assigned if guis are not in scene.
	public static Material theMat;
	
	//search key to enum key for setting billboard atlasIndex in editor since no dynamic dropdowns unless someone codes it.
	public static Dictionary<string, eTextureList> DictionaryTextureNames = new Dictionary<string,eTextureList>()
	{
		{"Unassigned",eTextureList.Unassigned},
		{"RegGuy",eTextureList.RegGuy},
		{"MercGuy",eTextureList.MercGuy},
		{"AetherMulti",eTextureList.MultiAether},
		{"MultiGold",eTextureList.MultiGold},
		{"Energy",eTextureList.Energy},
		{"MultiXP",eTextureList.MultiXP},
		{"Population",eTextureList.Population},
		{"BldALL",eTextureList.BldALL},
		{"Dreadnaught",eTextureList.Dreadnaught},
		{"Bombardier",eTextureList.Bombardier},
		{"Drilling",eTextureList.Drilling},
		{"Engineer",eTextureList.Engineer},
		{"Hotshots",eTextureList.Hotshots},
		{"Leviathan",eTextureList.Leviathan},
		{"Longrifles",eTextureList.Longrifles},
		{"Pirates",eTextureList.Pirates},
		{"Reaper",eTextureList.Reaper},
		{"RebelSquad",eTextureList.RebelSquad},
		{"Sapper",eTextureList.Sapper},
		{"SteamCutters",eTextureList.SteamCutters},
		{"SteamTank",eTextureList.SteamTank},
		{"Sell",eTextureList.Sell},
		{"Gold",eTextureList.Gold},
		{"Harvest",eTextureList.Harvest},
		{"Expand",eTextureList.Expand},
		{"Delete",eTextureList.Delete},
		{"Hurry",eTextureList.Hurry},
		{"Cutdown",eTextureList.Cutdown},
		{"Battle",eTextureList.Battle},
		{"Gunship",eTextureList.Gunship},
		{"Move",eTextureList.Move},
		{"Upgrade",eTextureList.Upgrade},
		{"OK",eTextureList.OK},
		{"NPC_Coalition",eTextureList.NPC_Coalition},
		{"Explore",eTextureList.Explore},
		{"Gear",eTextureList.Gear},
		{"BattleShadow",eTextureList.BattleShadow},
		{"BattleProgressFrame",eTextureList.BattleProgressFrame},
		{"BattleProgressBack",eTextureList.BattleProgressBack},
		{"BuildIcon",eTextureList.BuildIcon},
		{"HouseholdIcon",eTextureList.HouseholdIcon},
		{"Quest",eTextureList.Quest},
		{"MillIcon",eTextureList.MillIcon},
		{"MarketIcon",eTextureList.MarketIcon},
		{"QuartersIcon",eTextureList.QuartersIcon},
		{"ArmyIcon",eTextureList.ArmyIcon},
		{"GoldPlus",eTextureList.GoldPlus},
		{"XP",eTextureList.XP},
		{"XPPlus",eTextureList.XPPlus},
		{"BoostHeal",eTextureList.BoostHeal},
		{"BoostRepair",eTextureList.BoostRepair},
		{"BoostReinforce",eTextureList.BoostReinforce},
		{"BoostCourage",eTextureList.BoostCourage},
		{"BoostSkyfire",eTextureList.BoostSkyfire},
		{"BoostHaste",eTextureList.BoostHaste},
		{"BoostGhost",eTextureList.BoostGhost},
		{"BoostCritical",eTextureList.BoostCritical},
		{"HarvestWheat",eTextureList.HarvestWheat},
		{"HarvestCorn",eTextureList.HarvestCorn},
		{"HarvestRutabaga",eTextureList.HarvestRutabaga},
		{"HarvestTomatoes",eTextureList.HarvestTomatoes},
		{"HarvestLettuce",eTextureList.HarvestLettuce},
		{"HarvestCarrots",eTextureList.HarvestCarrots},
		{"AetherSingle",eTextureList.AetherSingle},
		{"AetherPlus",eTextureList.AetherPlus},
		{"ErrorExclaim",eTextureList.ErrorExclaim},
		{"NPC_Merc_1",eTextureList.NPC_Merc_1},
		{"NPC_Merc_2",eTextureList.NPC_Merc_2},
		{"NPC_Underground",eTextureList.NPC_Underground},
		{"Tourism",eTextureList.Tourism},
		{"WarKnow",eTextureList.WarKnow},
		{"PlantCrops",eTextureList.PlantCrops},
		{"Research",eTextureList.Research},
		{"UnitProduction",eTextureList.UnitProduction},
		{"AirfieldIcon",eTextureList.AirfieldIcon},
		{"ArchivesIcon",eTextureList.ArchivesIcon},
		{"CapitolIcon",eTextureList.CapitolIcon},
		{"InstituteIcon",eTextureList.InstituteIcon},
		{"WorkshopIcon",eTextureList.WorkshopIcon},
		{"GarrisonIcon",eTextureList.GarrisonIcon},
		{"none",eTextureList.MAX},

	};
	
	void Awake()
	{
		// With no SuperRecursiveAtlas on MasterGui, the prebuilt material and the stored UV rects
		// are used, and no packing happens.
		if(GameObject.Find("MasterGui").GetComponent<SuperRecursiveAtlas>()==null)
		{
			theMat = theTempMat;
			// This assumes the material's mainTexture is the prebuilt atlas that theTempUVArray
			// describes.
			theAtlas = (Texture2D)theTempMat.mainTexture; //maintexture saved earlier post atlasing.
			UVArray = theTempUVArray;
			return;//skip the rest.
		}
		
		// Because the atlas is static, it is packed only once, and later instances reuse it.
		if(theAtlas == null && theTextures.Length>0)
		{
			theAtlas = new Texture2D(0, 0);
			// This uses 4 pixels of padding and an atlas of at most 2048 pixels. If the textures
			// don't fit, PackTextures scales them down, and the returned rects still match.
			UVArray = theAtlas.PackTextures(theTextures, 4, 2048, false);
			// Compression comes after packing, because PackTextures needs an uncompressed target.
			theAtlas.Compress(true);
			theMat = new Material(Shader.Find("Unlit/Transparent"));
			theMat.mainTexture = theAtlas;
		}
	}
	
	public static eTextureList GetEnum(Texture2D theText)
	{
		//RTTA is on master ON MainGui - but cant be instanced and referenced through prefab-so file load it as a resource for Startup.		
		GameObject theRTTA = Resources.Load("RunTimeAtlas") as GameObject;
		// This reads the prefab asset loaded from Resources, not a scene instance, so it works
		// before any RunTimeAtlas has woken. The prefab is reloaded on every call.
		Texture2D[] theTextures = theRTTA.GetComponent<RunTimeAtlas>().theTextures;
		for(int i=0;i<theTextures.Length;i++)
		{
			// The array index is taken as the enum value, so theTextures must follow the
			// eTextureList order exactly.
			if(theText == theTextures[i])
				return (eTextureList)i;
		}
		// Textures that are not in the list map to Unassigned.
		return eTextureList.Unassigned;
		
	}
	
	//sets a texture to a meshfilter - to be atlased texture
	public static void SetTexture(Transform theTarget, eTextureList theEnum)
	{
		
		
		//if in bounds and non-null
		if((int)theEnum > -1 && (int)theEnum<80)
		{
			int i = (int)theEnum;
			//assumes it is passed a transform
			if(theTarget.GetComponent<MeshFilter>())
			{
				// Only the UVs are replaced, so the mesh must already be a four-vertex quad.
				theTarget.GetComponent<MeshFilter>().mesh.uv = GetUv(i);
				// Every target shares the single static material, so all icons draw from one
				// atlas.
				theTarget.renderer.material = theMat;
			}
			else
			{
				Debug.Log(theTarget.name + " has no meshfilter!");
			}
				
		}
		//choose mat + blank texture
		else
		{
			theTarget.GetComponent<MeshFilter>().mesh.uv = GetUv(0);
			theTarget.renderer.material = theMat;
		}
	}
	
	static Vector2[] GetUv(int i)
	{
		// UVArray holds normalized 0..1 rects, one per texture, in the same order as theTextures.
		Rect aUV = UVArray[i];
		// The corners go in the order bottom-left, bottom-right, top-left, top-right, so the
		// target mesh's four vertices must be in that same order.
		Vector2[] theArray = new Vector2[4];
		// Each corner is pulled 2 texels inward so bilinear filtering does not sample the
		// neighbouring icon or padding. On a 2048-wide atlas the inset is 2/2048, about 0.001 in
		// UV.
		theArray[0] = new Vector2(aUV.xMin + 2.0f / theAtlas.width, aUV.yMin + 2.0f / theAtlas.height);
		theArray[1] = new Vector2(aUV.xMax - 2.0f / theAtlas.width, aUV.yMin + 2.0f / theAtlas.height);
		theArray[2] = new Vector2(aUV.xMin + 2.0f / theAtlas.width, aUV.yMax - 2.0f / theAtlas.height);
		theArray[3] = new Vector2(aUV.xMax - 2.0f / theAtlas.width, aUV.yMax - 2.0f / theAtlas.height);
		return theArray;
	}
	
	public static Rect[] GetUVArray()
	{
		return UVArray;
	}
}
