using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// A row of items made from one prefab under a horizontal scroll view. Init makes one item for
/// each of OnGetItemCount() and hands each to OnUpdateItem; SetFocusOnCenter springs the scroll
/// view until an item is in the middle, through the UICenterOnChild that also centres the items
/// after a drag. The items are children of the UICenterOnChild's object, _itemSpacing apart.
/// </summary>
public class CUIListView : MonoBehaviour
{
    public GameObject _itemPrefab;
    public UIScrollView _scrollView;
    public UICenterOnChild _centerOnChild;
    // Distance between the centres of neighbouring items along the scroll direction.
    public float _itemSpacing = 720.0f;

    public Action<int, GameObject> OnUpdateItem;
    public Func<int> OnGetItemCount;

    private List<CListViewItem> _items = new List<CListViewItem>();
    private StringBuilder _sb = new StringBuilder();

    /// <summary>
    /// Makes the items at once, so GetItem answers as soon as this returns.
    /// </summary>
    public void Init()
    {
        int count = OnGetItemCount();
        Transform parent = _centerOnChild.transform;

        for (int i = 0; i < count; i++)
        {
            GameObject go = UnityEngine.Object.Instantiate<GameObject>(_itemPrefab);
            _sb.Length = 0;
            go.name = _sb.Append(_itemPrefab.name).Append(i).ToString();

            Transform tr = go.transform;
            tr.parent = parent;
            tr.localPosition = new Vector3(i * _itemSpacing, 0.0f, 0.0f);
            tr.localRotation = Quaternion.identity;
            tr.localScale = Vector3.one;

            CListViewItem item = new CListViewItem();
            item.m_Index = i;
            item.m_GameObject = go;
            _items.Add(item);

            OnUpdateItem(i, go);
        }
    }

    public GameObject GetItem(int index)
    {
        return _items[index].m_GameObject;
    }

    public List<CListViewItem> GetList()
    {
        return _items;
    }

    /// <summary>
    /// Springs the item at index to the middle; onFinished runs when the spring comes to rest,
    /// after the centre-on-child's own onFinished. A later call before that takes over the spring,
    /// and the earlier onFinished is not run. The spring strength is UIVillage's _strength as it
    /// is during this call.
    /// </summary>
    public void SetFocusOnCenter(int index, Action onFinished = null)
    {
        _centerOnChild.springStrength = SingletonMonoBehaviour<UIVillage>.Instance._strength;
        _centerOnChild.CenterOn(GetItem(index).transform);

        if (onFinished != null)
        {
            // CenterOn has just begun the spring with the centre-on-child's onFinished.
            SpringPanel spring = _scrollView.GetComponent<SpringPanel>();
            SpringPanel.OnFinished centred = spring.onFinished;
            spring.onFinished = delegate
            {
                centred();
                onFinished();
            };
        }
    }
}
