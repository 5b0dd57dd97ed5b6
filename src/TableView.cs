using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Prinovio;

/// <summary>
/// A list of rows that a data source fills: the source gives the row count and each row's cell;
/// cells of the last load are handed back for reuse by their reuse identifier.
/// </summary>
public class TableView : MonoBehaviour
{
    public class CellVisibilityChangeEvent : UnityEvent<int, bool> { }

    public ITableViewDataSource dataSource;
    public CellVisibilityChangeEvent onCellVisibilityChanged = new CellVisibilityChangeEvent();
    protected List<TableViewCell> mCells = new List<TableViewCell>();
    protected List<TableViewCell> mReusable = new List<TableViewCell>();

    public void ReloadData()
    {
        mReusable.AddRange(mCells);
        mCells.Clear();
        int rows = dataSource == null ? 0 : dataSource.GetNumberOfRowsForTableView(this);
        for (int row = 0; row < rows; row++)
        {
            TableViewCell cell = dataSource.GetCellForRowInTableView(this, row);
            cell.transform.SetParent(transform, false);
            mCells.Add(cell);
            onCellVisibilityChanged.Invoke(row, true);
        }
        foreach (TableViewCell unused in mReusable)
        {
            Destroy(unused.gameObject);
        }
        mReusable.Clear();
    }

    public TableViewCell GetReusableCell(string reuseIdentifier)
    {
        TableViewCell cell = mReusable.Find(c => c != null && c.reuseIdentifier == reuseIdentifier);
        mReusable.Remove(cell);
        return cell;
    }
}
