/*
 * Sets a random orientation once, drawing each Euler angle between min and max; the defaults vary
 * only the Y angle.
 */
using System;
using UnityEngine;

public class CFX_Demo_RandomDir : MonoBehaviour
{
	public Vector3 min = Vector3.zero;
	public Vector3 max = new Vector3(0f, 360f, 0f);
	void Start()
	{
		transform.eulerAngles = new Vector3(UnityEngine.Random.Range(min.x, max.x), UnityEngine.Random.Range(min.y, max.y), UnityEngine.Random.Range(min.z, max.z));
	}
}
