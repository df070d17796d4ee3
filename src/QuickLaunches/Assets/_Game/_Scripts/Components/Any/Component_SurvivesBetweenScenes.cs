/*
 * Calls DontDestroyOnLoad in Start so this object persists across scene loads.
 */
using UnityEngine;

public class Component_SurvivesBetweenScenes : MonoBehaviour
{
    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }
}
