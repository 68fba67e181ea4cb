/*
 * Returns a random int in [0, n) from one lazily created, shared System.Random.
 */
using System;
using UnityEngine;

public class R : MonoBehaviour {
	
	static System.Random rnd;
	
	public static int Rand (int n) {
		if (rnd == null) {
			rnd = new System.Random ();
		}
		return rnd.Next (0, n);
	}
}
