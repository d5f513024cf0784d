/*
 * Instantiates a pickup prefab chosen by name and places it as a child at the spawner's origin.
 */
using UnityEngine;

public class TdPowerupSpawner : MonoBehaviour
{
	public TdPowerUpPrefab[] Prefabs;
	
	public GameObject Spawn( string item )
	{
		for( int i = 0; i < Prefabs.Length; i++ )
		{
			// The first entry whose Name matches exactly wins. With no match the caller gets null.
			if( Prefabs[i].Name == item )
			{
				GameObject go = Instantiate( Prefabs[i].Prefab ) as GameObject;
				go.transform.parent = transform;
				go.transform.localPosition = Vector3.zero;
				return go;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Serializable so the name and prefab pairs can be filled in the Inspector.
	/// </summary>
	[System.Serializable]
	public class TdPowerUpPrefab
	{
		public string Name;
		public GameObject Prefab;
	}
}
