/*
 * Builds the maze's scene objects and starts generation. GenerateMaze creates an invisible bounds
 * box, instantiates a floor and walls for every cell under a BuildingBlocks parent, then adds and
 * starts the algorithm chosen by Data.algorithmIndex. Cells are 6 units apart, with rows along
 * world x and columns along world z. Neighbours share one wall, so only row 0 and column 0 get
 * their outer south and east walls.
 */
using UnityEngine;

public class MazeLoader : MonoBehaviour
{
    //Prefabs
    public GameObject wallPrefab;   // Wall prefab
    public GameObject floorPrefab;  // Floor prefab

    public MazeCell[,] mazeCells;   // Array of maze cells

    /// <summary>
    /// Each loader's Awake overwrites this, so it refers to the most recently created loader.
    /// </summary>
    public static MazeLoader mazeLoaderInstance = null; // Instance of MazeLoader

    public GameObject mazeBounds;   //Invisible box that represents the maze case

    /// <summary>
    /// A root object rather than a child of the loader, so destroying the loader leaves it behind;
    /// GameManager destroys it separately on restart.
    /// </summary>
    public GameObject buildingBlocks;   //Object that contains all building blocks in this maze, wall, floor and corner

    private void Awake()
    {
        mazeLoaderInstance = this;
    }

    //Initialization of the maze and starting the chosen maze generation algorithm
    public void GenerateMaze()
    {
        InitializeMaze();

        gameObject.AddComponent<MazeAlgorithms>();

        // Values 0, 1 and 2 select hunt-and-kill, recursive backtracking and randomized Prim's;
        // any other value leaves the grid with every wall standing.
        switch(Data.algorithmIndex)
        {
            case 0:
                Debug.Log("Hunt and Kill Algorithm started");
                gameObject.AddComponent<HuntAndKillAlgorithm>();
                // AddComponent has already run the new component's Awake, so its materials and
                // delay are ready when StartAlgorithm starts.
                gameObject.GetComponent<HuntAndKillAlgorithm>().StartAlgorithm();
                break;
            case 1:
                Debug.Log("Recursive Backtracking Algorithm started");
                gameObject.AddComponent<RecursiveBacktrackingAlgorithm>();
                gameObject.GetComponent<RecursiveBacktrackingAlgorithm>().StartAlgorithm();
                break;
            case 2:
                Debug.Log("Randomized Prim's Algorithm started");
                gameObject.AddComponent<RandomizedPrimsAlgorithm>();
                gameObject.GetComponent<RandomizedPrimsAlgorithm>().StartAlgorithm();
                break;
            default:
                Debug.Log("Unrecognized algorithmIndex");
                break;
        }
    }

