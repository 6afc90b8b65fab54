/*
 * Each frame this turns the object to face left or right from the horizontal input axis and passes
 * the axis size to the animator's "Forward" value.
 */
using UnityEngine;

public class CharacterMotion : MonoBehaviour
{
	private void Start()
	{
		animator = GetComponent<Animator>();
	}

	private void Update()
	{
		float axis = Input.GetAxis("Horizontal");
		Vector3 localEulerAngles = transform.localEulerAngles;
		// When the axis is exactly zero neither branch runs, so the last facing is kept.
		if (axis < 0f)
		{
			localEulerAngles.y = 180f;
		}
		else if (axis > 0f)
		{
			localEulerAngles.y = 0f;
		}
		transform.localRotation = Quaternion.Euler(localEulerAngles);
		animator.SetFloat("Forward", Mathf.Abs(axis));
	}

	private Animator animator;
}
