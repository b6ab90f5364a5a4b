/*
 * Pairs a list entry's index with its GameObject.
 */
using UnityEngine;

public class CListViewItem
{
	public int m_Index;
	public GameObject m_GameObject;
}
