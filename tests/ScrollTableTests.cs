// The paged scroll view with its page control and bar, and the table view.
using UnityEngine;
using Xunit;

public class ScrollTableTests {
	static ScrollView Scroll() {
		return GameObject.Find("scroll").GetComponent<ScrollView>();
	}

	static float ContentX() {
		// The content's local x puts page n at -400 * n: page 1 at -400, page 2 at -800.
		return GameObject.Find("ScrollAbleObject").transform.localPosition.x;
	}

	static string Dot(int page) {
		// The dot's texture name shows its state: "currentdot" for the page shown, "dot" for the
		// others.
		return GameObject.Find("pagecontrol/page" + page).GetComponent<Renderer>().sharedMaterial.mainTexture.name;
	}

	[Fact]
	public void SwipeTurnsThePageWithItsDotsBarAndEvent() {
		Support.Load("Controls");
		ImageView bar = ImageView.Find("HorizontalBar");
		Assert.Equal(0f, bar.opacity);
		Support.Do("drag scroll -250 0");
		Assert.Equal(1, Scroll().currentPage);
		Assert.Equal(-400, ContentX(), 1);
		Assert.True(Support.Printed("page 1 of 3"));
		Assert.Equal("dot", Dot(0));
		Assert.Equal("currentdot", Dot(1));
		// Bar x = -200 + 400 * offset / content width. An offset of 400 across 3 pages of 400
		// (1200) puts the bar at about -66.7.
		Assert.Equal(-200 + 400 * 400 / 1200f, bar.transform.localPosition.x, 1);
		Assert.Equal(1f, bar.opacity);
		Host.Run(0.2f);
		// The bar fades out again within 0.2 s of the move.
		Assert.Equal(0f, bar.opacity);
	}

	[Fact]
	public void PagingClampsAtBothEndsAndFlicksTurnShortSwipes() {
		Support.Load("Controls");
		// A drag right from page 0 stays on page 0, and a long drag left stops at the last page,
		// 2.
		Support.Do("drag scroll 300 0");
		Assert.Equal(0, Scroll().currentPage);
		Assert.Equal(0, ContentX(), 1);
		Support.Do("drag scroll -1000 0");
		Assert.Equal(2, Scroll().currentPage);
		Assert.Equal(-800, ContentX(), 1);
		Assert.Equal("currentdot", Dot(2));
		// Setting a negative page clamps it to 0, so the content returns to x 0.
		Scroll().currentPage = -3;
		Assert.Equal(0, ContentX(), 1);
		Vector2 at = Commands.ScreenPoint(GameObject.Find("scroll"));
		// The same short swipe leaves the page unchanged with 40 as its last argument but turns a
		// page with 10.
		Commands.Swipe(new[] { at }, new Vector2(-100, 0), 40);
		Assert.Equal(0, Scroll().currentPage);
		Commands.Swipe(new[] { at }, new Vector2(-100, 0), 10);
		Assert.Equal(1, Scroll().currentPage);
		Support.Output.Clear();
		// Page 7 clamps to 2. The page event fires once, only after the animation ends, somewhere
		// between 0.1 s and 0.4 s.
		Scroll().SetCurrentPageAnimated(7);
		Host.Run(0.1f);
		Assert.False(Support.Printed("page 2 of 3"));
		Host.Run(0.3f);
		Assert.Equal(1, Support.Count("page 2 of 3"));
		Assert.Equal(-800, ContentX(), 1);
	}

	[Fact]
	public void TableSetsUpRowsAndGrowsATappedRowIntoView() {
		Support.Load("Controls");
		TableView table = GameObject.Find("table").GetComponent<TableView>();
		Assert.Equal(5, Support.Count(" set up"));
		// The rows stack down from the touch area's top, half a gap below it.
		float top = 120 - table.gap / 2;
		// Row tops are 60 apart; for example, row 2's top sits at top - 120.
		for (int i = 0; i < 5; i++) Assert.Equal(top - 60 * i, table.cells[i].GetComponent<Renderer>().bounds.max.y, 1);
		Support.Do("tap row1");
		Assert.True(Support.Printed("row 1 tapped"));
		// Tapping row1 grows it to 80 and scrolls its top to the area's top. Row 2 then starts 80
		// + 10 below that.
		Assert.Equal(80, table.cells[1].height);
		Assert.Equal(top, table.cells[1].GetComponent<Renderer>().bounds.max.y, 1);
		Assert.Equal(top - 80 - 10, table.cells[2].GetComponent<Renderer>().bounds.max.y, 1);
	}

	[Fact]
	public void TableScrollStopsAtItsEndsAndReloadReplacesTheRows() {
		Support.Load("Controls");
		TableView table = GameObject.Find("table").GetComponent<TableView>();
		TouchMove cells = GameObject.Find("table/Cells").GetComponent<TouchMove>();
		// The last row comes only as far as the end of the content: 5 rows of 60 in a 240 high area.
		table.MoveAndShowCellVisible(4, false);
		// The offset of 60 is 5 * 60 - 240.
		Assert.Equal(60, cells.contentOffset.y, 1);
		table.SetRowHeight(0, 110);
		// Setting row 0 to 110 pushes row 1 down by 110 plus the gap.
		Assert.Equal(-(110 + table.gap), table.cells[1].transform.localPosition.y - table.cells[0].transform.localPosition.y, 1);
		Vector2 at = Commands.ScreenPoint(GameObject.Find("table"));
		Finger.Touch(at, TouchPhase.Began);
		Finger.Touch(at + new Vector2(0, 300), TouchPhase.Moved);
		// Pulling 300 upward overshoots the end, which is now 120. After release the content
		// springs back to it.
		Assert.True(cells.contentOffset.y > 120);
		Finger.Touch(at + new Vector2(0, 300), TouchPhase.Ended);
		Host.Run(3);
		Assert.Equal(120, cells.contentOffset.y, 0); // springs back to the new end
		table.rowCount = 2;
		// Reloading with 2 rows destroys the old cells, so only two children remain under Cells.
		table.ReloadData();
		Assert.Equal(2, table.cells.Length);
		Assert.Null(GameObject.Find("row2"));
		Assert.Equal(2, GameObject.Find("table/Cells").transform.childCount);
	}

	[Fact]
	public void RowsStayStackedWhenAMovedTableChangesARowHeight() {
		Support.Load("Controls");
		TableView table = GameObject.Find("table").GetComponent<TableView>();
		// With the table moved 50 up, row 2 must still sit one gap below row 1. This holds only if
		// height changes place rows relative to the table.
		table.transform.localPosition += new Vector3(0, 50, 0);
		table.SetRowHeight(1, 80);
		Bounds row1 = table.cells[1].GetComponent<Renderer>().bounds;
		Assert.Equal(row1.min.y - table.gap, table.cells[2].GetComponent<Renderer>().bounds.max.y, 1);
	}
}
