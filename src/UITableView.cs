using System.Collections.Generic;
using UnityEngine;
using Prinovio;

/// <summary>
/// A table of cells filled from the app server: the `lists` of m_ReqUrl, m_ReqNum items a
/// request (start/num), one item a row or, with m_DoubleCell, two. Cells are made from
/// m_CellPrefab under TableView/TableViewContent and reused by their reuse identifier.
/// </summary>
public class UITableView : MonoBehaviour
{
    public TableViewCell m_CellPrefab;
    public bool m_DoubleCell = false;
    public string m_ReqUrl = "";
    public int m_ReqNum = 20;
    protected List<TableViewCell> mCells = new List<TableViewCell>();
    protected List<TableViewCell> mReusable = new List<TableViewCell>();
    protected int mRequest = 0;

    /// <summary>
    /// Empties the table and loads its first page again.
    /// </summary>
    public virtual void Refresh()
    {
        foreach (TableViewCell cell in mCells)
        {
            cell.gameObject.SetActive(false);
            mReusable.Add(cell);
        }
        mCells.Clear();
        int request = ++mRequest;
        if (string.IsNullOrEmpty(m_ReqUrl))
        {
            return;
        }
        HttpProxy.SendRequest<ModelBase>(m_ReqUrl + "&start=0&num=" + m_ReqNum, (status, msg, data) =>
        {
            // A later Refresh makes this answer stale.
            if (request != mRequest || status != ResultCode.SUCCESS || data.rawdata == null || this == null)
            {
                return;
            }
            for (int i = 0; i < data.rawdata.Count; i += m_DoubleCell ? 2 : 1)
            {
                TableViewCell cell = newCell();
                if (m_DoubleCell)
                {
                    cell.InitDoubleCell(data.rawdata[i], i + 1 < data.rawdata.Count ? data.rawdata[i + 1] : null);
                }
                else
                {
                    cell.InitCell(data.rawdata[i]);
                }
            }
        });
    }

    protected TableViewCell newCell()
    {
        TableViewCell cell = mReusable.Find(c => c != null && c.reuseIdentifier == m_CellPrefab.reuseIdentifier);
        if (cell != null)
        {
            mReusable.Remove(cell);
        }
        else
        {
            cell = Instantiate(m_CellPrefab, transform.Find("TableView/TableViewContent"));
        }
        cell.gameObject.SetActive(true);
        cell.transform.SetAsLastSibling();
        mCells.Add(cell);
        return cell;
    }
}
