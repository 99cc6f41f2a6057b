using UnityEngine;

public class AnimatedUVs : MonoBehaviour
{
    public Renderer rend;
    public float scrollSpeed = 0.5f;
    // Use this for initialization
    void Start ()
    {
        rend = GetComponent<Renderer>();
        // Copying the material means scrolling here leaves other renderers using it untouched.
        Material mat = new Material(rend.material);
        rend.material = mat;
    }
	
	// Update is called once per frame
	void Update ()
    {
        // The offset keeps growing. At 0.5 per second it is 5 after 10 s, which looks the same as
        // 0 on a wrapping texture.
        float offset = Time.time * scrollSpeed;
        rend.material.SetTextureOffset("_MainTex", new Vector2(offset, 0));
    }
}
