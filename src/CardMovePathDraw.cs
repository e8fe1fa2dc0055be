/*
 * Draws a card's movement pattern as a chain of marker objects. SetDirections saves the place
 * marker's local position and the sizer's scale, drops a player marker at the start, then walks
 * the direction list, stepping the place marker 0.3 units per move and spawning a tinted path
 * marker at each stop. Each marker's P1 and P2 points are then brought inside the path area by
 * shrinking the sizer. ClearPath destroys the markers and, after a SetDirections call, restores
 * the saved position and scale.
 */
using System.Collections.Generic;
using UnityEngine;
using CardGame;

public class CardMovePathDraw : MonoBehaviour
{

    public GameObject pathMarker;
    public GameObject playerMarker;
    public GameObject placeMarker;
    public GameObject pathSizer;
    public GameObject pathArea;
    public List<GameObject> pathMarkers;
    private float spaceBetweenMarkers = 0.3f;
    private Material color;
    private GameObject startMarker;
    private Vector3 startPosition;
    private Vector3 startScale;

    public void SetDirections(List<Direction> dir, Material c)
    {
        color = c;
        // Saved so ClearPath can undo both the stepping done by DrawMovement and the shrinking
        // done by CheckPathArea.
        startPosition = placeMarker.transform.localPosition;
        startScale = pathSizer.transform.localScale;
        startMarker = Instantiate(playerMarker, placeMarker.transform.position, Quaternion.Euler(-90, 90, 0), placeMarker.transform.parent);
        DrawMovement(dir);
        CheckMovementPath();
    }

    private void DrawMovement(List<Direction> moves)
    {
        foreach (Direction dir in moves)
        { 
            if (dir == Direction.Up)
            {
                // Every step moves the same place marker, so offsets add up: Up, Up, Right ends
                // 0.6 above and 0.3 right of the start. Direction values other than these four add
                // no step and no marker.
                placeMarker.transform.position += new Vector3(0, spaceBetweenMarkers, 0);
                CreatePathMarker();
            }
            else if (dir == Direction.Down) {
                placeMarker.transform.position += new Vector3(0, -spaceBetweenMarkers, 0);
                CreatePathMarker();
            }
            else if(dir == Direction.Left) {
                placeMarker.transform.position += new Vector3(-spaceBetweenMarkers, 0, 0);
                CreatePathMarker();
            }
            else if (dir == Direction.Right) {
                placeMarker.transform.position += new Vector3(spaceBetweenMarkers, 0, 0);
                CreatePathMarker();
            }
        }
    }

    private void CheckMovementPath()
    {
        foreach (GameObject pathPart in pathMarkers)
        {
            CheckPathArea(pathPart);
        }
    }
    private void CreatePathMarker()
    {
        GameObject newPathPart = Instantiate(pathMarker, placeMarker.transform.position, Quaternion.identity, placeMarker.transform.parent);
        // The material given to SetDirections tints the marker's "Inside" child.
        newPathPart.transform.Find("Inside").GetComponent<Renderer>().material = color;
        pathMarkers.Add(newPathPart);
    }

    private void CheckPathArea(GameObject pathPart)
    {
        Vector3 sizeChange = new Vector3(-0.01f, -0.01f, -0.01f);
        GameObject p1 = pathPart.transform.Find("P1").gameObject;
        GameObject p2 = pathPart.transform.Find("P2").gameObject;

        // Shrinks the sizer by 0.01 on each axis per pass until both P1 and P2 lie within the
        // area's collider bounds, so the loop ends only if the sizer's scale moves those points.
        while (!pathArea.GetComponent<BoxCollider>().bounds.Contains(p1.transform.position)
            || !pathArea.GetComponent<BoxCollider>().bounds.Contains(p2.transform.position))
        {
            pathSizer.transform.localScale += sizeChange;
        }
    }

    public void ClearPath()
    {
        foreach (GameObject part in pathMarkers)
        {
            Destroy(part);
        }
        pathMarkers.Clear();
        // Position and scale are restored only when a start marker exists; calling ClearPath
        // before SetDirections just empties the marker list.
        if (startMarker != null)
        {
            Destroy(startMarker);
            startMarker = null;
            placeMarker.transform.localPosition = startPosition;
            pathSizer.transform.localScale = startScale;
        }
    }
}
