/*
 * Shows tool objects chosen by the decimal digits of an index: every tool but the first is hidden,
 * then each digit d shows the tool at d plus offset. A ready flag lets one activation through
 * until SetReady is called.
 */
using UnityEngine;

public class ToolsActivator : MonoBehaviour
{

    private GameObject[] tools;
    private int offset = 0;
    private bool isReadyToActivateTools = true;
    private void Awake()
    {
        Transform holder = transform;
        tools = new GameObject[holder.childCount];
        for (int i = 0; i < tools.Length; i++)
        {
            tools[i] = (holder.GetChild(i)).gameObject;
        }
        if (holder.childCount > 0)
        {
            // The first tool's children move here from the last index down, since each move
            // shortens its child list; they do not join tools.
            for (int i = tools[0].transform.childCount - 1; i >= 0; i--)
            {
                tools[0].transform.GetChild(i).SetParent(holder);
            }
        }
        GetComponent<Animator>().enabled = true;
        gameObject.SetActive(false);
        gameObject.SetActive(true);
    }

    public void SetReady()
    {
        isReadyToActivateTools = true;
    }

    public void ActivateTools(int index)
    {
        if (!isReadyToActivateTools)
            return;
        isReadyToActivateTools = false;
        for (int i = 1; i < tools.Length; i++)
        {
            tools[i].SetActive(false);
        }

        if (index != 0)
            non();

        while (index > 0)
        {
            // For example, index 102 with offset 0 shows tools 2, 0 and 1.
            tools[(index % 10) + offset].SetActive(true);
            index /= 10;
        }
    }

    public void setOffset(int _offset)
    {
        offset = _offset;
    }
    public void setSecondOffset(int _offset)
    {
        foreach(GameObject obj in tools)
        {
            int n = obj.transform.childCount;
            // Each tool shows only the child at _offset, or its last child if it has fewer; a
            // negative value shows none.
            int activeIndex = Mathf.Min(obj.transform.childCount - 1, _offset);
            for (int i = 0; i < n; i++)
            {
                obj.transform.GetChild(i).gameObject.SetActive(i == activeIndex);
            }
        }
    }

    void non()
    {     
        
    }
}
