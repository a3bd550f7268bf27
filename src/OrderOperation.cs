/*
 * Undo record for renumbering one path: it keeps the path number before and after the move and has
 * the shape manager reorder the list. The two numbers are passed as before then after on undo, and
 * swapped on redo.
 */
namespace fenvovo
{
    class OrderOperation : UndoOperation
    {
        public OrderOperation()
        {
            //移動前と移動後の両方をそろえてセットが完了したときに初めて初期化完了とする
            isInitialized = false;
        }

        /// <summary>
        /// 並び替えの生成で対象となる形状のインデックスをセットする
        /// </summary>
        public void SetOperationData(int paramBeforeIndex, int paramAfterIndex)
        {
            this.beforeIndex = paramBeforeIndex;
            this.afterIndex = paramAfterIndex;

            // One call supplies both numbers, so the record is complete at once.
            isInitialized = true;
        }

        /// <summary>
        /// 元に戻す
        /// </summary>
        public override void UndoOneOperation(JGShapeMng shapeMng)
        {
            // Equal numbers mean the path never moved, so both directions skip the reorder.
            if (beforeIndex == afterIndex)
            {
                return;
            }

            //インデックスを戻す
            shapeMng.OrderShapeListForUndo(beforeIndex, afterIndex);
        }

        /// <summary>
        /// 次に進む
        /// </summary>
        public override void RedoOneOperation(JGShapeMng shapeMng)
        {
            if (beforeIndex == afterIndex)
            {
                return;
            }

            //インデックスを並び替え後に戻す
            shapeMng.OrderShapeListForUndo(afterIndex, beforeIndex);
        }

        //自身のインデックスは－１で初期化し、オペレーション開始の時点に値を入れる
        protected int beforeIndex = -1;
        //自身のインデックスは－１で初期化し、オペレーション開始の時点に値を入れる
        protected int afterIndex = -1;
    }
}
