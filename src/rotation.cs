using UnityEngine;

public class rotation : MonoBehaviour
{
	Rigidbody2D m_rigidbody;
	float angle = 45f;

	// Use this for initialization
	void Start ()
	{
		m_rigidbody = gameObject.GetComponent<Rigidbody2D>();

		// The starting angle is set through the physics body, so it applies on the next physics
		// step.
		m_rigidbody.MoveRotation(90f);
	}
	
	/// <summary>
	/// Orbits the body around the origin by angle degrees; angle grows 0.1 per call and wraps after
	/// 360.
	/// </summary>
	void Orbit ()
	{
		Vector2 anchorPoint = new Vector2(0, 0);

		Quaternion angleDifference = Quaternion.identity;
		angleDifference = Quaternion.AngleAxis(angle, Vector3.forward);

		Vector2 newPos = m_rigidbody.position - anchorPoint;
		newPos = angleDifference * newPos;
		newPos += anchorPoint;
		m_rigidbody.MovePosition(newPos);
		m_rigidbody.MoveRotation(m_rigidbody.rotation + angleDifference.eulerAngles.z);

		angle += 0.1f;
		if (angle > 360f)
		{
			angle -= 360f;
		}
	}

	/// <summary>
	/// Moves the body to _pos minus the anchor offset, then rotates it 90 degrees about _pos, e.g.
	/// body (0,0), anchor (1,0), _pos (5,5) ends at (5,4).
	/// </summary>
	public void Teleport( Vector2 _pos, Vector3 _anhorPos )
	{
		// Swaps and negates the velocity components: (2,3) becomes (-3,-2).
		m_rigidbody.velocity = new Vector2(-m_rigidbody.velocity.y, -m_rigidbody.velocity.x);

		Vector2 offset = _anhorPos - gameObject.GetComponent<Rigidbody2D>().transform.position;
		
		gameObject.GetComponent<Rigidbody2D>().MovePosition(_pos - offset);

		Vector2 anchorPoint = _pos - offset;
		Vector2 moveTo = _pos;

		Quaternion angleDifference = Quaternion.identity;
		angleDifference = Quaternion.AngleAxis(90f, Vector3.forward);

		Vector2 newPos = anchorPoint - moveTo;
		newPos = angleDifference * newPos;
		newPos += moveTo;
		gameObject.GetComponent<Rigidbody2D>().MovePosition(newPos);


		gameObject.GetComponent<Rigidbody2D>().MoveRotation( gameObject.GetComponent<Rigidbody2D>().rotation + angleDifference.eulerAngles.z);
	}
}
