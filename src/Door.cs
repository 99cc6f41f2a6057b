/*
 * Opens a door when the player enters its trigger and closes it when they leave, driving the
 * Animator's isOpen and isRight bools. The swing side depends on which side of the door the player
 * stands on, measured in the door's local space along the axis picked by comparisonSpace. An
 * attached OcclusionPortal opens at once, and 0.75 s after each change it is set to match isOpen,
 * so on closing it shuts only after the animation has had time to play.
 */
using UnityEngine;
using System.Collections;

public class Door : MonoBehaviour {
	
	public bool isOpen;

	public bool isLocked;
	
	public Animator anim;

	public GameObject doorGo;

	private OcclusionPortal _portal;

	public AudioSource _audio;

	public string closedMessage;

	/// <summary>
	/// Local axis for the side test: 0 is x, 1 is y, 2 is z; any other value leaves isRight true.
	/// </summary>
	public int comparisonSpace;

	void Awake()
	{
		_portal = GetComponent<OcclusionPortal>();
	}
	
	public void OnTriggerEnter (Collider col)
	{
		if (col.CompareTag("Player"))
		{
			if (!isOpen && !isLocked)
			{
				// For example, a local position of (-1, 0, 2) with comparisonSpace 0 gives isRight
				// false.
				Vector3 doorPos = transform.InverseTransformPoint(col.transform.position);

				bool isRight = true;

				switch (comparisonSpace)
				{
					case 0:
						isRight = doorPos.x > 0;
						break;

					case 1:
						isRight = doorPos.y > 0;
						break;

					case 2:
						isRight = doorPos.z > 0;
						break;
				}

				anim.SetBool("isRight", isRight);

				isOpen = true;

				anim.SetBool("isOpen", isOpen);
				
				StartCoroutine(StopCollision());
				
				if (_portal)
				{
					_portal.open = true;
				}

				if (_audio)
				{
					_audio.Play();
				}
			}

			// A locked door shows closedMessage only when the language is English.
			if (isLocked && Localization.language == "English")
			{
				InterfaceController.instance.BigMessages.Add(closedMessage, Color.white, 0);
			}
		}
	}
	
	public void OnTriggerExit (Collider col)
	{
		if (col.CompareTag("Player"))
		{
			if (isOpen)
			{
				isOpen = false;

				anim.SetBool("isOpen", isOpen);

				StartCoroutine(StopCollision());

				if (_audio)
				{
					_audio.Play();
				}
			}
		}
	}

	private IEnumerator StopCollision()
	{
		yield return new WaitForSeconds(0.75f);

		if (_portal)
		{
			_portal.open = isOpen;
		}
	}
}
