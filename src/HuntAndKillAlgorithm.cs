/*
 * Builds the maze by hunt-and-kill over the shared cell grid, starting at cell (0,0). Kill walks
 * randomly into unvisited neighbours and knocks down the walls between, until it reaches a cell
 * with none left. Hunt then scans the rows in order for the first unvisited cell touching a
 * visited one, joins the two and makes that cell current. The HuntAndKill coroutine alternates the
 * two until a Hunt pass finds nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//HuntAndKill maze generation algorithm
public class HuntAndKillAlgorithm : MazeAlgorithms
{

    //Starting maze cell
    private int currentRow;
    /// <summary>
    /// Both indices start at zero, so generation begins at cell (0,0); Hunt overwrites them with
    /// every cell it finds.
    /// </summary>
    private int currentColumn;
    /// <summary>
    /// Local copy of the setting, updated by the toggle event so a change takes effect during
    /// generation.
    /// </summary>
    private bool showAdvancedVisuals;

    /// <summary>
    /// Must run after MazeLoader has built its cells, because it copies the loader's mazeCells
    /// reference; GenerateMaze calls it right after adding this component.
    /// </summary>
    public override void StartAlgorithm()
    {
        //Current state of showAdvancedVisuals (true by default)
        showAdvancedVisuals = Data.showAdvancedVisuals;

        //Subscribes to the event that triggers when user toggles advancedVisuals in-game
        UI_Input.changeOfVisualsEvent += AdvancedVisualsChanged;

        //Gets mazeCells from MazeLoader.cs script
        mazeCells = gameObject.GetComponent<MazeLoader>().mazeCells;

        //Starts the HuntAndKill algorithm coroutine
        StartCoroutine("HuntAndKill");
    }

    //Unsubscribes to the event that triggers when user toggles advancedVisuals in-game
    private void OnDestroy()
    {
        // Removes the handler from the static event, so a destroyed maze, such as one dropped on
        // restart, no longer receives toggles.
        UI_Input.changeOfVisualsEvent -= AdvancedVisualsChanged;
    }

    //Updates the local showAdvancedVisuals value when user toggles it in-game
    private void AdvancedVisualsChanged(bool advancedVisuals)
    {
        showAdvancedVisuals = advancedVisuals;
    }

    //Coroutine for the HuntAndKill algorithm
    private IEnumerator HuntAndKill()
    {
        //Marks starting maze cell as visited and changes color to indicate visitation
        mazeCells[currentRow, currentColumn].visited = true;
        // The start cell is marked first so Kill's neighbour test treats it as already part of the
        // maze.
        ChangeCellMaterial(visitedCellMaterial, mazeCells[currentRow, currentColumn]);

        while (!isAlgorithmDone)
        {
            if (delayActive)
            {
                // With a delay each coroutine is awaited, so a whole Kill walk finishes before its
                // Hunt scan starts.
                yield return StartCoroutine("Kill");
                yield return StartCoroutine("Hunt");
            }
            else
            {
                // Without a delay, Kill and Hunt do not yield until their work is finished, so
                // each call completes at once and the whole maze is built within this frame.
                StartCoroutine("Kill");
                StartCoroutine("Hunt");
            }
        }

        // Clears any red left by the final hunt scan, restoring the visited and unvisited
        // materials.
        RevertCellColors(mazeCells);
    }

    //If current cell has unvisited neighbour, this method generates random number from 1 to 4, and then creates maze path in that direction
    private IEnumerator Kill()
    {
        // Ends the walk at a dead end. This test uses the same grid bounds as CellIsAvailable, so
        // while it holds, some random direction can still succeed.
        while (CellHasUnvistedNeighbour(mazeCells[currentRow, currentColumn]))
        {
            int direction = Random.Range(1, 5);

            bool visitedCell = false;

            //Direction "up"
            if (direction == 1 && CellIsAvailable(currentRow + 1, currentColumn))
            {
                // The north wall is the one shared with row+1; south walls are only built in row
                // 0, so the second call finds nothing to remove.
                DestroyWallIfItExists(mazeCells[currentRow, currentColumn].northWall);
                DestroyWallIfItExists(mazeCells[currentRow + 1, currentColumn].southWall);
                currentRow++;
                visitedCell = true;
            }
            //Direction "left"
            else if (direction == 2 && CellIsAvailable(currentRow, currentColumn - 1))
            {
                // East faces column-1 here. This cell's eastWall exists only in column 0, so the
                // wall actually removed is the left cell's westWall.
                DestroyWallIfItExists(mazeCells[currentRow, currentColumn].eastWall);
                DestroyWallIfItExists(mazeCells[currentRow, currentColumn - 1].westWall);
                currentColumn--;
                visitedCell = true;
            }
            //Direction "down"
            else if (direction == 3 && CellIsAvailable(currentRow - 1, currentColumn))
            {
                DestroyWallIfItExists(mazeCells[currentRow, currentColumn].southWall);
                DestroyWallIfItExists(mazeCells[currentRow - 1, currentColumn].northWall);
                currentRow--;
                visitedCell = true;
            }
            //Direction "right"
            else if (direction == 4 && CellIsAvailable(currentRow, currentColumn + 1))
            {
                DestroyWallIfItExists(mazeCells[currentRow, currentColumn].westWall);
                DestroyWallIfItExists(mazeCells[currentRow, currentColumn + 1].eastWall);
                currentColumn++;
                visitedCell = true;

            }
            //Sets cell as visited and changes it's color to visited
            mazeCells[currentRow, currentColumn].visited = true;
            // Like the marking above, this runs on every pass, even after a failed draw, which
            // only repeats it for the same cell.
            ChangeCellMaterial(visitedCellMaterial, mazeCells[currentRow, currentColumn]);

            // Waits only after a real move, so rejected directions cost no time.
            if (visitedCell && delayActive)
            {
                yield return delay;
            }
        }
        yield return null;
    }

    //Searches for unvisited maze cell with access to visited maze cell
    private IEnumerator Hunt()
    {
        //Sets algorithm to done assuming that any iteration of for loop will give a maze cell that has access to a visited cell
        isAlgorithmDone = true;

        //Iterates through maze rows and cols
        for (int row = 0; row < rows; row++)
        {
            // Row-major scan: the first unvisited cell with a visited neighbour wins, so hunting
            // always resumes at the lowest open row and column.
            for (int col = 0; col < columns; col++)
            {
                //If advanced visuals are enabled, colors the background color of unvisited cells to red while searching
                if (showAdvancedVisuals == true && delayActive)
                {
                    // Waits before painting, so the red sweep advances one cell per delay up to
                    // the cell found.
                    yield return delay;
                    ChangeCellColor(Color.red, mazeCells[row, col]);
                }

                //If current cell has access to visited cell, algorithm continues, otherwise it is finished
                if (mazeCells[row, col].visited == false && CellHasVisitedNeighbour(mazeCells[row, col]))
                {
                    // Clearing the flag keeps the outer loop running; it stays set only when a
                    // full scan finds nothing.
                    isAlgorithmDone = false;
                    currentRow = row;
                    currentColumn = col;

                    //Pauses on the found cell when advanced visuals are shown
                    if (showAdvancedVisuals == true && delayActive)
                    {
                        yield return delay;
                    }

                    //Destroys wall of past visited cell and current cell
                    DestroyAdjacentWall(currentRow, currentColumn);

                    //Sets current cell as visited
                    mazeCells[currentRow, currentColumn].visited = true;
                    ChangeCellMaterial(visitedCellMaterial, mazeCells[currentRow, currentColumn]);

                    //Reverts cell colors from unvisitedRed to unvisited and visited to visited
                    RevertCellColors(mazeCells);

                    //Breaks out of the Hunt algorithm so that the Kill loop can continue (this state should be called a "kill/hunt" state)
                    yield break;
                }
            }
        }
        yield return null;
    }

    //Breaks wall between current cell and adjacent visited cell
    private void DestroyAdjacentWall(int row, int column)
    {
        // Hunt passes only cells for which CellHasVisitedNeighbour held, and these direction tests
        // use the same bounds, so some draw succeeds and the loop ends. Which visited neighbour
        // gets joined is random.
        bool wallDestroyed = false;
        while (!wallDestroyed)
        {
            int direction = Random.Range(1, 5);

            //Direction "up"
            if (direction == 1 && row < rows - 1 && mazeCells[row + 1, column].visited)
            {
                DestroyWallIfItExists(mazeCells[row, column].northWall);
                DestroyWallIfItExists(mazeCells[row + 1, column].southWall);
                wallDestroyed = true;
            }
            //Direction "left"
            else if (direction == 2 && column > 0 && mazeCells[row, column - 1].visited)
            {
                DestroyWallIfItExists(mazeCells[row, column].eastWall);
                DestroyWallIfItExists(mazeCells[row, column - 1].westWall);
                wallDestroyed = true;
            }
            //Direction "down"
            else if (direction == 3 && row > 0 && mazeCells[row - 1, column].visited)
            {
                DestroyWallIfItExists(mazeCells[row, column].southWall);
                DestroyWallIfItExists(mazeCells[row - 1, column].northWall);
                wallDestroyed = true;
            }
            //Direction "right"
            else if (direction == 4 && column < columns - 1 && mazeCells[row, column + 1].visited)
            {
                DestroyWallIfItExists(mazeCells[row, column].westWall);
                DestroyWallIfItExists(mazeCells[row, column + 1].eastWall);
                wallDestroyed = true;
            }

        }
    }
}
