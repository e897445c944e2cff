/*
 * Steps the material's texture offset through a 5 by 5 sprite sheet, one tile every two frames,
 * and removes this component after the last tile.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class HandleExplosionUVs : UnityEngine.MonoBehaviour{
	public HandleExplosionUVs(){
		maxTiles = 25;
		tilesPerRow = 5;
		tileDelayFramesMax = 2;
	}
	
	public virtual void Start(){
	}

	private int currTile;
	
	private int maxTiles;
	
	private int tilesPerRow;
	
	private int tileDelayFramesCounter;
	
	private int tileDelayFramesMax;

	public virtual void Update(){
		// Each tile is 0.2 wide and rows run top-down. Tile 7 gives column 2 and row 1, so the
		// offset is (0.4, 0.6).
		float offsetX = (float)(currTile % tilesPerRow) * 0.2f;
		float offsetY = 0.8f - (float)(currTile / tilesPerRow) * 0.2f;
		renderer.material.mainTextureOffset = new Vector2(offsetX, offsetY);
		tileDelayFramesCounter++;
		// A while loop, so that the counter keeps in step even if it ever gains more than one
		// delay period.
		while (tileDelayFramesCounter >= tileDelayFramesMax)
		{
			tileDelayFramesCounter -= tileDelayFramesMax;
			currTile++;
			if (currTile >= maxTiles)
			{
				UnityEngine.Object.Destroy(this);
			}
		}
	}
}
