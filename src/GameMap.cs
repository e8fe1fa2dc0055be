using InsaneScatterbrain.ScriptGraph;
using UnityEngine;

// Starts after the other scripts, so the seed and the OnProcessed handlers are set before the graph
// runs.
[DefaultExecutionOrder(1)]
public class GameMap : MonoBehaviour {

	[SerializeField]
	private GameObject mapGraphRunner;

	// Start is called before the first frame update
	void Start()
	{
		if (mapGraphRunner != null) {
			ScriptGraphRunner runner = mapGraphRunner.GetComponent<ScriptGraphRunner>();
			// Runs the map graph without blocking the frame; results arrive through the runner's
			// OnProcessed event.
			runner.RunAsync();
		}
	}

	// Update is called once per frame
	void Update()
	{
		
	}
}
