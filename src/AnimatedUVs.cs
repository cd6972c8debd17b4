/*
 * Scrolls the main texture sideways each frame by elapsed time times scrollSpeed, so the offset
 * keeps growing and is never reset.
 */
using UnityEngine;

public class AnimatedUVs : MonoBehaviour {
	public Renderer rend;
    public float scrollSpeed = 0.5f;

	void Start()
	{
	    rend = GetComponent<Renderer>();
    }

	void Update()
	{	
		float offset = Time.time * scrollSpeed;
		rend.material.SetTextureOffset ("_MainTex", new Vector2(offset,0));
	}
}
