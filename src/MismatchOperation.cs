/*
 * Undo record for the shape manager's IsMisMatchWithCPoints flag: it stores the value before and
 * after a change, writes back the before value on undo and writes back the after value on redo.
 */
namespace fenvovo
{
    class MismatchOperation : UndoOperation
    {
        public MismatchOperation()
        {
            //変更前と変更後の両方をそろえてセットが完了したときに初めて初期化完了とする
            isInitialized = false;
        }

        /// <summary>
        /// 較正点未使用の警告情報をセットする
        /// </summary>
        public void SetOperationData(bool _isMismatchBefore, bool _isMismatchAfter)
        {
            isMismatchBefore = _isMismatchBefore;
            isMismatchAfter = _isMismatchAfter;

            // Both values arrive in one call, so the record is complete after the first call.
            isInitialized = true;
        }

        /// <summary>
        /// 元に戻す
        /// </summary>
        public override void UndoOneOperation(JGShapeMng shapeMng)
        {
            shapeMng.IsMisMatchWithCPoints = isMismatchBefore;
        }

        /// <summary>
        /// 次に進む
        /// </summary>
        public override void RedoOneOperation(JGShapeMng shapeMng)
        {
            shapeMng.IsMisMatchWithCPoints = isMismatchAfter;
        }

        //変更前の較正点ずれのステータス
        bool isMismatchBefore;
        //変更後の較正点ずれのステータス
        bool isMismatchAfter;
    }
}
