/*
 * Lazily found singleton that, on Start, marks its assigned AudioManager and MyAssetManager to
 * survive scene loads and sets the loaded flag. OnDestroy clears the cached reference, so a later
 * lookup searches the scene again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameLoader : MonoBehaviour
{
    private static GameLoader _instance;
    public static GameLoader Instance {
        get {
            return _instance ?? (_instance = FindObjectOfType<GameLoader>());
        }
    }

    public MyAssetManager AssetManager;
    public AudioManager AudioManager;

    private bool loaded;


    void Start()
    {
        
        Load();
    }

    private void Load()
    {
        loaded = true;
        // Sound loader.
        DontDestroyOnLoad(AudioManager);
        DontDestroyOnLoad(AssetManager);
    }

    public void OnDestroy() {
        _instance = null;
    }
}
