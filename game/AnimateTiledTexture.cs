/*
 * Plays a sprite-sheet animation by scaling the texture to one cell and stepping the offset
 * through all rows×columns cells at framesPerSecond, looping forever.
 */
using UnityEngine;
using System.Collections;

class AnimateTiledTexture : MonoBehaviour 
{ 
private int index = 0; 
public int columns = 2; 
public int rows = 2; 
public float framesPerSecond = 10.0f; 

  void Start()
  {
	StartCoroutine(updateTiling());
	Vector2 size = new Vector2(1.0f / columns, 1.0f / rows);
	renderer.material.SetTextureScale ("_MainTex", size);
  }
 

IEnumerator  updateTiling()
{ 
    while (true)
    {
      index++;
      if (index >= rows*columns) index = 0;
 
      // X is the fractional part of index/columns; with 2 columns and 2 rows, index 3 gives an
      // offset of (0.5, 0.5).
      Vector2 offset = new Vector2 ((float)index / columns - index / columns,
                                     (float)(index / columns) / rows);
      renderer.material.SetTextureOffset ("_MainTex", offset);

      yield return new WaitForSeconds (1.0f/framesPerSecond);

    }

}



}
