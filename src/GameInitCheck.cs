/*
 * Loads the Init scene whenever this scene wakes without a GameInit present.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameInitCheck : MonoBehaviour {
    private void Awake()
    {
        GameInit init = FindObjectOfType<GameInit>();
        if (init == null)
        {
            SceneManager.LoadScene("Init");
        }
    }

}
