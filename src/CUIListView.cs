using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// A row (or column) of items made from one prefab under a scroll view. Init makes one item for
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
    /// Removes the items of an earlier Init, then makes the items at once, so GetItem answers as
    /// soon as this returns.
    /// </summary>
    public void Init()
    {
        for (int i = 0; i < _items.Count; i++)
        {
            if (_items[i].m_GameObject != null)
            {
                Destroy(_items[i].m_GameObject);
            }
        }
        _items.Clear();

        int count = OnGetItemCount != null ? OnGetItemCount() : 0;
        Transform parent = _centerOnChild.transform;
        bool horizontal = _scrollView.movement == UIScrollView.Movement.Horizontal;

        for (int i = 0; i < count; i++)
        {
            GameObject go = UnityEngine.Object.Instantiate<GameObject>(_itemPrefab);
            _sb.Length = 0;
            go.name = _sb.Append(_itemPrefab.name).Append(i).ToString();

            Transform tr = go.transform;
            tr.parent = parent;
            tr.localPosition = horizontal ? new Vector3(i * _itemSpacing, 0.0f, 0.0f) : new Vector3(0.0f, -i * _itemSpacing, 0.0f);
            tr.localRotation = Quaternion.identity;
            tr.localScale = Vector3.one;

            CListViewItem item = new CListViewItem();
            item.m_Index = i;
            item.m_GameObject = go;
            _items.Add(item);

            if (OnUpdateItem != null)
            {
                OnUpdateItem(i, go);
            }
        }
    }

    /// <summary>
    /// The item at index, or null outside the list.
    /// </summary>
    public GameObject GetItem(int index)
    {
        if (index < 0 || index >= _items.Count)
        {
            return null;
        }
        return _items[index].m_GameObject;
    }

    public List<CListViewItem> GetList()
    {
        return _items;
    }

    public void SetFocusOnCenter(int index)
    {
        SetFocusOnCenter(index, null);
    }

    /// <summary>
    /// Springs the item at index to the middle; onFinished runs when the spring comes to rest
    /// (after the centre-on-child's own onFinished), or at once when nothing has to move. A later
    /// call before that takes over the spring, and the earlier onFinished is not run. The spring
    /// strength is UIVillage's _strength as it is during this call.
    /// </summary>
    public void SetFocusOnCenter(int index, Action onFinished)
    {
        GameObject go = GetItem(index);
        if (go == null)
        {
            _sb.Length = 0;
            _sb.Append("CUIListView: no item ").Append(index).Append(" to focus");
            Debug.LogWarning(_sb.ToString());
            return;
        }

        UIVillage village = SingletonMonoBehaviour<UIVillage>.Instance;
        if (village != null && village._strength > 0.0f)
        {
            _centerOnChild.springStrength = village._strength;
        }
        _centerOnChild.CenterOn(go.transform);

        if (onFinished == null)
        {
            return;
        }

        SpringPanel spring = _scrollView.GetComponent<SpringPanel>();
        if (spring != null && spring.enabled)
        {
            var centred = spring.onFinished;
            spring.onFinished = delegate
            {
                if (centred != null)
                {
                    centred();
                }
                onFinished();
            };
        }
        else
        {
            onFinished();
        }
    }
}
