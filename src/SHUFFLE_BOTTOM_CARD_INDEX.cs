/*
 * Copies a CCard's pool, number, number-sprite colour, object name and world x/y position into
 * plain fields, so they can be read without the card.
 */
using UnityEngine;

public struct SHUFFLE_BOTTOM_CARD_INDEX
{
    public POOL_NAME _poolName;
    public int _cardNum;
    public Color _color;
    public string _name;
    public float _x;
    public float _y;

    public SHUFFLE_BOTTOM_CARD_INDEX(CCard card)
    {
        _poolName = card._poolName;
        _cardNum = card._cardNum;
        _color = card._numberSpr.color;
        _name = card._gameobject.name;
        _x = card._transform.position.x;
        _y = card._transform.position.y;
    }
}
