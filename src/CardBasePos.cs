/*
 * Tracks one card slot: its cached transform and collider, the card placed on it, and a count of
 * result cards. Changing the count disables the collider while it is above zero and enables it at
 * zero or below.
 */
using UnityEngine;

public class CardBasePos : MonoBehaviour
{
    public Transform _transform { get; private set; }
    public bool _isActive { get; private set; }

    private Collider _collider;
    public CCard _childCard { get; private set; }

    public CARD_LINE _cardLine;
    public INDEX_KIND _indexKind;

    public int _cardIndex { get; private set; }

    public int _index { get; private set; }

    public bool GetColliderEnable { get { return _collider.enabled; } }

	void Awake()
	{
		_transform = transform;
        _collider = _transform.GetComponent<Collider>();

        _index = FastEnumConvert.ToInt32(_indexKind);
    }

    public void SetChildCard( CCard card )
    {
        _childCard = card;
    }

    public void RemoveChild()
    {
        _childCard = null;
    }

    public int SetResultCard( bool isPlus )
    {
        if (isPlus)
            _cardIndex++;
        else
            _cardIndex--;

        // From Init, one plus call gives 1 and disables the collider, and a following minus call
        // returns to 0 and enables it.
        if (_cardIndex > 0)
        {
            _collider.enabled = false;
        }
        else
        {
            _collider.enabled = true;
        }

        return _cardIndex;
    }

    public void Init()
    {
        // Only the count is reset; the collider keeps its current state.
        _cardIndex = 0;
    }

    public void SwitchCollider(bool value)
    {
        // _isActive is recorded even when the collider already matches.
        _isActive = value;
        if (_collider.enabled == value)
        {
            return;
        }

        _collider.enabled = value;
    }
}
