/*
 * Moves the object every frame along a direction picked once at start.
 */
using System;
using UnityEngine;

public class CFX_Demo_RandomDirectionTranslate : MonoBehaviour
{
	public bool gravity = false;
	private Vector3 dir;
	public float speed = 30f;
	public Vector3 baseDir = Vector3.zero;
	public Vector3 axis = Vector3.forward;

	void Start()
	{
		// All components are non-negative, so the direction lies in the positive octant before
		// axis masks it and baseDir offsets it.
		dir = new Vector3(UnityEngine.Random.Range(0f, 360f), UnityEngine.Random.Range(0f, 360f), UnityEngine.Random.Range(0f, 360f)).normalized;
		dir.Scale(axis);
		dir += baseDir;
	}

	void Update()
	{
		transform.Translate(dir * speed * Time.deltaTime);
		if (gravity)
		{
			transform.Translate(Physics.gravity * Time.deltaTime);
		}
	}
}
