using UnityEngine;

/// <summary>
/// The ragdoll's number painted on its body (a TextMesh).
/// </summary>
public class RagdollNumber : MonoBehaviour
{
	private TextMesh m_text;

	private void Awake()
	{
		m_text = GetComponent<TextMesh>();
	}

	/// <summary>
	/// Draws the number on the given sorting layer and order, e.g. behind the door.
	/// </summary>
	public void UpdateLayer(string _sortingLayer, int _order)
	{
		Renderer ren = GetComponent<Renderer>();
		if(ren != null)
		{
			ren.sortingLayerName = _sortingLayer;
			ren.sortingOrder = _order;
		}
	}

	public void UpdateNumber(int _number)
	{
		if(m_text == null)
		{
			m_text = GetComponent<TextMesh>();
		}
		m_text.text = _number.ToString();
	}
}
