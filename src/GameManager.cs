/*
 * Builds a maze from the MazeLoader prefab on start and frames it with the maze camera. It can
 * rebuild the maze, switch to the player's first-person view, and return to the main menu when
 * Escape is pressed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public MazeLoader maze;
    private MazeLoader mazeInstance;

    //Player object
    public GameObject player;
    Vector3 defaultPos;

    void Start()
    {
        // Saved before anything moves, so ChangeGameMode can put the player back here.
        defaultPos = player.transform.position;
        Begin();
    }

    private void Update()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            SceneManager.LoadScene("MainMenu");
        }
    }

    void Begin()
    {
        mazeInstance = Instantiate(maze);
        mazeInstance.GenerateMaze();

        // GenerateMaze returns once the grid exists and the algorithm's coroutine has started, so
        // with a step delay the camera is framed while walls are still being removed.
        if (mazeInstance.mazeBounds != null)
        {
            GetComponent<CameraController>().ActivateMazeCamera(mazeInstance.mazeBounds);

        }
    }

    public void RestartScene()
    {
        Debug.Log("Restart called");
        StopAllCoroutines();


        Destroy(mazeInstance.gameObject);
        Destroy(mazeInstance.buildingBlocks);
        Begin();
    }

    //Puts player on default position and switches game to first-person mode
    public void ChangeGameMode()
    {
        player.SetActive(true);
        player.transform.localPosition = new Vector3(0, -2.5f, 0);
        player.transform.position = defaultPos;
        GetComponent<CameraController>().SwitchCameras();
    }
}
