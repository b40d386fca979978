/*
 * Prints, on start, the name of the unit with the given id.
 */
using UnityEngine;

public class IdPropertyExample : MonoBehaviour
{
	[Id(typeof(UnitDatabase))]
	public int id;

	void Start()
	{
		print (DataManager.units[id].name);
	}
}
