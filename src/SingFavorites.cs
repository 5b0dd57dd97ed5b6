/*
 * Shows the DIY viewer page's product list as a two-column table, one row for each pair of items,
 * with a no-data panel when the list is empty. Awake builds a loading panel from resources and
 * makes this page the table's data source. It also replaces the static ObjectCell click handler,
 * which every cell shares. On each enable, after a 0.1 second delay, the page hides the loading
 * panel and reloads the table.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Prinovio;

public class SingFavorites : BasePage, ITableViewDataSource 
{
	public ObjectCell m_CellPrefab;
	TableView m_TableView;
	bool m_Edit = false;

    LoadingPanel m_LoadingCenter;

	[SerializeField] Component m_AddPanel;
	InputField m_NameInput;
	InputField m_PhoneInput;
	Dropdown m_SexInput;
	InputField m_DescInput;

	public override void Awake()
	{
		var fileName = CoreConfig.GetOne().getPageLoadPath(PageTag.LoadingCenter);
        var loadingGo = Instantiate(Resources.Load(fileName)) as GameObject;
        m_LoadingCenter = loadingGo.GetComponentInChildren<LoadingPanel>();
        // Reparents the panel into this page and resets its scale and anchored position so it sits
        // at its anchor.
        m_LoadingCenter.transform.parent = transform;
        m_LoadingCenter.transform.localScale = new Vector3(1, 1, 1);
        var rc = m_LoadingCenter.GetComponent<RectTransform>();
        rc.anchoredPosition3D = new Vector3(0, 0, 0);
		m_LoadingCenter.gameObject.SetActive(true);

		m_TableView = transform.Find ("TableViewContainer").Find ("TableView").GetComponent<TableView>();
		m_TableView.dataSource = this;		
		m_TableView.onCellVisibilityChanged.AddListener ((int row, bool isVisible) => {
			TableViewCellVisibilityChanged (row, isVisible);
		});

        ObjectCell.OnClick = (pos, item)=>
        {
            // view_count is stored as text, so "7" becomes "8"; a non-numeric value makes
            // int.Parse throw.
            var count = int.Parse(item.view_count)+1;
            item.view_count = "" + count;
        };
	}

	public override void Update() {

	}

	public override void OnEnable()
	{
        transform.Find("NoDataPanel/Text").GetComponent<Text>().text = MultiLang.text("favorites/empty");
		this.Invoke("InitLoad",0.1f);
	}

    void InitLoad()
    {
        m_LoadingCenter.gameObject.SetActive(false);
        DIYViewerPage diyPage = MixUIManager.GetOne().NewPage(PageTag.DiyViewerPage) as DIYViewerPage;
        List<ItemInfo> list = diyPage.ProductList;
        transform.Find("NoDataPanel").gameObject.SetActive(list == null || list.Count == 0);
        m_TableView.ReloadData();
    }

    int getRows()
    {
        DIYViewerPage diyPage = MixUIManager.GetOne().NewPage(PageTag.DiyViewerPage) as DIYViewerPage;
        List<ItemInfo> list = diyPage.ProductList;
        if (list == null)
            return 0;
        // Halves the item count, rounding up: 5 items give 2 + 1 = 3 rows, and 4 items give 2.
        int count = list.Count / 2 + list.Count % 2;
        return count;
    }

	public void OnEditCustomer (){
		m_AddPanel.gameObject.SetActive (true);
	}

	public void OnEditCustomerConcel (){
		m_AddPanel.gameObject.SetActive (false);
	}

	public int GetNumberOfRowsForTableView (TableView tableView) {
        return getRows();
	}

	public float GetHeightForRowInTableView(TableView tableView, int row) {
		// A UIElement on the prefab supplies the row height; otherwise the prefab's rect height is
		// used, the same for every row.
		UIElement ui = m_CellPrefab.GetComponent<UIElement>();
		if (ui) {
			return ui.getValue();
		}
		else {
			RectTransform rc = m_CellPrefab.transform as RectTransform;
			return rc.rect.height;
		}
	}

	public TableViewCell GetCellForRowInTableView(TableView tableView, int row) {
		// Appending "fav" and the row number makes the reuse identifier distinct for each row.
		ObjectCell cell = tableView.GetReusableCell (m_CellPrefab.reuseIdentifier + "fav" + row) as ObjectCell;
		if (cell == null) {
			cell = Instantiate (m_CellPrefab);
		} 

        DIYViewerPage diyPage = MixUIManager.GetOne().NewPage(PageTag.DiyViewerPage) as DIYViewerPage;
        List<ItemInfo> list = diyPage.ProductList;
        // Row r shows items 2r and 2r+1; with an odd count, the last row's second item stays null,
        // so row 2 of 5 items shows item 4 only.
        int index = 2 * row;
        ItemInfo data1 = list[index];
        ItemInfo data2 = null;
        index++;
        if (index <= (list.Count - 1))
        {
            data2 = list[index];
        }
		cell.InitViews (data1, data2);
		cell.gameObject.SetActive (true);
         
		return cell; 
	}

 
	public void TableViewCellVisibilityChanged(int row, bool isVisible) {
	}
}
