/*
 * Holds a CarboardController reference assigned from outside; Start does nothing.
 */
using UnityEngine;

public class DegoBehaviour : MonoBehaviour {
	
	public CarboardController board;
	void Start () {
	}
}
