/*
 * Destroys its own GameObject time seconds after Start, using a coroutine wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Destroy : MonoBehaviour {
	public float time;
	// Use this for initialization
	void Start () {
		StartCoroutine(DestroyMe());
	}

	IEnumerator DestroyMe() {
		yield return new WaitForSeconds( time );
		Destroy( this.gameObject );
	}
}
