/*
 * Copies a list of HADataBase entries into a reusable items list and passes it to the inherited
 * grid. UpdateList either rebuilds the list and calls setData, or, when refresh is set, only
 * reselects an index and reloads item images. UpdateData rebuilds the list the same way and calls
 * the base UpdateData. Both methods show scrollObj only when there are more than three items.
 */
using UnityEngine;
using System.Collections.Generic;

public class HAGrid : ListGridBase
{
    /// <summary>
    /// Created on the first update call and reused afterwards. A null dataList empties the list
    /// rather than leaving it null.
    /// </summary>
    List<ListDataBase> items;
    public GameObject scrollObj;

    public void UpdateList(List<HADataBase> dataList, int index, bool refresh)
    {
        if(items == null)
        {
            items = new List<ListDataBase>();
        }
        if(!refresh) {
            if(dataList != null) 
            { 
                items.Clear();
                for(int i = 0; i < dataList.Count; ++i)
                {
                    items.Add(dataList[i]);
                }
            }
            else
            {
                items.Clear();
            }
            setData(items, index);
        }
        else
        {
            Refresh(index);
        }
        if(scrollObj != null)
        {
            scrollObj.SetActive(items.Count > 3);
        }
    }

    /// <summary>
    /// An index of -1, the default, skips reselection and only reloads the item images.
    /// </summary>
    public void Refresh(int index = -1)
    {
        if(index != -1)
        {
            SetSelectedIndex(index, 0, 13);
        }
        setAllItemImgLoad();
    }

    public void UpdateData(List<HADataBase> dataList, int index = -1)
    {
        if(items == null)
        {
            items = new List<ListDataBase>();
        } 
        if(dataList != null) 
        { 
            items.Clear();
            for(int i = 0; i < dataList.Count; ++i)
            {
                items.Add(dataList[i]);
            }
        }
        else
        {
            items.Clear();
        }
        if(scrollObj != null)
        {
            scrollObj.SetActive(items.Count > 3);
        }
        base.UpdateData(items, index);
    }
}
