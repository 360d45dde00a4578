/*
 * An empty component; its Start does nothing, so it adds no behaviour.
 */
using UnityEngine;

public class RotationDirrection : MonoBehaviour
{
	void Start ()
	{
	}
}
