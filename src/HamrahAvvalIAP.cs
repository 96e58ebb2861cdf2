/*
 * A MonoBehaviour whose Start and Update bodies are empty, so it does nothing at runtime.
 */
using UnityEngine;

public class HamrahAvvalIAP : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
