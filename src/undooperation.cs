/*
 * Defines recorded edit operations for undo and redo. The base type supplies an IsInitialized flag
 * and empty Undo/Redo hooks. MakeOperation snapshots a shape's index, type, three points with
 * copies of their extend data, handle path names, layer, connection flags and edited flags, plus
 * the extend data of the shapes before and after it. CreateOperation uses that snapshot to remove
 * a created shape on undo and to register it again on redo. UndoItem keeps an operation only after
 * the full SetOperationData overload has marked it initialized.
 */
using System.Windows.Controls;
using System.Windows;

namespace fenvovo
{
    /// <summary>
    /// UndoOperationの機器クラス
    /// </summary>
    class UndoOperation
    {
        /// <summary>
        /// 処理を行おうする際に処理の確認として、インスタンス生成要素の存在を確認する
        /// </summary>
        protected bool isInitialized;

        /// <summary>
        /// isInitialized stays false by default; subclasses decide when an operation counts as
        /// recorded.
        /// </summary>
        public UndoOperation()
        {

        }

        /// <summary>
        /// インスタンス生成要素の存在の有無を確認するために使う
        /// </summary>
        public bool IsInitialized
        {
            get
            {
                return this.isInitialized;
            }
        }

        /// <summary>
        /// 操作の逆を行う
        /// </summary>
        /// <param name="shapeMng">操作を行う図形の成分に対するアクセスするクラスの前提条件</param>
        public virtual void UndoOneOperation(JGShapeMng shapeMng)
        {
            //使われる場合は各操作がオーバーライドする
        }

        /// <summary>
        /// 操作をそのまま行う
        /// </summary>
        /// <param name="shapeMng">操作を行う図形の成分に対するアクセスするクラスの前提条件</param>
        public virtual void RedoOneOperation(JGShapeMng shapeMng)
        {
            //使われる場合は各操作がオーバーライドする
        }
    }

    /// <summary>
    /// CreateOperationの前提クラス
    /// </summary>
    class MakeOperation : UndoOperation
    {
        /// <summary>
        /// Stays -1 until SetOperationData stores the shape's position.
        /// </summary>
        protected int index = -1;

        protected ShapeType type;
        protected double x1;
        protected double y1;
        protected double z1;
        protected double r1;
        protected double x2;
        protected double y2;
        protected double z2;
        protected double r2;
        protected double x3;
        protected double y3;
        protected double z3;
        protected double r3;

        /// <summary>
        /// Stays null when the shape's point has no extend data, and that null is passed back on
        /// redo.
        /// </summary>
        protected ExtendInfomation _pt1Extend;
        protected ExtendInfomation _pt2Extend;
        protected ExtendInfomation _pt3Extend;

        protected string _pathStartName = string.Empty;
        protected string _pathEndName = string.Empty;
        protected string _pathArcName = string.Empty;
        protected string _pathMainName = string.Empty;

        protected bool isMain;
        protected bool isConnectStartSide;
        protected bool isConnectEndSide;
        protected bool _isStartEdited;
        protected bool _isArcEdited;
        protected bool _isEndEdited;
        protected bool _isPrevEdited;
        protected bool _isNextEdited;

        /// <summary>
        /// These default objects are replaced by GetPrevNextExtendInfo through its out parameters;
        /// the undo path checks them for null before use.
        /// </summary>
        protected ExtendInfomation _prevExtendInfo = new ExtendInfomation();
        protected ExtendInfomation _nextExtendInfo = new ExtendInfomation();

        public MakeOperation()
        {
            this.isInitialized = false;
        }

        /// <summary>
        /// 前後図形へ移る時の拡張データを保存する
        /// </summary>
        /// <param name="index">削除する図形の番号</param>
        /// <param name="isMain">どちらのレイヤを操作しているのか</param>
        /// <param name="shapeMng">操作を行う図形の成分に対するアクセスするクラスの前提条件</param>
        public void SetOperationData(int index, bool isMain, JGShapeMng shapeMng)
        {
            // This overload records only the neighbours' extend data and does not set
            // isInitialized. It writes fields the other overload never touches, so the two can be
            // called in either order.
            shapeMng.GetPrevNextExtendInfo(index, out this._prevExtendInfo, out this._nextExtendInfo, isMain);
        }

