/*
 * Keeps a WPF Canvas's children in fixed drawing layers by tracking where each layer ends. Paths
 * of one kind then land above earlier layers and below later ones. In child order the layers are
 * support, offline, online, move, control-point and make paths, then selection rectangles, then
 * order buttons. Each insert or delete shifts every boundary at or after the touched position.
 * Order buttons are walked with a cursor: ResetEnumOrderButton, then NextEnumOrderButton until it
 * returns null, and EndEnumOrderButton collapses what is left.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;

namespace fenvovo {
    class CanvasMng {
        private Canvas canvas;

        /// <summary>
        /// Each index is the exclusive end of one layer and the start of the next. In child order
        /// forChangePointsIndex lies between forMoveInsertIndex and forMakeInsertIndex, and
        /// rectSelectInsertIndex is where the order buttons begin.
        /// </summary>
        private int supportInsertIndex; // サポート画像描画挿入位置
        private int offlineInsertIndex; // オフライン図形描画挿入位置
        private int onlineInsertIndex; // オンライン図形描画挿入位置
        private int forMoveInsertIndex; // 移動作図挿入位置
        private int forMakeInsertIndex; // 作図用挿入位置
        private int forChangePointsIndex; // 制御点描画挿入位置
        private int rectSelectInsertIndex; // 選択矩形描画挿入位置

        /// <summary>
        /// Cursor into the button region, starting at rectSelectInsertIndex; the flag below latches
        /// once the cursor passes the last child.
        /// </summary>
        private int enumOrderButtonIndex; // button順序取得用index
        private bool isEndEnumOrderButton; // button順序取得終了

        public CanvasMng(Canvas canvas) {
            this.canvas = canvas;
        }

        /// <summary>
        /// Inserts at the end of the chosen layer, then bumps that boundary and every later one,
        /// since those children all moved down a slot; earlier boundaries stay put. With online=4
        /// and forMove=6, an online path goes in at 4 and the two become 5 and 7. Unknown types add
        /// nothing.
        /// </summary>
        public void AddPath(Path path, AddPathType type) {
            try {
                switch (type) {
                    case AddPathType.support:
                        this.canvas.Children.Insert(this.supportInsertIndex, path);
                        this.supportInsertIndex += 1;
                        this.offlineInsertIndex += 1;
                        this.onlineInsertIndex += 1;
                        this.forMoveInsertIndex += 1;
                        this.forChangePointsIndex += 1;
                        this.forMakeInsertIndex += 1;
                        this.rectSelectInsertIndex += 1;
                        break;
                    case AddPathType.offline:
                        this.canvas.Children.Insert(this.offlineInsertIndex, path);
                        this.offlineInsertIndex += 1;
                        this.onlineInsertIndex += 1;
                        this.forMoveInsertIndex += 1;
                        this.forChangePointsIndex += 1;
                        this.forMakeInsertIndex += 1;
                        this.rectSelectInsertIndex += 1;
                        break;
                    case AddPathType.online:
                        this.canvas.Children.Insert(this.onlineInsertIndex, path);
                        this.onlineInsertIndex += 1;
                        this.forMoveInsertIndex += 1;
                        this.forChangePointsIndex += 1;
                        this.forMakeInsertIndex += 1;
                        this.rectSelectInsertIndex += 1;
                        break;
                    case AddPathType.forMove:
                        this.canvas.Children.Insert(this.forMoveInsertIndex, path);
                        this.forMoveInsertIndex += 1;
                        this.forChangePointsIndex += 1;
                        this.forMakeInsertIndex += 1;
                        this.rectSelectInsertIndex += 1;
                        break;
                    case AddPathType.forChangePoints:
                        this.canvas.Children.Insert(this.forChangePointsIndex, path);
                        this.forChangePointsIndex += 1;
                        this.forMakeInsertIndex += 1;
                        this.rectSelectInsertIndex += 1;
                        break;
                    case AddPathType.forMake:
                        this.canvas.Children.Insert(this.forMakeInsertIndex, path);
                        this.forMakeInsertIndex += 1;
                        this.rectSelectInsertIndex += 1;
                        break;
                    default:
                        break;
                }
            } catch (Exception ex) {
                Console.WriteLine("err canvasMng.AddPath");
                throw ex;
            }
        }

        /// <summary>
        /// Only boundaries strictly above the removed position drop by one; a boundary equal to it
        /// belongs to the next layer's first child. With support=2 and offline=5, removing index 3
        /// leaves support at 2 and makes offline 4.
        /// </summary>
        public void DeletePath(Path path) {
            int index = this.canvas.Children.IndexOf(path);
            this.canvas.Children.Remove(path);
            if (index < this.supportInsertIndex) this.supportInsertIndex -= 1;
            if (index < this.offlineInsertIndex) this.offlineInsertIndex -= 1;
            if (index < this.onlineInsertIndex) this.onlineInsertIndex -= 1;
            if (index < this.forMoveInsertIndex) this.forMoveInsertIndex -= 1;
            if (index < this.forChangePointsIndex) this.forChangePointsIndex -= 1;
            if (index < this.forMakeInsertIndex) this.forMakeInsertIndex -= 1;
            if (index < this.rectSelectInsertIndex) this.rectSelectInsertIndex -= 1;
        }

        /// <summary>
        /// This is the last path-like layer, so only its own boundary moves; the buttons after it
        /// shift by themselves.
        /// </summary>
        public void AddSelectRectangle(Rectangle rect) {
            try {
                this.canvas.Children.Insert(this.rectSelectInsertIndex, rect);
                this.rectSelectInsertIndex += 1;
            } catch (Exception ex) {
                Console.WriteLine("err canvasMng.AddSelectRectangle");
                throw ex;
            }
        }

        public void AddOrderButton(Button button) {
            try {
                this.canvas.Children.Add(button);
            } catch (Exception ex) {
                Console.WriteLine("err canvasMng.AddOrderButton");

                throw ex;
            }
        }

        public void SetCursor(Cursor cursor) {
            this.canvas.Cursor = cursor;
        }

        public void ResetEnumOrderButton() {
            this.enumOrderButtonIndex = this.rectSelectInsertIndex;
            this.isEndEnumOrderButton = false;
        }

        /// <summary>
        /// Returns the child at the cursor and advances. A child that is not a Button comes back as
        /// null, which ends the walk. Once the cursor reaches Count the flag stays set and every
        /// call returns null until ResetEnumOrderButton.
        /// </summary>
        public Button NextEnumOrderButton() {
            if (this.isEndEnumOrderButton || this.enumOrderButtonIndex >= this.canvas.Children.Count) {
                this.isEndEnumOrderButton = true;
            }

            if (this.isEndEnumOrderButton) {
                return null;
            }

            Button button = this.canvas.Children[this.enumOrderButtonIndex] as Button;
            this.enumOrderButtonIndex += 1;
            return button;
        }

        /// <summary>
        /// Starts from the current cursor, so buttons already handed out by NextEnumOrderButton
        /// keep their visibility and only the rest are collapsed; the cursor is then rewound.
        /// </summary>
        public void EndEnumOrderButton() {
            try {
                Button button = null;
                while (true) {
                    //列挙
                    button = NextEnumOrderButton();
                    if (button == null) break;

                    //非表示
                    button.Visibility = Visibility.Collapsed;
                }
                this.enumOrderButtonIndex = this.rectSelectInsertIndex;
                this.isEndEnumOrderButton = false;
            } catch (Exception ex) {
                Console.WriteLine("err CanvasMng.EndEnumOrderButton");
                throw ex;
            }
        }

        /// <summary>
        /// Both indices are relative to the first button, and the insert index applies after
        /// removal. With buttons A,B,C, moving 0 to 2 leaves B,C and then gives B,C,A.
        /// </summary>
        public void MoveOrderButtonPos(int srcIndex, int insertIndex) {
            Button button = this.canvas.Children[this.rectSelectInsertIndex + srcIndex] as Button;
            this.canvas.Children.RemoveAt(this.rectSelectInsertIndex + srcIndex);
            this.canvas.Children.Insert(this.rectSelectInsertIndex + insertIndex, button);
        }

        /// <summary>
        /// Clears every child and zeroes all layer boundaries; the enumeration cursor is left as it
        /// is.
        /// </summary>
        public void ResetCanvas() {
            this.canvas.Children.RemoveRange(0, this.canvas.Children.Count);
            this.supportInsertIndex = 0;
            this.offlineInsertIndex = 0;
            this.onlineInsertIndex = 0;
            this.forMoveInsertIndex = 0;
            this.forChangePointsIndex = 0;
            this.forMakeInsertIndex = 0;
            this.rectSelectInsertIndex = 0;
        }

        /// <summary>
        /// Raises only online and support paths to the top of their own layer; other layers, or a
        /// path not on the canvas (IndexOf -1), return unchanged. After removal the layer is one
        /// shorter, so boundary-1 is its last slot: with offline=3 and online=6, a path at 4 moves
        /// to 5. No boundary moves.
        /// </summary>
        public void PathToTopInGroup(Path path) {
            if (path == null) return;
            int index = this.canvas.Children.IndexOf(path);
            int idxOnTop = 0;
            if (index < this.onlineInsertIndex && index >= this.offlineInsertIndex) {
                idxOnTop = this.onlineInsertIndex - 1;
            } else if (index < this.supportInsertIndex && index >= 0) {
                idxOnTop = this.supportInsertIndex - 1;
            } else {
                return;
            }
            this.canvas.Children.Remove(path);
            this.canvas.Children.Insert(idxOnTop, path);
        }

    }
}
