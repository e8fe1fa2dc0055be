/*
 * Turns the map graph's output into the game's stored map objects. Start seeds the graph runner
 * from the game state and subscribes Processed, which runs once the graph finishes. If the game
 * state has no map objects yet, Processed reads the "Paths" pairs, wraps each child of this object
 * in a MapObject built with the paths and the full child list, stores the list in the game state
 * and logs it; otherwise the existing map is kept.
 */
using InsaneScatterbrain.DataStructures;
using InsaneScatterbrain.ScriptGraph;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class GetMapOutputParameters : MonoBehaviour {

	[SerializeField]
	private ScriptGraphRunner scriptGraphRunner;
	[SerializeField]
	private GameWorlds gameWorlds;

	private List<GameObject> children = new List<GameObject>();

	private List<MapObject> mapObjects = new List<MapObject>();

	private Pair<Vector2Int>[] paths;

	private void Start()
	{
		// Has to be set before the graph runs so the stored seed reproduces the same map.
		scriptGraphRunner.SetStaticSeed(GameStateManager.instance.GetMapSeed());
		scriptGraphRunner.OnProcessed += Processed;
	}

	private void Processed(IReadOnlyDictionary<string, object> outputParameters)
	{
		if (GameStateManager.instance.mapObjects.Count == 0){
			paths = outputParameters["Paths"] as Pair<Vector2Int>[];
			foreach (Pair<Vector2Int> pair in paths)
			{
				Debug.Log("First: " + pair.First + " Second: " + pair.Second);
			}

			for (int i = 0; i < transform.childCount; i++)
			{
				GameObject child = transform.GetChild(i).gameObject;
				children.Add(child);
			}

			foreach (GameObject child in children)	
			{
				Level.LevelLocation loc = Level.LevelLocation.First;
				// The count is checked before each add, so the first 33 children (counts 0 to 32)
				// get First and the rest get Second.
				if (mapObjects.Count > 32) {
					loc = Level.LevelLocation.Second;
				}

				// Only the first MapObject created gets true for this flag, since the count is
				// zero just for it.
				mapObjects.Add(new MapObject(child, paths, children, gameWorlds, mapObjects.Count == 0, loc));
			}

			GameStateManager.instance.mapObjects = mapObjects;
			SendMapToConsole();
		}
		else {
			Debug.Log("We are already in a game with an existing map with " + GameStateManager.instance.mapObjects.Count + " items!");
		}
	}

	private void SendMapToConsole() {
		Debug.Log("We have a map with " + mapObjects.Count + " items!");
		StringBuilder result = new StringBuilder();
		result.AppendLine("Game Map");
		result.AppendLine("----------------------------");

		foreach (MapObject mapObject in mapObjects)
		{
			result.AppendLine(mapObject.ToString());
			result.AppendLine("***************");
		}


		Debug.Log(result);
	}

}
