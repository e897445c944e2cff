using UnityEngine;

/// <summary>
/// Generates the levels after the first: each piece prefab is placed as many times as the level
/// number, at random spots inside the area, turned by a multiple of 90 degrees. The generation is
/// seeded with the level number, so a level always comes out the same.
/// </summary>
[System.Serializable]
public class PLGen_Script : MonoBehaviour
{
	public GameObject[] pieces;
	public Boundary area = new Boundary();

	public virtual void StartGenerate(int level)
	{
		Random.seed = level;
		foreach (GameObject piece in pieces)
		{
			for (int i = 0; i < level; i++)
			{
				Vector3 position = new Vector3(Random.Range(area.min.x, area.max.x), 0, Random.Range(area.min.y, area.max.y));
				Quaternion rotation = Quaternion.Euler(0, Random.Range(0, 4) * 90, 0);
				Instantiate(piece, position, rotation);
			}
		}
	}
}
