/*
 * Orders CCard objects by ascending _index, so a sort puts cards with lower _index values first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CompareAppearCardIndex : IComparer<CCard>
{
	public CompareAppearCardIndex()
	{

    }

    public int Compare(CCard a, CCard b)
    {
        if (a._index > b._index)
        {
            return 1;
        }
        else if (a._index < b._index)
        {
            return -1;
        }

        return 0;
    }
}
