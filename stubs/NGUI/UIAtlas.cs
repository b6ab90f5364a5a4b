// Stand-in for the NGUI toolkit: UIAtlas, the sprite sheet a UISprite names its sprite in.
using UnityEngine;

/// <summary>
/// A sprite atlas. No pixels are held; sprites refer to it and name their sprite in it.
/// </summary>
public class UIAtlas : MonoBehaviour
{
}
