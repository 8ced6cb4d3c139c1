/*
 * Shows this menu at the mouse position for one line after calling CloseAllMenu, and can delete
 * that line.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu_Line : MonoBehaviour
{
    public Line line;

    public void Open(Line line)
    {
        MainManager.Instance.CloseAllMenu();
        gameObject.SetActive(true);
        this.transform.position = Input.mousePosition;
        this.line = line;
    }

    public void Close()
    {
        gameObject.SetActive(false);
        line = null;
    }

    public void DeleteLine()
    {
        // Open must have run first, because Close sets line to null.
        line.Delete();
        Close();
    }
}
