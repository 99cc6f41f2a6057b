/*
 * Paints blood decals into per-enemy copies of each enemy's main texture. AddBodyDecal gives an
 * enemy that has no buffer yet a buffer first, but at most one new buffer every 0.1 s. It then
 * finds the named body part in the puppet for the enemy type and turns the local hit point into
 * world space. A ray cast back toward the part's collider gives a texture coordinate, and a random
 * decal is blended into the copy there. CreateBufferForEnemy and ClearEnemyBuffer add and remove
 * the per-enemy entries, up to maxEnemiesBuffered.
 */
using UnityEngine;
using System.Collections.Generic;
using ch.sycoforge.Decal;

public class BloodDecalsManager : MonoBehaviour {

	/// <summary>
	/// Assigned in Start, so it stays null until this component's Start has run.
	/// </summary>
	public static BloodDecalsManager instance;

	public GameObject[] bloodDecalsStandart;
	public GameObject[] bloodDecalsShotgun;
	public GameObject[] BloodPuddle;
	public Texture2D[] standartBodyDecals;
	public Texture2D[] shotgunBodyDecals;

	/// <summary>
	/// Indexed by the enemyType argument of AddBodyDecal.
	/// </summary>
	public Puppet[] puppets;

	List<GameObject> currentDecals = new List<GameObject>();

	List<GameObject> enemiesBuffered = new List<GameObject>();
	List<Renderer> enemiesRenderers = new List<Renderer>();
	List<Texture2D> bufferedTextures = new List<Texture2D>();
	List<Material> originalMaterials = new List<Material>();
	public int maxEnemiesBuffered=10;

	void Start(){
		instance = this;
	}

	/// <summary>
	/// Earliest Time.time at which the next new buffer may be created.
	/// </summary>
	float lastBodyDecal;

	[System.Serializable]
	public struct Puppet{
		public Transform[] bodyparts;
		public MeshRenderer render;
	}
	
	public void AddEnvironmentEffect(int type, Vector3 point, Quaternion normal){
	}

	//type 0 - blood standart
	//type 1 - blood shotgun
	public void AddBodyDecal(int shotType, int enemyType, Renderer originalRenderer, GameObject enemy, Vector3 hitLocalPoint, string bodyPartName){
		// Only enemies without a buffer are throttled; a hit on a new enemy within 0.1 s of the
		// last buffer creation is dropped whole.
		if (!enemiesBuffered.Contains (enemy)) {
			if(Time.time > lastBodyDecal){
				CreateBufferForEnemy(enemy, originalRenderer);
				lastBodyDecal = Time.time+0.1f;
			}
			else
			{
				return;
			}
		}

		int index = enemiesBuffered.IndexOf (enemy);
		
		Transform bodyPart = null;
		
		// Matches on the GameObject name, and the first part with that name wins.
		for (int i=0;i<puppets[enemyType].bodyparts.Length;i++) {
			if(bodyPartName == puppets[enemyType].bodyparts[i].gameObject.name)
			{
				bodyPart = puppets[enemyType].bodyparts[i];
				break;
			}
		}

		Vector3 point = bodyPart.TransformPoint (hitLocalPoint);

		Texture2D tx = bufferedTextures [index];

		Texture2D decalTexture = null;
		
		switch (shotType) {
		case 0:
			decalTexture = standartBodyDecals[Random.Range(0,standartBodyDecals.Length)];
			break;
		case 1:
			decalTexture = shotgunBodyDecals[Random.Range(0,shotgunBodyDecals.Length)];
			break;
		}

		RaycastHit hit;
		Collider col = bodyPart.GetComponent<Collider>();
		Vector3 colCenter = col.bounds.center;
		// Starts the ray 0.5 units beyond the hit point, away from the collider center, so it
		// meets the surface from outside; e.g. center (0,0,0) and point (0,1,0) give a start of
		// (0,1.5,0) with the ray pointing down.
		Vector3 checkOffset = (point+(point-colCenter).normalized*0.5f);

		// Casts 1.0 units against layer mask 1, which is layer 0 only.
		if (Physics.Raycast(checkOffset, (colCenter-checkOffset), out hit, 1.0f, 1)) {
			Vector2 pos = new Vector2 (hit.textureCoord.x, hit.textureCoord.y);
			// Turns UV into pixel units and wraps them into range; e.g. u 1.25 on a 512-wide
			// texture gives 640, which Repeat wraps to 128.
			pos.x *= tx.width;
			pos.y *= tx.height;
			pos.x = Mathf.Repeat(pos.x, tx.width);
			pos.y = Mathf.Repeat(pos.y, tx.height);
			
			// Offsets by half the decal size so the decal is centered on the hit; a 64-wide decal
			// at x 128 starts at 96.
			int posX = (int)(pos.x-decalTexture.width*0.5f);
			int posY = (int)(pos.y-decalTexture.height*0.5f);
			
			Color[] decalPixels = decalTexture.GetPixels();
			
			for (int i=0;i<decalTexture.width;i++) {
				for (int j=0;j<decalTexture.height;j++) {
					// Pixels past the edge are clamped, not wrapped, so the border row or column
					// takes every overhanging decal pixel.
					int x = Mathf.Clamp(posX+i,0,tx.width-1);
					int y = Mathf.Clamp(posY+j,0,tx.height-1);
					Color baseColor = tx.GetPixel(x, y);
					// GetPixels returns rows one after another, so pixel (i, j) is at j*width+i.
					Color decalPixelColor = decalPixels[j*decalTexture.width+i];
					// Alpha-over blend: a decal alpha of 1 replaces the pixel with the decal
					// color, and 0 leaves the base color scaled by the base alpha.
					Color finalColor = new Color(baseColor.r,baseColor.g,baseColor.b)*baseColor.a*(1-decalPixelColor.a)+new Color(decalPixelColor.r, decalPixelColor.g, decalPixelColor.b)*decalPixelColor.a;
					tx.SetPixel(x, y, finalColor);
				}
			}
			
			// Sends the edited pixels to the GPU once per decal, after the whole loop.
			tx.Apply();
		}

	}

