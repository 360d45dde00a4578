/*
 * Rocket weapon wrapper around its child Barrel. It forwards build, play and place events to the
 * Barrel and turns both the base and the barrel through four directions. Through Boom, it applies
 * the explosion damage and effects that the Barrel asks for. It also keeps a circular ammo
 * progressor in step with m_ammo.
 */
using UnityEngine;
using UnityEngine.UI;

public class BarrelHolder : BaseWeapon
{
	public int m_direction = 0;
	public Vector2 m_directionVector = Vector2.right;

	public const int DIRECTION_RIGHT = 0;
	public const int DIRECTION_UP = 1;
	public const int DIRECTION_LEFT = 2;
	public const int DIRECTION_DOWN = 3;

	private Barrel m_rocket;
	private CircleProgressor m_progressor;

	string m_progressorLayer = "Weapons1Back";
	int m_progressorOrderInLayer = 21;

	[Space(10)]
	public float m_distributedImpulse;

	protected override void Start()
	{
		base.Start();
		m_progressor = gameObject.transform.Find("base").Find("rocket_base_holder").Find("rocket_base_animation").Find("circle_progressor").gameObject.GetComponent<CircleProgressor>();
		// Must come after m_progressor is found, because ResetProgressorLayer uses it.
		ResetProgressorLayer();
		m_rocket = gameObject.transform.Find("bar").GetComponent<Barrel>();
	}

	public override void InitLevel(int lvl)
	{
		m_lvl = lvl;

		switch (m_lvl)
		{
			case 1: break;
			case 2:
				// Level 1 keeps the base multiplier; only level 2 raises it to 1.5.
				m_maxAmmoMultipler = 1.5f;
				break;
		}

		m_grid.SetZonesVisible(true, false);
	}

	public override void BuildingMode()
	{
		if (m_progressor)
		{
			// Shows a full ring while building, before the rocket is reset.
			m_progressor.SetVals(m_maxAmmo, m_maxAmmo);
		}
		base.BuildingMode();
		m_rocket.BuildMode();
	}

	public override void PlayMode()
	{
		base.PlayMode();
		m_rocket.PlayMode();
	}

	public override void Place()
	{
		base.Place();
		m_rocket.SetStartPosition();
	}

	public void ChangeDirrection()
	{
		// The setter wraps 3 to 0, so the rocket's direction and this m_direction step together,
		// as long as they start equal. Both parts are then turned by direction*90, for example 270
		// degrees for down.
		m_rocket.direction++;
		switch (m_direction)
		{
			case DIRECTION_RIGHT:
				m_direction = DIRECTION_UP;
				m_rocket.directionVector = Vector2.up;
				break;
			case DIRECTION_UP:
				m_direction = DIRECTION_LEFT;
				m_rocket.directionVector = Vector2.left;
				break;
			case DIRECTION_LEFT:
				m_direction = DIRECTION_DOWN;
				m_rocket.directionVector = Vector2.down;
				break;
			case DIRECTION_DOWN:
				m_direction = DIRECTION_RIGHT;
				m_rocket.directionVector = Vector2.right;
				break;
		}
		m_directionVector = m_rocket.directionVector;

		transform.Find("base").localEulerAngles = new Vector3(0, 0, m_rocket.direction * 90);
		transform.Find("barrel").localEulerAngles = new Vector3(0, 0, m_rocket.direction * 90);
	}

	protected override void Attack(RagdollPart _part, float distance)
	{
		base.Attack(_part, distance);

		// Once ammo reaches zero, the next ResetRocet hides the rocket.
		if (m_ammo <= 0)
		{
			m_rocket.ammoEmpty = true;
		}

		if (m_progressor)
		{
			m_progressor.SetVals(m_ammo, m_maxAmmo);
		}
	}

	public void Boom(RagdollPart _part, float distance)
	{

		// The blast is centred one local unit ahead of the rocket, on its nose.
		Functions.ExplotionDamageAndImpulse(m_ragdoll, m_rocket.transform.TransformPoint(new Vector3(1, 0, 0)), 3, m_impulse, m_damage, m_gridElement.GetWeaponType());
		Attack(_part, distance);
		GameObject.Find("DecalManager").GetComponent<DecalManager>().SpawnExplotionDecal(_part.transform.position, 1);
		Vector3 _dir = new Vector3(-1, 0, 0);
		// Blood is sprayed opposite to the rocket's facing, along its local -x.
		_dir = m_rocket.transform.TransformVector(_dir);
		GameObject.Find("DecalManager").GetComponent<DecalManager>().SpawnAllBlood(_part.transform.position, _dir, 2, true);
		SoundManager.PlayBarrelExplosion();
	}

	public void PlayStartRocket()
	{
		SoundManager.PlaySoundWeapon(_audioSource, WeaponSoundType.BARREL_ROCKET_FLY, 1, true);
	}

	void SetImpulse(RagdollPart _part)
	{
		Vector3 _dir = new Vector3(1, 0, 0);
		for (int i = 0; i < m_ragdollParts.Count; i++)
		{
			// Each part is pushed along the unit vector from the rocket's nose to that part, with
			// magnitude m_distributedImpulse. The blood direction is taken from the last part in
			// the loop.
			Vector2 _partDir = new Vector2(m_ragdollParts[i].GetPosition().x - m_rocket.transform.TransformPoint(new Vector3(1, 0, 0)).x, m_ragdollParts[i].GetPosition().y - m_rocket.transform.TransformPoint(new Vector3(1, 0, 0)).y);
			_partDir.Normalize();
			m_ragdollParts[i].SetImpuls(_partDir * m_distributedImpulse);
			_dir = _partDir;
		}
		_dir = transform.TransformVector(_dir);
		GameObject.Find("DecalManager").GetComponent<DecalManager>().SpawnAllBlood(_part.transform.position, _dir, 1, true);
	}

	public override void SetProgressorLayer(string _layerName)
	{
		base.SetProgressorLayer(_layerName);
		transform.Find("base").Find("rocket_base_holder").Find("rocket_base_animation").Find("circle_progressor").gameObject.GetComponent<CircleProgressor>().SetLayer(_layerName, m_progressorOrderInLayer);
	}
	public override void ResetProgressorLayer()
	{
		base.ResetProgressorLayer();
		// While the weapon is held by the mouse, the layer from SetProgressorLayer is kept.
		if (m_isInMouse)
			return;
		m_progressor.SetLayer(m_progressorLayer, m_progressorOrderInLayer);
	}
}
