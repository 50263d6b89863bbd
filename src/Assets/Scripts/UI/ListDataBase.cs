// 리스트 한 줄의 데이터 (HADataBase의 기본 클래스)
public class ListDataBase
{
}
