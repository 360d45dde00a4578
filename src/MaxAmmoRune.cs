using UnityEngine;

public class MaxAmmoRune : BaseIngameRune
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public override void Apply (BaseWeapon weap)
	{
		base.Apply (weap);
		// Max ammo is tripled while the rune is on.
		m_weapon.SetMaxAmmoMultipler (3f);
		m_weapon.SetProgressorColorMoreAmmo ();
	}

	public override void Remove ()
	{
		// Undoes Apply before the base class clears the weapon reference.
		m_weapon.SetProgressorColorGreen ();
		m_weapon.SetMaxAmmoMultipler (1);
		base.Remove ();
		
	}
}
