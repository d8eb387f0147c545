/*
 * Draws a wire sphere of radius gizmoSize at the object's position in the editor.
 */
using UnityEngine;

public class Gizmo : MonoBehaviour
{
	public float gizmoSize = 0.75f;
	public Color gizmoColor = Color.blue;

	void OnDrawGizmos()
	{
		Gizmos.color = gizmoColor;
		Gizmos.DrawWireSphere(transform.position, gizmoSize);
	}

}
