using UnityEngine;

public class CharacterMotion : MonoBehaviour
{
	private void Start()
	{
		this.animator = base.GetComponent<Animator>();
	}

	/// <summary>
	/// Zero input keeps the last facing. Negative input turns to 180 degrees and positive to 0, and
	/// the animator gets the absolute axis value.
	/// </summary>
	private void Update()
	{
		float axis = Input.GetAxis("Horizontal");
		Vector3 localEulerAngles = base.transform.localEulerAngles;
		if (axis < 0f)
		{
			localEulerAngles.y = 180f;
		}
		else if (axis > 0f)
		{
			localEulerAngles.y = 0f;
		}
		base.transform.localRotation = Quaternion.Euler(localEulerAngles);
		this.animator.SetFloat("Forward", Mathf.Abs(axis));
	}

	private Animator animator;
}