    private void InitializeMaze()
    {
        // The bounds are built first so GameManager can frame the camera as soon as GenerateMaze
        // returns.
        InitializeMazeBounds();

        //BuildingBlocks is an empty object in scene that contains all walls, floors and corners objects
        buildingBlocks = new GameObject("BuildingBlocks");

        //4 walls, 1x1m large (total 6x6m2 large maze cell with 0.6m wall)
        mazeCells = new MazeCell[mazeRows, mazeColumns];                 

        //Iterates through maze rows and columns
        for (int row = 0; row < mazeRows; row++)
        {
            for (int col = 0; col < mazeColumns; col++)
            {
                //Return new MazeCell object
                mazeCells[row, col] = new MazeCell();

                //Set row and column coordinates
                mazeCells[row, col].row = row;
                mazeCells[row, col].column = col;

                //Instantiate floor object for this maze cell
                mazeCells[row, col].floor = Instantiate(floorPrefab, new Vector3(row * size, -(size / 2), col * size), Quaternion.identity);
                // Names carry the indices; for example, "Floor 2,3" sits at x 12, z 18, y -3.
                mazeCells[row, col].floor.name = "Floor " + row + "," + col;

                //Set building block object as parent for this floor
                mazeCells[row, col].floor.transform.SetParent(buildingBlocks.transform, true);

                //Instantiate east wall if the maze cell is on starting column, and don't instantiate it if it is not
                if (col == 0)
                {
                    // The east wall lies on the column-0 side, at z = col*6 - 3; later columns
                    // rely on the previous cell's west wall instead.
                    mazeCells[row, col].eastWall = Instantiate(wallPrefab, new Vector3(row * size, 0, col * size - (size / 2)), Quaternion.identity);
                    mazeCells[row, col].eastWall.name = "East Wall " + row + "," + col;

                    //Set building block object as parent for this wall
                    mazeCells[row, col].eastWall.transform.SetParent(buildingBlocks.transform, true);
                }
                //Instantiate west wall
                mazeCells[row, col].westWall = Instantiate(wallPrefab, new Vector3(row * size, 0, col * size + (size / 2)), Quaternion.identity);
                // The west wall at z = col*6 + 3 is shared with column+1, so 16 columns give 17
                // column-facing walls per row.
                mazeCells[row, col].westWall.name = "West Wall " + row + "," + col;
                
                //Set building block object as parent for this wall
                mazeCells[row, col].westWall.transform.SetParent(buildingBlocks.transform, true);

                //Instantiate south wall if the maze cell is on starting row, and don't instantiate it if it is not
                if (row == 0)
                {
                    // Row-facing walls are offset along x and turned 90 degrees about y; only row
                    // 0 gets a south wall, at x = -3.
                    mazeCells[row, col].southWall = Instantiate(wallPrefab, new Vector3((row * size) - (size / 2), 0, col * size), Quaternion.identity);
                    mazeCells[row, col].southWall.name = "South Wall " + row + "," + col;
                    mazeCells[row, col].southWall.transform.Rotate(Vector3.up * 90f);

                    //Set building block object as parent for this wall
                    mazeCells[row, col].southWall.transform.SetParent(buildingBlocks.transform, true);
                }

                //Instantiate north wall
                mazeCells[row, col].northWall = Instantiate(wallPrefab, new Vector3((row * size) + (size / 2), 0, col * size), Quaternion.identity);
                // The north wall at x = row*6 + 3 also serves as the south side of row+1.
                mazeCells[row, col].northWall.name = "North Wall " + row + "," + col;
                mazeCells[row, col].northWall.transform.Rotate(Vector3.up * 90f);

                //Set building block object as parent for this wall
                mazeCells[row, col].northWall.transform.SetParent(buildingBlocks.transform, true);
            }
        }
    }

    //Initialization of the bounds
    private void InitializeMazeBounds()
    {
        //Creates a bounds box, with box collider, and places the object at proper position and scale
        mazeBounds = new GameObject("MazeBounds");
        // Centres the box on the grid. Floors sit on multiples of 6, so the grid spans from -3 to
        // rows*6 - 3; with 9 rows, x = 4.5 × 6 - 3 = 24.
        mazeBounds.transform.position = new Vector3(mazeRows / 2f * size - 3f, -(size / 2), mazeColumns / 2f * size - 3f);
        // Scaled in local x and y and then turned 90 degrees about x, so the column extent lies
        // along world z and 0.6 becomes the thickness.
        mazeBounds.transform.localScale = new Vector3(mazeRows * size, mazeColumns * size, 0.6f);
        mazeBounds.AddComponent<BoxCollider>();
        mazeBounds.transform.Rotate(Vector3.right, 90f);
        mazeBounds.tag = "MazeBounds";

        Util.SetParent(mazeBounds, gameObject);
    }

    //Data variables for later use
    private int mazeRows = Data.mazeRows;
    /// <summary>
    /// These initializers read Data once, when the loader is instantiated, so a size change takes
    /// effect with the next maze.
    /// </summary>
    private int mazeColumns = Data.mazeColumns;
    /// <summary>
    /// Cell pitch in world units; the 6.0 used in MazeCamera assumes the same value.
    /// </summary>
    private float size = 6.0f;
}
