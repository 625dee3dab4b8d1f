/*
 * Name lookups that also reach inactive objects, unlike GameObject.Find. Each lookup walks every
 * root object of the active scene and then its whole subtree, parent before children, so the first
 * object found wins.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

//finds the scene's objects, active or not
public static class Helpers {

	public static GameObject Find(string _name){
		foreach(GameObject go in All()){
			if(go.name == _name){
				return go;
			}
		}
		return null;
	}

	public static Component Find(string _name, Type _type){
		return Find(_name).GetComponent(_type);
	}

	public static GameObject[] FindAll(string _part){
		List<GameObject> found = new List<GameObject>();
		foreach(GameObject go in All()){
			// This is a case-sensitive substring match, so "Scene1" also finds Scene10 through
			// Scene16.
			if(go.name.Contains(_part)){
				found.Add(go);
			}
		}
		return found.ToArray();
	}

	static IEnumerable<GameObject> All(){
		foreach(GameObject root in SceneManager.GetActiveScene().GetRootGameObjects()){
			foreach(Transform t in root.GetComponentsInChildren<Transform>(true)){
				yield return t.gameObject;
			}
		}
	}
}
