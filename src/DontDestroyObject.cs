/*
 * Keeps this object alive across scene loads, and destroys it when more than one object tagged
 * Music exists.
 */
using UnityEngine;

public class DontDestroyObject : MonoBehaviour
{
    private void Awake()
    {
        if (GameObject.FindGameObjectsWithTag("Music").Length > 1)
            Destroy(this.gameObject);

        DontDestroyOnLoad(this.gameObject);
    }
}
