/*
 * Builds the maze by depth-first backtracking with an explicit stack, starting at cell (0,0). Each
 * pass pops the top cell. If that cell still has an unvisited neighbour, it is pushed back, the
 * wall to a random unvisited neighbour is removed, and the neighbour goes on top. A cell with none
 * left is dropped, which backtracks to the cell below it. Generation ends when the stack is empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//Maze generation recursive backtracking
public class RecursiveBacktrackingAlgorithm : MazeAlgorithms
{
    //Creates a FILO stack for the algoritm
    private Stack<MazeCell> visitedCells = new Stack<MazeCell>();
    /// <summary>
    /// Both start at zero, so generation begins at cell (0,0); ChoseUnvisitedNeighbour moves them
    /// to each opened neighbour.
    /// </summary>
    private int currentRow;
    private int currentColumn;
    private MazeCell currentCell;
    private bool showAdvancedVisuals;

    public override void StartAlgorithm()
    {
        //Current state of showAdvancedVisuals (true by default)
        showAdvancedVisuals = Data.showAdvancedVisuals;

        //Subscribes to the event that triggers when user toggles advancedVisuals in-game
        UI_Input.changeOfVisualsEvent += AdvancedVisualsChanged;

        //Gets mazeCells from MazeLoader.cs script
        mazeCells = this.gameObject.GetComponent<MazeLoader>().mazeCells;

        //Starts the RecursiveBacktracking algorithm coroutine
        StartCoroutine(RecursiveBacktracking());
    }

    //Unsubscribes to the event that triggers when user toggles advancedVisuals in-game
    private void OnDestroy()
    {
        UI_Input.changeOfVisualsEvent -= AdvancedVisualsChanged;
    }

    //Updates the local showAdvancedVisuals value when user toggles it in-game
    private void AdvancedVisualsChanged(bool showVisuals)
    {
        if (mazeCells != null)
        {
            showAdvancedVisuals = showVisuals;
            RevertCellColors(mazeCells);
        }
    }

    // Recursive backtracking algorithm goes as follows:
    //      If there are any visited cells adds them to stack
    //          Chose unvisited neigbourt
    //              Destroy the wall between current focused cell and chosen cell, mend maze, move to chosen cell
    //              Recursevly iterate
    //          If all neighbours of cell are visited, backtrack to last cell with unvisited neighbour 
    //      Continue untill there are no more adjecent cells or there is no more backtracking left 

    private IEnumerator RecursiveBacktracking()
    {
        currentCell = mazeCells[currentRow, currentColumn];

        //Marks and shows the desired cell
        currentCell.visited = true;
        ChangeCellMaterial(visitedCellMaterial, mazeCells[currentRow, currentColumn]);
        // Seeding the stack with the visited start cell lets the loop begin; only visited cells
        // are ever pushed.
        visitedCells.Push(currentCell);

        while (visitedCells.Count != 0)
        {
            //Iterate recursevly through current cell adjacent cells
            currentCell = visitedCells.Pop();

            // Highlights the popped cell, which is where the walk stands, including every
            // backtrack step.
            if (showAdvancedVisuals == true)
            {
                HighlightCurrentCell();
            }

            if (delayActive)
            {
                // Waits on every pop, so backtracking out of dead ends is also shown step by step.
                yield return delay;
            }

            // For 2 by 2 cells: pop (0,0) and push it with, say, (1,0); pop (1,0) and push it with
            // (1,1); pop (1,1) and push it with (0,1). Then (0,1), (1,1), (1,0) and (0,0) are
            // popped with none left and dropped.
            if (CellHasUnvistedNeighbour(currentCell))
            {
                // Pushed back first, so it is revisited for its other neighbours once the branch
                // above it is exhausted.
                visitedCells.Push(currentCell);

                //Chose one unvisited neighbour from cells around current cell
                ChoseUnvisitedNeighbour();

                // currentRow and currentColumn now name the opened neighbour, so it is the next
                // cell popped.
                visitedCells.Push(mazeCells[currentRow, currentColumn]);
            }
        }

        //Algorithm done
        isAlgorithmDone = true;
        yield return null;
    }

    //Choses unvisited neighbour randomly, goes through 'neighbours' untill it finds one, then destroys the wall between them
    //and mends maze cells
    private void ChoseUnvisitedNeighbour()
    {
        bool pathBreached = false;

        // Copied from the popped cell so the moves below are relative to it.
        currentRow = currentCell.row;
        currentColumn = currentCell.column;

        // Called only when an unvisited neighbour exists, and the neighbour test shares bounds
        // with CellIsAvailable, so a draw eventually succeeds.
        while (!pathBreached)
        {
            int direction = Random.Range(1, 5);

            //Upper neighbour
            if (direction == 1 && CellIsAvailable(currentRow + 1, currentColumn))
            {
                DestroyWallIfItExists(mazeCells[currentRow, currentColumn].northWall);
                DestroyWallIfItExists(mazeCells[currentRow + 1, currentColumn].southWall);
                currentRow++;

                pathBreached = true;
            }
            //Left neighbour
            else if (direction == 2 && CellIsAvailable(currentRow, currentColumn - 1))
            {
                // Toward column-1 the shared wall is that cell's westWall; this cell's eastWall
                // exists only in column 0.
                DestroyWallIfItExists(mazeCells[currentRow, currentColumn].eastWall);
                DestroyWallIfItExists(mazeCells[currentRow, currentColumn - 1].westWall);
                currentColumn--;

                pathBreached = true;
            }
            //Lower neighbour
            else if (direction == 3 && CellIsAvailable(currentRow - 1, currentColumn))
            {
                DestroyWallIfItExists(mazeCells[currentRow, currentColumn].southWall);
                DestroyWallIfItExists(mazeCells[currentRow - 1, currentColumn].northWall);
                currentRow--;

                pathBreached = true;
            }
            //Right neighbour
            else if (direction == 4 && CellIsAvailable(currentRow, currentColumn + 1))
            {
                DestroyWallIfItExists(mazeCells[currentRow, currentColumn].westWall);
                DestroyWallIfItExists(mazeCells[currentRow, currentColumn + 1].eastWall);
                currentColumn++;

                pathBreached = true;
            }
        }

        mazeCells[currentRow, currentColumn].visited = true;
        ChangeCellMaterial(visitedCellMaterial, mazeCells[currentRow, currentColumn]);

        // currentCell still holds the popped cell here, so that cell is the one highlighted.
        if (showAdvancedVisuals == true)
        {
            HighlightCurrentCell();
        }
    }

    //Used to highlight each step of current cell when traveling through maze
    private void HighlightCurrentCell()
    {
        RevertCellColors(mazeCells);
        ChangeCellColor(Color.red, currentCell);
    }
}
