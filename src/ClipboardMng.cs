/*
 * Copies the selected shapes into a private clipboard list and later pastes them back as new
 * shapes. CopySelectedShapes first empties the clipboard, then scans the main, support and import
 * lists in that order and stores a detached copy of each selected shape. PasteShapes registers one
 * new shape through the shape manager for each stored copy, placing it on the active layer, and
 * leaves the new shapes selected. The clipboard keeps its contents after a paste, so the same copy
 * can be pasted many times until the next copy.
 */
using System;
using System.Collections.Generic;

namespace fenvovo
{
	class ClipboardMng
	{
		// クラスの宣言
		private JGShapeMng shapeMng = null;
		/// <summary>
		/// These hold the caller's list objects, not copies, so a copy always reads whatever the
		/// lists contain at that moment.
		/// </summary>
		private List<JgShape> shapeList = null;
		private List<JgShape> supportList = null;
		private List<JgShape> importList = null;

		/// <summary>
		/// Holds JgShape objects that are never registered with the shape manager; it is only
		/// emptied in place and never replaced.
		/// </summary>
		private List<JgShape> clipboardshapeList = new List<JgShape>();

		public ClipboardMng(JGShapeMng paramShapeMng, List<JgShape> paramShapeList, List<JgShape> paramSupportList, List<JgShape> paramImportList)
		{
			shapeMng = paramShapeMng;
			shapeList = paramShapeList;
			supportList = paramSupportList;
			importList = paramImportList;
		}

		/// <summary>
		/// クリップボードを空にして　そこに選択要素だけを保存する
		/// </summary>
		public void CopySelectedShapes( )
		{
			// クリップボードを空にする
			ClearClipboard( );
			// The scan order sets the clipboard order, and so the order in which pasted shapes are
			// registered.
			CopySelectedShapesSub(shapeList);
			CopySelectedShapesSub(supportList);
			CopySelectedShapesSub(importList);
		}

		/// <summary>
		/// クリップボードに要素があるかを返す
		/// </summary>
		/// <returns></returns>
		public Boolean HasClipboradItem( )
		{
			// True as soon as at least one shape has been copied; an empty selection at copy time
			// leaves this false.
			if (clipboardshapeList.Count > 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// クリップボードの内容で要素をアクティブレイヤー上に追加する
		/// </summary>
		public void PasteShapes( )
		{
			// A paste does nothing unless the active layer is main or support, even when the
			// copies came from the import list.
			if (AppSettings.ActiveLayer != LayerType.main && AppSettings.ActiveLayer != LayerType.support)
			{
				return;
			}
			JgShape newShape;
			foreach (JgShape item in clipboardshapeList)
			{
				// Each paste builds fresh extension objects, so pasted shapes do not hold the
				// clipboard's own instances, and IsEdited is set on every copied extension.
				ExtendInfomation ext1 = null, ext2 = null, ext3 = null;
				if (item.Pt1.Extend != null)
				{
					ext1 = new ExtendInfomation( );
					ext1.CopyData(item.Pt1.Extend);
					ext1.IsEdited = true;
				}
				if (item.Pt2.Extend != null)
				{
					ext2 = new ExtendInfomation( );
					ext2.CopyData(item.Pt2.Extend);
					ext2.IsEdited = true;
				}
				if (item.Pt3.Extend != null)
				{
					ext3 = new ExtendInfomation( );
					ext3.CopyData(item.Pt3.Extend);
					ext3.IsEdited = true;
				}
				newShape = shapeMng.RegistNewShapeByCoordinate(item.ShapeType, item.Pt1.X, item.Pt1.Y, item.Pt1.Z, item.Pt1.R, ext1, item.Pt2.X, item.Pt2.Y, item.Pt2.Z, item.Pt2.R, ext2, item.Pt3.X, item.Pt3.Y, item.Pt3.Z, item.Pt3.R, ext3, item.IsConnectStartSide, item.IsConnectEndSide, AppSettings.ActiveLayer, -1, true);
				// Path names are carried over only onto the main layer; a paste onto the support
				// layer leaves them as registration set them.
				if (AppSettings.ActiveLayer == LayerType.main)
				{
					newShape.PathStartName = item.PathStartName;
					newShape.PathEndName = item.PathEndName;
					newShape.PathArcName = item.PathArcName;
					newShape.PathMainName = item.PathMainName;
				}
				// Unlike the path names, these copy type numbers are carried over on either layer.
				newShape.PathStartTypeNoForCopy = item.PathStartTypeNoForCopy;
				newShape.PathEndTypeNoForCopy = item.PathEndTypeNoForCopy;
				newShape.IsSelected = true;
			}
			// Called once after the loop so that the selection is refreshed a single time for all
			// pasted shapes.
			shapeMng.UpdateSelectionState( );
		}

		private void CopySelectedShapesSub(List<JgShape> list)
		{
			// The count is read once; CopyOneShape only appends to the clipboard, so the scanned
			// list does not change while it is being read.
			for (int i = 0, iCnt = list.Count; i < iCnt; i++)
			{
				if (list[i].IsSelected)
				{
					CopyOneShape(list[i]);
				}
			}
		}

		/// <summary>
		/// Builds the detached copy; an extension object is created on a point only when the source
		/// point has one, so points without one stay null.
		/// </summary>
		private void CopyOneShape(JgShape shape)
		{
			JgShape newShape = new JgShape( );
			newShape.CopyCoordinate(shape);
			newShape.ShapeType = shape.ShapeType;
			newShape.IsConnectStartSide = shape.IsConnectStartSide;
			newShape.IsConnectEndSide = shape.IsConnectEndSide;
			newShape.PathStartName = shape.PathStartName;
			newShape.PathEndName = shape.PathEndName;
			newShape.PathArcName = shape.PathArcName;
			newShape.PathMainName = shape.PathMainName;
			if (shape.Pt1.Extend != null)
			{
				newShape.Pt1.CreateExtendData( );
				newShape.Pt1.Extend.CopyData(shape.Pt1.Extend);
			}
			if (shape.Pt2.Extend != null)
			{
				newShape.Pt2.CreateExtendData( );
				newShape.Pt2.Extend.CopyData(shape.Pt2.Extend);
			}
			if (shape.Pt3.Extend != null)
			{
				newShape.Pt3.CreateExtendData( );
				newShape.Pt3.Extend.CopyData(shape.Pt3.Extend);
			}
			newShape.PathStartTypeNoForCopy = shape.PathStartTypeNoForCopy;
			newShape.PathEndTypeNoForCopy = shape.PathEndTypeNoForCopy;
			clipboardshapeList.Add(newShape);
		}

		/// <summary>
		/// クリップボードを空にする
		/// </summary>
		private void ClearClipboard( )
		{
			// Empties the list but keeps the same list object.
			clipboardshapeList.RemoveRange(0, clipboardshapeList.Count);
		}
	}
}
