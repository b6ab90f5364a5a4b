using UnityEngine;

/// <summary>
/// Layer numbers the scene's objects use; StageManager raycasts the UI layer (1 &lt;&lt; _uiLayer)
/// to find what a touch lands on.
/// </summary>
public class LayerManager : SingletonMonoBehaviour<LayerManager>
{
    // Set in the scene; 5 is the engine's built-in "UI" layer.
    public int _uiLayer = 5;
}
