/*
 * Each LateUpdate this moves the object to the target's position plus a fixed offset, in edit mode
 * too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Follow : MonoBehaviour
{
	private void LateUpdate()
	{
		if (target)
		{
			transform.position = target.position + offset;
		}
	}

	public Transform target;

	public Vector3 offset;
}
