/*
 * Defines AGE_KIND, six ages numbered 0 to 5, and AGE_INFO, one age's record: id, names in three
 * languages, index, required points, positions, atlas index, coming-soon flag, depth, structure
 * names and particle pool names.
 */
using UnityEngine;

public enum AGE_KIND
{
    STONE_AGE = 0,
    MIDDLE_AGE,
    INDUSTRIAL_AGE,
    CHINESE_AGE,
    JAPANESE_AGE,
    KOREAN_AGE,
}

public struct AGE_INFO
{
    public int _id;
    public string _name;
    public string _name_eng;
    public string _name_jpn;
    public int _index;
    public int _requirePoint;
    public Vector3 _localPosition;
    public Vector3[] _effectLocalPos;
    public int _atlasIndex;
    public bool _comingSoon;
    public int _depth;
    public string _structure;
    public string _structure_eng;
    public string _structure_jpn;
    public POOL_NAME[] _particlePoolName;
}
