/*
 * Parses text into a list of CompleteCardInfo entries held in _dataList. The text has two
 * comma-separated groups split by '/'. Each card is a suit letter and a number joined by ':'. Both
 * groups are parsed the same way and appended in order, first group first.
 */
using System;
using System.Text;
using System.Collections.Generic;

public struct CompleteCardDeckList
{
    public List<CompleteCardInfo> _dataList;

    public CompleteCardDeckList(StringBuilder data)
    {
        _dataList = new List<CompleteCardInfo>();
        // Only the first two '/' segments are read. Text without '/' makes splitData[1] throw, and
        // anything after a second '/' is ignored.
        string[] splitData = data.ToString().Split('/');
        string[] cardBundle = null;
        string[] card = null;
        CompleteCardInfo temp = new CompleteCardInfo();

        cardBundle = splitData[0].Split(',');
        for (int i = 0; i < cardBundle.Length; i++)
        {
            card = cardBundle[i].Split(':');
            switch (card[0])
            {
                case "C":
                    temp._poolName = POOL_NAME.CLOVER;
                    break;

                case "S":
                    temp._poolName = POOL_NAME.SPADE;
                    break;

                case "D":
                    temp._poolName = POOL_NAME.DIAMOND;
                    break;

                case "H":
                    temp._poolName = POOL_NAME.HEART;
                    break;
            }
            // For "D:7", card is ["D","7"], giving DIAMOND and number 7; a segment without ':'
            // makes card[1] throw.
            temp._cardNum = Convert.ToInt32(card[1]);
            _dataList.Add(temp);
            // Each entry starts from a new instance, so a letter other than C, S, D or H leaves
            // the pool name at its default rather than the previous card's.
            temp = new CompleteCardInfo();
        }

        // The second group is added to the same list, so its cards follow the first group's
        // entries.
        cardBundle = splitData[1].Split(',');
        for (int i = 0; i < cardBundle.Length; i++)
        {
            card = cardBundle[i].Split(':');
            switch (card[0])
            {
                case "C":
                    temp._poolName = POOL_NAME.CLOVER;
                    break;

                case "S":
                    temp._poolName = POOL_NAME.SPADE;
                    break;

                case "D":
                    temp._poolName = POOL_NAME.DIAMOND;
                    break;

                case "H":
                    temp._poolName = POOL_NAME.HEART;
                    break;
            }
            temp._cardNum = Convert.ToInt32(card[1]);
            _dataList.Add(temp);
            temp = new CompleteCardInfo();
        }
    }
}
