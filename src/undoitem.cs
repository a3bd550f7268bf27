/*
 * Collects the operations recorded during one edit as a single undo step. Each operation is
 * started with InitializeUndoOperation, filled in by the caller through the returned object, then
 * committed with FinalizeUndoOperation. Undo replays the list backwards and redo replays it
 * forwards against the given JGShapeMng.
 */
using System.Collections.Generic;

namespace fenvovo
{
    class UndoItem
    {
        /// <summary>
        /// Only operations that reported IsInitialized are added, in recording order.
        /// </summary>
        private List<UndoOperation> operationList = new List<UndoOperation>();
        private UndoOperation currentOperation;

        public UndoItem()
        {
        }

        /// <summary>
        /// 操作のOperationを取得し、初期化する。
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public UndoOperation InitializeUndoOperation(OperationType type)
        {
            // The previous operation is dropped here if it was never finalized; an OperationType
            // not listed below returns null.
            currentOperation = null;

            switch (type)
            {
                case OperationType.create:
                    currentOperation = new CreateOperation();
                    break;
                case OperationType.delete:
                    currentOperation = new DeleteOperation();
                    break;
                case OperationType.move:
                    currentOperation = new MoveOperation();
                    break;
                case OperationType.order:
                    currentOperation = new OrderOperation();
                    break;
                case OperationType.reverse:
                    currentOperation = new ReverseOperation();
                    break;
                case OperationType.mismatch:
                    currentOperation = new MismatchOperation();
                    break;
            }
            return currentOperation;
        }

        /// <summary>
        /// 操作の記録処理が完了したので、処理名を入れる。
        /// 操作がなかった場合は、操作がなかったことして処理の記録は変えない。
        /// </summary>
        public void FinalizeUndoOperation()
        {
            // An operation that was never filled in, or a null one, is discarded, so an edit with
            // no real change leaves the list as it was.
            if (this.currentOperation != null &&
                this.currentOperation.IsInitialized == true)
            {
                this.operationList.Add(this.currentOperation);
            }
        }

        /// <summary>
        /// この編集処理での動きを逆にして元に戻します。
        /// </summary>
        public void UndoOneItem(JGShapeMng shapeMng)
        {
            int nCount = this.operationList.Count;
            // Runs backwards so the last change is reverted first: for operations A then B, undo
            // runs B then A, while redo runs A then B.
            for (int nCnt = (nCount - 1); 0 <= nCnt; nCnt--)
            {
                this.operationList[nCnt].UndoOneOperation(shapeMng);
            }
        }

        /// <summary>
        /// この編集処理による変化をやりなおす。
        /// </summary>
        public void RedoOneItem(JGShapeMng shapeMng)
        {
            foreach (UndoOperation operation in this.operationList)
            {
                operation.RedoOneOperation(shapeMng);
            }
        }

        /// <summary>
        /// Undo/Redoの記録が必要かどうか
        /// </summary>
        /// <returns></returns>
        public bool IsNeedRecord()
        {
            if (operationList.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Undo/Redoの記録をクリアする
        /// </summary>
        public void ClearUndoOperationList()
        {
            int nAmount = this.operationList.Count;
            // Removing the whole range empties the list, and clearing currentOperation stops a
            // later finalize from adding the old operation.
            this.operationList.RemoveRange(0, nAmount);
            this.currentOperation = null;
        }
    }
}
