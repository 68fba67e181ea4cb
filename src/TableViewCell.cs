/*
 * Row cell for TableView: a Button that stores its row, its owning table and the target height the
 * table spaces it by.
 */
using UnityEngine;

public class TableViewCell : Button
{
	[HideInInspector] public int row;
	[HideInInspector] public TableView tableView;
	
	[HideInInspector] public float _animationWidth;
	[HideInInspector] public float _animationHeight;
	
	new public void UpdateMesh(bool forceCreate = true)
	{
		base.UpdateMesh(forceCreate);
		GetComponent<MeshFilter>().sharedMesh.MarkDynamic();
	}
}
