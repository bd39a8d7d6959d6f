/*
 * Pulses the object's uniform scale every frame, shrinking it linearly to OriginScale*ZoomInScale
 * and then growing it back to OriginScale*ZoomOutScale, each at its own speed in units per second.
 */
using UnityEngine;

public class UIButtonScale : MonoBehaviour {

	private Vector3 VZoomInScale;
	private Vector3 VZoomOutScale;

	public float ZoomOutScale = 1f;
	public float ZoomOutSpeed = 1.8f;
	public float ZoomInScale = 0.9f;
	public float ZoomInSpeed = 1.8f;
	public float OriginScale = 0.8f;

	public bool IsZoomIn = true;

	void OnEnable()
	{
		transform.localScale = Vector3.one * OriginScale;
		IsZoomIn = true;
	}

	void Start ()
	{
		// The bounds are computed only once, here; with the defaults they are 0.8*0.9=0.72 and
		// 0.8*1=0.8.
		VZoomInScale = Vector3.one * OriginScale * ZoomInScale;
		VZoomOutScale = Vector3.one * OriginScale * ZoomOutScale;
	}


	void Update ()
	{
		Vector3 vectorScale = transform.localScale;
		if(IsZoomIn)
		{
			vectorScale -= Vector3.one * Time.deltaTime * ZoomInSpeed;
			// Only z is checked, since every axis changes by the same amount; any overshoot is
			// clamped to the bound.
			if(vectorScale.z <= VZoomInScale.z)
			{
				vectorScale = VZoomInScale;
				IsZoomIn =false;
			}
		} 
		else
		{
			vectorScale += Vector3.one * Time.deltaTime * ZoomOutSpeed;
			if(vectorScale.z >= VZoomOutScale.z)
			{
				vectorScale = VZoomOutScale;
				IsZoomIn =true;
			}
		}
		transform.localScale = vectorScale;
	}
}
