/*
 * Keeps one ListObjectBase row per data entry under this object, stacked downward, reusing rows it
 * already made and destroying spare ones. setData and UpdateData both rebuild rows through
 * _SetItems before storing the selection index, which this class only stores.
 */
using UnityEngine;
using System.Collections.Generic;

// 리스트 그리드 (HAGrid의 기본 클래스): 데이터 하나당 itemPrefab 하나를 세로로 배치한다
public class ListGridBase : MonoBehaviour
{
    public GameObject itemPrefab;
    public float itemHeight = 120f;

    List<ListObjectBase> listItems = new List<ListObjectBase>();
    protected int selectedIndex = -1;

    public void setData(List<ListDataBase> datas, int index)
    {
        _SetItems(datas);
        selectedIndex = index;
    }

    public void UpdateData(List<ListDataBase> datas, int index)
    {
        _SetItems(datas);
        // An index of -1 keeps the current selection, while setData stores -1 as given.
        if (index != -1)
        {
            selectedIndex = index;
        }
    }

    // first, last: 보이는 범위 (스크롤 뷰가 없으므로 쓰지 않는다)
    public void SetSelectedIndex(int index, int first, int last)
    {
        selectedIndex = index;
    }

    public void setAllItemImgLoad()
    {
        for (int i = 0; i < listItems.Count; ++i)
        {
            listItems[i].setLoad();
        }
    }

    void _SetItems(List<ListDataBase> datas)
    {
        // Spare rows are destroyed from the end, so kept rows keep their indices; an empty list
        // removes every row.
        while (listItems.Count > datas.Count)
        {
            Destroy(listItems[listItems.Count - 1].gameObject);
            listItems.RemoveAt(listItems.Count - 1);
        }
        for (int i = 0; i < datas.Count; ++i)
        {
            if (i >= listItems.Count)
            {
                GameObject go = Instantiate(itemPrefab) as GameObject;
                go.transform.parent = transform;
                go.transform.localScale = Vector3.one;
                listItems.Add(go.GetComponent<ListObjectBase>());
            }
            // Row i sits at y = -i * itemHeight: with 120, rows 0, 1, 2 land at 0, -120, -240.
            listItems[i].transform.localPosition = new Vector3(0f, -i * itemHeight, 0f);
            listItems[i].data = datas[i];
            listItems[i].setLoad();
        }
    }
}
