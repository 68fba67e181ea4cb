/*
 * Lists the public instance methods declared directly on a class found by name with Type.GetType,
 * excluding inherited ones; null or unknown names give null, unknown ones with a warning.
 */
using System.Reflection;
using UnityEngine;

public class MethodUtil{

	public static MethodInfo[] GetObjectMethods(string selectedObjClass){
		if(selectedObjClass == null) {
			return null;
		}
		if(System.Type.GetType(selectedObjClass) == null) {
			Debug.LogWarning("No class named(" + selectedObjClass + ") !");
			return null;
		}
		return System.Type.GetType(selectedObjClass).GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public);
	}
}
