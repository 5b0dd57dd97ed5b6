using UnityEngine;
using Prinovio;

/// <summary>
/// A table of cells filled from the app server: m_ReqUrl's `lists`, m_ReqNum items a request, two
/// items a row when m_DoubleCell is set.
/// </summary>
public class UITableView : MonoBehaviour
{
    public TableViewCell m_CellPrefab;
    public bool m_DoubleCell = false;
    public string m_ReqUrl = "";
    public int m_ReqNum = 20;

    public virtual void Refresh()
    {
    }
}
