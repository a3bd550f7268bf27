namespace fenvovo
{
    /// <summary>
    /// 編集モード
    /// </summary>
    public enum EditMode : long
    {
        /// <summary>編集</summary>
        edit,
        /// <summary>点</summary>
        point,
        /// <summary>線</summary>
        line,
        /// <summary>楕円</summary>
        ellipse,
        /// <summary>円</summary>
        arc,
        /// <summary>移動命令</summary>
        order,
        /// <summary>点変更</summary>
        changePoints,
        /// <summary>円2つ指定版楕円</summary>
        ellipse2,
        /// <summary>自動移動命令</summary>
        autoArc,
        /// <summary>ツールオフセット変更</summary>
        tooloffset,
        /// <summary>通過点に変更</summary>
        changeToPassingPoint,
        /// <summary>停止点に変更</summary>
        changeToStopPoint,
    }
    /// <summary>
    /// 図形編集状態
    /// </summary>
    public enum EditStatus : long
    {
        /// <summary>未</summary>
        yet,
        //作図
        edit1,
        /// <summary>
        /// The numbered stages are steps of drawing one shape; each numbered stage follows the
        /// previous one until done is reached.
        /// </summary>
        edit2,
        edit3,
        //作図完了
        done,
        //変更
        move1,
        /// <summary>
        /// The move stages mirror the drawing stages but apply to changing an existing shape's
        /// points.
        /// </summary>
        move2,
        move3,
        //図形全体の移動完了状態
        moveAll,
    }
    /// <summary>
    /// 図形タイプ
    /// </summary>
    public enum ShapeStatus : long
    {
        /// <summary>
        /// The two changePoints values separate data being edited on the robot side from data being
        /// edited in the edit view.
        /// </summary>
        unknown,
        online,
        offline,
        support,    //layer support
        import,     //layer import
        edit,   //作図中データ
        changePointsRobot,   //点変更中データ
        changePointsEditView,   //点変更中データ
        // Flags OR-ed onto a status for the stroke colour (JgBrushMng); kept clear of the values above.
        connect = 0x100,
        reserved = 0x200,
        entrySupport = 0x400,
        start = 0x800,
    }
    /// <summary>
    /// 図形タイプ
    /// </summary>
    public enum ShapeType : long
    {
        /// <summary>
        /// Members take implicit values counting up from zero, so inserting or reordering members
        /// changes every later value.
        /// </summary>
        unknown,
        point,
        line,
        ellipse,
        arc,
    }
    /// <summary>
    /// 追加・削除・移動
    /// </summary>
    public enum OperationType
    {
        create,
        delete,
        move,
        order,
        reverse,
        mismatch
    }
}
