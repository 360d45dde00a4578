using UnityEngine;

public class BaseIngameRune : MonoBehaviour
{
	protected BaseWeapon m_weapon;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	/// <summary>
	/// Keeps the weapon so Remove can undo what Apply changed.
	/// </summary>
	public virtual void Apply(BaseWeapon weap)
	{
		m_weapon = weap;
	}

	public virtual void Remove()
	{
		m_weapon = null;
	}
}
