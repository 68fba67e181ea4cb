/*
 * Builds a vertically scrolling list at play time by cloning the child named "TableViewCell"
 * rowCount times under a new "Cells" object that carries a TouchMove, and adds two Mask objects
 * just above and below the child box collider named "TouchArea". Awake must find both children
 * before anything else runs. ReloadData must run in play mode before cells, MoveAndShowCellVisible
 * or SetRowHeight are used, because it creates cellsParent and the row array. Each clone goes to
 * target's rowSetupMethod and is then stacked below the previous one by its height plus gap, and
 * both ReloadData and SetRowHeight end by setting TouchMove's scroll limits from the total.
 */
using UnityEngine;
using Holoville.HOTween;

[ExecuteInEditMode]
public class TableView : MonoBehaviour
{
	public int rowCount;
	public int gap = 10;
	/// <summary>
	/// The auto-placed y minus the template's actual y. ReloadData writes it when
	/// autosetCellPosition is false, and it shifts the scroll limits and MoveAndShowCellVisible.
	/// </summary>
	public float yOffset;
	public bool autosetCellPosition = true;
	[HideInInspector] public GameObject target;
	[HideInInspector] public string rowSetupMethod;
	[HideInInspector] public string _targetName = string.Empty;
	
	GameObject tableViewCell;
	Transform cellsParent;
	TableViewCell[] _cellArray;
	BoxCollider touchArea;

	void Awake()
	{
		touchArea = transform.FindChild("TouchArea").GetComponent<BoxCollider>();
		tableViewCell = transform.FindChild("TableViewCell").gameObject;
	}

	public TableViewCell[] cells
	{
		get
		{
			return _cellArray;
		}
	}
	
	/// <summary>
	/// Adds the world offset from the row to the template onto the current content offset, so the
	/// row lands where the template sits, then subtracts yOffset and adds yMoveOffset. Example: a
	/// template at y 0 and a row at y -220, with both offsets 0, raise the content offset by 220.
	/// </summary>
	public void MoveAndShowCellVisible(int row, bool animated = true, float yMoveOffset = 0)
	{
		Vector3 cellPos = tableViewCell.transform.position;
		Vector3 rowPos = cells[row].transform.position;
		Vector3 offset = cellPos - rowPos;
		TouchMove cellsTouchMove = cellsParent.GetComponent<TouchMove>();
		Vector2 newContentOffset = cellsTouchMove.contentOffset + new Vector2(offset.x, offset.y - yOffset + yMoveOffset);
		cellsTouchMove.SetContentOffset(newContentOffset, animated);
	}
	
