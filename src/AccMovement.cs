/*
 * Moves the object toward Target at a speed that grows by Acceleration every frame, and calls
 * CompleteCallback when it arrives.
 */
using System;
using UnityEngine;

public class AccMovement : MonoBehaviour
{
	public Action CompleteCallback;

	public float Speed;

	public float Acceleration;

	public Vector3 Target;

	private void Start()
	{
	}

	private void Update()
	{
		if (!base.transform.position.Equals(this.Target))
		{
			this.Speed += this.Acceleration;
			// MoveTowards lands exactly on Target once the object is within Speed of it, so the
			// exact Equals checks can detect arrival.
			base.transform.position = Vector3.MoveTowards(base.transform.position, this.Target, this.Speed);
			if (base.transform.position.Equals(this.Target) && this.CompleteCallback != null)
			{
				this.CompleteCallback();
			}
		}
	}
}
