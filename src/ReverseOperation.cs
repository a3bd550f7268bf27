/*
 * Undo record for reversing a run of sortListSize consecutive shapes that starts at sortStartIndex
 * on one layer. SetOperationData snapshots the run's outer connection flags, its start and end
 * extend states and the extend info around the run. Undo reverses the run again with those values,
 * reconnects both ends, restores the surrounding extend info and refreshes tooltips; redo only
 * repeats the reversal.
 */
namespace fenvovo
{
    /// <summary>
    /// 逆向き設定時のオペレーション情報
    /// </summary>
    class ReverseOperation : UndoOperation
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ReverseOperation()
        {
            isInitialized = false;
        }

        /// <summary>
        /// 逆向き生成で対象となる情報をセットする
        /// </summary>
        public void SetOperationData(bool isMainLayer, int sortIndex, int sortSize, bool isConnectStart, bool isConnectEnd,
            ExtendInfomation staEx, ExtendInfomation endEx, JGShapeMng shapeMng)
        {
            sortStartIndex = sortIndex;
            sortListSize = sortSize;
            this.isMain = isMainLayer;
            this._isConnectStartSide = isConnectStart;
            this._isConnectEndSide = isConnectEnd;
            // _startExInfo and _endExInfo are created with the record, so CopyData always has a
            // target to copy into.
            _startExInfo.CopyData(staEx);
            _endExInfo.CopyData(endEx);
            shapeMng.GetPrevExtendInfo(sortStartIndex, out this._prevExtendInfo, isMain);
            // The last shape of the run is at sortStartIndex + sortListSize - 1; for example,
            // start 4 and size 3 end at 6, and the next-side extend info is read there.
            shapeMng.GetNextExtendInfo(sortStartIndex + (sortListSize - 1), out this._nextExtendInfo, isMain);

            isInitialized = true;
        }

        /// <summary>
        /// 元に戻す
        /// </summary>
        public override void UndoOneOperation(JGShapeMng shapeMng)
        {
            //そのものを逆方向設定する（元に戻る）
            shapeMng.ReverseForUndo(isMain, sortStartIndex, sortListSize, _isConnectStartSide, _isConnectEndSide, _startExInfo, _endExInfo);

            //あらためて領域内の接続を完成
            shapeMng.ConnectShapePrevForUndo(sortStartIndex);
            // Reconnects the outer side of the first shape and of the last shape of the run, using
            // the same end index as SetOperationData.
            shapeMng.ConnectShapeNextForUndo(sortStartIndex + (sortListSize - 1));

            // 拡張延長度を戻す
            shapeMng.UndoPrevExtendInfo(sortStartIndex, this._prevExtendInfo, isMain);
            // 拡張延長度を戻す
            shapeMng.UndoNextExtendInfo(sortStartIndex + (sortListSize - 1), this._nextExtendInfo, isMain);
            //ShapeTooltipの更新
            shapeMng.UpdateTooltips();
        }

        /// <summary>
        /// 次に進む
        /// </summary>
        public override void RedoOneOperation(JGShapeMng shapeMng)
        {
            shapeMng.ReverseForRedo(isMain, sortStartIndex, sortListSize);
        }


        //自身の元あったインデックス番号
        protected int sortStartIndex;
        //ソート範囲の個数
        protected int sortListSize;
        //メインパスかどうか
        protected bool isMain;
      
        //逆向きを設定しても変更しない値の類
        //ソートリストの接続情報
        protected bool _isConnectStartSide;
        protected bool _isConnectEndSide;
        //始点接続線の延長線状態
        protected ExtendInfomation _startExInfo = new ExtendInfomation();
        //終点接続線の延長線状態
        protected ExtendInfomation _endExInfo = new ExtendInfomation();
        //範囲の直前と直後の延長度情報
        protected ExtendInfomation _prevExtendInfo;
        protected ExtendInfomation _nextExtendInfo;
    }
}
