using System.Collections;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using UnityEngine;

// Tourist settings; keeps MaxTourists tourists in the current player's town (in at EnterPoint, out at ExitPoint).
public class TouristSpawner : MonoBehaviour
{
	private static TouristSpawner instance;

	public static TouristSpawner Instance
	{
		get
		{
			if (instance == null) instance = new GameObject("TouristSpawner").AddComponent<TouristSpawner>();
			return instance;
		}
	}

	public int TimeBetweenTasks = 30;
	public int TimeBeforeReturn = 300;
	public int MaxTaskAsked = 3;
	public Vector3 EnterPoint;
	public Vector3 ExitPoint;
	public int MaxTourists = 2;

	private void Awake()
	{
		if (instance == null) instance = this;
	}

	private void OnDestroy()
	{
		if (instance == this) instance = null;
	}

	private IEnumerator Start()
	{
		var wait = new WaitForSeconds(5f);
		while (true)
		{
			yield return wait;
			Check();
		}
	}

	private void Check()
	{
		var player = Player.Current;
		if (player == null || !player.Loaded) return;
		// A tourist already leaving (temporary) is neither counted nor told again to leave.
		var tourists = player.Entities.GetEntities<EntityTourist>().FindAll(t => !t.IsTemporary);
		if (tourists.Count > MaxTourists)
		{
			tourists[tourists.Count - 1].Leave();
			return;
		}
		if (tourists.Count == MaxTourists) return;
		var data = EntityDatabase.instance.GetByBehaviour<EntityTourist>().GetRandom() as EntityData;
		var tourist = data != null ? EntityBase.Create(data, EnterPoint, null, player.Entities) : null;
		if (tourist != null) tourist.ViewObjectCreate();
	}
}
