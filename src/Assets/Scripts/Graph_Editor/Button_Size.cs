/*
 * Lets the user resize a graph's container by dragging this handle with the left mouse button
 * (pointerId -1). On press, it records the container's position and finds the furthest right and
 * lowest edges of the container's components and child graphs. While the button is held, Update
 * sizes the container from the mouse offset, keeps it at least 100 by 50, keeps any contents
 * enclosed, and redraws the lines. On release, it writes the size and each component's local
 * position into the graph's data.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Button_Size : MonoBehaviour, IPointerDownHandler,IPointerUpHandler
{
    private bool isDown = false;
    public Graph graph;
    
	private Graph_Container container;
	private RectTransform containerRect;
	void Awake ()
    {
        // Awake reads graph.Container, so graph must be assigned before this object wakes.
        container = graph.Container;
        containerRect = container.GetComponent<RectTransform>();
    }
	
    private Vector3 startPos;
	
    void Update ()
    {
        if (isDown)
        {
			// Width grows rightward and height downward from the position saved on press. Screen y
			// increases upward, so it is subtracted. For example, start (200,500) and mouse
			// (450,300) give size (250,200).
			containerRect.sizeDelta=new Vector2(Input.mousePosition.x - startPos.x,startPos.y - Input.mousePosition.y);
	
			if(containerRect.sizeDelta.x<100){
                containerRect.sizeDelta=new Vector2(100,containerRect.sizeDelta.y);
            }
            if(containerRect.sizeDelta.y<50){
                containerRect.sizeDelta=new Vector2(containerRect.sizeDelta.x,50);
            }
            
			// The border fields are only set on press when there are contents, so they are only
			// used in that case.
			if(graph.child_graph.Count>0 || container.componentList.Count>0){
                // The width must reach the right border plus a 10 margin. For example,
                // border_right 400 and x 200 give a minimum width of 210.
                if(containerRect.sizeDelta.x < border_right-containerRect.transform.position.x+10){
                    containerRect.sizeDelta=new Vector2(border_right-containerRect.transform.position.x+10,containerRect.sizeDelta.y);
                }
                if(containerRect.sizeDelta.y < Mathf.Abs(border_down-containerRect.transform.position.y)+10 ){
                    containerRect.sizeDelta=new Vector2(containerRect.sizeDelta.x,Mathf.Abs(border_down-containerRect.transform.position.y)+10);
                }
            }
            graph.UpdateChileAllLine();
            graph.UpdateAllLine();
        }
    }
    private float border_right;
    private float border_down;
    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.pointerId == -1)
        {
            // The whole drag measures sizes from this fixed anchor.
            startPos = containerRect.transform.position;
            isDown = true;

            // PointerDownとともにコンテナ内にあるゲームオブジェクトの最下層、最右層の位置を検索する
            // コンポーネントは必ず最右端か最下層に存在するはずなのだが、
            // 安全を期してすべてのコンポーネントからチェックする
            if(container.componentList.Count>0){
                // The borders are seeded from the first item, so the Max and Min checks below
                // start from a real edge and not from the previous drag's values. Components add
                // half their width to the right edge, and child containers add their full width.
                G_Component comp=container.componentList[0];
                border_right=comp.transform.position.x + comp.GetComponent<RectTransform>().sizeDelta.x/2;
                border_down=comp.transform.position.y - comp.GetComponent<RectTransform>().sizeDelta.y;
            }else if(graph.child_graph.Count>0){
                Graph_Container con=graph.child_graph[0].Container;
                border_right=con.transform.position.x + con.GetComponent<RectTransform>().sizeDelta.x;
                border_down=con.transform.position.y -con.GetComponent<RectTransform>().sizeDelta.y;
            }
            for(int i=0;i<container.componentList.Count;i++){
                // コンポーネントの位置チェック
                border_right=Mathf.Max(container.componentList[i].transform.position.x + container.componentList[i].GetComponent<RectTransform>().sizeDelta.x/2,border_right);
                border_down=Mathf.Min(container.componentList[i].transform.position.y -container.componentList[i].GetComponent<RectTransform>().sizeDelta.y,border_down);
            }
            for(int i=0;i<graph.child_graph.Count;i++){
                // グラフコンテナの位置チェック
                border_right=Mathf.Max(graph.child_graph[i].Container.transform.position.x + graph.child_graph[i].Container.GetComponent<RectTransform>().sizeDelta.x,border_right);
                border_down=Mathf.Min(graph.child_graph[i].Container.transform.position.y -graph.child_graph[i].Container.GetComponent<RectTransform>().sizeDelta.y,border_down);
            }
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (eventData.pointerId == -1)
        {
            isDown = false;
            
			// ボタンを離すタイミングでセーブ
			//位置セーブ
			graph.data.width=graph.Container.GetComponent<RectTransform>().sizeDelta.x;
			graph.data.height=graph.Container.GetComponent<RectTransform>().sizeDelta.y;
            
            for(int i=0;i<graph.Container.componentList.Count;i++){
                G_Component comp=graph.Container.componentList[i];
                // Local positions are stored, so they are relative to the component's parent.
                comp.data.x=comp.transform.localPosition.x;
                comp.data.y=comp.transform.localPosition.y;
            }
        }
	}
}
