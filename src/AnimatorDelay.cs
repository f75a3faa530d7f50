/*
 * When AnimateFinish is called, the Animator stops for DelayTime seconds and then starts again. If
 * AutoHide is set, the Image is hidden for the same time.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AnimatorDelay : MonoBehaviour
{
	public bool AutoHide;

	public float DelayTime = 2f;

	private void Start()
	{
	}

	private void Update()
	{
	}

	private void AnimateFinish()
	{
		base.StartCoroutine(this.PauseAnimator());
	}

	private IEnumerator PauseAnimator()
	{
		Animator animator = base.GetComponent<Animator>();
		Image renderer = base.GetComponent<Image>();
		animator.enabled = false;
		// The Image is optional; without one, only the Animator pauses.
		if (this.AutoHide && renderer)
		{
			renderer.enabled = false;
		}
		yield return new WaitForSeconds(this.DelayTime);
		animator.enabled = true;
		if (this.AutoHide && renderer)
		{
			renderer.enabled = true;
		}
		yield break;
	}
}
