/*
 * Stops a looping particle effect, children included, effectDuration seconds after each enable,
 * and disables any CFX_Demo_Translate on the same object.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoStopLoopedEffect : MonoBehaviour
{
	public float effectDuration = 2.5f;
	private float d; //cooldown
	
	void OnEnable()
	{
		d = effectDuration;
	}

	void Update()
	{
		// A duration of zero or less means the effect is never stopped.
		if (d > 0f)
		{
			d -= Time.deltaTime;
			if (d <= 0f)
			{
				GetComponent<ParticleSystem>().Stop(true);
				CFX_Demo_Translate demoTrans = gameObject.GetComponent<CFX_Demo_Translate>();
				if (demoTrans != null)
				{
					demoTrans.enabled = false;
				}
			}
		}
	}
}
