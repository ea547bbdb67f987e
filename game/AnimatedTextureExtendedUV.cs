using UnityEngine;

public class AnimatedTextureExtendedUV : MonoBehaviour
{

	public int colCount = 4, rowCount = 4;
	public int rowNumber = 0, colNumber=0; //To Locate Desired Sprite On Sheet
	public int totalCells = 4;
	public int fps = 10;
	public bool playOnceAndDestroy = false;
	private float totalTime = 0.0f;

	// Use this for initialization
	void Start () {
		SetSpriteAnimation (colCount,rowCount,rowNumber,colNumber,totalCells,fps);
	}
	
	void Update()
	{
		totalTime += Time.deltaTime;
		SetSpriteAnimation (colCount,rowCount,rowNumber,colNumber,totalCells,fps);
	}

	void SetSpriteAnimation (int colCount ,int rowCount ,int rowNumber ,int colNumber,int totalCells,int fps)
	{
		// Frame from elapsed time: at fps 10, 0.35 s gives index 3. Looping wraps by totalCells.
		int index = (int)(totalTime * fps);
		if(playOnceAndDestroy)
		{
			if(index >= totalCells)
			{
				index = totalCells - 1; // don't allow index out of bounds, we destroy this gameobject in the update()
				Transform t = transform;
				// Climbs through parents whose only child is this chain, so emptied parents go
				// too.
				while(t.parent != null && t.parent.childCount == 1)
				{
					t = t.parent;
				}
				Destroy(t.gameObject);
			}
		}
		else
		{
			index = index % totalCells;
		}
		float sizeX = 1.0f / colCount;
		float sizeY = 1.0f / rowCount;
		var size = new Vector2(sizeX, sizeY);
		
		
		//split into horizontal and vertical index
		var uIndex = index % colCount;
		var vIndex = index / colCount;	

		//build offset
		//v coordinate is the bottom of the image in opengl so we need to invert.
		float offsetX = (uIndex+colNumber) * size.x;
		// Rows count from the top because v grows upward. Row 0 of 4 gives y 0.75.
		float offsetY = (1.0f - size.y) - (vIndex + rowNumber) * size.y;
		var offset = new Vector2(offsetX , offsetY);

		renderer.material.SetTextureOffset ("_MainTex", offset);
		renderer.material.SetTextureScale("_MainTex", size);
	}
}
