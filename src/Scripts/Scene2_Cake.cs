/*
 * Gathers this object's children whose names contain "Pos" and returns one chosen by how many
 * parts remain.
 */
using System.Collections.Generic;
using UnityEngine;

public class Scene2_Cake: MonoBehaviour {
	List<Transform> list_poses = new List<Transform>();

	// Use this for initialization
	void Awake() {
		foreach (Transform tr in this.transform) {
			if (tr.name.Contains("Pos")) {
				list_poses.Add(tr);
			}
		}
	}

	public Transform GetCandlePos(int _partsLeft) {
		// With 2 parts left the key is 4, so the first listed child whose name contains "4" is
		// returned, or null if none does.
		int key = 6 - _partsLeft;
		foreach (Transform tr in list_poses) {
			if (tr.name.Contains(key.ToString())) {
				return tr;
			}
		}
		return null;
	}


	void Start() {

	}

	void Update() {

	}
}
