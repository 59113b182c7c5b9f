/*
 * Builds the maze by a randomized Prim's method starting at cell (1,1), keeping a list of visited
 * cells that may still have unvisited neighbours. Each step picks a listed cell at random, cuts
 * through to a random unvisited neighbour and adds that neighbour to the list. A cell is removed
 * once it is found to have no unvisited neighbours. The loop ends when the list is empty, and the
 * working cell can be highlighted in red.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//Algorithm for generating random mazes
public class RandomizedPrimsAlgorithm : MazeAlgorithms
{
    //Current focus cell set to (1,1) by default
    private int currentRow;
    private int currentColumn;

    /// <summary>
    /// The cell being worked on; ChoseUnvisitedNeighbour replaces it with the newly opened
    /// neighbour, which the removal test and the highlight then use.
    /// </summary>
    private MazeCell currentCell;

    /// <summary>
    /// Cells that may still have unvisited neighbours. Each cell is added once, when first opened,
    /// and removed only after a test finds none.
    /// </summary>
    private List<MazeCell> visitedCells = new List<MazeCell>();
    private bool showAdvancedVisuals;

    public override void StartAlgorithm()
    {
        //Current state of showAdvancedVisuals (true by default)
        showAdvancedVisuals = Data.showAdvancedVisuals;

        // Set to start at 1, 1, because if it is set at 0,0 there are walls that are not meant to be destroyed
        currentRow = 1;
        currentColumn = 1; 

        //Subscribes to the event that triggers when user toggles advancedVisuals in-game
        UI_Input.changeOfVisualsEvent += AdvancedVisualsChanged;

        //Gets mazeCells from MazeLoader.cs script
        mazeCells = this.gameObject.GetComponent<MazeLoader>().mazeCells;

        //Starts the RandomizedPrims algorithm coroutine
        StartCoroutine(RandomizedPrims());
    }

    //Unsubscribes to the event that triggers when user toggles advancedVisuals in-game
    private void OnDestroy()
    {
        UI_Input.changeOfVisualsEvent -= AdvancedVisualsChanged;
    }

    //Updates the local showAdvancedVisuals value when user toggles it in-game
    private void AdvancedVisualsChanged(bool showVisuals)
    {
        // Before StartAlgorithm assigns mazeCells there is nothing to repaint, so the toggle is
        // ignored.
        if (mazeCells != null)
        {
            showAdvancedVisuals = showVisuals;
            // Repainting clears the red highlight at once when visuals are turned off.
            RevertCellColors(mazeCells);
        }
    }

    private IEnumerator RandomizedPrims()
    {


        //Gets cell on starting indexes
        currentCell = mazeCells[currentRow, currentColumn];

        //Marks and shows the desired cell
        currentCell.visited = true;
        ChangeCellMaterial(visitedCellMaterial, mazeCells[currentRow, currentColumn]);
        visitedCells.Add(currentCell);

        // Randomized Prim's algorithm goes as follows:
        //  If there are any visited cells 
        //      Pick a random visited cell
        //      If this cell has any unvisited neighbours
        //          Choose one of the unvisited neighbours - make a path
        //      Else remove the visited cell from the list of visited cells - aka, no longer needed
        while (visitedCells.Count != 0)
        {
            //Iterates randomly through visitedCells list
            currentCell = visitedCells[Random.Range(0, visitedCells.Count)];

            //If there is unvisited neighbour
            if (CellHasUnvistedNeighbour(currentCell))
            {
                // Called only when a free neighbour exists, so its random retry loop always ends.
                ChoseUnvisitedNeighbour();

                //Shows each step of current cell
                if (showAdvancedVisuals == true)
                {
                    HighlightCurrentCell();
                }

                if (delayActive)
                {
                    // Waits only after a wall is removed; picks with no free neighbour cost no
                    // time.
                    yield return delay;
                }
            }

            //When there is no more unvisited neighbours of current cell, it means that this cell is visited and no longer needed and removes it from list
            if (!CellHasUnvistedNeighbour(currentCell))
            {
                // After a path is cut, currentCell is the new neighbour, so it is dropped here if
                // it is already enclosed. Otherwise it is the picked cell, which has no free
                // neighbours left.
                visitedCells.Remove(currentCell);
            }

            //Highlights the current cell
            if (showAdvancedVisuals == true)
            {
                HighlightCurrentCell();
            }
        }

        //Algorithm done
        isAlgorithmDone = true;
        yield return null;
    }

    // Choses random unvisited neighbour, destroys the wall between them, marks it as visited and adds it to list of visited cells
    private void ChoseUnvisitedNeighbour()
    {
        bool pathBreached = false;

        // Moves below are relative to the picked cell's indices, which stay put while currentCell
        // becomes the opened neighbour.
        currentRow = currentCell.row;
        currentColumn = currentCell.column;

        //Randomly decides between direction, if there is unvisited neighbour destroys the wall between them and mends cell objects
        while (!pathBreached)
        {
            // A draw is kept only if that neighbour is in bounds and unvisited; at (1,1) with
            // (2,1) visited, a 1 is rejected and the loop draws again.
            int direction = Random.Range(1, 5);

            //Upper neighbour
            if (direction == 1 && CellIsAvailable(currentRow + 1, currentColumn))
            {
                DestroyWallIfItExists(mazeCells[currentRow, currentColumn].northWall);
                DestroyWallIfItExists(mazeCells[currentRow + 1, currentColumn].southWall);
                currentCell = mazeCells[currentRow + 1, currentColumn];

                pathBreached = true;
            }
            //Left neighbour
            else if (direction == 2 && CellIsAvailable(currentRow, currentColumn - 1))
            {
                // Toward column-1 the shared wall is that cell's westWall; this cell's eastWall
                // exists only in column 0.
                DestroyWallIfItExists(mazeCells[currentRow, currentColumn].eastWall);
                DestroyWallIfItExists(mazeCells[currentRow, currentColumn - 1].westWall);
                currentCell = mazeCells[currentRow, currentColumn - 1];

                pathBreached = true;
            }
            //Lower neighbour
            else if (direction == 3 && CellIsAvailable(currentRow - 1, currentColumn))
            {
                DestroyWallIfItExists(mazeCells[currentRow, currentColumn].southWall);
                DestroyWallIfItExists(mazeCells[currentRow - 1, currentColumn].northWall);
                currentCell = mazeCells[currentRow - 1, currentColumn];

                pathBreached = true;
            }
            //Right neighbour
            else if (direction == 4 && CellIsAvailable(currentRow, currentColumn + 1))
            {
                DestroyWallIfItExists(mazeCells[currentRow, currentColumn].westWall);
                DestroyWallIfItExists(mazeCells[currentRow, currentColumn + 1].eastWall);
                currentCell = mazeCells[currentRow, currentColumn + 1];

                pathBreached = true;
            }
        }
        //Set cell as visited, and change it's color
        currentCell.visited = true;
        // Listed as soon as it is opened, so the maze can later grow from it.
        visitedCells.Add(currentCell);
        ChangeCellMaterial(visitedCellMaterial, currentCell);
    }

    //Used to highlight each step of current cell when traveling through maze
    private void HighlightCurrentCell()
    {
        // Resetting every cell first removes the previous highlight, so only one cell is red at a
        // time.
        RevertCellColors(mazeCells);
        ChangeCellColor(Color.red, currentCell);
    }
}
