/*
 * Lets the player sketch a freehand line: pressing Fire1 creates a line object from the prefab,
 * and holding it appends smoothed points that feed both the LineRenderer and the EdgeCollider2D.
 * GenerateMazeLine builds a random axis-aligned polyline from the screen centre through the same
 * spawn and append methods.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class Draw : MonoBehaviour
{

    private Camera cam;

    public Vector2 inputPosition;
    public Vector2 mazeStartPos;

    public GameObject linePrefab;
    public GameObject currentLine;

    public LineRenderer lineRenderer;
    public EdgeCollider2D lineCollider;

    public List<Vector2> linePos;
    // Start is called before the first frame update
    void Start()
    {
        mazeStartPos = new Vector2(Screen.width/2f, Screen.height/2f);
        cam = Camera.main;
        
    }

    // Update is called once per frame
    void Update()
    {
        inputPosition = Input.mousePosition;
        
        if (Input.GetButtonDown("Fire1"))
        {
            SpawnLine();
        }
        if (Input.GetButton("Fire1"))
        {
            Vector2 tempPos = cam.ScreenToWorldPoint(inputPosition);

            // A point is added only after the cursor is more than 0.2 world units from the last
            // one, and it lies halfway to the cursor; e.g. last (0,0) and cursor (1,0) add
            // (0.5,0).
            if (Vector2.Distance(tempPos, linePos[linePos.Count-1]) > 0.2f)
            {
                UpdateLine(Vector2.Lerp(linePos[linePos.Count - 1], tempPos, 0.5f));
            }

        }
    }

    void SpawnLine()
    {
        currentLine = Instantiate(linePrefab, Vector3.zero, Quaternion.identity);
        lineRenderer = currentLine.GetComponent<LineRenderer>();
        lineCollider = currentLine.GetComponent<EdgeCollider2D>();

        // linePos is shared by all lines, so it is cleared before a new one starts; earlier lines
        // keep their own renderer and collider data.
        linePos.Clear();

        // Two identical points give the renderer and collider a first segment; later points are
        // appended after index 1.
        linePos.Add(cam.ScreenToWorldPoint(inputPosition));
        linePos.Add(cam.ScreenToWorldPoint(inputPosition));

        lineRenderer.SetPosition(0, linePos[0]);
        lineRenderer.SetPosition(1, linePos[1]);

        lineCollider.points = linePos.ToArray();

    }

    void UpdateLine(Vector2 newLinePos)
    {
        linePos.Add(newLinePos);

        // The renderer grows by one position per point, while the collider is handed the whole
        // list again each time.
        lineRenderer.positionCount++;
        lineRenderer.SetPosition(lineRenderer.positionCount - 1, newLinePos);
        lineCollider.points = linePos.ToArray();
    }
    void GenerateMazeLine()
    {
        inputPosition = mazeStartPos;
        SpawnLine();
        int lines = 6;
        for (int i = 0; i < lines; i++)
        {
            inputPosition = GetNewMazePoint(inputPosition);
            UpdateLine(inputPosition);
        }

    }

    Vector2 GetNewMazePoint(Vector2 oldPoint)
    {
        float scaleX;
        float scaleY;

        float scale = 1;
        int displacement;
        int range = 5;

        int orientationChoice = Random.Range(0, 2);

        do
        {
            // Integer Random.Range excludes its upper bound, so displacement falls in -6 to 5, and
            // the loop rejects 0.
            displacement = Random.Range(-range-1, range+1);
        } while (displacement == 0);

        if (orientationChoice == 0)
        {
            scaleX = displacement * scale;
            scaleY = 0;
        }
        else if (orientationChoice == 1)
        {
            scaleX = 0;
            scaleY = displacement * scale;
        }
        else
        {
            print("Displacement selection error.");
            scaleX = scaleY = 0;
        }

        Vector2 vectorDisplacement = new Vector2(scaleX, scaleY);

        Vector2 newPoint = vectorDisplacement + oldPoint;

        print("Old Point: " + oldPoint + 
            ". Displacement: " + vectorDisplacement + 
            " x: " + scaleX + " y: " + scaleY + ". New Point: " + newPoint);

        return newPoint;
    }
}
