/*
 * Static settings read by the maze loader, the algorithms and the camera whenever a maze is built;
 * being static, they keep their values across scene loads.
 */
using UnityEngine;

public static class Data
{
    public static int mazeRows = 9;             //Number of maze rows
    public static int mazeColumns = 16;         //Number of maze columns
    public static float generatorStepDelay = 100.0f;   //Delay between each maze generation step
    public static int algorithmIndex = 0;               //Selected algorithm for maze generation
    public static bool showAdvancedVisuals = true;      //For RecursiveBacktracking && RandomizedPrim's algorithms, false if not showing
}