        public void SetOperationData(int x_index, JgShape shape, bool x_isMain,
            bool isPrevEdit, bool isNextEdit, JGShapeMng shapeMng)
        {
            this.index = x_index;
            this.type = shape.ShapeType;

            this.x1 = shape.Pt1.X;
            this.y1 = shape.Pt1.Y;
            this.z1 = shape.Pt1.Z;
            this.r1 = shape.Pt1.R;
            // Extend data is copied into this operation's own object, reused if one exists, so
            // later edits to the shape's extend data do not change the snapshot.
            if (shape.Pt1.Extend != null)
            {
                if (_pt1Extend == null)
                {
                    _pt1Extend = new ExtendInfomation();
                }
                _pt1Extend.CopyData(shape.Pt1.Extend);
            }

            this.x2 = shape.Pt2.X;
            this.y2 = shape.Pt2.Y;
            this.z2 = shape.Pt2.Z;
            this.r2 = shape.Pt2.R;
            if (shape.Pt2.Extend != null)
            {
                if (_pt2Extend == null)
                {
                    _pt2Extend = new ExtendInfomation();
                }
                _pt2Extend.CopyData(shape.Pt2.Extend);
            }

            this.x3 = shape.Pt3.X;
            this.y3 = shape.Pt3.Y;
            this.z3 = shape.Pt3.Z;
            this.r3 = shape.Pt3.R;
            if (shape.Pt3.Extend != null)
            {
                if (_pt3Extend == null)
                {
                    _pt3Extend = new ExtendInfomation();
                }
                _pt3Extend.CopyData(shape.Pt3.Extend);
            }

            // Handle path names are kept so redo can give the recreated shape the same names.
            this._pathStartName = shape.PathStartName;
            this._pathEndName = shape.PathEndName;
            this._pathArcName = shape.PathArcName;
            this._pathMainName = shape.PathMainName;

            this.isMain = x_isMain;
            this.isConnectStartSide = shape.IsConnectStartSide;
            this.isConnectEndSide = shape.IsConnectEndSide;
            this._isPrevEdited = isPrevEdit;
            this._isNextEdited = isNextEdit;
            // Set last, so UndoItem keeps the operation only once the full snapshot has been
            // taken.
            this.isInitialized = true;
        }
    }

    /// <summary>
    /// 生成の記録を行うクラス
    /// </summary>
    class CreateOperation : MakeOperation
    {
        /// <summary>
        /// 生成した操作の逆をおこなす
        /// </summary>
        /// <param name="shapeMng">操作を行う図形の成分に対するアクセスするクラスの前提条件</param>
        public override void UndoOneOperation(JGShapeMng shapeMng)
        {
            // Undoing a creation deletes the shape at the saved index on the saved layer.
            shapeMng.DeleteShapeForUndo(this.index, this.isMain);

            if (this.isMain == true)
            {
                // Only for the main layer, the edited flags and the neighbours' extend data saved
                // before creation are written back to the shapes at index and index − 1, for
                // example 4 and 3 for a shape created at index 4.
                shapeMng.ResetEditedStatus(this.index, this._isPrevEdited, false, true);
                shapeMng.ResetEditedStatus(this.index - 1, false, this._isNextEdited, true);
                if (_prevExtendInfo != null)
                {
                    shapeMng.UndoPrevExtendInfo(index, this._prevExtendInfo, true);
                }
                if (_nextExtendInfo != null)
                {
                    shapeMng.UndoNextExtendInfo(index - 1, this._nextExtendInfo, true);
                }
            }
        }

        /// <summary>
        /// 生成した操作をそのまま行う
        /// </summary>
        /// <param name="shapeMng">操作を行う図形の成分に対するアクセスするクラスの前提条件</param>
        public override void RedoOneOperation(JGShapeMng shapeMng)
        {
            // isMain false selects the support layer, matching how the shape was recorded.
            LayerType lyType = LayerType.main;
            if (this.isMain == false)
            {
                lyType = LayerType.support;
            }

            // The shape is rebuilt from the saved coordinates and extend data at its saved index
            // and layer.
            JgShape shape = shapeMng.RegistNewShapeByCoordinate(this.type,
                this.x1, this.y1, this.z1, this.r1, this._pt1Extend,
                this.x2, this.y2, this.z2, this.r2, this._pt2Extend,
                this.x3, this.y3, this.z3, this.r3, this._pt3Extend,
                this.isConnectStartSide, this.isConnectEndSide, lyType, this.index, true);
            // Names and edited flags are applied only when registration returned a shape, but
            // ConnectShapeForUndo is called either way.
            if (shape != null)
            {
                shape.PathStartName = this._pathStartName;
                shape.PathEndName = this._pathEndName;
                shape.PathArcName = this._pathArcName;
                shape.PathMainName = this._pathMainName;
                if (isMain == true)
                {
                    // Edited flags are restored only for the main layer, as in UndoOneOperation.
                    shapeMng.SetEditedStatus(this.index, this._isPrevEdited, this._isNextEdited, true);
                }
            }
            shapeMng.ConnectShapeForUndo(index);
        }
    }
}
