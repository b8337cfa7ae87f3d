/*
 * Groups reusable delegate signatures for callbacks: one with no arguments, single-argument forms
 * for common primitive and Unity types, a generic form, a coroutine factory, and one that receives
 * another no-argument callback.
 */
using System.Collections;
using UnityEngine;

public static class Method
{
	public delegate void FunctionBool(bool arg);
	public delegate IEnumerator FunctionCoroutine();
	public delegate void FunctionFloat(float arg);
	public delegate void FunctionGameObject(GameObject arg);
	public delegate void FunctionInt(int arg);
	public delegate void FunctionObject(object arg);
	public delegate void FunctionString(string arg);
	public delegate void FunctionTemplate<T>(T arg);
	public delegate void FunctionVector3(Vector3 arg);
	public delegate void FunctionVoid();
	public delegate void FunctionVoidCallback(FunctionVoid callback);
}
