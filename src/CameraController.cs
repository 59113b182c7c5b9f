/*
 * Holds the top-down maze camera and the first-person camera, keeps only one of them enabled, and
 * hands the maze bounds to MazeCamera so it can frame the maze.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public Camera mazeCamera;    //Camera showing the top-down view
    public Camera playerCamera;  //Player's follower camera

    //Starts with the maze camera active
    private void Awake()
    {
        SwitchToMazeView();
    }

    public void ActivateMazeCamera(GameObject mazeBounds)
    {
        mazeCamera.GetComponent<MazeCamera>().FocusCameraOnMaze(mazeBounds);
    }

    public void SwitchCameras()
    {
        // Toggling keeps the two cameras exclusive only because Awake starts them in opposite
        // states.
        mazeCamera.enabled = !mazeCamera.enabled;
        playerCamera.enabled = !playerCamera.enabled;
    }

    public void SwitchToMazeView()
    {
        mazeCamera.enabled = true;
        playerCamera.enabled = false;
    }

}
