using UnityEngine;

[System.Serializable]
public class MultidimArray
{
	public GameObject[] goArray;
}
