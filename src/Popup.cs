/*
 * Base for popups whose default OnShow and OnHide return already resolved promises, so callers can
 * chain on any popup.
 */
using UnityEngine;
using RSG;
using System;

public class Popup : MonoBehaviour 
{
	protected Action oneTimeOnPerformed;
	protected Action oneTimeOnCancelled;

 	public virtual Promise OnShow()
	{
		var p = new Promise ();
		
		p.Resolve ();
		
		return p;
	}

	public virtual Promise OnHide()
	{
		var p = new Promise ();

		p.Resolve ();

		return p;
	}

	public virtual void SetOneTimeOnHide(Action performed, Action cancelled)
	{
		// += stacks callbacks across calls; InvokeOneTimeOnPerformed runs them together once and
		// then clears them.
		oneTimeOnPerformed += performed;
		oneTimeOnCancelled += cancelled;
	}

	public virtual void ResetOneTimeOnHide()
	{
		oneTimeOnPerformed = null;
	}

	public void InvokeOneTimeOnPerformed()
	{
		if(oneTimeOnPerformed != null)
		{
			oneTimeOnPerformed();
			oneTimeOnPerformed = null;
		}
	}
}
