/*
 * Base class for the generation algorithms. It loads the visited and unvisited floor materials and
 * tracks the step delay through a static UI event. It also gives subclasses grid helpers to test
 * neighbours, remove walls and recolour floors. Subclasses assign mazeCells and override
 * StartAlgorithm.
 */
using UnityEngine;

//Blueprint for the maze generation algorithms
public class MazeAlgorithms : MonoBehaviour
{
    /// <summary>
    /// Field initializers run when the component is added, so a later change to Data does not
    /// resize this algorithm's grid.
    /// </summary>
    protected int rows = Data.mazeRows;         //Number of maze rows is inherited from data set from start menu
    protected int columns = Data.mazeColumns;   //Number of maze columns is inherited from data set from start menu

    /// <summary>
    /// Set by each subclass when generation ends; HuntAndKill also uses it as its loop condition.
    /// </summary>
    public bool isAlgorithmDone = false;        //Is the algorithm done?

    protected Material visitedCellMaterial;     //Material for visited cells
    protected Material unvisitedCellMaterial;   //Material for unvisited cells
    protected MazeCell[,] mazeCells;            //Array of maze cells

    protected bool delayActive;                 //Is there delay between algorithm steps?
    /// <summary>
    /// Data holds milliseconds, and dividing by 1000 gives seconds, so 100 becomes a 0.1 s wait.
    /// Awake replaces this value through UpdateDelay.
    /// </summary>
    protected WaitForSeconds delay = new WaitForSeconds(Data.generatorStepDelay / 1000);   //Delay between algorithm steps

    private void Awake()
    {
        //Gets material for visited and unvisited cells
        visitedCellMaterial = Resources.Load("Visited Floor Material", typeof(Material)) as Material;
        unvisitedCellMaterial = Resources.Load("Floor Material", typeof(Material)) as Material;

        //Subscribes UpdateDelay method to the changeOfDelayEvent, so it updates when user changes it
        UI_Input.changeOfDelayEvent += UpdateDelay;

        //Updates the delay value to what it was set to in StartMenu
        UpdateDelay();
    }

    //Unsubscribes UpdateDelay method to the changeOfDelayEvent
    private void OnDestroy()
    {
        UI_Input.changeOfDelayEvent -= UpdateDelay;
    }

    //Updates the algorithm delay
    private void UpdateDelay()
    {
        // A zero delay switches waiting off entirely, so subclasses skip their yields instead of
        // waiting zero seconds.
        if (Data.generatorStepDelay == 0)
        {
            delayActive = false;
            return;
        }
        else
        {
            delayActive = true;
            // A new object is needed because WaitForSeconds fixes its duration when constructed.
            delay = new WaitForSeconds(Data.generatorStepDelay / 1000);
        }
    }

    //Virtual method for starting the maze generation algorithm, overriden by other algorithm scripts
    public virtual void StartAlgorithm() { }

    //Checks if cell has access to a visited cell
    protected bool CellHasVisitedNeighbour(MazeCell cell)
    {
        // Counts visited neighbours among up to four, skipping any outside the bounds tested
        // below, and returns true when at least one is found. Hunt uses this to pick where to
        // reconnect.
        int visitedNeighbourCounter = 0;

        //Check for visited cell adjacent from north
        if (cell.row > 0 && mazeCells[cell.row - 1, cell.column].visited == true)
        {
            visitedNeighbourCounter++;
        }

        //Check for visited cell adjacent from west
        if (cell.column > 0 && mazeCells[cell.row, cell.column - 1].visited == true)
        {
            visitedNeighbourCounter++;
        }

        //Check for visited cell adjacent from south
        if (cell.row < rows - 1 && mazeCells[cell.row + 1, cell.column].visited == true)
        {
            visitedNeighbourCounter++;
        }
        //Check for visited cell adjacent from east
        if (cell.column < columns - 1 && mazeCells[cell.row, cell.column + 1].visited == true)
        {
            visitedNeighbourCounter++;
        }

        //If there are more than 0 visited, there is access
        return (visitedNeighbourCounter > 0);
    }

    //Checks if cell has access to an unvisited cell
    protected bool CellHasUnvistedNeighbour(MazeCell cell)
    {
        // The same count for unvisited neighbours, with the full grid as bounds; for the corner
        // cell (0,0) only (1,0) and (0,1) are tested.
        int unvisitedNeighbourCounter = 0;

        //North
        if (cell.row > 0 && mazeCells[cell.row - 1, cell.column].visited == false)
        {
            unvisitedNeighbourCounter++;
        }
        //South
        if (cell.row < rows - 1 && mazeCells[cell.row + 1, cell.column].visited == false)
        {
            unvisitedNeighbourCounter++;
        }
        //West
        if (cell.column > 0 && mazeCells[cell.row, cell.column - 1].visited == false)
        {
            unvisitedNeighbourCounter++;
        }
        //East
        if (cell.column < columns - 1 && mazeCells[cell.row, cell.column + 1].visited == false)
        {
            unvisitedNeighbourCounter++;
        }

        return (unvisitedNeighbourCounter > 0);
    }

    //Checks if cell is within maze bounds and not visited
    protected bool CellIsAvailable(int row, int column)
    {
        // The bounds tests come first, so the && short-circuit never indexes outside the array; a
        // visited cell counts as unavailable.
        if (row >= 0 && row < rows && column >= 0 && column < columns && mazeCells[row, column].visited == false)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    //Destroys wall if it exists
    protected void DestroyWallIfItExists(GameObject wall)
    {
        // Null is the normal case for south walls outside row 0 and east walls outside column 0.
        // Unity's == also reports a wall destroyed earlier as null.
        if (wall != null)
        {
            Destroy(wall);
        }
    }

    //Used for changing cell colors
    protected void ChangeCellColor(Color color, MazeCell cell)
    {
        // Reading .material gives the renderer its own copy, so only this cell is tinted.
        cell.floor.GetComponent<Renderer>().material.color = color;
    }

    //Used for changing cell materials
    protected void ChangeCellMaterial(Material mat, MazeCell cell)
    {
        // Assigning the shared material replaces any tinted copy, which is how red highlights are
        // cleared.
        cell.floor.GetComponent<Renderer>().material = mat;
    }

    //Reverts cell colors to visited and unvisited colors
    protected void RevertCellColors(MazeCell[,] mazeCells)
    {
        // Repaints every cell from its visited flag, wiping all highlights in one pass over rows ×
        // columns.
        for (int row = 0; row < rows; row++)
        {
            for (int col = 0; col < columns; col++)
            {
                if (mazeCells[row, col].visited == true)
                {
                    ChangeCellMaterial(visitedCellMaterial, mazeCells[row, col]);

                }
                else
                {
                    ChangeCellMaterial(unvisitedCellMaterial, mazeCells[row, col]);
                }
            }
        }
    }
}