	public void ReloadData()
	{
		if (autosetCellPosition)
		{
			Button cell = tableViewCell.GetComponent<Button>();
			// gap is an int, so gap / 2 drops the remainder (11 gives 5). The template's y becomes
			// the touch area's top edge minus half the gap plus height * (1 - anchorPoint.y).
			tableViewCell.transform.localPosition = new Vector3(touchArea.transform.localPosition.x + touchArea.center.x, 
			                                                    touchArea.transform.localPosition.y + touchArea.center.y + touchArea.size.y/2 - gap / 2 + cell.height * (1 - cell.anchorPoint.y),
			                                                    tableViewCell.transform.localPosition.z);
		}
		else
		{
			Button cell = tableViewCell.GetComponent<Button>();
			yOffset = (touchArea.transform.localPosition.y + touchArea.center.y + touchArea.size.y/2 - gap / 2 + cell.height * (1 - cell.anchorPoint.y)) - tableViewCell.transform.localPosition.y;
		}

		// Outside play mode the method stops here, so it makes no masks and no rows.
		if (Application.isPlaying)
		{
			tableViewCell.SetActive(false);

			if (cellsParent != null) DestroyImmediate(cellsParent.gameObject);
		
			cellsParent = new GameObject().transform;
			cellsParent.gameObject.name = "Cells";
			cellsParent.parent = transform;
			
			TouchMove cellsTouchMove = cellsParent.gameObject.AddComponent<TouchMove>();
			cellsTouchMove.touchArea = touchArea.GetComponent<BoxCollider>();
			
			GameObject maskTop = new GameObject();
			maskTop.name = "MaskTop";
			Mask maskTopMask = maskTop.AddComponent<Mask>();
			maskTopMask.width = (int)touchArea.size.x;
			maskTopMask.height = 1440;
			maskTopMask.transform.parent = transform;
			maskTopMask.depth = tableViewCell.transform.localPosition.z - touchArea.transform.localPosition.z + 1;
			maskTopMask.transform.localPosition = new Vector3(touchArea.transform.localPosition.x + touchArea.center.x,
													  touchArea.transform.localPosition.y + touchArea.center.y + (touchArea.size.y + maskTopMask.height) / 2,
			                                          tableViewCell.transform.localPosition.z + 1);
			BoxCollider maskTopCollider = maskTop.AddComponent<BoxCollider>();
			maskTopCollider.center = new Vector3(0, 0, - maskTop.GetComponent<Mask>().depth);
			
			GameObject maskBottom = new GameObject();
			maskBottom.name = "MaskBottom";
			Mask maskBottomMask = maskBottom.AddComponent<Mask>();
			maskBottomMask.width = (int)touchArea.size.x;
			maskBottomMask.height = 1440;
			maskBottomMask.transform.parent = transform;
			maskBottomMask.depth = maskTopMask.depth;
			maskBottomMask.transform.localPosition = new Vector3(touchArea.transform.localPosition.x + touchArea.center.x,
													  touchArea.transform.localPosition.y + touchArea.center.y - (touchArea.size.y + maskBottomMask.height) / 2,
			                                          tableViewCell.transform.localPosition.z + 1);
			BoxCollider maskBottomCollider = maskBottom.AddComponent<BoxCollider>();
			maskBottomCollider.center = new Vector3(0, 0, - maskBottom.GetComponent<Mask>().depth);
		}
		else return;

		Vector3 cellPos = tableViewCell.transform.position;
		float cellPosY = 0;
		_cellArray = new TableViewCell[rowCount];
		for (int i = 0 ; i < rowCount ; i ++)
		{
			GameObject cell = Instantiate(tableViewCell);
			_cellArray[i] = cell.GetComponent<TableViewCell>();
			cell.transform.parent = cellsParent;
			cell.name = "row" + i;
			cell.SetActive(true);
			cell.transform.position  = cellPos + new Vector3(0, -cellPosY, 0);
			
			TableViewCell cellComp = cell.GetComponent<TableViewCell>();
			cellComp.tableView = this;
			cellComp.row = i;
			
			// DontRequireReceiver means nothing happens if target lacks the method. A height set
			// here is used for spacing, because cellPosY advances only afterwards.
			if (target != null) target.SendMessage(rowSetupMethod, cellComp, SendMessageOptions.DontRequireReceiver);

			cellPosY += cellComp.height + gap;
			cellComp._animationHeight = cellComp.height;
		}

		// Example: three rows 100 tall with gap 10 leave cellPosY at 330, and a touch area 200
		// tall gives upHeight 130. A list shorter than the area clamps to 0.
		float upHeight = cellPosY - touchArea.size.y;
		if (upHeight < 0) upHeight = 0;
		cellsParent.GetComponent<TouchMove>().moveUpHeight = upHeight + yOffset;
		if (yOffset < 0) cellsParent.GetComponent<TouchMove>().moveDownHeight = -yOffset;
	}
	
	/// <summary>
	/// Walks rows by name from "row0" until a name is missing, measuring from row0's local
	/// position. Earlier rows stay put, rowIndex gets the new height, and later rows move below it.
	/// Example: rows 100 tall, gap 10, row 0 set to 150 moves row1 to -160 and row2 to -270.
	/// </summary>
	public void SetRowHeight(int rowIndex, int height, bool animated = false)
	{
		float cellPosY = 0;
		Vector3 cellPos = cellsParent.FindChild("row0").localPosition;

		for (int i = 0; ; i ++)
		{
			Transform cell = cellsParent.FindChild("row" + i);
			if (cell != null)
			{
				TableViewCell cellComp = cell.GetComponent<TableViewCell>();
				if (i > rowIndex)
				{
					if (animated) SWAnimator.MoveTo(cellComp.transform, cellPos + new Vector3(0, -cellPosY, 0), 0.3f, AnimatorEaseType.AnimationCurve);
					else cellComp.transform.localPosition = cellPos + new Vector3(0, -cellPosY, 0);
					// _animationHeight holds the target height, so spacing is right even while a
					// height tween is still running.
					cellPosY += cellComp._animationHeight + gap;
				}
				else if (i == rowIndex)
				{
					if (animated) HOTween.To(cellComp, 0.3f, "height", height);
					else cellComp.height = height;
					cellComp._animationHeight = height;
					cellPosY += cellComp._animationHeight + gap;
				}
				else
				{
					cellPosY += cellComp._animationHeight + gap;
				}

				if (animated) cellComp.LockForSecond(0.35f);
			}
			else
			{
				break;
			}
		}

		float upHeight = cellPosY - touchArea.size.y;
		if (upHeight < 0) upHeight = 0;
		cellsParent.GetComponent<TouchMove>().moveUpHeight = upHeight + yOffset;
		if (yOffset < 0) cellsParent.GetComponent<TouchMove>().moveDownHeight = -yOffset;
	}
}
