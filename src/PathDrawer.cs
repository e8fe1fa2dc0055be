/*
 * Draws the map graph's paths as straight lines. Each time the runner finishes, OnProcessed
 * removes the line objects under this transform and creates one two-point LineRenderer per "Paths"
 * pair, from First to Second at z 0.
 */
using InsaneScatterbrain.DataStructures;
using InsaneScatterbrain.ScriptGraph;
using System.Collections.Generic;
using UnityEngine;

/*
  <summary>
  We need to map the paths to the locations in the GUI Map
  </summary>
 */
public class PathDrawer : MonoBehaviour
{

    [SerializeField]
    private ScriptGraphRunner runner;

    [SerializeField]
    private LineRenderer lineRendererPrefab;

    private void Start()
    {
        runner.OnProcessed += OnProcessed;
    }

    private void OnProcessed(IReadOnlyDictionary<string, object> result) {
        // A direct cast, so an output of another type throws here instead of giving null.
        Pair<Vector2Int>[] paths = (Pair<Vector2Int>[]) result["Paths"];

        // Destroy takes effect at the end of the frame, so old lines are still children while the
        // new ones are added.
        foreach (Transform lineRenderer in transform) {
            Destroy(lineRenderer.gameObject);
        }

        foreach (var path in paths)
        {
            Vector2Int start = path.First;
            Vector2Int end = path.Second;

            LineRenderer instance = Instantiate(lineRendererPrefab, transform);
            instance.positionCount = 2;
            instance.SetPosition(0, new Vector3(start.x, start.y, 0));
            instance.SetPosition(1, new Vector3(end.x, end.y, 0));
            instance.transform.SetParent(transform);
        }
    }
}
