/*
 * Turns animation-event calls for a battle unit into sounds and animation clips. Fire, Damage and
 * Die first call PlaySound, which reads sound ids from the BattleUnit on the same object, then
 * play the clip of the same name only if an Animation component holding that clip is present.
 * Dodge plays its clip with no sound. For damage, GetDamageSound picks the sound from the hit
 * unit's surface type and the attacker's attack type.
 */
using UnityEngine;



public class AnimListener : MonoBehaviour 
{
    // COMBAT VOLUME
    float fBattleVolume = 0.5f;

    void Fire ()
    {
        
        // Null is passed because the Fire case in PlaySound never reads the other unit.
        PlaySound ("Fire", null);
        
        if (animation && animation["Fire"])
        {
            animation.Play("Fire");
        }
    }

    void Damage(BattleUnit otherUnit)
    {

        PlaySound("Damage", otherUnit);
        
        if (animation && animation["Damage"])
        {
            animation.Play("Damage");
        }

    }

    void Die(BattleUnit otherUnit)
    {      
        PlaySound("Die", otherUnit);
        
        if (animation && animation["Die"])
        {
            animation.Play("Die");
        }    

    }

    void Dodge(BattleUnit otherUnit)
    {
       
        if (animation && animation["Dodge"])
        {
            animation.Play("Dodge");
        }

    }

    void PlaySound(string Anim, BattleUnit theOtherUnit)
    {
        BattleUnit theUnit = GetComponent<BattleUnit>();
        
        // Die and Fire play nothing when the unit's id is eNone, Damage always plays a sound, and
        // any other name plays nothing.
        switch(Anim)
        {
		
		case "Die":
		  if (theUnit.eDeathSound != Sound.eSoundID.eNone)
                {
                    Sound.PlaySound(theUnit.eDeathSound, fBattleVolume, false);
                }
    		
        break;
        case "Fire":
                if (theUnit.eAttackSound != Sound.eSoundID.eNone)
                {
                    Sound.PlaySound(theUnit.eAttackSound, fBattleVolume, false);
                }
        break;
        case "Damage":

                // theUnit is the one hit and theOtherUnit the attacker, matching GetDamageSound's
                // parameter order.
                Sound.PlaySound(GetDamageSound(theUnit, theOtherUnit), fBattleVolume, false);
    
        break;
        default:
        break;
        }
            
    }

    Sound.eSoundID GetDamageSound(BattleUnit unitHit, BattleUnit unitAttack)
    {
        
        // Kept as the result for any pairing not listed below. For example, a Flesh hit with an
        // attack type other than Bullet, Explosion or Melee still returns eHitMetalBullet.
        Sound.eSoundID result = Sound.eSoundID.eHitMetalBullet;    
        
        eSoundType theAttackType = unitAttack.eAttackType;
        eSoundType theHitType = unitHit.eHitType;
        
        if (theHitType == eSoundType.Metal)
        {
            if (theAttackType == eSoundType.Bullet)
            {
                result = Sound.eSoundID.eHitMetalBullet;
            }
            else if (theAttackType == eSoundType.Explosion)
            {  
                result = Sound.eSoundID.eHitMetalExplosion;
            }
            else if (theAttackType == eSoundType.Melee)
            {
                result = Sound.eSoundID.eHitMetalMelee;
            }
            
        }
        else if (theHitType == eSoundType.Flesh)
        {
            if (theAttackType == eSoundType.Bullet)
            {
                result = Sound.eSoundID.eHitFleshBullet;
            }
            else if (theAttackType == eSoundType.Explosion)
            {  
                result = Sound.eSoundID.eHitFleshExplosion;
            }
            else if (theAttackType == eSoundType.Melee)   
            {
                result = Sound.eSoundID.eHitFleshMelee;
            }
        }
        
        return result;
    }
     
}
