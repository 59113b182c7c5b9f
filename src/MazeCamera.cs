/*
 * Frames the whole maze with the main camera from above. It first moves the camera onto the maze
 * bounds and detaches it, then keeps that x and z and sets the height from the row and column
 * counts.
 */
using UnityEngine;

public class MazeCamera : MonoBehaviour
{
    //Calculates the orthographic size of the camera and adjusts it's height so that the whole maze will be in camera view
    public void FocusCameraOnMaze(GameObject mazeBounds)
    {
        int mazeRows = Data.mazeRows;
        int mazeColumns = Data.mazeColumns;

        float cameraOrthographicSize = 0;
        float calculatedCameraHeight = 0;

        // Must come first, because the position read below is taken after the camera is detached,
        // when its local position equals its world position.
        CenterCamera(mazeBounds);

        //The position for the camera to move at
        Vector3 cameraPos = Camera.main.transform.localPosition;

        //Calculates the camera's orthographic size relative to maze dimensions to display the whole maze in camera
        if (mazeRows * Camera.main.aspect > mazeColumns)
        {
            // With 9 rows and aspect 2, 9 × 2 = 18 exceeds 16 columns, so this branch fits the
            // 54-unit row span to the vertical field of view: half the span divided by the tangent
            // of half the angle.
            cameraOrthographicSize = mazeRows * 6.0f * 0.5f / Mathf.Tan(Camera.main.fieldOfView * 0.5f * Mathf.Deg2Rad);
        }
        else
        {
            float fovRadians = Camera.main.fieldOfView * Mathf.Deg2Rad;
            // Converts the vertical field of view into the horizontal one for this aspect, so the
            // column span is fitted against the width instead.
            float fovHorizontal = 2.0f * Mathf.Atan(Mathf.Tan(fovRadians / 2.0f) * Camera.main.aspect) * Mathf.Rad2Deg;
            cameraOrthographicSize = mazeColumns * 6.0f * 0.5f / Mathf.Tan(fovHorizontal * 0.5f * Mathf.Deg2Rad);
        }

        //For small mazes fine adjustment is needed
        calculatedCameraHeight = cameraOrthographicSize * 0.102488f + 3.7682f;

        //Change the object y component
        cameraPos.y = cameraOrthographicSize + calculatedCameraHeight;

        //Move camera to new height
        Camera.main.transform.localPosition = cameraPos;

    }

    //Centers camera at the center of the maze
    private void CenterCamera(GameObject mazeBounds)
    {
        Util.SetParent(Camera.main.gameObject, mazeBounds);
        Util.ResetTransform(Camera.main.transform);
        Camera.main.transform.Rotate(0f, 0f, -90f);
        Camera.main.transform.parent = null;
    }
}
