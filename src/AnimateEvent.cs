/*
 * Holds one-shot callbacks for attack, death, finish and special moments. Each trigger method
 * calls its delegate if one is set and then clears it, so a handler must be assigned again to fire
 * again.
 */
using UnityEngine;

public class AnimateEvent : MonoBehaviour
{
	public delegate void VoidDelegate();

	[HideInInspector]
	public bool Attacked;

	public AnimateEvent.VoidDelegate onAttack;

	public AnimateEvent.VoidDelegate onDead;

	public AnimateEvent.VoidDelegate onAnimateFinish;

	public AnimateEvent.VoidDelegate onAnimateSpecial;

	public void Attack()
	{
		// Attacked is set even when no onAttack handler is assigned.
		this.Attacked = true;
		if (this.onAttack != null)
		{
			this.onAttack();
			this.onAttack = null;
		}
	}

	public void Dead()
	{
		// Dead also fires and clears onAnimateFinish.
		if (this.onDead != null)
		{
			this.onDead();
			this.onDead = null;
		}
		if (this.onAnimateFinish != null)
		{
			this.onAnimateFinish();
			this.onAnimateFinish = null;
		}
	}

	public void AnimateFinish()
	{
		if (this.onAnimateFinish != null)
		{
			this.onAnimateFinish();
			this.onAnimateFinish = null;
		}
	}

	public void AnimateSpecial()
	{
		if (this.onAnimateSpecial != null)
		{
			this.onAnimateSpecial();
			this.onAnimateSpecial = null;
		}
	}
}
