/*
 * Adds new shapes to one of three layer lists (main, support, import) with undo records, from
 * interactive drawing or from dialog commands. Dialog commands open an undo record, gather
 * selected shapes from all three lists, derive coordinates and call RegistNewShapeByCoordinate.
 * RegistNewShapeByCoordinate builds the shape through CreateJgShapeByCoordinate and
 * CreateJgShapeSub, which put its paths on the canvas. It then links a hidden mirror shape,
 * inserts the shape into its list, pushes create and mismatch operations and redraws it. For
 * interactive drawing, InitializeShapesForMake builds the tool shapes and EnableShapeForMake picks
 * one as jgDotShape for the edit mode. UpdateShapeForMake moves that tool with snapping, and
 * AddPointForMake commits it through RegistNewShape once its state reaches done. The shared state
 * is jgDotShape, the three lists, isMisMatchWithCPoints and isEditedProj.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.IO.IsolatedStorage;

namespace fenvovo
{
  /// <summary>
  /// 図形管理クラス
  /// アプリ全体で使用される図形は当クラス内の各リストに格納される
  /// 当クラスが一番上位の要素
  /// </summary>
  internal partial class JGShapeMng
  {
    #region オペレーション追加関数

    /// <summary>
    /// Chooses the status, path type and target list from layerType, and returns null for any other
    /// layer before anything is recorded or created. A negative insertIndex appends to the list.
    /// With update false the shape is still built, linked and added, but no undo operation is
    /// pushed, the path is not redrawn and isEditedProj is not set here. Callers in this class wrap
    /// the call between BeginOperationRecord and EndOperationRecord.
    /// </summary>
    public JgShape RegistNewShapeByCoordinate(ShapeType type,
                                               double x1, double y1, double z1, double r1, ExtendInfomation ex1,
                                               double x2, double y2, double z2, double r2, ExtendInfomation ex2,
                                               double x3, double y3, double z3, double r3, ExtendInfomation ex3,
                                               bool isConnectStart, bool isConnectEnd, LayerType layerType, int insertIndex,
                                               bool update = true)
    {
      // 挿入する場所
      ShapeStatus shapeStatus = ShapeStatus.unknown;
      // These defaults are replaced in each accepted layer branch; the unknown-layer branch
      // returns before they are used.
      AddPathType addPathType = AddPathType.online;
      CreateOperation operation = null;
      // Only the main layer counts as "main" for the undo operations; support and import both pass
      // false.
      bool isMainLayer = (layerType == LayerType.main) ? true : false;
      int addedIndex = 0;
      
      if (layerType == LayerType.main)
      {
        shapeStatus = ShapeStatus.online;
        addPathType = AddPathType.online;
        // Provisional index for the undo record. When appending it equals Count before the add,
        // e.g. 5 existing shapes give 5, which is the index the shape will have after Add.
        addedIndex = (insertIndex < 0) ? jgShapeList.Count : insertIndex;
      }
      else if (layerType == LayerType.support)
      {
        shapeStatus = ShapeStatus.support;
        addPathType = AddPathType.support;
        addedIndex = (insertIndex < 0) ? jgSupportShapeList.Count : insertIndex;
      }
      else if (layerType == LayerType.import)
      {
        shapeStatus = ShapeStatus.import;
        addPathType = AddPathType.import;
        addedIndex = (insertIndex < 0) ? jgImportShapeList.Count : insertIndex;
      }
      else
      {
        return null;
      }

      // 操作レコード
      if (update)
      {
        // The operation is fetched and seeded with the target index before the shape exists. It is
        // filled a second time with the shape after insertion.
        operation = undoMng.GetUndoOperation(OperationType.create) as CreateOperation;
        if (operation != null)
        {
          operation.SetOperationData(addedIndex, isMainLayer, this);
        }
      }

      // 図形追加
      JgShape jgShape;
      // Events are registered for the visible shape. Import shapes get no canvas paths, because
      // CreateJgShapeSub returns early for AddPathType.import.
      jgShape = CreateJgShapeByCoordinate(x1, y1, z1, r1,
                                          x2, y2, z2, r2,
                                          x3, y3, z3, r3,
                                          isConnectStart, isConnectEnd,
                                          type, shapeStatus, addPathType, true);
      // Extended data is copied per point only when it is given; a null argument leaves whatever
      // SetExtendInfo set during creation.
      if (ex1 != null)
      {
        jgShape.Pt1.CreateExtendData();
        jgShape.Pt1.Extend.CopyData(ex1);
      }
      if (ex2 != null)
      {
        jgShape.Pt2.CreateExtendData();
        jgShape.Pt2.Extend.CopyData(ex2);
      }
      if (ex3 != null)
      {
        jgShape.Pt3.CreateExtendData();
        jgShape.Pt3.Extend.CopyData(ex3);
      }

      // 移動用図形追加
      if (layerType != LayerType.import)
      {
        // The mirror uses AddPathType.forMove, which CreateJgShapeSub skips, so it puts nothing on
        // the canvas. It also has no connection flags and is hidden at once.
        JgShape jgShapeMirror = CreateJgShapeByCoordinate(x1, y1, z1, r1,
                                                          x2, y2, z2, r2,
                                                          x3, y3, z3, r3,
                                                          false, false,
                                                          type, ShapeStatus.edit, AddPathType.forMove, false);
        jgShapeMirror.ShowPaths(false);

        // The two shapes point at each other. Import shapes never get a mirror, so their
        // MirrorShape is not set here.
        jgShape.MirrorShape = jgShapeMirror;
        jgShapeMirror.MirrorShape = jgShape;
      }


      // 編集可能判定
      if (layerType == LayerType.main)
      {
        // A main shape is editable only while main is the active layer. It is hidden only when
        // main is active and its display is turned off.
        if (AppSettings.ActiveLayer != LayerType.main) jgShape.SetEditableState(false);
        if (AppSettings.ActiveLayer == LayerType.main && MainWindow.IsShowMain == false) jgShape.SetShowState(false);
      }
      else if (layerType == LayerType.support)
      {
        if (AppSettings.ActiveLayer != LayerType.support) jgShape.SetEditableState(false);
        if (AppSettings.ActiveLayer == LayerType.support && MainWindow.IsShowSupport == false) jgShape.SetShowState(false);
      }
      else if (layerType == LayerType.import)
      {
        // Import shapes are always created non-editable, whatever layer is active.
        jgShape.SetEditableState(false);
      }

      // jrgリストに追加
      if (layerType == LayerType.main)
      {
        if (AppSettings.ActiveLayer != LayerType.main) jgShape.SetEditableState(false);
        // addedIndex is recomputed from the list after the add; for appends this gives the same
        // value as the provisional one.
        if (insertIndex < 0)
        {
          jgShapeList.Add(jgShape);
          addedIndex = jgShapeList.Count - 1;
        }
        else
        {
          jgShapeList.Insert(insertIndex, jgShape);
          addedIndex = insertIndex;
        }
      }
      else if (layerType == LayerType.support)
      {
        if (AppSettings.ActiveLayer != LayerType.support) jgShape.SetEditableState(false);
        if (insertIndex < 0)
        {
          jgSupportShapeList.Add(jgShape);
          addedIndex = jgSupportShapeList.Count - 1;
        }
        else
        {
          jgSupportShapeList.Insert(insertIndex, jgShape);
          addedIndex = insertIndex;
        }
      }
      else if (layerType == LayerType.import)
      {
        if (insertIndex < 0)
        {
          jgImportShapeList.Add(jgShape);
          addedIndex = jgImportShapeList.Count - 1;
        }
        else
        {
          jgImportShapeList.Insert(insertIndex, jgShape);
          addedIndex = insertIndex;
        }
      }
      if (update)
      {
        // Import additions never push a create or mismatch operation, even when update is true.
        if (layerType == LayerType.main || layerType == LayerType.support)
        {
          if (operation != null)
          {
            operation.SetOperationData(addedIndex, jgShape, isMainLayer, false, false, this);
            undoMng.PushUndoOperation();
          }
          
          // Each main-layer addition records the previous isMisMatchWithCPoints value before
          // setting it true, so undoing the step can restore the old flag.
          if (isMainLayer) // 上の層追加による提出安定点の不一致
          {
            MismatchOperation operation2;
            operation2 = undoMng.GetUndoOperation(OperationType.mismatch) as MismatchOperation;
            if (operation2 != null)
            {
              operation2.SetOperationData(isMisMatchWithCPoints, true);
              isMisMatchWithCPoints = true;
              undoMng.PushUndoOperation();
            }
          }
        }
        
        // The redraw runs for all three layers whenever update is true.
        UpdateOnePath(jgShape);

        isEditedProj = true;
      }

      return jgShape;
    }



    #endregion

    #region 作図用図形
    /// <summary>
    /// 作図の確定
    /// </summary>
    public void AddPointForMake()
    {
      // 番号変更中は作図不可
      if (AppSettings.ActiveEditMode == EditMode.edit || AppSettings.ActiveEditMode == EditMode.order)
      {
        // In edit and order modes a click commits nothing.
        return;
      }

      if (jgDotShape == null) return;

      // Advances the tool's step (for example from first point to second). Only when it reaches
      // done is a real shape registered. If the active layer is neither main nor support, the step
      // still advances but nothing is added.
      jgDotShape.UpdateEditStateForMake();
      if (jgDotShape.EditStatus == EditStatus.done)
      {
        if (AppSettings.ActiveLayer == LayerType.main)
        {
          RegistNewShape(true);
        }
        else if (AppSettings.ActiveLayer == LayerType.support)
        {
          RegistNewShape(false);
        }
      }
    }

    /// <summary>
    /// 作図中の図形の1点目の座標を新規図形作成時に利用する為の処理
    /// </summary>
    /// <returns></returns>
    public JgPoint GetPointForMake()
    {
      // With no active tool a fresh default point is returned, so callers never receive null.
      if (jgDotShape != null) return jgDotShape.Pt1;
      return new JgPoint();
    }

    /// <summary>
    /// 作図
    /// </summary>
    /// <param name="pixelX"></param>
    /// <param name="pixelY"></param>
    public void UpdateShapeForMake(double pixelX, double pixelY)
    {
      // 番号変更中は作図不可
      if (AppSettings.ActiveEditMode == EditMode.edit || AppSettings.ActiveEditMode == EditMode.order)
      {
        return;
      }

      if (jgDotShape == null) return;

      // Converts the pointer position to mm; the flag is true for the X axis and false for the Y
      // axis, as in the back-conversion in RegistNewShape.
      double x = JgScale.PixelToMm(pixelX, true);
      double y = JgScale.PixelToMm(pixelY, false);

      // With Ctrl and Shift both held, neither angle snap nor object or grid snap is applied, and
      // the raw mm position is used.
      if ((Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) &&
          (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift)))
      { // 無操作
      }
      else if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
      { // ctrlを押しているとき45度スナップを有効化する

        // Ctrl alone applies the 45-degree snap only after the first point exists. While the first
        // point is being placed it falls through to the normal snapping below.
        if (jgDotShape.EditStatus != EditStatus.edit1)
        {
          jgDotShape.CulcAngleSnapForMake(ref x, ref y);
        }
        else
        { // 新規で1点目を配置するときのみ45度スナップを利用しない
          // Snap priority is a snapped path first, then the grid. The connection state is always
          // refreshed from the snap result, so leaving a snapped path clears the pending
          // connection.
          UpdateSnapMngForMake(x, y);
          if (snapMng.SaveSnappedPath != null)
          {
            snapMng.SaveSnappedShape.GetPointFromPath(snapMng.SaveSnappedPath, ref x, ref y);
          }
          else if (snapMng.IsGridSnapped == true)
          {
            x = snapMng.MmSnapGridX;
            y = snapMng.MmSnapGridY;
          }
          connectMng.UpdateConnectShapes(jgDotShape, jgDotShape.GetConnectSideFromSnapType(snapMng.SrcPointType),
                                         snapMng.SaveSnappedShape, snapMng.SaveSnappedPath);
        }
      }
      else
      {
        UpdateSnapMngForMake(x, y);
        if (snapMng.SaveSnappedPath != null)
        {
          snapMng.SaveSnappedShape.GetPointFromPath(snapMng.SaveSnappedPath, ref x, ref y);
        }
        else if (snapMng.IsGridSnapped == true)
        {
          x = snapMng.MmSnapGridX;
          y = snapMng.MmSnapGridY;
        }
        connectMng.UpdateConnectShapes(jgDotShape, jgDotShape.GetConnectSideFromSnapType(snapMng.SrcPointType),
                                       snapMng.SaveSnappedShape, snapMng.SaveSnappedPath);
      }


      // The snapped or raw point is stored in the tool and only that one shape's path is redrawn.
      jgDotShape.SetPointForMake(x, y);
      UpdateOnePath(jgDotShape);
    }

    #endregion



    #region ダイアログからの図形作成用関数

    /// <summary>
    /// ダイアログからの図形作成
    /// </summary>
    /// <param name="type">図形の種類</param>
    /// <param name="x1">座標</param>
    /// <param name="y1"></param>
    /// <param name="r1"></param>
    /// <param name="x2"></param>
    /// <param name="y2"></param>
    /// <param name="r2"></param>
    /// <param name="x3"></param>
    /// <param name="y3"></param>
    /// <param name="r3"></param>
    public void CreateShapeByDialog(ShapeType type,
                                    double x1, double y1, double r1,
                                    double x2, double y2, double r2,
                                    double x3, double y3, double r3)
    {
      // Creates one shape on the active layer with all Z values 0, no extended data, no
      // connections, appended at the end. Failures are logged and rethrown, and the finally block
      // always ends the operation record.
      try
      {
        // アクティブな層以外では処理できない
        if (AppSettings.ActiveLayer != LayerType.main && AppSettings.ActiveLayer != LayerType.support)
        {
          throw new Exception();
        }

        // オペレーション開始
        undoMng.BeginOperationRecord();

        // 図形を作成する
        RegistNewShapeByCoordinate(type, x1, y1, 0, r1, null,
                                   x2, y2, 0, r2, null,
                                   x3, y3, 0, r3, null,
                                   false, false, AppSettings.ActiveLayer, -1);
      }
      catch (Exception ex)
      {
        Console.WriteLine("err JgShapMng.CreateShapeByDialog");
        throw ex;
      }
      finally
      {
        undoMng.EndOperationRecord();
      }
    }

    /// <summary>
    /// ダイアログ用中心の管理
    /// </summary>
    /// <param name="radius">中心を作成する時の円形の半径</param>
    /// <param name="isCreated">作成に成功したかどうか</param>
    public void CreateEllipseByRadius(double radius, ref bool isCreated)
    {
      try
      {
        isCreated = false;

        // オペレーション開始
        undoMng.BeginOperationRecord();

        if (AppSettings.ActiveLayer != LayerType.main && AppSettings.ActiveLayer != LayerType.support)
        {
          throw new Exception();
        }

        // Each of the three lists is scanned, so a selected point on any layer gets an ellipse,
        // but the ellipse always goes to the active layer. isCreated is true if any list produced
        // one.
        if (CreateEllipseByRadiusSub(radius, jgShapeList, AppSettings.ActiveLayer) == true) isCreated = true;
        if (CreateEllipseByRadiusSub(radius, jgSupportShapeList, AppSettings.ActiveLayer) == true) isCreated = true;
        if (CreateEllipseByRadiusSub(radius, jgImportShapeList, AppSettings.ActiveLayer) == true) isCreated = true;
      }
      catch (Exception ex)
      {
        Console.WriteLine("err JgShapMng.CreateEllipseByRadius");
        throw ex;
      }
      finally
      {
        undoMng.EndOperationRecord();
      }
    }
    /// <summary>
    /// ダイアログ用円中心作成の下請け
    /// </summary>
    /// <param name="radius"></param>
    /// <param name="list"></param>
    private bool CreateEllipseByRadiusSub(double radius, List<JgShape> list, LayerType layerType)
    {
      bool ret = false;

      int idx;
      // The count is taken before the loop, so ellipses appended to this same list during the loop
      // are not visited.
      int max = list.Count;
      for (idx = 0; idx < max; idx++)
      {
        JgShape s = list[idx];
        if (s.ShapeType == ShapeType.point && s.IsSelected == true)
        {
          // 座標をコピー
          double x1 = s.Pt1.X - radius, y1 = s.Pt1.Y, r1 = s.Pt1.R;
          // The new ellipse spans a horizontal diameter centred on the point. Example: a point at
          // (10,5) with radius 3 gives Pt1 (7,5) and Pt2 (13,5), and CreateJgShapeByCoordinate
          // sets Pt3 to (10,5).
          double x2 = s.Pt1.X + radius, y2 = s.Pt1.Y, r2 = s.Pt1.R;

          RegistNewShapeByCoordinate(ShapeType.ellipse, x1, y1, 0, r1, null,
                                     x2, y2, 0, r2, null,
                                     0, 0, 0, 0, null,
                                     false, false, layerType, -1);
          ret = true;
        }
      }
      return ret;
    }

    /// <summary>
    /// ダイアログ用中心の管理
    /// </summary>
    /// <param name="isCreated">作成に成功したかどうか</param>
    public void CreateEllipseMiddle(ref bool isCreated)
    {
      try
      {
        isCreated = false;

        // オペレーション開始
        undoMng.BeginOperationRecord();

        // 座標を記憶
        double x1, y1, r1, x2, y2, r2;
        // limX2 and limY2 end up holding the radii of the first and second ellipse, not
        // coordinates.
        double limX1 = 0, limY1 = 0, limX2 = 0, limY2 = 0, limX3 = 0, limY3 = 0;

        JgShape lim1 = null, lim2 = null;

        if (AppSettings.ActiveLayer != LayerType.main && AppSettings.ActiveLayer != LayerType.support)
        {
          throw new Exception();
        }

        // 2つ検出したら終了
        CreateEllipseMiddleSub(jgShapeList, ref lim1, ref lim2);
        CreateEllipseMiddleSub(jgSupportShapeList, ref lim1, ref lim2);
        // lim1 and lim2 are the first two selected ellipses found in the order main, support,
        // import. With fewer than two, nothing is created and isCreated stays false.
        CreateEllipseMiddleSub(jgImportShapeList, ref lim1, ref lim2);

        // 円形を作成
        if (lim1 != null && lim2 != null)
        {
          // Each ellipse's centre is the midpoint of Pt1 and Pt2, and its radius is half their
          // distance.
          limX1 = (lim1.Pt1.X + lim1.Pt2.X) / 2;
          limY1 = (lim1.Pt1.Y + lim1.Pt2.Y) / 2;
          limX2 = JgMath.CulcDist(lim1.Pt1.X, lim1.Pt1.Y, lim1.Pt2.X, lim1.Pt2.Y, true);
          limX2 /= 2;

          limX3 = (lim2.Pt1.X + lim2.Pt2.X) / 2;
          limY3 = (lim2.Pt1.Y + lim2.Pt2.Y) / 2;
          limY2 = JgMath.CulcDist(lim2.Pt1.X, lim2.Pt1.Y, lim2.Pt2.X, lim2.Pt2.Y, true);
          limY2 /= 2;

          // The new ellipse is centred midway between the two centres, with the mean of the two
          // radii. Example: A (0,0)-(4,0) has centre (2,0) and radius 2; B (10,0)-(16,0) has
          // centre (13,0) and radius 3. The result is Pt1 (5,0) and Pt2 (10,0). The R values are
          // taken from the first ellipse only.
          x1 = (limX1 + limX3) / 2 - (limX2 + limY2) / 2;
          y1 = (limY1 + limY3) / 2;
          r1 = lim1.Pt1.R;
          x2 = (limX1 + limX3) / 2 + (limX2 + limY2) / 2;
          y2 = (limY1 + limY3) / 2;
          r2 = lim1.Pt2.R;


          RegistNewShapeByCoordinate(ShapeType.ellipse, x1, y1, 0, r1, null,
                                     x2, y2, 0, r2, null,
                                     0, 0, 0, 0, null,
                                     false, false, AppSettings.ActiveLayer, -1);
          isCreated = true;
        }

      }
      catch (Exception ex)
      {
        Console.WriteLine("err JgShapMng.CreateEllipseMiddle");
        throw ex;
      }
      finally
      {
        undoMng.EndOperationRecord();
      }
    }
    /// <summary>
    /// ダイアログ用円形の中心作成の下請け
    /// </summary>
    /// <param name="list"></param>
    /// <param name="shape1"></param>
    /// <param name="shape2"></param>
    private void CreateEllipseMiddleSub(List<JgShape> list, ref JgShape shape1, ref JgShape shape2)
    {
      // Once two ellipses are held, later lists are not scanned at all.
      if (shape1 != null && shape2 != null)
        return;

      foreach (JgShape s in list)
      {
        if (s.ShapeType == ShapeType.ellipse && s.IsSelected == true)
        {
          // The first selected ellipse fills shape1 and the second fills shape2, which ends the
          // scan; any further selections are ignored.
          if (shape1 == null)
          {
            shape1 = s;
          }
          else if (shape1 != null && shape2 == null)
          {
            shape2 = s;
            break;
          }
        }
      }
    }

    /// <summary>
    /// 円の中心点を作成する
    /// </summary>
    /// <param name="isCreated">作図に成功したか</param>
    /// <param name="_isCheckDist">距離確認するか</param>
    public void CreatePointAtCenter(ref bool isCreated, bool _isCheckDist)
    {
      try
      {
        // isCreated means a selected ellipse or arc was found. A centre skipped by the distance
        // check still sets it.
        isCreated = false;

        // オペレーション開始
        undoMng.BeginOperationRecord();

        // 距離検査に用いる。この処理で作成した座標を記録しておく。
        List<Point> listCreatedPoints = new List<Point>();

        if (AppSettings.ActiveLayer != LayerType.main && AppSettings.ActiveLayer != LayerType.support)
        {
          throw new Exception();
        }

        if (CreatePointAtCenterSub(jgShapeList, AppSettings.ActiveLayer, listCreatedPoints, _isCheckDist) == true) isCreated = true;
        if (CreatePointAtCenterSub(jgSupportShapeList, AppSettings.ActiveLayer, listCreatedPoints, _isCheckDist) == true) isCreated = true;
        if (CreatePointAtCenterSub(jgImportShapeList, AppSettings.ActiveLayer, listCreatedPoints, _isCheckDist) == true) isCreated = true;

        // All three list scans share listCreatedPoints, so the duplicate check applies across
        // layers within one call.
        listCreatedPoints.Clear();
      }
      catch (Exception ex)
      {
        Console.WriteLine("err JgShapMng.CreatePointAtEllipseCenter");
        throw ex;
      }
      finally
      {
        undoMng.EndOperationRecord();
      }
    }
    /// <summary>
    ///  選択している円形の中心点作図の下請け
    /// </summary>
    /// <param name="list"></param>
    private bool CreatePointAtCenterSub(List<JgShape> list, LayerType layerType, List<Point> listCreatedPoints, bool _isCheckDist)
    {
      bool ret = false;

      double centerX = 0d, centerY = 0d, centerR = 0d;

      int idx;
      int max = list.Count;
      for (idx = 0; idx < max; idx++)
      {
        JgShape s = list[idx];

        // 円形選択時
        if (s.ShapeType == ShapeType.ellipse && s.IsSelected == true)
        {
          // An ellipse's centre is the midpoint of Pt1 and Pt2, and the point's R is the mean of
          // their two R values.
          centerX = (s.Pt1.X + s.Pt2.X) / 2;
          centerY = (s.Pt1.Y + s.Pt2.Y) / 2;
          centerR = (s.Pt1.R + s.Pt2.R) / 2d;

          // 距離判定
          if (CanCreatePointAtCenter(_isCheckDist, 0.1d, centerX, centerY, listCreatedPoints) == true)
          {
            RegistNewShapeByCoordinate(ShapeType.point, centerX, centerY, 0, centerR, null,
                                       0, 0, 0, 0, null,
                                       0, 0, 0, 0, null,
                                       false, false, layerType, -1);
            listCreatedPoints.Add(new Point(centerX, centerY));
          }
          // ret is set even when the distance check rejected the point.
          ret = true;
        }
        else if (s.ShapeType == ShapeType.arc && s.IsSelected == true)
        {
          // Pt3 is passed as the middle point, so the arc runs Pt1 to Pt3 to Pt2. If no centre
          // comes back from the three points, the midpoint of Pt1 and Pt2 is used instead. The R
          // is the mean of the two end R values either way.
          bool r = JgMath.CenterFrom3pt(s.Pt1.X, s.Pt1.Y, s.Pt3.X, s.Pt3.Y, s.Pt2.X, s.Pt2.Y, ref centerX, ref centerY);
          centerR = (s.Pt1.R + s.Pt2.R) / 2d;
          if (!r)
          {
            centerX = (s.Pt1.X + s.Pt2.X) / 2;
            centerY = (s.Pt1.Y + s.Pt2.Y) / 2;
          }

          // 距離判定
          if (CanCreatePointAtCenter(_isCheckDist, 0.1d, centerX, centerY, listCreatedPoints) == true)
          {
            RegistNewShapeByCoordinate(ShapeType.point, centerX, centerY, 0, centerR, null,
                                       0, 0, 0, 0, null,
                                       0, 0, 0, 0, null,
                                       false, false, layerType, -1);
            listCreatedPoints.Add(new Point(centerX, centerY));
          }
          ret = true;
        }
      }
      return ret;
    }

    /// <summary>
    /// With isCheck false every centre is accepted. Otherwise a centre is refused when any point
    /// already created in this call lies within distCheck inclusive. Example: with (5,5) created,
    /// (5,5.05) is 0.05 away and is refused.
    /// </summary>
    private bool CanCreatePointAtCenter(bool isCheck, double distCheck, double _x, double _y, List<Point> listCreatedPoints)
    {
      if (isCheck == false) return true;

      bool ret = true;
      foreach (Point pt in listCreatedPoints)
      {
        if (distCheck >= JgMath.CulcDist(pt.X, pt.Y, _x, _y, true))
        {
          ret = false;
          break;
        }
      }
      return ret;
    }

    /// <summary>
    /// 線分の中心線を作成する
    /// </summary>
    /// <param name="isCreated"></param>
    public void CreateLineAtCenter(ref bool isCreated)
    {
      try
      {
        isCreated = false;

        // オペレーション開始
        undoMng.BeginOperationRecord();

        // 座標を記憶
        double limX1 = 0, limY1 = 0, limX2 = 0, limY2 = 0; // 新しい線分の座標

        JgShape lim1 = null, lim2 = null;
        // These hold the lengths of the two lines chosen so far and carry across the three list
        // scans by ref.
        double saveLength1 = 0d, saveLength2 = 0d;

        // 交点が存在しない場合の点の設定用
        double x41 = 0, y41 = 0, x42 = 0, y42 = 0, x43 = 0, y43 = 0, x44 = 0, y44 = 0;

        if (AppSettings.ActiveLayer != LayerType.main && AppSettings.ActiveLayer != LayerType.support)
        {
          throw new Exception();
        }

        // 長い線分を2つ検出したら終了
        CreateLineAtCenterSub(jgShapeList, ref lim1, ref lim2, ref saveLength1, ref saveLength2);
        CreateLineAtCenterSub(jgSupportShapeList, ref lim1, ref lim2, ref saveLength1, ref saveLength2);
        CreateLineAtCenterSub(jgImportShapeList, ref lim1, ref lim2, ref saveLength1, ref saveLength2);

        // 線分を作成
        if (lim1 != null && lim2 != null)
        {
          double crossX = 0d, crossY = 0d;

          // When a crossing is returned, each line's end nearer the crossing becomes its first
          // end, so the near ends pair up and the far ends pair up. Example: (0,0)-(10,0) and
          // (0,0)-(0,10) crossing at (0,0) give the line (0,0)-(5,5).
          if (JgMath.CulcCrossPoint(lim1.Pt1.X, lim1.Pt1.Y, lim1.Pt2.X, lim1.Pt2.Y,
                                    lim2.Pt1.X, lim2.Pt1.Y, lim2.Pt2.X, lim2.Pt2.Y,
                                    ref crossX, ref crossY))
          {
            if (JgMath.CulcDist(crossX, crossY, lim1.Pt1.X, lim1.Pt1.Y, true) < JgMath.CulcDist(crossX, crossY, lim1.Pt2.X, lim1.Pt2.Y, true))
            {
              x41 = lim1.Pt1.X;
              y41 = lim1.Pt1.Y;

              x42 = lim1.Pt2.X;
              y42 = lim1.Pt2.Y;
            }
            else
            {
              x41 = lim1.Pt2.X;
              y41 = lim1.Pt2.Y;

              x42 = lim1.Pt1.X;
              y42 = lim1.Pt1.Y;
            }

            if (JgMath.CulcDist(crossX, crossY, lim2.Pt1.X, lim2.Pt1.Y, true) < JgMath.CulcDist(crossX, crossY, lim2.Pt2.X, lim2.Pt2.Y, true))
            {
              x43 = lim2.Pt1.X;
              y43 = lim2.Pt1.Y;

              x44 = lim2.Pt2.X;
              y44 = lim2.Pt2.Y;
            }
            else
            {
              x43 = lim2.Pt2.X;
              y43 = lim2.Pt2.Y;

              x44 = lim2.Pt1.X;
              y44 = lim2.Pt1.Y;
            }
          }
          else
          {
            // X座標の値が小さい方を1、大きい方を2とする
            if (lim1.Pt1.X > lim1.Pt2.X)
            {
              x41 = lim1.Pt2.X;
              y41 = lim1.Pt2.Y;

              x42 = lim1.Pt1.X;
              y42 = lim1.Pt1.Y;
            }
            else if (lim1.Pt1.X < lim1.Pt2.X)
            {
              x41 = lim1.Pt1.X;
              y41 = lim1.Pt1.Y;

              x42 = lim1.Pt2.X;
              y42 = lim1.Pt2.Y;
            }
            else if (lim1.Pt1.Y > lim1.Pt2.Y)
            {
              x41 = lim1.Pt2.X;
              y41 = lim1.Pt2.Y;

              x42 = lim1.Pt1.X;
              y42 = lim1.Pt1.Y;
            }
            else
            {
              x41 = lim1.Pt1.X;
              y41 = lim1.Pt1.Y;

              x42 = lim1.Pt2.X;
              y42 = lim1.Pt2.Y;
            }

            if (lim2.Pt1.X > lim2.Pt2.X)
            {
              x43 = lim2.Pt2.X;
              y43 = lim2.Pt2.Y;

              x44 = lim2.Pt1.X;
              y44 = lim2.Pt1.Y;
            }
            else if (lim2.Pt1.X < lim2.Pt2.X)
            {
              x43 = lim2.Pt1.X;
              y43 = lim2.Pt1.Y;

              x44 = lim2.Pt2.X;
              y44 = lim2.Pt2.Y;
            }
            else if (lim2.Pt1.Y > lim2.Pt2.Y)
            {
              x43 = lim2.Pt2.X;
              y43 = lim2.Pt2.Y;

              x44 = lim2.Pt1.X;
              y44 = lim2.Pt1.Y;
            }
            else
            {
              x43 = lim2.Pt1.X;
              y43 = lim2.Pt1.Y;

              x44 = lim2.Pt2.X;
              y44 = lim2.Pt2.Y;
            }
          }

          // The new line joins the midpoints of the paired ends; for the example above that is
          // (0,1)-(10,1).
          limX1 = (x41 + x43) / 2;
          limY1 = (y41 + y43) / 2;
          limX2 = (x42 + x44) / 2;
          limY2 = (y42 + y44) / 2;


          RegistNewShapeByCoordinate(ShapeType.line, limX1, limY1, 0, 0, null,
                                     limX2, limY2, 0, 0, null,
                                     0, 0, 0, 0, null,
                                     false, false, AppSettings.ActiveLayer, -1);
          isCreated = true;
        }

      }
      catch (Exception ex)
      {
        Console.WriteLine("err JgShapMng.CreateLineAtCenter");
        throw ex;
      }
      finally
      {
        undoMng.EndOperationRecord();
      }
    }
    /// <summary>
    /// ダイアログ用線の中心作成の下請け
    /// </summary>
    private void CreateLineAtCenterSub(List<JgShape> list, ref JgShape shape1, ref JgShape shape2, ref double saveLength1, ref double saveLength2)
    {
      // The length is measured between Pt1 and Pt2 only. A zero-length line never beats the
      // starting values of 0 and is never chosen.
      double length = 0d;
      foreach (JgShape s in list)
      {
        if (s.ShapeType == ShapeType.line && s.IsSelected == true)
        {
          length = JgMath.CulcDist(s.Pt1.X, s.Pt1.Y, s.Pt2.X, s.Pt2.Y, true);
          // A line longer than either saved line replaces the slot with the smaller length, or
          // slot 2 on a tie. Example: lengths 5, 8, 3 from 0,0 give slot2=5, then slot1=8, and 3
          // is skipped. A single selected line fills only shape2.
          if (length > saveLength1 || length > saveLength2)
          {
            if (saveLength1 < saveLength2)
            {
              saveLength1 = length;
              shape1 = s;
            }
            else
            {
              saveLength2 = length;
              shape2 = s;
            }
          }
        }
      }
    }
    #endregion

    #region 作図用図形
    /// <summary>
    /// 作図用図形の更新
    /// </summary>
    private void EnableShapeForMake()
    {
      // Chooses the tool for the current edit mode. Circle modes share one tool, and designating
      // points (changePoints) uses the point tool.
      switch (AppSettings.ActiveEditMode)
      {
        case EditMode.point:
          jgDotShape = jgDotPoint;
          break;
        case EditMode.line:
          jgDotShape = jgDotLine;
          break;
        case EditMode.ellipse:
        case EditMode.ellipse2:
          jgDotShape = jgDotEllipse;
          break;
        case EditMode.arc:
          jgDotShape = jgDotArc;
          break;
        case EditMode.changePoints:
          jgDotShape = jgDotPoint;
          break;
        default:
          jgDotShape = null;
          break;
      }

      if (jgDotShape != null)
      {
        // The chosen tool is reset and hidden so nothing from its earlier use is shown when the
        // mode switches.
        jgDotShape.ResetShape(0, 0, true);
        jgDotShape.ShowPaths(false);
      }
    }
    /// <summary>
    /// Resets and hides the current tool, then clears it. AddPointForMake and UpdateShapeForMake
    /// return early until a tool is enabled again.
    /// </summary>
    private void DisableShapeForMake()
    {
      if (jgDotShape != null)
      {
        jgDotShape.ResetShape(0, 0, true);
        jgDotShape.ShowPaths(false);
      }
      jgDotShape = null;
    }
    #endregion

    #region 新規図形作成




    /*
     * ****************************************************************
     *  図形作成の下請け
     *    型を指定して新規作成する
     * ****************************************************************/
    private JgShape CreateJgShapeByCoordinate(double x1, double y1, double z1, double r1,
                                              double x2, double y2, double z2, double r2,
                                              double x3, double y3, double z3, double r3,
                                              bool isStartConnect, bool isEndConnect, 
                                              ShapeType type, ShapeStatus status,
                                              AddPathType addType, bool isRegistEvent)
    {
      // Copies all three points as given. It sets isEditedProj even when the caller passes update
      // false.
      JgShape ret = new JgShape();

      // 初期化
      ret.InitializeShape(type, status, this.isEnableExecImg, ExecimgStroke);

      ret.Pt1.X = x1;
      ret.Pt1.Y = y1;
      ret.Pt1.Z = z1;
      ret.Pt1.R = r1;
      ret.Pt2.X = x2;
      ret.Pt2.Y = y2;
      ret.Pt2.Z = z2;
      ret.Pt2.R = r2;
      ret.Pt3.X = x3;
      ret.Pt3.Y = y3;
      ret.Pt3.Z = z3;
      ret.Pt3.R = r3;
      // 円形の場合
      if (type == ShapeType.ellipse)
      {
        // For an ellipse, Pt3 X and Y are always replaced by the midpoint of Pt1 and Pt2, e.g.
        // (7,5) and (13,5) give (10,5); Pt3's Z and R keep the given values.
        ret.Pt3.X = (ret.Pt1.X + ret.Pt2.X) / 2;
        ret.Pt3.Y = (ret.Pt1.Y + ret.Pt2.Y) / 2;
      }

      // 線種を指定する
      ret.IsConnectStartSide = isStartConnect;
      ret.IsConnectEndSide = isEndConnect;

      SetExtendInfo(ret);

      // 図形を作る
      CreateJgShapeSub(ret, addType, isRegistEvent);

      isEditedProj = true;

      return ret;
    }

    /*
     * ****************************************************************
     *  図形作成の下請け
     *    別の図形から新規作成する
     * ****************************************************************/
    private JgShape CreateJgShapeByOtherShape(JgShape srcShape, ShapeType type, ShapeStatus status,
                                              AddPathType addType, bool isRegistEvent)
    {
      // With a null source the shape keeps the coordinates set by InitializeShape, as the tool
      // shapes do. Unlike the coordinate variant, it does not set isEditedProj.
      JgShape ret = new JgShape();

      // 初期化
      ret.InitializeShape(type, status, this.isEnableExecImg, ExecimgStroke);

      if (srcShape != null)
      {
        ret.CopyCoordinate(srcShape);
      }

      SetExtendInfo(ret);

      // 図形を作る
      CreateJgShapeSub(ret, addType, isRegistEvent);

      return ret;
    }


    /*
     * ****************************************************************
     *  図形作成の下請け
     * ****************************************************************/
    private void CreateJgShapeSub(JgShape jgShape, AddPathType addType, bool isRegistEvent)
    {
      if (jgShape == null) return;

      // Import and move-mirror shapes return here, so none of their paths are added to the canvas
      // and no events are registered.
      switch (addType)
      {
        case AddPathType.import:
        case AddPathType.forMove:
          return;
        default:
          break;
      }

      // 図形作成
      if (jgShape.PathExecImg != null)
      {
        // Each non-null path is added with the same path type, in the order ExecImg, Offset, Main,
        // StartPoint, EndPoint, ArcPoint. Events are registered only when isRegistEvent is true.
        this.canvasMng.AddPath(jgShape.PathExecImg, addType);
        if (isRegistEvent) RegisterPathEvent(jgShape.PathExecImg);
      }
      if (jgShape.PathOffset != null)
      {
        this.canvasMng.AddPath(jgShape.PathOffset, addType);
        if (isRegistEvent) RegisterPathEvent(jgShape.PathOffset);
      }
      if (jgShape.PathMain != null)
      {
        this.canvasMng.AddPath(jgShape.PathMain, addType);
        if (isRegistEvent) RegisterPathEvent(jgShape.PathMain);
      }
      if (jgShape.PathStartPoint != null)
      {
        this.canvasMng.AddPath(jgShape.PathStartPoint, addType);
        if (isRegistEvent) RegisterPathEvent(jgShape.PathStartPoint);
      }
      if (jgShape.PathEndPoint != null)
      {
        this.canvasMng.AddPath(jgShape.PathEndPoint, addType);
        if (isRegistEvent) RegisterPathEvent(jgShape.PathEndPoint);
      }
      if (jgShape.PathArcPoint != null)
      {
        this.canvasMng.AddPath(jgShape.PathArcPoint, addType);
        if (isRegistEvent) RegisterPathEvent(jgShape.PathArcPoint);
      }
    }


    #endregion

    #region 作図用図形の作成
    /// <summary>
    /// 作図用図形の作成
    /// </summary>
    private void InitializeShapesForMake()
    {
      // 図形作成
      jgDotPoint = CreateJgShapeByOtherShape(null, ShapeType.point, ShapeStatus.edit, AddPathType.forMake, false);
      // All tool shapes use AddPathType.forMake without path events; the two change-points lines
      // use forChangePoints and start hidden.
      jgDotLine = CreateJgShapeByOtherShape(null, ShapeType.line, ShapeStatus.edit, AddPathType.forMake, false);
      jgDotEllipse = CreateJgShapeByOtherShape(null, ShapeType.ellipse, ShapeStatus.edit, AddPathType.forMake, false);
      jgDotArc = CreateJgShapeByOtherShape(null, ShapeType.arc, ShapeStatus.edit, AddPathType.forMake, false);
      _jgEditViewLine = CreateJgShapeByOtherShape(null, ShapeType.line, ShapeStatus.changePointsEditView, AddPathType.forChangePoints, false);
      _jgEditViewLine.SetShowState(false);
      _jgRobotLine = CreateJgShapeByOtherShape(null, ShapeType.line, ShapeStatus.changePointsRobot, AddPathType.forChangePoints, false);
      _jgRobotLine.SetShowState(false);

      // 作図モードの道具を算出
      EnableShapeForMake();

      // 作図モードになったら、開始処理をしておく
      if (jgDotShape != null)
      {
        // Primes the chosen tool's step, so the first click is handled as placing its first point.
        jgDotShape.UpdateEditStateForMake();
      }
    }
    #endregion


    #region 図形の追加


    /// <summary>
    /// Commits a copy of jgDotShape to the main list (bMain true) or the support list, inside its
    /// own undo record. The shape type comes from the edit mode, not from the tool, because one
    /// tool can serve more than one mode, as ellipse and ellipse2 share jgDotEllipse.
    /// </summary>
    private void RegistNewShape(bool bMain)
    {
      // 追加するindex
      int addedIndex = (bMain == true) ? jgShapeList.Count : jgSupportShapeList.Count;

      // 通常とは違う図形タイプでjgDotShapeでは図形を作成できない場合があるので
      // 一旦この関数内の変数typeに処理を記録する。
      ShapeType type = EditModeToShapeType(AppSettings.ActiveEditMode);

      // オペレーション開始
      undoMng.BeginOperationRecord();

      // 操作レコード記録
      CreateOperation operation;
      operation = undoMng.GetUndoOperation(OperationType.create) as CreateOperation;
      if (operation != null)
      {
        operation.SetOperationData(addedIndex, bMain, this);
      }

      // 図形作成
      ShapeStatus status = ShapeStatus.online;
      AddPathType addType = AddPathType.online;
      if (bMain == false)
      {
        status = ShapeStatus.support;
        addType = AddPathType.support;
      }

      // The visible copy gets path events; the mirror uses forMove, so it has no canvas paths and
      // is hidden.
      JgShape jgShape = CreateJgShapeByOtherShape(this.jgDotShape, type,  status, addType, true);
      JgShape jgShape2 = CreateJgShapeByOtherShape(this.jgDotShape, type, ShapeStatus.edit, AddPathType.forMove, false);
      jgShape2.ShowPaths(false);
      jgShape.MirrorShape = jgShape2;
      jgShape2.MirrorShape = jgShape;

      if (bMain == true)
      {
        jgShapeList.Add(jgShape);
        addedIndex = jgShapeList.Count - 1;
        // UpdateConnectForMake can change addedIndex through ref, and the neighbour checks and
        // undo record below use the index it leaves.
        connectMng.UpdateConnectForMake(jgShape, ref addedIndex);
      }
      else
      {
        jgSupportShapeList.Add(jgShape);
        addedIndex = jgSupportShapeList.Count - 1;
      }
      if ((bMain == true && MainWindow.IsShowMain == false) || (bMain == false && MainWindow.IsShowSupport == false))
      {
        jgShape.SetShowState(false);
      }

      // 操作レコード記録
      if (operation != null)
      {
        bool isConStartModified = false, isConEndModified = false;

        if (bMain == true)
        {
          // If the new shape connects at its start and has a previous shape, that shape's end is
          // marked edited. The flag records only whether this call changed it, so undo reverts
          // just that change; the same is done for the next shape at the end side.
          if (0 < addedIndex && jgShape.IsConnectStartSide == true)
          {
            JgShape jgShapeConnect = jgShapeList[addedIndex - 1];
            if (jgShapeConnect.IsEndEdited == false)
            {
              jgShapeConnect.IsEndEdited = true;
              isConStartModified = true;
            }
          }
          if (addedIndex < jgShapeList.Count - 1 && jgShape.IsConnectEndSide == true)
          {
            JgShape jgShapeConnect = jgShapeList[addedIndex + 1];
            if (jgShapeConnect.IsStartEdited == false)
            {
              jgShapeConnect.IsStartEdited = true;
              isConEndModified = true;
            }
          }
        }

        operation.SetOperationData(addedIndex, jgShape, bMain, isConStartModified, isConEndModified, this);
        undoMng.PushUndoOperation();
      }

      // 上の層追加による提出安定点の不一致
      if (bMain == true)
      {
        MismatchOperation operation2;
        operation2 = undoMng.GetUndoOperation(OperationType.mismatch) as MismatchOperation;
        if (operation2 != null)
        {
          operation2.SetOperationData(isMisMatchWithCPoints, true);
          isMisMatchWithCPoints = true;
          undoMng.PushUndoOperation();
        }
      }
      // The record is closed before the redraw and tool reset, so those steps are not part of the
      // undo step.
      undoMng.EndOperationRecord();

      // 経路更新
      UpdateOnePath(jgShape);


      // 状態をリセット
      jgDotShape.ResetShape(0, 0, false);
      // The tool is reset and hidden after its coordinates have been copied into the new shapes.
      jgDotShape.ShowPaths(false);
      isEditedProj = true;

      // 状態遷移(線分の場合、始点状態では終了状態にならないので連続作図ができない)
      jgDotShape.UpdateEditStateForMake();

      // 1回で確定した作図道具だけが終了状態になる
      double x = 0d, y = 0d;
      // Picks where the next drawing starts. A line continues from its Pt2, an ellipse from Pt2 in
      // mode ellipse and Pt3 otherwise, an arc from Pt3, and points and other types from Pt1. The
      // mm value is converted back to pixels and sent through UpdateShapeForMake, so the same
      // snapping and modifier-key rules as a mouse move apply.
      switch (type)
      {
        case ShapeType.line:
          x = jgShape.Pt2.X;
          y = jgShape.Pt2.Y;
          break;
        case ShapeType.ellipse:
          if (AppSettings.ActiveEditMode == EditMode.ellipse)
          {
            x = jgShape.Pt2.X;
            y = jgShape.Pt2.Y;
          }
          else
          {
            x = jgShape.Pt3.X;
            y = jgShape.Pt3.Y;
          }
          break;
        case ShapeType.arc:
          x = jgShape.Pt3.X;
          y = jgShape.Pt3.Y;
          break;
        default:
        case ShapeType.point:
          x = jgShape.Pt1.X;
          y = jgShape.Pt1.Y;
          break;
      }

      // 作図中の透明図形を作成して、マウス押下時処理を実行
      UpdateShapeForMake(JgScale.MmToPixel(x, true), JgScale.MmToPixel(y, false));

    }

    #endregion
    }

}
