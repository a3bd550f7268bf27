/*
 * Lets the user renumber paths in the shared shape list by clicking numbered buttons on the
 * canvas, or reorder selected paths by their position. A path is the run of list entries from a
 * shape whose IsConnectStartSide is false through the next shape whose IsConnectEndSide is false,
 * and paths count from 1 in list order. StartPathOrder lays out one pooled button per path plus
 * button 0 at the origin. The first click fixes where renumbering starts; each later click moves
 * that path into the next free slot, records undo steps and cuts and reinserts its shapes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace fenvovo
{
    /// <summary>
    /// 並び替え方向
    /// </summary>
    public enum SortDirection : int
    {
        /// <summary>
        /// The numeric values 0 to 3 follow declaration order; SortShapeListByDirection maps each
        /// to one comparer and returns false for anything else.
        /// </summary>
        up = 0,
        down,
        left,
        right
    }

    /// <summary>
    /// 順番マーク管理クラス
    /// </summary>
    class OrderMng
    {
        public OrderMng(CanvasMng canvas, JGShapeMng shapeMng, UndoMng undo, List<JgShape> list)
        {
            canvasMng  = canvas;
            jgShapeMng = shapeMng;
            undoMng    = undo;

            // The same list object the caller holds, not a copy, so every reorder made here is
            // visible to any other holder of that list.
            jgShapeList = list;
        }

        /// <summary>
        /// 経路順序を開始する
        /// </summary>
        public void StartPathOrder()
        {
            // 全ての経路線を非表示にする
            foreach (JgShape jgShape in jgShapeList)
            {
                jgShape.EnablePaths(false);
            }

            // Resetting here means the next button click starts a new renumbering rather than
            // continuing an earlier one.
            isInitializeSort = false;
            orderIndex = 0;

            // 数を数えておく
            int num = 0;

            // 最初の形状の開始点に"0"番目のボタンを出現させる
            double mmX = 0.0, mmY = 0.0;
            // Buttons are reused from the canvas pool by enumeration: ResetEnumOrderButton
            // rewinds, NextEnumOrderButton hands out the next button or null, and
            // EndEnumOrderButton closes the pass. Because numbers are assigned in that same order,
            // enumeration order matches display number.
            canvasMng.ResetEnumOrderButton();
            // Button 0 has no shape in its Tag and sits at mm (0, 0); it marks the slot before the
            // first path.
            SetOrderButton(num, null, mmX, mmY);
            ++num;

            // 残りの形状について開始点にボタンを出現させる
            foreach (JgShape shape in jgShapeList)
            {
                // Only path heads get a button, because a shape connected on its start side
                // continues the path before it. Example: for shapes a, b, c where only b is
                // start-connected, a gets button 1 and c gets button 2, after button 0.
                if (shape.IsConnectStartSide)
                {
                    continue;
                }

                // The start point of the path head, in mm, decides where its button is drawn.
                shape.GetJcsStartSide(ref mmX, ref mmY);

                SetOrderButton(num, shape, mmX, mmY);
                ++num;
            }

            canvasMng.EndEnumOrderButton();

        }

        /// <summary>
        /// 経路順序を終了する
        /// </summary>
        public void EndPathOrder()
        {
            // 配置してある経路順序ボタンを非表示にする
            Button tempButton;
            canvasMng.ResetEnumOrderButton();

            // Walks the whole pool, including buttons left over from earlier layouts, until the
            // pool returns null.
            while (true)
            {
                tempButton = canvasMng.NextEnumOrderButton();

                if (tempButton == null)
                {
                    break;
                }

                tempButton.Visibility = Visibility.Collapsed;
            }

            canvasMng.EndEnumOrderButton();

            // 全ての形状の経路線を表示する
            foreach (JgShape jgShape in jgShapeList)
            {
                jgShape.EnablePaths(true);
            }

            isInitializeSort = false;
            orderIndex = 0;
        }

        /// <summary>
        /// 経路順序のボタンの位置を更新する
        /// </summary>
        public void UpdateOrderButtons()
        {
            // Moves the existing buttons to the current start points of the path heads without
            // touching their numbers, visibility or Tag. It walks the shapes the same way
            // StartPathOrder does, so the n-th button goes to the n-th path head.
            try
            {
                // 配置する順序番号
                int num = 0;

                // 最初の形状の開始点に"0"番目のボタンを配置
                double mmX = 0.0, mmY = 0.0;
                canvasMng.ResetEnumOrderButton();
                // Having no pooled button at all means no layout exists yet, so nothing is moved.
                if (!UpdateOrderButton(mmX, mmY))
                {
                    return;
                }

                ++num;

                // 残り（最初にいるオブジェクト以外）の形状の開始点に順序番号のボタンを配置
                foreach (JgShape shape in jgShapeList)
                {
                    if (shape.IsConnectStartSide)
                    {
                        continue;
                    }

                    shape.GetJcsStartSide(ref mmX, ref mmY);

                    if (!UpdateOrderButton(mmX, mmY))
                    {
                        // The pool ran out before the paths did, so the remaining paths have no
                        // button to move and the pass is closed.
                        break;
                    }

                    ++num;
                }

                canvasMng.EndEnumOrderButton();
            }
            catch (Exception e)
            {
                Console.WriteLine("err OrderMng.UpdateOrderButtons");
                // The message goes to the console and the exception is passed on to the caller.
                throw e;
            }
        }

        /// <summary>
        /// 順序ボタンがクリックされた時
        /// </summary>
        private void orderButton_Click(object sender, RoutedEventArgs e)
        {
            // On the first click, StartSortPathOrder fixes the starting slot. On later clicks,
            // SortPathOrder moves the clicked path into the current slot and the bitmap is
            // redrawn. orderIndex then rises by one in both cases, so if button 2 is clicked
            // first, the next path clicked becomes number 3.
            Button clickButton = sender as Button;

            //並び替えがまだ開始されていない時
            if (!isInitializeSort)
            {
                //順序替えを開始する
                StartSortPathOrder(clickButton);
            }
            //並び替えを開始してから順序替えをする時
            else
            {
                //順序替えを行う
                SortPathOrder(clickButton);

                // 描画更新
                jgShapeMng.UpdateRenderBitmapFromShapeMng();
            }

            //順序インデックスを増やしておく
            ++orderIndex;
        }

        /// <summary>
        /// 順序ボタンのイベント登録を行う
        /// </summary>
        private void RegisterOrderButtonEvent(Button button)
        {
            // Subscribed once when a button is created, so reused buttons keep a single handler.
            button.Click += new RoutedEventHandler(orderButton_Click);
        }

        /// <summary>
        /// 順序の配置を行う
        /// </summary>
        private void SetOrderButton(int index, JgShape shape, double mmX, double mmY)
        {
            // ボタンを得る
            Button button = canvasMng.NextEnumOrderButton();

            // ボタンが無いなら新しく生成しておく
            if (button == null)
            {
                // A new button is created only when the pool has no unused one left; it is added
                // to the canvas pool so later enumerations return it.
                button = CreateOrderButton();
                // ボタンのイベント登録を行う
                RegisterOrderButtonEvent(button);
                canvasMng.AddOrderButton(button);
            }

            // ボタンのタグを決める
            button.Tag = shape;

            // ボタンの表示内容を決める
            button.Content = String.Format(ParseInfo.Culture, "{0}", index);

            // ボタンの位置を決める
            button.Margin = new Thickness(JgScale.MmToPixel(mmX, true)  - 5,
                                          JgScale.MmToPixel(mmY, false) - 5, 
                                          0, 
                                          0);

            // ボタンを表示
            button.Visibility = Visibility.Visible;

            // ボタンを使用可能に
            button.IsEnabled = true;
        }

        /// <summary>
        /// 順序マークボタンの内容を更新する（このときに順序マークボタンの表示・非表示等を切り替えない）
        /// </summary>
        private bool UpdateOrderButton(double mmX, double mmY)
        {
            // Takes the next button in the current enumeration; a false result tells the caller
            // the pool is exhausted.
            Button button = canvasMng.NextEnumOrderButton();

            if (button == null)
            {
                return false;
            }

            // Places the button's top-left corner 5 pixels left of and above the point converted
            // from mm, with X and Y converted by separate axis modes of MmToPixel.
            button.Margin = new Thickness(JgScale.MmToPixel(mmX, true) - 5,
                                            JgScale.MmToPixel(mmY, false) - 5,
                                            0,
                                            0);

            return true;
        }

        /// <summary>
        /// 経路順序マークボタンの新規生成
        /// </summary>
        private Button CreateOrderButton()
        {
            // Fixed 40 by 25 size; content, Tag and position are set by SetOrderButton.
            Button button = new Button() { Width = 40, Height = 25 };

            return button;
        }

        /// <summary>
        /// クリックされた順序番号から並び替えを開始するように設定する
        /// </summary>
        private void StartSortPathOrder(Button clickButton)
        {
            // 既に並び替え中なら戻る
            if (isInitializeSort)
            {
                return;
            }

            // クリックされたボタンが表示している順序番号を取得
            int clickIndex = JgUtility.ParseStrToInt(clickButton.Content as string);

            // クリックされた順序番号までの経路順序ボタンを使用停止にする
            Button tempButton;
            canvasMng.ResetEnumOrderButton();

            // Disables buttons 0 through the clicked number, counted in enumeration order, so the
            // starting slot and the slots before it cannot be clicked again. Example: clicking 2
            // disables buttons 0, 1 and 2 and sets orderIndex to 2, which the click handler then
            // raises to 3.
            for (int i = 0; i <= clickIndex; ++i)
            {
                tempButton = canvasMng.NextEnumOrderButton();

                if (tempButton == null)
                {
                    break;
                }

                tempButton.IsEnabled = false;
            }

            // 並び替えを初期化する
            isInitializeSort = true;

            // 初期化時に最初の挿入位置が決まるのでセットしておく
            orderIndex = clickIndex;
        }

        /// <summary>
        /// 経路順序を並び替える
        /// </summary>
        private void SortPathOrder(Button clickButton)
        {
            // クリックされたボタンの表示順番
            int prevIndex = JgUtility.ParseStrToInt(clickButton.Content as string);

            // 表示の順番を正しくする
            clickButton.Content = String.Format(ParseInfo.Culture, "{0}", this.orderIndex);

            // ボタンを無効にして動かなくしておく
            clickButton.IsEnabled = false;

            // クリックされたボタンの表示番号が表示しなければならない数なら
            // 処理を戻す
            if (prevIndex == this.orderIndex)
            {
                // Clicking the path that already holds the target number only relabels and
                // disables it; nothing is moved or recorded.
                return;
            }

            // 新しい順序情報を元に戻す処理に記録しておく
            // オペレーション情報の開始
            undoMng.BeginOperationRecord();

            //オペレーション順序情報       
            OrderOperation orderOperation = undoMng.GetUndoOperation(OperationType.order) as OrderOperation;
            // GetUndoOperation returns null outside a recording, and then the step is simply not
            // recorded. The order step stores the old number and then the new number.
            if (orderOperation != null)
            {
                //ここまででの元に戻す情報を記録する（先にするのがポイント）
                orderOperation.SetOperationData(prevIndex, this.orderIndex);

                //オペレーション情報の終了
                undoMng.PushUndoOperation();
            }

            //未設定の較正点警告もある場合
            MismatchOperation mismatchOperation = undoMng.GetUndoOperation(OperationType.mismatch) as MismatchOperation;
            // Each reorder also sets the calibration-point mismatch flag to true, recording its
            // old value first so undo can restore it.
            if (mismatchOperation != null)
            {
                //ここまででの元に戻す情報を記録する（先にするのがポイント）
                mismatchOperation.SetOperationData(jgShapeMng.IsMisMatchWithCPoints, true);

                //実体の変更は先に行う
                jgShapeMng.IsMisMatchWithCPoints = true;

                //オペレーション情報の終了
                undoMng.PushUndoOperation();
            }

            // オペレーション情報の終了
            undoMng.EndOperationRecord();

            // クリックされたボタンを移動先の順番の位置へ移す
            canvasMng.MoveOrderButtonPos(prevIndex, this.orderIndex);

            // 全体の表示番号を振り直す
            canvasMng.ResetEnumOrderButton();
            // Renumbers from 0 in enumeration order after MoveOrderButtonPos has placed the
            // clicked button at its new position.
            Button tempButton;
            int temp = 0;

            while (true)
            {
                tempButton = canvasMng.NextEnumOrderButton();

                // ボタンが無いか表示されていなければ終了
                if (tempButton == null || tempButton.Visibility != Visibility.Visible)
                {
                    break;
                }

                tempButton.Content = String.Format(ParseInfo.Culture, "{0}", temp);
                ++temp;
            }

            // 図形リスト自体を並び替える
            SortShapeList(this.orderIndex - 1, clickButton.Tag as JgShape);
        }

        /// <summary>
        /// 形状リストを並び替える
        /// </summary>
        private void SortShapeList(int insertPos, JgShape shape)
        {
            // Cuts the path that starts at shape out of the list and reinserts it after the end of
            // path number insertPos, or at the front when insertPos is 0. Example: with paths
            // A(a1, a2), B(b1) and C(c1), moving C with insertPos 1 removes c1. Counting path
            // ends, a2 brings the count to 1, so c1 goes in right after a2, giving A, C, B.
            try
            {
                //並び替えを行う前に移動する形状を入れるリストを作る
                List<JgShape> cutPasteShapeList = new List<JgShape>();

                int shapeIndex;
                int insertIndex; // 受け取った形状を挿入する場所

                bool isIncludeShape = false; // 移動対象の経路に含まれているか

                // 受け取った形状から経路の終端までを
                // 形状リストから取り出して配列の中に入れる
                for (shapeIndex = 0; shapeIndex < jgShapeList.Count; ++shapeIndex)
                {
                    if (jgShapeList[shapeIndex].Equals(shape))
                    {
                        // Collection starts at the given shape and runs through the next shape
                        // whose end side is not connected.
                        isIncludeShape = true;
                    }

                    if (!isIncludeShape)
                    {
                        continue;
                    }

                    cutPasteShapeList.Add(jgShapeList[shapeIndex]);

                    // 経路の終端の形状だったらフラグをfalseに
                    if (!jgShapeList[shapeIndex].IsConnectEndSide)
                    {
                        isIncludeShape = false;
                    }

                    // The entry is removed as it is collected and the index is stepped back, so
                    // the shape that slid into this slot is examined next.
                    jgShapeList.RemoveAt(shapeIndex);
                    --shapeIndex;

                    // 経路の終端の形状だったらbreak
                    if (!isIncludeShape)
                    {
                        // コレで移動する必要のある形状が全て格納された
                        break;
                    }
                }

                // 0番目だったら先頭に挿入する
                if (insertPos == 0)
                {
                    // 添え字0のところにcutPasteShapeListの要素を全部挿入する
                    for (shapeIndex = 0; shapeIndex < cutPasteShapeList.Count; ++shapeIndex)
                    {
                        // Inserting at increasing indexes keeps the cut shapes in their original
                        // order.
                        jgShapeList.Insert(shapeIndex, cutPasteShapeList[shapeIndex]);
                    }
                }
                // それ以外だったらinsertPos番目の経路の後に挿入する
                else
                {
                    // 経路の終端を数えて経路順序番号とする
                    int pathCount = 0;
                    for (shapeIndex = 0; shapeIndex < jgShapeList.Count; ++shapeIndex)
                    {
                        // Paths are counted by their end shapes here, so the count reaches
                        // insertPos exactly at the last shape of the target path.
                        if (!jgShapeList[shapeIndex].IsConnectEndSide)
                        {
                            ++pathCount;
                        }

                        // 挿入したらforをbreakする
                        if (pathCount == insertPos)
                        {
                            // 挿入する要素数 == cutPasteShapeList.Count
                            for (insertIndex = 0; insertIndex < cutPasteShapeList.Count; ++insertIndex)
                            {
                                // 経路の終端の形状の次の位置から挿入する
                                jgShapeList.Insert(shapeIndex + insertIndex + 1, cutPasteShapeList[insertIndex]);
                            }

                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("err jgShapeMng.SortList");
                throw e;
            }
        }

        /// <summary>
        /// 経路順序を変えるための形状リストの移動を元に戻す処理で行うための処理
        /// </summary>
        public void SortShapeListByIndex(int afterIndex, int beforeIndex)
        {
            // Index-based variant used for undo and redo: it moves path number beforeIndex,
            // counted from 1 by path heads, so that it becomes path number afterIndex. Example:
            // with paths A, B and C, afterIndex 1 and beforeIndex 3 cut C and insert it at the
            // front, giving C, A, B.
            try
            {
                //並び替えを行う前に移動する形状を入れるリストを作る
                List<JgShape> cutPasteShapeList = new List<JgShape>();

                int shapeIndex;
                int insertIndex; // 受け取った形状を挿入する場所

                // 経路の数を数えて経路順序番号とする
                int pathCount = 0;

                // 挿入先の経路順序番号
                int insertPos = afterIndex - 1;

                // 移動対象の経路に含まれているか
                bool isIncludeShape = false;
                // beforeIndex番目の経路の形状を
                // 形状リストから取り出して配列の中に入れる
                for (shapeIndex = 0; shapeIndex < jgShapeList.Count; ++shapeIndex)
                {
                    // 経路の始点なら経路順序番号を増やす
                    if (!jgShapeList[shapeIndex].IsConnectStartSide)
                    {
                        // Heads are counted from 1, so pathCount first equals beforeIndex at the
                        // head of the path being moved.
                        ++pathCount;
                    }

                    // 移動元の経路に達したら取り出しを開始する
                    if (pathCount == beforeIndex)
                    {
                        isIncludeShape = true;
                    }

                    if (!isIncludeShape)
                    {
                        continue;
                    }

                    cutPasteShapeList.Add(jgShapeList[shapeIndex]);

                    // 経路の終端の形状だったらフラグをfalseに
                    if (!jgShapeList[shapeIndex].IsConnectEndSide)
                    {
                        isIncludeShape = false;
                    }

                    jgShapeList.RemoveAt(shapeIndex);
                    --shapeIndex;

                    // 経路の終端の形状だったらbreak
                    if (!isIncludeShape)
                    {
                        // コレで移動する必要のある形状が全て格納された
                        break;
                    }
                }

                // 0番目だったら先頭に挿入する
                if (insertPos == 0)
                {
                    // 添え字0のところにcutPasteShapeListの要素を全部挿入する
                    for (shapeIndex = 0; shapeIndex < cutPasteShapeList.Count; ++shapeIndex)
                    {
                        jgShapeList.Insert(shapeIndex, cutPasteShapeList[shapeIndex]);
                    }
                }
                // それ以外だったらinsertPos番目の経路の後に挿入する
                else
                {
                    // Counting restarts on the shortened list, this time by path ends, to find the
                    // end of path insertPos.
                    pathCount = 0;

                    for (shapeIndex = 0; shapeIndex < jgShapeList.Count; ++shapeIndex)
                    {
                        if (!jgShapeList[shapeIndex].IsConnectEndSide)
                        {
                            ++pathCount;
                        }

                        // 挿入したらforをbreakする
                        if (pathCount == insertPos)
                        {
                            // 挿入する要素数 == cutPasteShapeList.Count
                            for (insertIndex = 0; insertIndex < cutPasteShapeList.Count; ++insertIndex)
                            {
                                // 経路の終端の形状の次の位置から挿入する
                                jgShapeList.Insert(shapeIndex + insertIndex + 1, cutPasteShapeList[insertIndex]);
                            }

                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("err OrderMng.SortShapeListForUndo");
                throw e;
            }
        }

        /// <summary>
        /// 選択した形状を指定方向に並び替える
        /// </summary>
        public bool SortShapeListByDirection(SortDirection _direction)
        {
            // 結果フラグ
            bool isSortShapeList = false;
            // 並び替えリストを用意する
            List<JgShape> sortList = new List<JgShape>();
            // 最小id
            int minIndex = -1;
            // 順序替え用リストを作る
            this.prepareSortList(ref sortList, ref minIndex);
            // 最小idが入っていない場合は処理なし
            if (minIndex < 0)
            {
                // No fully selected path was found, so nothing is sorted and false is returned.
                return isSortShapeList;
            }

            // 並び替え用リストが1つの場合は処理なし
            if (sortList.Count < 2)
            {
                // A single selected path has nothing to be ordered against.
                return isSortShapeList;
            }

            // 並び替え方向で比較関数から
            // ソートを実行する
            switch ((SortDirection)_direction)
            {
                // up orders by descending Pt1.Y of each path head and down by ascending Y; left
                // orders by descending Pt1.X and right by ascending X. List.Sort is not stable, so
                // heads with equal coordinates may come out in any order.
                case SortDirection.up:
                    sortList.Sort(listCompareToUp);
                    break;
                case SortDirection.down:
                    sortList.Sort(listCompareToDown);
                    break;
                case SortDirection.left:
                    sortList.Sort(listCompareToLeft);
                    break;
                case SortDirection.right:
                    sortList.Sort(listCompareToRight);
                    break;
                default:
                    return isSortShapeList;

            }

            // 基準のidから順に形状リストへ挿入する
            int tempMinIndex = minIndex;

            try
            {
                // All moves of one call go into a single undo item, and the finally block closes
                // it even if a move throws, so one undo reverses the whole reorder.
                undoMng.BeginOperationRecord();
                // The sorted heads are packed into consecutive slots starting at the lowest
                // selected path number. Example: with five paths, paths 2 and 4 selected and path
                // 4 sorted first, minIndex is 2. Path 4 moves into slot 2 and the old path 2
                // becomes 3, which already matches the next slot, giving 1, 4, 2, 3, 5.
                for (int sortListCount = 0; sortListCount < sortList.Count; ++sortListCount)
                {
                    // リストから挿入対象のインデックスを調べる
                    int orgid = this.searchPathIndex(sortList[sortListCount]);
                    // 経路順序は1始まりなのでそれに直す
                    orgid = orgid + 1;
                    // 元idと挿入位置のidに相違があるか
                    if (orgid != tempMinIndex)
                    {
                        // 変わるので結果フラグの更新
                        isSortShapeList = true;
                        //順序ボタンの情報を元に戻す
                        OrderOperation orderOperation = undoMng.GetUndoOperation(OperationType.order) as OrderOperation;
                        // Each actual move adds its own order step holding the old and new
                        // numbers, so undo can replay the moves one by one.
                        if (orderOperation != null)
                        {
                            //ここまででの元に戻す情報を記録する（先にするのがポイント）
                            orderOperation.SetOperationData(orgid, tempMinIndex);

                            //オペレーション情報の終了
                            undoMng.PushUndoOperation();
                        }

                        //未設定の較正点警告もある場合
                        MismatchOperation mismatchOperation = undoMng.GetUndoOperation(OperationType.mismatch) as MismatchOperation;
                        // The mismatch flag is set true again for each move; the step records
                        // whatever value the flag had just before.
                        if (mismatchOperation != null)
                        {
                            //ここまででの元に戻す情報を記録する（先にするのがポイント）
                            mismatchOperation.SetOperationData(jgShapeMng.IsMisMatchWithCPoints, true);

                            //実体の変更は先に行う
                            jgShapeMng.IsMisMatchWithCPoints = true;

                            //オペレーション情報の終了
                            undoMng.PushUndoOperation();
                        }

                        // 形状リストを並び替える
                        this.SortShapeList(tempMinIndex - 1, sortList[sortListCount]);
                    }
                    // インクリメント
                    tempMinIndex = tempMinIndex + 1;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("err OrderMng.SortShapeListByDirection");
                throw e;
            }
            finally
            {
                this.undoMng.EndOperationRecord();
            }

            // 結果を返す
            return isSortShapeList;
        }


        // 並び替え対象のリストを作る
        private void prepareSortList(ref List<JgShape> _sortList, ref int _minIndex)
        {
            // 結果用の最小値を初期化する
            _minIndex = -1;

            // 処理用idx
            int idx = 0;

            // 経路の先頭の形状
            JgShape wrkroot = null;

            // 全ての形状を調べる
            foreach (JgShape jgshape in jgShapeList)
            {
                // ルート設定
                if (!jgshape.IsConnectStartSide)
                {
                    // 経路の先頭を保持
                    wrkroot = jgshape;
                    // 経路番号インクリメント
                    idx = idx + 1;
                }
                // 選択されているか
                if (!jgshape.IsSelected)
                {
                    // 選択状態が解除されればループ無効化
                    wrkroot = null;
                }
                else
                {
                    // 終端か
                    if (!jgshape.IsConnectEndSide)
                    {
                        // 終端なら経路の先頭を登録する
                        if (wrkroot != null)
                        {
                            // ワークバッファを登録する
                            _sortList.Add(wrkroot);
                            // 最小idの設定
                            if (_minIndex < 0)
                            {
                                // Only paths whose every shape from head to end is selected are
                                // collected: an unselected shape clears wrkroot, and only a new
                                // head sets it again. _minIndex gets the 1-based number of the
                                // first collected path, which is also the smallest because paths
                                // are visited in list order.
                                _minIndex = idx;
                            }
                            else
                            {
                                // 当該idが小さいか
                                if (_minIndex > idx)
                                {
                                    _minIndex = idx;
                                }
                            }
                        }
                    }
                }
            }
        }


        // 基準形状のインデックスを見つける
        private int searchPathIndex(JgShape _shape)
        {
            // idのために1づつ足していく
            int idx = -1;

            // 繰返し
            foreach (JgShape jgshape in jgShapeList)
            {
                // ルート設定
                if (!jgshape.IsConnectStartSide)
                {
                    // 経路番号インクリメント
                    idx = idx + 1;
                }

                // Returns the 0-based number of the path that contains _shape, since idx starts at
                // -1 and rises at each head. If the shape is not in the list, the number of the
                // last path is returned, or -1 for an empty list.
                if (jgshape.Equals(_shape))
                {
                    break;
                }
            }
            return idx;
        }


        // 並び替え比較関数（上）
        private static int listCompareToUp(JgShape shape1, JgShape shape2)
        {
            // Returns 1 when shape2 has the larger Y, which puts shape1 later, so larger Y values
            // come first.
            double _diff = shape2.Pt1.Y - shape1.Pt1.Y;
            if (_diff > 0.0)
            {
                return 1;
            }
            if (_diff == 0.0)
            {
                return 0;
            }
            return -1;
        }

        // 並び替え比較関数（下）
        private static int listCompareToDown(JgShape shape1, JgShape shape2)
        {
            // Mirror of the up comparer: smaller Y values come first.
            double _diff = shape1.Pt1.Y - shape2.Pt1.Y;
            if (_diff > 0.0)
            {
                return 1;
            }
            if (_diff == 0.0)
            {
                return 0;
            }
            return -1;
        }

        // 並び替え比較関数（左）
        private static int listCompareToLeft(JgShape shape1, JgShape shape2)
        {
            // Larger X values come first.
            double _diff = shape2.Pt1.X - shape1.Pt1.X;
            if (_diff > 0.0)
            {
                return 1;
            }
            if (_diff == 0.0)
            {
                return 0;
            }
            return -1;
        }

        // 並び替え比較関数（右）
        private static int listCompareToRight(JgShape shape1, JgShape shape2)
        {
            // Smaller X values come first.
            double _diff = shape1.Pt1.X - shape2.Pt1.X;
            if (_diff > 0.0)
            {
                return 1;
            }
            if (_diff == 0.0)
            {
                return 0;
            }
            return -1;
        }

        // キャンバス管理
        private CanvasMng canvasMng;
        // 形状管理
        private JGShapeMng jgShapeMng;
        // 元に戻す処理の管理
        private UndoMng undoMng;
        // 形状リスト
        private List<JgShape> jgShapeList;
        // 現在の順序インデックス
        private int orderIndex;
        // 並び替えを開始したか
        private bool isInitializeSort;
    };
}
