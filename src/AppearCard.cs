using UnityEngine;

/// <summary>
/// 카드 펼쳐진 녀석이 닫혀라!! 
/// </summary>
public class AppearCard : MonoBehaviour
{
	/// <summary>
	/// NGUI sends OnClick on tap. This asks CardManager to reset the open card.
	/// </summary>
	void OnClick()
	{
		SingletonMonoBehaviour<CardManager>.Instance.ResetAppearCard(false);
	}
}
