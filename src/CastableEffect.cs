/*
 * A single effect a shot applies to a target, with its own type, min–max range, duration and
 * damage factor. Static helpers build effect arrays from XML, copy them, set damage factors and
 * apply them to a target. Damage types go to the target's HP. SpeedChange goes to its movement
 * bonus, and any other type does nothing when cast. Each cast rolls a random value between min and
 * max, scaled by factor.
 */
using UnityEngine;
using System;

public class CastableEffect
{
    public CastableEffectType type;
    public float             min;
    public float             max;
    public float             duration;
    public float factor = 1.0f;
	
	/// <summary>
	/// The number of names declared in CastableEffectType, computed once when the class is first
	/// used.
	/// </summary>
	public static int effectTypeCount = Enum.GetNames(typeof(CastableEffectType)).Length;

    public CastableEffect clone ()
    {
        // The copy takes type, range and duration, but factor comes back to its default of 1.0
        // rather than this effect's factor.
        return new CastableEffect(this.type, this.min, this.max, this.duration);
    }
	
	public float getDamageAmount ()
	{
		if (this.type == CastableEffectType.KineticDamage ||
			this.type == CastableEffectType.ExplosiveDamage ||
			this.type == CastableEffectType.EnergyDamage ||
			this.type == CastableEffectType.EnergyHPDamage ||
			this.type == CastableEffectType.EnergyArmorDamage)
		{
			// Returns the expected damage, the midpoint of the range times the factor; min 10, max
			// 20 and factor 1.5 give 22.5. Non-damage types count as 0.
			return ((this.min + this.max) * 0.5f) * this.factor;
		}
		return 0;
	}
	
	public void cast (Container target)
	{
		switch (this.type)
		{
		case CastableEffectType.KineticDamage:
        case CastableEffectType.ExplosiveDamage:
        case CastableEffectType.EnergyDamage:
        case CastableEffectType.EnergyArmorDamage:
        case CastableEffectType.EnergyHPDamage:	castDamage(target);	 	 break;
			case CastableEffectType.SpeedChange: 	castMoveSpeedChange(target); break;
		}
	}
	
	private void castDamage (Container target)
	{
		if (target != null && target.HP != null)
		{
			target.HP.receiveDamage(this.type, this.getValue());
		}
	}
	
	private void castMoveSpeedChange (Container target)
	{
		if (target != null && target.Move != null)
		{
			target.Move.SetTimePerCellBonus(this.getValue(), this.duration);
		}
	}
	
	private float getValue ()
	{
		// Unity's float Random.Range can return any value from min to max inclusive.
		return UnityEngine.Random.Range(this.min, this.max) * this.factor;
	}
	
	public CastableEffect ()
	{
	}
	
	public CastableEffect (CastableEffectType type, float min, float max, float duration)
	{
		this.type = type;
		this.min = min;
		this.max = max;
		this.duration = duration;
	}

	public static CastableEffect[] clone (CastableEffect[] effects)
	{
		CastableEffect[] result = new CastableEffect[effects.Length];
		for ( int i = effects.Length - 1 ; i >= 0 ; --i )
		{
			result[i] = effects[i].clone();
		}
		return result;
	}

	public static float getDamageAmount (CastableEffect[] effects)
	{
		float result = 0;
		if (effects != null)
		{
			for ( int i = 0 ; i < effects.Length ; ++i )
			{
				result += effects[i].getDamageAmount();
			}
		}
		return result;
	}
	
	public static void cast (CastableEffect[] effects, Container target)
	{
		for ( int i = 0 ; i >= 0 && i < effects.Length ; ++i )
		{
            // Null entries are skipped, so an array with gaps still applies its other effects.
            if (effects[i] != null) effects[i].cast(target);
		}
	}
	
	public static CastableEffect[] deserialize (XmlEffect[] effects)
	{
		// A missing XML list gives an empty array rather than null, so callers can loop without a
		// null check.
		if (effects == null)
		{
			return new CastableEffect[0];
		}
		
		CastableEffect[] result = new CastableEffect[effects.Length];
		for ( int i = 0 ; i < effects.Length ; ++i )
		{
			// The XML type string must match a CastableEffectType name exactly; Enum.Parse throws
			// on any other value.
			result[i] = new CastableEffect((CastableEffectType)Enum.Parse(typeof(CastableEffectType), effects[i].type), effects[i].min, effects[i].max, effects[i].duration);
		}
		return result;
	}
	
	public static void setDamageEffectFactor (CastableEffect[] effects, float factor, XmlPlanetBonus planetbonus)
	{
		for ( int i = 0 ; i < effects.Length ; ++i )
		{
			// Only the plain energy, explosive and kinetic types get the factor; EnergyHPDamage
			// and EnergyArmorDamage keep theirs. A planet bonus for the matching type is added, so
			// factor 1.2 with bonus 0.3 gives 1.5.
			if (effects[i].type == CastableEffectType.EnergyDamage || effects[i].type == CastableEffectType.ExplosiveDamage || effects[i].type == CastableEffectType.KineticDamage)
			{
				effects[i].factor = factor;
				if (planetbonus != null && effects[i].type == planetbonus.target)
				{
					effects[i].factor += planetbonus.bonus;
				}
			}
		}
	}
	
	public static void setDamageEffectFactor (CastableEffect[] effects, float factor)
	{
		setDamageEffectFactor(effects, factor, null);
	}
	
	/// <summary>
	/// Reads the factor of the first plain damage effect, and returns 1 when the array has none.
	/// </summary>
	public static float getDamageEffectFactor (CastableEffect[] effects)
	{
		for ( int i = 0 ; i < effects.Length ; ++i )
		{
			if (effects[i].type == CastableEffectType.EnergyDamage || effects[i].type == CastableEffectType.ExplosiveDamage || effects[i].type == CastableEffectType.KineticDamage)
			{
				return effects[i].factor;
			}
		}
		return 1;
	}
}
