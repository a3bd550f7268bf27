/*
 * Keeps a linear history of UndoItem entries, with indexUndo marking the last applied item, or -1
 * when there is none. To record an action, call BeginOperationRecord, then for each change call
 * GetUndoOperation, fill the operation and call PushUndoOperation, and finally call
 * EndOperationRecord. EndOperationRecord keeps the item only if it reports something to record.
 * Undo applies the item at the cursor and steps back; redo applies the item after it and steps
 * forward.
 */
using System;
using System.Collections.Generic;

namespace fenvovo
{
    /// <summary>
    /// 元に戻す処理の管理を行う
    /// </summary>
    class UndoMng
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UndoMng()
        {
        }

        /// <summary>
        /// オペレーション情報の記録の開始をする
        /// </summary>
        public void BeginOperationRecord()
        {
            this.currentItem = new UndoItem();
        }

        /// <summary>
        /// オペレーション情報の記録の終了をする
        /// </summary>
        public void EndOperationRecord()
        {
            // Calling End without a matching Begin, or calling End a second time, does nothing.
            if (this.currentItem == null)
            {
                return;
            }

            //操作履歴に差分があるなら
            if (this.currentItem.IsNeedRecord() == true)
            {
                //次に進める内容があるとき 現在位置以降を削除する
                //次に進める内容は現在の現在位置から１つ後のみ
                if ((this.indexUndo + 1 >= 0) && (this.indexUndo + 1 < this.itemList.Count))
                {
                    // A new item first drops every item that could be redone. Example: with 5
                    // items and indexUndo 2 after two undos, items 3 and 4 are removed, the new
                    // item is appended as index 3, and indexUndo becomes 3.
                    this.itemList.RemoveRange(this.indexUndo + 1, this.itemList.Count - (this.indexUndo + 1));
                }

                //差分があればアイテムを追加して現在位置を移動させる
                this.itemList.Add(this.currentItem);
                this.indexUndo = this.itemList.Count - 1;
            }
            //差分がなければ何もしない 

            //現在位置のポインタを空にする
            this.currentItem = null;
        }

        /// <summary>
        /// 現在記録中アイテムからオペレーション情報を取り出す
        /// </summary>
        public UndoOperation GetUndoOperation(OperationType type)
        {
            if (this.currentItem != null)
            {
                // Outside a recording this returns null, which callers treat as nothing to record.
                return this.currentItem.InitializeUndoOperation(type);
            }

            return null;
        }

        /// <summary>
        /// 現在記録中アイテムのオペレーション情報を確定する
        /// </summary>
        public void PushUndoOperation()
        {
            if (this.currentItem != null)
            {
                this.currentItem.FinalizeUndoOperation();
            }
        }

        /// <summary>
        /// 元に戻す処理
        /// </summary>
        public void ExecuteUndo(JGShapeMng shapeMng)
        {
            if ((this.indexUndo >= 0) && (this.indexUndo < this.itemList.Count))
            {
                // Example: with indexUndo 0, undo applies item 0 and leaves -1, so
                // CanExecuteUndoOperation turns false and redo would apply item 0 again.
                this.itemList[this.indexUndo].UndoOneItem(shapeMng);

                this.indexUndo--;
            }
        }

        /// <summary>
        /// 元に戻す処理が可能かを返す
        /// </summary>
        public bool CanExecuteUndoOperation()
        {
            if ((this.indexUndo >= 0) && (this.indexUndo < this.itemList.Count))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 次に進む処理
        /// </summary>
        public void ExecuteRedo(JGShapeMng shapeMng)
        {
            if ((this.indexUndo + 1 >= 0) && (this.indexUndo + 1 < this.itemList.Count))
            {
                this.itemList[this.indexUndo + 1].RedoOneItem(shapeMng);

                this.indexUndo++;
            }
        }

        /// <summary>
        /// 次に進む処理が可能かを返す
        /// </summary>
        public bool CanExecuteRedoOperation()
        {
            if ((this.indexUndo + 1 >= 0) && (this.indexUndo + 1 < this.itemList.Count))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// アイテムリストをクリアする
        /// </summary>
        public void ClearUndoItemList()
        {
            // Clears every item's operations before clearing the list itself, then resets the
            // cursor and any item being recorded.
            foreach (UndoItem item in this.itemList)
            {
                item.ClearUndoOperationList();
            }

            int count = this.itemList.Count;
            this.itemList.RemoveRange(0, count);

            this.indexUndo = -1;
            this.currentItem = null;
        }

        //現在記録中のアイテム
        UndoItem currentItem = null;

        //アイテム管理リスト
        List<UndoItem> itemList = new List<UndoItem>();

        //現在位置のポインタ
        int indexUndo = -1;
    }
}
