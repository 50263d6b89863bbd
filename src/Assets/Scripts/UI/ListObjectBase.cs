using UnityEngine;

// 리스트 한 줄의 오브젝트 (HAObject의 기본 클래스)
public class ListObjectBase : MonoBehaviour
{
    /// <summary>
    /// ListGridBase sets this right before it calls setLoad.
    /// </summary>
    public ListDataBase data;

    // data가 바뀌면 다시 그린다
    public virtual void setLoad()
    {
    }
}
