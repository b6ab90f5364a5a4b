/*
 * Singleton that, on Refresh, calls Refresh on each FontChange in its inspector-assigned array, in
 * array order.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FontChangeManager : SingletonMonoBehaviour<FontChangeManager>
{
	public FontChange[] _fontChangeObjects;

	protected override void Awake()
	{
		base.Awake();
	}

	public void Refresh()
	{
		for (int a = 0; a < _fontChangeObjects.Length; a++)
		{
			_fontChangeObjects[a].Refresh();
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
}
