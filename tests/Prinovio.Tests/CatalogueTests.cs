/*
 * xUnit tests for the catalogue side of the DIY page: the home list, the category, space, style
 * and brand filters, the brand and vendor tables, search and favourites. Open reaches the page
 * through the main page's "match" link with ARCore marked installed. Most checks then wait,
 * through Until and Titles, for the titles shown by a UITableView's active cells to equal an
 * expected sequence. Filter results come from the test server, so every check of list contents
 * polls rather than asserting at once. Server requests are checked through world.Server.Requests,
 * and cached downloads through LeanLoader.CacheFile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GoogleARCore;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Prinovio.Tests
{
    public class CatalogueTests : IDisposable
    {
        readonly World world = new World();

        public void Dispose() { world.Dispose(); }

        /// <summary>
        /// Looks up the DIY page component on every call, so it never holds a page from an earlier
        /// state.
        /// </summary>
        static DIYViewerPage Page() { return World.Page("DiyViewerPage").GetComponent<DIYViewerPage>(); }

        void Open()
        {
            world.MainPage();
            // The DIY page opens only when ARCore is reported as supported and installed, so this
            // is set before the link is followed.
            Session.Availability = ApkAvailabilityStatus.SupportedInstalled;
            World.Do("open uniwebview://match");
            World.Until(() => World.TopPage() == "DiyViewerPage", "the DIY page");
        }

        /// <summary>The titles shown by a table's active cells, left then right.</summary>
        static List<string> Titles(Component table, string title = "Panel/Title")
        {
            // A row whose right half is missing or inactive adds only its left title. A list with
            // an odd count therefore ends with one title, not two.
            var titles = new List<string>();
            foreach (Transform row in table.transform.Find("TableView/TableViewContent"))
            {
                if (!row.gameObject.activeSelf) continue;
                foreach (string half in new[] { "Left", "Variable/Right" })
                {
                    Transform side = row.Find(half);
                    if (side != null && side.gameObject.activeSelf) titles.Add(side.Find(title).GetComponent<Text>().text);
                }
            }
            return titles;
        }

        /// <summary>
        /// Includes inactive table views, and takes the first one under the given transform.
        /// </summary>
        static UITableView Table(Transform under) { return under.GetComponentsInChildren<UITableView>(true).First(); }

        static UITableView Home() { return Table(Page().getFilterHome_ContentView()); }

        /// <summary>
        /// Waits until the titles match exactly and in order. With no titles given, it waits for an
        /// empty table.
        /// </summary>
        static void Until(UITableView table, params string[] titles)
        {
            World.Until(() => Titles(table).SequenceEqual(titles), "the titles " + string.Join(", ", titles));
        }

        [Fact]
        public void TheHomeListFillsAndCategoryButtonsFilterIt()
        {
            Open();
            Until(Home(), "Oslo Sofa", "Nara Chair", "Luma Lamp", "Verde Table");
            // The home thumbnails are also written to the download cache file for their URL.
            World.Until(() => System.IO.File.Exists(LeanLoader.CacheFile(world.HomeUrl + "/images/sofa.png")), "the cached thumbnail");
            Transform first = Page().getFilter_HomePanel().Find("Panels/CatePanel/FirstPanel/panel");
            World.Until(() => first.GetComponentsInChildren<CataPartCell>().Length == 3, "the first level");
            Transform second = Page().getFilter_HomePanel().Find("Panels/CatePanel/SecondPanel/panel");
            Assert.Equal("Sofas", second.GetComponentInChildren<CataSedCell>().GetComponentInChildren<Text>().text);

            // Clicking a first-level category is followed by one frame before the second level
            // refills from the server.
            CataPartCell dining = first.GetComponentsInChildren<CataPartCell>().Single(c => c.Id == "33");
            dining.OnClick();
            EngineLoop.RunFrames(1);
            World.Until(() => second.GetComponentsInChildren<CataSedCell>().Length == 2, "the dining categories");
            // Choosing second-level category "4" narrows the home list to the single item shown.
            second.GetComponentsInChildren<CataSedCell>().Single(c => c.Id == "4").OnObjectClick();
            Until(Home(), "Verde Table");
        }

        [Fact]
        public void SpacesStylesAndBrandsFilterTheList()
        {
            Open();
            World.Do("send DiyViewerPage OnOpenProductPanel");
            Transform spaces = Page().getFilter_HomePanel().Find("Panels/SpacePanel");
            World.Until(() => spaces.GetComponentsInChildren<SpaceCell>().Length == 3, "the spaces");
            Assert.Equal("Dining room", spaces.GetComponentsInChildren<SpaceCell>()[1].transform.Find("Title").GetComponent<Text>().text);
            spaces.GetComponentsInChildren<SpaceCell>()[1].OnObjectClick();
            // Each filter applies on top of the earlier one: the space leaves two items, and the
            // style then leaves a different pair.
            Until(Home(), "Nara Chair", "Verde Table");

            Transform styles = Page().getFilter_HomePanel().Find("Panels/StylePanel");
            World.Until(() => styles.GetComponentsInChildren<StyleCell>(true).Length == 2, "the styles");
            styles.GetComponentsInChildren<StyleCell>(true)[1].OnObjectClick();
            Until(Home(), "Luma Lamp", "Verde Table");

            World.Do("send DiyViewerPage OnBrandClick");
            Transform icons = Page().getFilter_HomePanel().Find("BrandPanel/ContentsView/Panel");
            World.Until(() => icons.GetComponentsInChildren<BrandIcon>(true).Select(b => b.BrandName).SequenceEqual(new[] { "Nordhaus" }), "the China brands");
            icons.GetComponentInChildren<BrandIcon>().OnObjectClick();
            Until(Home(), "Oslo Sofa", "Luma Lamp");
            Assert.Equal("Nordhaus", Page().getFilter_HomePanel().Find("B_Panel/BrandName/Text").GetComponent<Text>().text);

            World.Do("send DiyViewerPage OnBrandClick");
            // Opening the brand panel again keeps the same single active icon. OnMingjiajuClick
            // then lists both famous brands.
            World.Until(() => icons.GetComponentsInChildren<BrandIcon>().Length == 1, "the China brands again");
            World.Do("send DiyViewerPage OnMingjiajuClick");
            World.Until(() => icons.GetComponentsInChildren<BrandIcon>(true).Select(b => b.BrandName).SequenceEqual(new[] { "Nordhaus", "Lin Studio" }), "the famous brands");

            // Builds a button named Singapore with a Text child and passes it to OnFilterChange,
            // which stores the country in lower case.
            Button singapore = new GameObject("Singapore").AddComponent<Button>();
            new GameObject("Text").AddComponent<Text>().transform.SetParent(singapore.transform);
            Page().OnFilterChange(singapore);
            Assert.Equal("singapore", CoreConfig.GetOne().GetCountry());
            World.Do("send DiyViewerPage OnBrandClick");
            EngineLoop.RunFrames(1);
            World.Until(() => icons.GetComponentsInChildren<BrandIcon>(true).Select(b => b.BrandName).SequenceEqual(new[] { "Casa Lumo" }), "the Singapore brands");
            World.Do("send DiyViewerPage OnSingaporeAllClick");
            EngineLoop.RunFrames(1);
            World.Until(() => icons.GetComponentsInChildren<BrandIcon>(true).Select(b => b.BrandName).SequenceEqual(new[] { "Casa Lumo" }), "the sfic brands");
            // The "all" Singapore choice asks the server for brands with belong=sfic.
            Assert.Contains(world.Server.Requests, r => r.Contains("brandlist?p=1&select=singapore&belong=sfic"));
        }

        [Fact]
        public void TheBrandAndVendorTablesAndTheVendorSearch()
        {
            Open();
            World.Do("send DiyViewerPage OnOpenBrandPanel");
            UITableView brands = Table(Page().getFilterBrand_ContentView());
            World.Until(() => Titles(brands, "Title").SequenceEqual(new[] { "Nordhaus", "Lin Studio" }), "the brand table");
            brands.GetComponentInChildren<BrandCell>().OnRightObjectClick();
            EngineLoop.RunFrames(1);
            // Choosing a brand from the brand table leaves the home list empty.
            Until(Home());

            World.Do("send DiyViewerPage OnOpenProductPanel");
            UITableView vendors = Table(Page().getFilterVendor_ContentView());
            World.Until(() => Titles(vendors, "Title").SequenceEqual(new[] { "Nordhaus", "Casa Lumo" }), "the vendor table");

            // Typing "casa" into the vendor search field narrows the vendor search table to Casa
            // Lumo.
            World.Do("type " + Path(Page().getFilterVendor_SearchInput().transform) + " casa");
            UITableView found = Table(Page().getFilterVendor_SearchPanel());
            World.Until(() => Titles(found, "Title").SequenceEqual(new[] { "Casa Lumo" }), "the vendor search");

            // Checks the order of picture loads: the cell is given the slow image first and the
            // already shown one second. Once the slow download has finished and a frame has run,
            // the thumbnail must still show the later image.
            BrandCell cell = brands.GetComponentInChildren<BrandCell>(true);
            RawImage thumbnail = cell.transform.Find("Left/Thumbnail").GetComponent<RawImage>();
            World.Until(() => thumbnail.texture != null, "the brand's picture");
            string shown = thumbnail.texture.name, slow = world.HomeUrl + "/images/slow.png";
            LitJson.JsonData json = LitJson.JsonMapper.ToObject(System.IO.File.ReadAllText(System.IO.Path.Combine(world.DataPath, "server", "brands.json")));
            json[1]["image"] = slow;
            json[0]["image"] = shown;
            cell.InitDoubleCell(json[1], null);
            cell.InitDoubleCell(json[0], null);
            World.Until(() => System.IO.File.Exists(LeanLoader.CacheFile(slow)), "the earlier brand's picture");
            EngineLoop.RunFrames(1);
            Assert.Equal(shown, thumbnail.texture.name);
        }

        [Fact]
        public void SearchingByKeyAndCancelling()
        {
            Open();
            InputField input = Page().getFilterHome_SearchInput();
            // While the search field is focused, a mask panel covers the filters. Typing a key
            // sends a lists request with that key and hides the mask.
            input.isFocused = true;
            EngineLoop.RunFrames(1);
            Assert.True(Page().getFilter_HomePanel().Find("MaskPanel").gameObject.activeSelf);
            input.isFocused = false;
            World.Do("type " + Path(input.transform) + " oslo");
            UITableView found = Table(Page().getFilterHome_SearchPanel());
            Until(found, "Oslo Sofa");
            Assert.Contains(world.Server.Requests, r => r.StartsWith("/app/api/lists?from=diy&") && r.Contains("&key=oslo"));
            Assert.False(Page().getFilter_HomePanel().Find("MaskPanel").gameObject.activeSelf);

            // Escape, followed by one wait step, closes the search results and clears the field,
            // and the DIY page stays on top.
            World.Do("key Escape");
            World.Do("wait 1");
            Assert.False(Page().getFilterHome_SearchPanel().gameObject.activeSelf);
            Assert.Equal("", input.text);
            Assert.Equal("DiyViewerPage", World.TopPage());
        }

        /// <summary>
        /// Builds the slash path from the nearest ancestor below "Canvas" down to t, which is the
        /// form the "type" command takes. For example, Canvas/A/B/Input gives "A/B/Input".
        /// </summary>
        static string Path(Transform t)
        {
            string path = t.name;
            for (Transform p = t.parent; p != null && p.name != "Canvas"; p = p.parent) path = p.name + "/" + path;
            return path;
        }

        [Fact]
        public void TheFavouritesListNeedsALoginTogglesAndResets()
        {
            Open();
            // Without a sign-in, the favourites list only shows a message dialog.
            World.Do("send DiyViewerPage OnProductListClick");
            Assert.Equal("MessageDialog", World.TopPage());
            World.Do("send MessageDialog OKClick");

            // After signing in, the DIY page is opened again so the list loads for that user.
            World.SignIn();
            Open();
            World.Do("send DiyViewerPage OnProductListClick");
            UITableView favourites = Table(Page().m_FilterPanel.transform.Find("Container/ListPanel"));
            Until(favourites, "Nara Chair");
            FavoriteCell cell = favourites.GetComponentInChildren<FavoriteCell>();
            Assert.True(cell.getCellFavBtn(0).GetComponent<CheckButton>().CheckedOn);
            // Unchecking the favourite sends a removal, and the test waits until CoreConfig no
            // longer holds item "2".
            cell.OnLeftFavClick();
            World.Until(() => !CoreConfig.GetOne().IsFavoritedItem("2"), "removefav");

            // Resetting needs a confirmation. After it, the table and the stored favourites are
            // both empty.
            World.Do("send DiyViewerPage ResetFavorites");
            World.Do("send ConfirmDialog YesClick");
            World.Until(() => Titles(favourites).Count == 0, "the emptied list");
            Assert.Empty(CoreConfig.GetOne().V.m_Favorites);
        }

        [Fact]
        public void ACellShowsTheNotDownloadedIcon()
        {
            Open();
            Until(Home(), "Oslo Sofa", "Nara Chair", "Luma Lamp", "Verde Table");
            FavoriteCell first = Home().GetComponentInChildren<FavoriteCell>();
            // A model that has not been downloaded yet shows the not-downloaded icon on its add
            // button.
            Assert.True(first.getCellAddBtn(0).Find("NonDownloadIcon").gameObject.activeSelf);
        }
    }
}
