/*
 * Holds only fields of the partial class rotateThis: three per-axis rotation speeds and a vector,
 * all public for the inspector.
 */
using UnityEngine;

public partial class rotateThis : MonoBehaviour {

	public float rotationSpeedX;
	public float rotationSpeedY;
	public float rotationSpeedZ;
	public Vector3 rotationVector;
}