	void CreateBufferForEnemy(GameObject enemy, Renderer rend){
		// Past maxEnemiesBuffered buffered enemies the oldest is evicted first.
		if (enemiesBuffered.Count >= maxEnemiesBuffered) {
			ClearEnemyBuffer(enemiesBuffered[0]);
		}
		//create copy of texture which will be used on this enemy instance.

		Material mat =  new Material(rend.material);
		// Kept so ClearEnemyBuffer can put it back on the renderer.
		Material original = rend.sharedMaterial;
		rend.material = mat;
			
		Texture2D tex = rend.material.GetTexture("_MainTex") as Texture2D;

		// GetPixels32 needs the source texture to be readable.
		Color32[] colors = tex.GetPixels32();
		Texture2D tx = new Texture2D(tex.width, tex.height);
		tx.SetPixels32 (colors);
		tx.Apply ();
		// Painting then changes only this enemy's copy, not the texture other renderers share.
		rend.material.mainTexture = tx;

		// The four lists stay index-aligned; entry i in each belongs to the same enemy.
		enemiesBuffered.Add (enemy);
		enemiesRenderers.Add (rend);
		bufferedTextures.Add (tx);
		originalMaterials.Add (original);
	}

	public void ClearEnemyBuffer(GameObject enemy){
		int removeIndex = -1;
		removeIndex = enemiesBuffered.IndexOf (enemy);
		
		if (removeIndex >= 0) {
			// Destroys the enemy's material and texture copies, puts its own material back (an
			// evicted enemy may still be shown and hit), and removes the same index from all four lists.
			if (enemiesRenderers[removeIndex]) {
				Destroy(enemiesRenderers[removeIndex].material);
				enemiesRenderers[removeIndex].sharedMaterial = originalMaterials[removeIndex];
			}
			Destroy(bufferedTextures[removeIndex]);
			enemiesBuffered.RemoveAt(removeIndex);
			bufferedTextures.RemoveAt(removeIndex);
			enemiesRenderers.RemoveAt(removeIndex);
			originalMaterials.RemoveAt(removeIndex);
		}
		
	}

}
