/*
 * Returns a random integer from 0 to 3, because Unity's integer Random.Range excludes its upper
 * bound.
 */
using UnityEngine;

public class ProceduralNumberGenerator {

	public static int GetNextNumber() {
		return Random.Range (0, 4);
	}
}
