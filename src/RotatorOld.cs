/*
 * Spins the object each physics step while adding acceleration to the spin rate.
 */
using UnityEngine;

public class RotatorOld : MonoBehaviour
{
	public Vector3 rotationPerTick;
	public Vector3 accelerationPerTick;

	void FixedUpdate ()
	{
		transform.Rotate(rotationPerTick);
		rotationPerTick += accelerationPerTick;
	}
}
