/*
 * Fades in a material's emission while activated is true, then switches itself off.
 */
using UnityEngine;

public class Leve2StatueIllum : MonoBehaviour 
{
	public bool activated;

	public MeshRenderer mrenderer;

	public Color baseColorStart;

	private float currentEmission = 0.01f;

	// Use this for initialization
	private void Start()
	{
		// Gives the renderer its own material copy before its emission colour is edited.
		mrenderer.material = new Material(mrenderer.material);
	}
	
	// Update is called once per frame
	private void Update()
	{
		if (activated)
		{
			// Emission rises by 1 per second from 0.01 to a cap of 0.6, about 0.59 s, after which
			// activated clears.
			currentEmission = Mathf.Min(currentEmission + 1f * Time.deltaTime, 0.6f);

			Color start = baseColorStart;

			Color _finalColor = start * Mathf.LinearToGammaSpace(currentEmission);

			mrenderer.material.SetColor("_EmissionColor", _finalColor);

			if (currentEmission >= 0.6f)
			{
				activated = false;
			}
		}
	}
}
