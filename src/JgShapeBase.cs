/*
 * Keeps one editable drawing shape (point, line, ellipse or arc) as three JgPoint coordinates plus
 * a set of WPF Path objects: the outline, the offset outline, a tool "execution image" and up to
 * three draggable point markers. InitializeShape builds the paths for the shape type, and
 * UpdateShape is then called with pixel coordinates to refresh each path's geometry, the
 * execution-image stroke, an optional tool-footprint geometry and the marker tooltips. The
 * editStatus field drives two workflows: UpdateEditStateForMake with SetPointForMake steps a new
 * shape through edit1, edit2 and edit3 to done, while GetEditStatusByPath, BeginEditStateForMove
 * and the SetPoint and Culc methods move chosen points of an existing shape. ImgOffset is state
 * shared between UpdateShape and the tool builders: it holds the execution-image geometry that the
 * builders read, while the geometry they produce replaces PathExecImg.Data.
 */
using System;
using System.Collections.Generic;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;

namespace fenvovo
{
  /// <summary>
  /// 描画状態やパス情報を持つ図形パーツ
  /// ＵＩ用に加工された図形
  /// </summary>
  class JgShapeBase : PathMaker
  {
    /// <summary> 図形種類 </summary>
    protected ShapeType shapeType;
    /// <summary> 補正状態 </summary>
    protected ShapeOffsetType shapeOffsetType;
    /// <summary> 図形形状状態 </summary>
    protected ShapeStatus shapeStatus;
    /// <summary> 編集状態 </summary>
    protected EditStatus editStatus;

    /// <summary> 移動／変更用の座標、拡張情報 </summary>
    protected JgPoint pt1 = new JgPoint();
    /// <summary>
    /// pt1, pt2 and pt3 hold millimetre values, judging by the mm arguments that write them and the
    /// MmToPixel conversion that reads Pt3, while UpdateShape receives pixel coordinates
    /// separately; for an ellipse pt3 is kept at the midpoint of pt1 and pt2, and for an arc pt3 is
    /// the middle point the arc passes through.
    /// </summary>
    protected JgPoint pt2 = new JgPoint();
    protected JgPoint pt3 = new JgPoint();

    /// <summary>
    /// ツール補正後の座標１：自身にのみ利用する情報
    /// </summary>
    public Point ToolOffsetPt1;

    /// <summary>
    /// ツール補正後の座標２：自身にのみ利用する情報
    /// </summary>
    public Point ToolOffsetPt2;

    /// <summary>
    /// ツール補正後の座標３：自身にのみ利用する情報
    /// </summary>
    public Point ToolOffsetPt3;

    /// <summary> 図形編集＆移動：Arcの中心座標変更かどうか </summary>
    protected bool isArcPointMove;

    /// <summary> 図形追加＆編集：補正方向 </summary>
    private JgMath.ptlinepos offsetDir;

    /// <summary> 図形情報：図形情報のＰａｔｈ </summary>
    protected Path pathMain;

    /// <summary> 図形情報：描画画像のＰａｔｈ </summary>
    protected Path pathExecImg;

    /// <summary> 図形情報：オフセットＰａｔｈ </summary>
    protected Path pathOffset;

    /// <summary> 図形情報：１点目のマーカーＰａｔｈ </summary>
    protected Path pathStartPoint;

    /// <summary> 図形情報：２点目のマーカーＰａｔｈ </summary>
    protected Path pathEndPoint;

    /// <summary> 図形情報：３点目のマーカーＰａｔｈ </summary>
    protected Path pathArcPoint;

    /// <summary> 図形追加＆編集：図形情報のＰａｔｈ名　：　例　ー＞　Path9901 </summary>
    protected string _pathMainName = string.Empty;

    /// <summary> 図形追加＆編集：描画画像のＰａｔｈ名　：　例　ー＞　Path9902 </summary>
    protected string _pathExecimgName = string.Empty;

    /// <summary> 図形追加＆編集：１点目のマーカーＰａｔｈ名　：　例　ー＞　Path9903 </summary>
    protected string _pathStartName = string.Empty;

    /// <summary> 図形追加＆編集：２点目のマーカーＰａｔｈ名　：　例　ー＞　Path9904 </summary>
    protected string _pathEndName = string.Empty;

    /// <summary> 図形追加＆編集：３点目のマーカーＰａｔｈ名　：　例　ー＞　Path9905 </summary>
    protected string _pathArcName = string.Empty;

    /// <summary> 描画画像を必要とするかどうか </summary>
    protected bool isEnableExecImg;

    /// <summary>
    /// isToolOffset and isToolOffsetStatus are only stored and returned through IsToolOffset and
    /// IsToolOffsetStatus in this class; the status starts as ToolOffsetStatus.move.
    /// </summary>
    private bool isToolOffset;

    // ツール補正状態
    private ToolOffsetStatus isToolOffsetStatus = ToolOffsetStatus.move;

    /// <summary>ツール図形の１分割あたりの最大角度</summary>
    protected readonly double it_max = 30;

    public JgShapeBase()
      : base()
    {
    }

    #region プロパティ
    /// <summary>
    /// 図形タイプ
    /// </summary>
    public ShapeType ShapeType
    {
      set { shapeType = value; }
      get { return shapeType; }
    }

    /// <summary>
    /// 補正状態
    /// </summary>
    public ShapeOffsetType ShapeOffsetType
    {
      set { shapeOffsetType = value; }
      get { return shapeOffsetType; }
    }

    /// <summary>
    /// 形状状態
    /// </summary>
    public ShapeStatus ShapeStatus
    {
      set { shapeStatus = value; }
      get { return shapeStatus; }
    }

    /// <summary>
    /// 編集可能状態
    /// </summary>
    public EditStatus EditStatus
    {
      set { editStatus = value; }
      get { return editStatus; }
    }
    //--------
    public JgPoint Pt1 { get { return pt1; } set { pt1 = value; } }
    /// <summary>
    /// The Pt1 to Pt3 setters replace the whole JgPoint object, so the edit methods below then work
    /// on the new instance and a caller still holding the earlier instance no longer sees their
    /// changes.
    /// </summary>
    public JgPoint Pt2 { get { return pt2; } set { pt2 = value; } }
    public JgPoint Pt3 { get { return pt3; } set { pt3 = value; } }
    public bool IsArcPointMove { get { return isArcPointMove; } set { isArcPointMove = value; } }
    /// <summary>
    /// The setter caps the stored value by comparing the underlying sbyte numbers and keeping the
    /// smaller, so any value numbered above ptlinepos.right is stored as right, while lower values
    /// pass through unchanged.
    /// </summary>
    public JgMath.ptlinepos OffsetDir { get { return offsetDir; } set { offsetDir = (JgMath.ptlinepos)Math.Min((sbyte)JgMath.ptlinepos.right, (sbyte)value); } }

    /// <summary>
    /// 図形情報：図形情報のＰａｔｈ
    /// </summary>
    public Path PathMain
    {
      set { pathMain = value; }
      get { return pathMain; }
    }

    /// <summary>
    /// 図形情報：描画画像のＰａｔｈ
    /// </summary>
    public Path PathExecImg
    {
      set { pathExecImg = value; }
      get { return pathExecImg; }
    }

    /// <summary>
    /// 図形情報：オフセットＰａｔｈ
    /// </summary>
    public Path PathOffset
    {
      set { pathOffset = value; }
      get { return pathOffset; }
    }

    /// <summary>
    /// 図形追加＆編集：図形情報のＰａｔｈ名　：　ＭｍｗＰｕｂｌｉｃ．ｘｍｌの図形のＰａｔｈ要素のＩＤ属性情報
    /// </summary>
    public string PathMainName
    {
      set { _pathMainName = value; }
      get { return _pathMainName; }
    }

    /// <summary>
    /// 図形追加＆編集：描画画像のＰａｔｈ名　：　ＭｍｗＰｕｂｌｉｃ．ｘｍｌの図形のＰａｔｈ要素のＩＤ属性情報
    /// </summary>
    public string PathExecimgName
    {
      set { _pathExecimgName = value; }
      get { return _pathExecimgName; }
    }

    /// <summary>
    /// 描画範囲：オフセット
    /// </summary>
    public Geometry ImgOffset { set; get; }

    /// <summary>
    /// 描画範囲：ツール図形
    /// </summary>
    public Geometry ImgToolShape { set; get; }

    /// <summary>
    /// 図形情報：１点目のマーカーＰａｔｈ
    /// </summary>
    public Path PathStartPoint
    {
      set { pathStartPoint = value; }
      get { return pathStartPoint; }
    }

    /// <summary>
    /// 図形追加＆編集：１点目のマーカーＰａｔｈ名　：　ＭｍｗＰｕｂｌｉｃ．ｘｍｌの図形のＰａｔｈ要素のＩＤ属性情報
    /// </summary>
    public string PathStartName
    {
      set { _pathStartName = value; }
      get { return _pathStartName; }
    }

    /// <summary>
    /// 図形情報：２点目のマーカーＰａｔｈ
    /// </summary>
    public Path PathEndPoint
    {
      set { pathEndPoint = value; }
      get { return pathEndPoint; }
    }

    /// <summary>
    /// 図形追加＆編集：２点目のマーカーＰａｔｈ名　：　ＭｍｗＰｕｂｌｉｃ．ｘｍｌの図形のＰａｔｈ要素のＩＤ属性情報
    /// </summary>
    public string PathEndName
    {
      set { _pathEndName = value; }
      get { return _pathEndName; }
    }

    /// <summary>
    /// 図形情報：３点目のマーカーＰａｔｈ
    /// </summary>
    public Path PathArcPoint
    {
      set { pathArcPoint = value; }
      get { return pathArcPoint; }
    }

    /// <summary>
    /// 図形追加＆編集：３点目のマーカーＰａｔｈ名　：　ＭｍｗＰｕｂｌｉｃ．ｘｍｌの図形のＰａｔｈ要素のＩＤ属性情報
    /// </summary>
    public string PathArcName
    {
      set { _pathArcName = value; }
      get { return _pathArcName; }
    }

    /// <summary>
    /// データベースにすでにある座標データから、図形描画した座標（Ｐｔ１の方のみ移動された場合はＴＲＵＥ、違う場合はＦＡＬＳＥ）
    /// </summary>
    public bool IsStartEdited
    {
      // With no Extend on pt1 the setter does nothing and the getter reports false; IsEndEdited
      // and IsArcEdited apply the same rule to pt2 and pt3.
      set
      {
        if (pt1.Extend != null)
        {
          pt1.Extend.IsEdited = value;
        }
      }
      get
      {
        if (pt1.Extend == null)
        {
          return false;
        }
        else
        {
          return pt1.Extend.IsEdited;
        }
      }
    }

    /// <summary>
    /// データベースにすでにある座標データから、図形描画した座標（Ｐｔ２の方のみ移動された場合はＴＲＵＥ、違う場合はＦＡＬＳＥ）
    /// </summary>
    public bool IsEndEdited
    {
      set
      {
        if (pt2.Extend != null)
        {
          pt2.Extend.IsEdited = value;
        }
      }
      get
      {
        if (pt2.Extend == null)
        {
          return false;
        }
        else
        {
          return pt2.Extend.IsEdited;
        }
      }
    }

    /// <summary>
    /// データベースにすでにある座標データから、図形描画した座標（Ｐｔ３の方のみ移動された場合はＴＲＵＥ、違う場合はＦＡＬＳＥ）
    /// </summary>
    public bool IsArcEdited
    {
      set
      {
        if (pt3.Extend != null)
        {
          pt3.Extend.IsEdited = value;
        }
      }
      get
      {
        if (pt3.Extend == null)
        {
          return false;
        }
        else
        {
          return pt3.Extend.IsEdited;
        }
      }
    }

    /// <summary>
    ///  描画画像を必要とするかどうか
    /// </summary>
    public bool IsEnableExecImg { set { isEnableExecImg = value; } get { return isEnableExecImg; } }

    public bool IsToolOffset { set { isToolOffset = value; } get { return isToolOffset; } }
    public ToolOffsetStatus IsToolOffsetStatus { set { isToolOffsetStatus = value; } get { return isToolOffsetStatus; } }

    #endregion

    #region メソッド
    /// <summary>
    /// 図形からPathを生成して、図形に登録
    /// </summary>
    /// <param name="type">図形タイプ</param>
    public void InitializeShape(ShapeType type, ShapeStatus status, bool execImg, double dExecPix)
    {
      // The type, status and image flag are stored before any path is built, because
      // UpdateShapeExecImg, called inside the switch, reads shapeStatus to decide the stroke
      // width.
      try
      {
        // 図形種類
        shapeType = type;
        // 図形状態
        shapeStatus = status;
        // 描画画像を必要とするかどうか
        isEnableExecImg = execImg;


        // Paths are created in edit style only when the shape status is edit; every other status
        // passes false to the Create helpers.
        bool isEdit = false;
        if (ShapeStatus.edit == shapeStatus)
        {
          isEdit = true;
        }

        // Each case creates pathExecImg before calling UpdateShapeExecImg, which strokes
        // PathExecImg, so that path must exist first. A point gets line geometry for its image and
        // offset and a rectangle as its main path; ellipses and arcs get a third marker, lines
        // only start and end markers.
        switch (shapeType)
        {
          case ShapeType.point:
            pathExecImg = CreateLineGeometory(isEdit);
            UpdateShapeExecImg(dExecPix);
            pathOffset = CreateLineGeometory(isEdit);
            pathMain = CreateRectangleGeometory(isEdit);
            break;

          case ShapeType.line:
            pathExecImg = CreateLineGeometory(isEdit);
            UpdateShapeExecImg(dExecPix);
            pathOffset = CreateLineGeometory(isEdit);
            pathMain = CreateLineGeometory(isEdit);
            pathStartPoint = CreateRectangleGeometory(isEdit);
            pathEndPoint = CreateRectangleGeometory(isEdit);
            break;

          case ShapeType.ellipse:
            pathExecImg = CreateEllipseGeometory(isEdit);
            UpdateShapeExecImg(dExecPix);
            pathOffset = CreateEllipseGeometory(isEdit);
            pathMain = CreateEllipseGeometory(isEdit);
            pathStartPoint = CreateRectangleGeometory(isEdit);
            pathEndPoint = CreateRectangleGeometory(isEdit);
            pathArcPoint = CreateRectangleGeometory(isEdit);
            break;

          case ShapeType.arc:
            pathExecImg = CreateArcGeometory(isEdit);
            UpdateShapeExecImg(dExecPix);
            pathOffset = CreateArcGeometory(isEdit);
            pathMain = CreateArcGeometory(isEdit);
            pathStartPoint = CreateRectangleGeometory(isEdit);
            pathEndPoint = CreateRectangleGeometory(isEdit);
            pathArcPoint = CreateRectangleGeometory(isEdit);
            break;

          default:
            break;
        }
        // ImgOffset keeps a reference to the freshly created execution-image geometry; UpdateShape
        // puts it back into PathExecImg.Data before each update, and the tool builders read the
        // shape's outline from it.
        ImgOffset = PathExecImg.Data;
      }
      catch (System.Exception ex)
      {
        System.Console.WriteLine("err JgShapeBase.CreatePaths");
        throw ex;
      }

    }


    /// <summary>
    /// 図形初期化 
    /// </summary>
    /// <param name="mmX">登録情報座標Ｘ</param>
    /// <param name="mmY">登録情報座標Ｙ</param>
    public void ResetShape(double mmX, double mmY, bool isUpdatePoint)
    {
      // 登録座標を変更
      if (isUpdatePoint == true)
      {
        // When isUpdatePoint is true all three points collapse onto the given position, so the
        // shape starts with zero size; Z, R and Extend are left as they were. Either way
        // editStatus returns to yet, the first state of the UpdateEditStateForMake sequence.
        pt1.X = pt2.X = pt3.X = mmX;
        pt1.Y = pt2.Y = pt3.Y = mmY;
      }

      // 編集可能状態
      editStatus = EditStatus.yet;
    }

    /// <summary>
    /// 図形を更新
    /// </summary>
    /// <param name="pixelX1">Ｐｔ１のＸ座標</param>
    /// <param name="pixelY1">Ｐｔ１のＹ座標</param>
    /// <param name="pixelX2">Ｐｔ２のＸ座標</param>
    /// <param name="pixelY2">Ｐｔ２のＹ座標</param>
    /// <param name="pixelX3">Ｐｔ３のＸ座標</param>
    /// <param name="pixelY3">Ｐｔ３のＹ座標</param>
    public void UpdateShape(double pixelX1, double pixelY1, double pixelX2, double pixelY2, double pixelX3, double pixelY3, double dExecPix)
    {
      // Restoring ImgOffset first undoes the tool-footprint geometry that a previous
      // UpdateShapeExecImgTool call put into PathExecImg.Data, so the per-type update below starts
      // from the outline geometry again.
      try
      {
        // オフセット補正を一旦リセット
        PathExecImg.Data = ImgOffset;

        // isEdit is passed only to the ellipse and arc geometry updates; the line and rectangle
        // updates take no edit flag.
        bool isEdit = false;
        if (ShapeStatus.edit == shapeStatus)
        {
          isEdit = true;
        }

        switch (shapeType)
        {
          // Within each case the order is fixed: the execution image is reshaped,
          // UpdateShapeExecImg sets its stroke, UpdateShapeExecImgTool may swap its data for the
          // tool footprint, and only then are the main path and markers moved. A point uses a
          // zero-length line from pixel 1 to itself.
          case ShapeType.point:
            // 点出力
            UpdateLineGeometory(pathExecImg, pixelX1, pixelY1, pixelX1, pixelY1);
            UpdateShapeExecImg(dExecPix);
            UpdateShapeExecImgTool();
            UpdateRectangleGeometory(pathMain, pixelX1, pixelY1);
            // Tooltips are rebuilt only when the status is not edit, and they show the stored
            // millimetre values of pt1 to pt3 rather than the pixel arguments.
            if (ShapeStatus.edit != shapeStatus)
            {
              upDateTooltipString(pathMain, _pathMainName, pt1.X, pt1.Y, pt1.R);
            }
            break;

          case ShapeType.line:
            UpdateLineGeometory(pathExecImg, pixelX1, pixelY1, pixelX2, pixelY2);
            UpdateShapeExecImg(dExecPix);
            UpdateShapeExecImgTool();
            UpdateLineGeometory(pathMain, pixelX1, pixelY1, pixelX2, pixelY2);

            UpdateRectangleGeometory(pathStartPoint, pixelX1, pixelY1);
            UpdateRectangleGeometory(pathEndPoint, pixelX2, pixelY2);
            if (ShapeStatus.edit != shapeStatus)
            {
              upDateTooltipString(pathStartPoint, _pathStartName, pt1.X, pt1.Y, pt1.R);
              upDateTooltipString(pathEndPoint, _pathEndName, pt2.X, pt2.Y, pt2.R);
            }
            break;

          case ShapeType.ellipse:
            UpdateEllipseGeometory(pathExecImg, pixelX1, pixelY1, pixelX2, pixelY2, isEdit, pt2.Extend);
            UpdateShapeExecImg(dExecPix);
            UpdateShapeExecImgTool();
            UpdateEllipseGeometory(pathMain, pixelX1, pixelY1, pixelX2, pixelY2, isEdit, pt2.Extend);

            UpdateRectangleGeometory(pathStartPoint, pixelX1, pixelY1);
            UpdateRectangleGeometory(pathEndPoint, pixelX2, pixelY2);
            // The ellipse's third marker is placed at the pixel midpoint of points 1 and 2, so
            // (10,20) and (30,60) give (20,40); the ellipse case does not read pixelX3 or pixelY3.
            UpdateRectangleGeometory(pathArcPoint, (pixelX1 + pixelX2) / 2, (pixelY1 + pixelY2) / 2);
            if (ShapeStatus.edit != shapeStatus)
            {
              upDateTooltipString(pathStartPoint, _pathStartName, pt1.X, pt1.Y, pt1.R);
              // For an ellipse the end marker tooltip has no name and the midpoint marker carries
              // _pathEndName; neither passes an R value, so the null default of
              // upDateTooltipString leaves the R part out.
              upDateTooltipString(pathEndPoint, "", pt2.X, pt2.Y);
              upDateTooltipString(pathArcPoint, _pathEndName, pt3.X, pt3.Y);
            }
            break;

          case ShapeType.arc:
            UpdateArcGeometory(pathExecImg, pixelX1, pixelY1, pixelX2, pixelY2, pixelX3, pixelY3, isEdit);
            UpdateShapeExecImg(dExecPix);
            UpdateShapeExecImgTool();
            UpdateArcGeometory(pathMain, pixelX1, pixelY1, pixelX2, pixelY2, pixelX3, pixelY3, isEdit);

            UpdateRectangleGeometory(pathStartPoint, pixelX1, pixelY1);
            UpdateRectangleGeometory(pathEndPoint, pixelX2, pixelY2);
            UpdateRectangleGeometory(pathArcPoint, pixelX3, pixelY3);
            if (ShapeStatus.edit != shapeStatus)
            {
              upDateTooltipString(pathStartPoint, _pathStartName, pt1.X, pt1.Y, pt1.R);
              upDateTooltipString(pathEndPoint, _pathEndName, pt2.X, pt2.Y, pt2.R);
              upDateTooltipString(pathArcPoint, _pathArcName, pt3.X, pt3.Y, pt3.R);
            }
            break;

          default:
            break;
        }
      }
      catch (Exception ex)
      {
        System.Console.WriteLine("err JgShapeBase.UpdateShape");
        System.Console.WriteLine(ex.ToString());
        throw ex;
      }
    }

    /// <summary>
    /// 図形更新：実行描画画像
    /// </summary>
    private void UpdateShapeExecImg(double stroke)
    {
      // オブジェクトオンラインの時のみ、実行描画画像を表示する
      double l_stroke = (ShapeStatus.online == shapeStatus)
        && (ProjectMng.ToolIsShow) ? stroke : 0;

      // 開始端、終端の表示タイプの更新
      PenLineCap stroke_cap =
        (ToolShapeType.CIRCLE == ProjectMng.ToolShape_Type) ?
        PenLineCap.Round :
        ToolShapeInfo.LineCap;

      // ストローク（実行描画の図形幅）
      UpdateStroke(PathExecImg,
        l_stroke, stroke_cap, stroke_cap);
    }
    /// <summary>
    /// Replaces the execution image with a footprint of the tool: short segments oriented by the
    /// tool's mounting angle plus each point's R value, placed along the shape. It relies on
    /// UpdateShapeExecImg having run just before, which gives the stroke a width only for an online
    /// shape while ProjectMng.ToolIsShow is set, and picks round caps for a circular tool,
    /// otherwise ToolShapeInfo.LineCap.
    /// </summary>
    private void UpdateShapeExecImgTool()
    {
      // A zero stroke thickness means UpdateShapeExecImg chose to hide the image, so no footprint
      // is built and PathExecImg.Data keeps the outline that UpdateShape restored.
      if (!ToolShapeInfo.IsShow ||
          0 == PathExecImg.StrokeThickness)
      {
        return;
      }

      // The geometry is created before the cancel check, so when ToolShapeInfo.IsCancel is set an
      // empty, unfrozen StreamGeometry still replaces the data and nothing of the execution image
      // is drawn.
      StreamGeometry geometry = new StreamGeometry();

      // ツール図形が中断されていなければ描画
      if (!ToolShapeInfo.IsCancel)
      {
        using (StreamGeometryContext ctx = geometry.Open())
        {

          // The table maps each shape type to its builder; the arc builder itself falls back to
          // the line builder when ImgOffset is not a PathGeometry.
          Dictionary<ShapeType, Action<StreamGeometryContext>> figure_method = new Dictionary<ShapeType, Action<StreamGeometryContext>>{
            { ShapeType.point,   this.makePathExecimgTool_point },
            { ShapeType.line,    this.makePathExecimgTool_line },
            { ShapeType.ellipse, this.makePathExecimgTool_ellipse },
            { ShapeType.arc,     this.makePathExecimgTool_arc },
          };

          // The builder writes straight into the open context; leaving the using block closes the
          // stream before Freeze makes the geometry read-only.
          figure_method[shapeType](ctx);
        }
        geometry.Freeze();
      }

      // 配線ツール図形を線→開始端、終端のツール図形に切り替え
      PathExecImg.Data = ImgToolShape = geometry;
    }
    /// <summary>
    /// 図形更新：実行画像補正（点）[ツール図形]
    /// </summary>
    private void makePathExecimgTool_point(StreamGeometryContext ctx)
    {
      // The point footprint is a single segment centred on the line geometry's start point; an
      // ImgOffset that is not a LineGeometry draws nothing.
      LineGeometry line = ImgOffset as LineGeometry;
      if (null == line) { return; }

      Point p1 = line.StartPoint;

      double angle_deg = ToolShapeInfo.MountingAangle + this.Pt1.R;
      double half_w = ToolShapeInfo.DrawHeight_d2;

      // The point is tested as a 1 by 1 pixel rectangle against ToolShapeInfo.ViewportShape, so a
      // point outside that area produces no segment.
      Rect r = ToolShapeInfo.ViewportShape;
      Rect pt1 = new Rect(p1, new Size(1, 1));
      if (!r.IntersectsWith(pt1))
      {
        return;
      }

      // The angle is negated before conversion and the segment half-vector is (lx, ly) = (−sin,
      // cos) × half_w. With half_w 5, an angle of 0 gives (0, 5), a vertical segment from y−5 to
      // y+5, and 90 degrees gives (5, 0), a horizontal one.
      double angle = JgUtility.Deg_to_Rad(-angle_deg);
      double sin_d = Math.Sin(angle);
      double cos_d = Math.Cos(angle);
      double lx = -sin_d * half_w;
      double ly =  cos_d * half_w;

      // t1 and t2 are the two ends of the segment, mirrored about the point, so its length is
      // twice half_w.
      Point t1 = new Point(p1.X + lx, p1.Y + ly);
      Point t2 = new Point(p1.X - lx, p1.Y - ly);

      this.figureLine(ctx, t1, t2);
    }

    /// <summary>
    /// 図形更新：実行画像補正（直線）[ツール図形]
    /// </summary>
    private void makePathExecimgTool_line(StreamGeometryContext ctx)
    {
      // Lines use the start and end of the LineGeometry held in ImgOffset; a zero-length line, or
      // one whose bounding box misses the viewport, draws nothing.
      LineGeometry line = ImgOffset as LineGeometry;
      if (null == line) { return; }

      Point p1 = line.StartPoint;
      Point p2 = line.EndPoint;
      Vector diff = p2 - p1;

      double dist = Math.Sqrt((diff.X * diff.X) + (diff.Y * diff.Y));
      if (0 == dist) {
        return;
      }

      Rect r = ToolShapeInfo.ViewportShape;
      Rect pt1_2 = new Rect(p1, p2);
      if (!r.IntersectsWith(pt1_2))
      {
        return;
      }

      double tool_w = ToolShapeInfo.DrawWidth;
      double tool_h = ToolShapeInfo.DrawHeight;

      // tool_max is the span of the tool used to estimate how far its edge travels while it turns:
      // width plus height for an oval tool, the diagonal otherwise, so a 3 by 4 rectangle gives 5
      // and a 3 by 4 oval gives 7.
      double tool_max = ToolShapeType.OVAL == ProjectMng.ToolShape_Type ?
        tool_w + tool_h :                  // 楕円: 枠内に収まる最大の円の直径＝幅＋高さ
        Math.Sqrt(tool_w * tool_w + tool_h * tool_h);   // 四角: hypot（直角三角形の斜辺の長さ）

      double diff_angle = this.Pt2.R - this.Pt1.R;
      // bender is the arc length swept at radius tool_max/2 when the tool turns by diff_angle
      // degrees, tool_max × |diff| × π / 360. With tool_max 20 and a 90 degree turn it is about
      // 15.71, so a 100-pixel line gives work_len ≈ 115.71.
      double bender = tool_max * Math.Abs(diff_angle) * Math.PI / 360;
      double work_len = dist + bender;
      double quality = ToolShapeInfo.ViewQuality;
      // The step count is the work length times ViewQuality, raised to at least 3 and to at least
      // one step per started it_max (30) degrees of turn, then capped at Divide_max. Example:
      // work_len 115.71 with quality 0.1 gives 11, a 90 degree turn needs 90/30 + 1 = 4, so 11
      // steps are used. With no turn angle_divide is 0 and only the minimum of 3 applies.
      int divide = (int)(work_len * quality);

      int angle_divide = 0 == diff_angle ? 0 :
              (int)(Math.Abs(diff_angle) / it_max) + 1;

      divide = Math.Max(divide, 3);
      divide = Math.Max(divide, angle_divide);
      divide = Math.Min(divide, ToolShapeInfo.Divide_max);	// 分割上限

      Point startPoint = line.StartPoint;
      double angle1_deg = ToolShapeInfo.MountingAangle + this.Pt1.R;
      double half_w = ToolShapeInfo.DrawHeight_d2;

      double angle1 = JgUtility.Deg_to_Rad(-angle1_deg);
      double sin_d = Math.Sin(angle1);
      double cos_d = Math.Cos(angle1);
      double lx = -sin_d * half_w;
      double ly =  cos_d * half_w;

      // The first segment uses Pt1.R exactly; the loop then advances the centre by one step of the
      // line and rotates the half-vector by one step of the turn.
      Point t1 = new Point(startPoint.X + lx, startPoint.Y + ly);
      Point t2 = new Point(startPoint.X - lx, startPoint.Y - ly);

      this.figureLine(ctx, t1, t2);

      // Each step moves by diff/divide along the line and turns by diff_angle/divide, so after
      // divide steps startPoint sits at the line end with the full turn applied.
      double duration_deg = diff_angle / divide;

      double dx = diff.X / divide;
      double dy = diff.Y / divide;

      angle1 = JgUtility.Deg_to_Rad(-duration_deg);
      sin_d = Math.Sin(angle1);
      cos_d = Math.Cos(angle1);

      while (0 < divide)
      {
        startPoint.X += dx;
        startPoint.Y += dy;

        // angle1 is zero only when the line has no turn, and then the half-vector is left as it
        // is.
        if (0 != angle1)
        {
          // This is a 2D rotation by the negated step, matching the negation used for the first
          // segment, so the accumulated vector moves from the Pt1.R orientation toward Pt2.R.
          double tmp = cos_d * lx - sin_d * ly;
          ly = sin_d * lx + cos_d * ly;
          lx = tmp;
        }

        t1 = new Point(startPoint.X + lx, startPoint.Y + ly);
        t2 = new Point(startPoint.X - lx, startPoint.Y - ly);

        this.figureLine(ctx, t1, t2);
        divide--;
      }

      // The last segment is recomputed from Pt2.R instead of taken from the accumulated rotation,
      // so the end orientation does not carry rounding from the loop; it lies at the same position
      // as the loop's final segment.
      startPoint = line.EndPoint;
      double angle2_deg = ToolShapeInfo.MountingAangle + this.Pt2.R;

      angle1 = JgUtility.Deg_to_Rad(-angle2_deg);
      sin_d = Math.Sin(angle1);
      cos_d = Math.Cos(angle1);
      lx = -sin_d * half_w;
      ly =  cos_d * half_w;

      t1 = new Point(startPoint.X + lx, startPoint.Y + ly);
      t2 = new Point(startPoint.X - lx, startPoint.Y - ly);

      this.figureLine(ctx, t1, t2);
    }

    /// <summary>
    /// 図形更新：実行画像補正（円）[ツール図形]
    /// </summary>
    private void makePathExecimgTool_ellipse(StreamGeometryContext ctx)
    {
      // The ellipse footprint treats the shape as a circle: only RadiusX is read, and a zero
      // radius draws nothing.
      EllipseGeometry ellipse = ImgOffset as EllipseGeometry;
      if (null == ellipse) { return; }

      double radus = ellipse.RadiusX;
      if (0 == radus) {
        return;
      }
      Point center = ellipse.Center;

      Rect r = ToolShapeInfo.ViewportShape;
      // The visibility test uses the circle's bounding square, centre ± radius on both axes.
      double diameter = radus * 2;

      Point ellipse_p = new Point(center.X - radus, center.Y - radus);
      Size ellipse_s = new Size(diameter, diameter);
      Rect ellipse_r = new Rect(ellipse_p, ellipse_s);
      if (!r.IntersectsWith(ellipse_r))
      {
        return;
      }

      double tool_w = ToolShapeInfo.DrawWidth;
      double tool_h = ToolShapeInfo.DrawHeight;

      double tool_max = ToolShapeType.OVAL == ProjectMng.ToolShape_Type ?
        tool_w + tool_h :                  // 楕円: 枠内に収まる最大の円の直径＝幅＋高さ
        Math.Sqrt(tool_w * tool_w + tool_h * tool_h);   // 四角: hypot（直角三角形の斜辺の長さ）

      // The work length is the circumference of a circle whose diameter is the shape diameter plus
      // tool_max. Example: radius 50 and tool_max 10 give 110π ≈ 345.6; with quality 0.05 that is
      // 17 steps, above the minimum of 360/it_max = 12, before the Divide_max cap.
      double dist = (radus * 2 + tool_max) * Math.PI; // 円周
      double work_len = dist;
      double quality = ToolShapeInfo.ViewQuality;
      int divide = (int)(work_len * quality);

      divide = Math.Max(divide, (int)(360 / it_max));
      divide = Math.Min(divide, ToolShapeInfo.Divide_max);	// 分割上限

      // (divideX, divideY) is the offset from the centre to the current point on the circle,
      // starting at (radius, 0).
      double divideX = radus;
      double divideY = 0;

      // The tool orientation comes from Pt1.R for the whole circle: lx and ly are computed once
      // and the loop never rotates them.
      double angle1_deg = ToolShapeInfo.MountingAangle + this.Pt1.R;
      double half_w = ToolShapeInfo.DrawHeight_d2;

      double angle1 = JgUtility.Deg_to_Rad(-angle1_deg);
      double sin_d = Math.Sin(angle1);
      double cos_d = Math.Cos(angle1);
      double lx = -sin_d * half_w;
      double ly =  cos_d * half_w;

      Point t1 = new Point(divideX + center.X + lx, divideY + center.Y + ly);
      Point t2 = new Point(divideX + center.X - lx, divideY + center.Y - ly);

      this.figureLine(ctx, t1, t2);

      // Each of the divide steps rotates the circle offset by 360/divide degrees, negated, so
      // after the last step it is back at (radius, 0) and the final segment lies on the first one.
      double durationDeg = 360.0 / divide;

      angle1 = JgUtility.Deg_to_Rad(-durationDeg);
      sin_d = Math.Sin(angle1);
      cos_d = Math.Cos(angle1);

      while (0 < divide)
      {
        double tmp = cos_d * divideX - sin_d * divideY;
        divideY = sin_d * divideX + cos_d * divideY;
        divideX = tmp;

        t1 = new Point(divideX + center.X + lx, divideY + center.Y + ly);
        t2 = new Point(divideX + center.X - lx, divideY + center.Y - ly);

        this.figureLine(ctx, t1, t2);
        divide--;
      }
    }

    /// <summary>
    /// 図形更新：実行画像補正（円弧）[ツール図形]
    /// </summary>
    private void makePathExecimgTool_arc(StreamGeometryContext ctx)
    {
      // Arcs read a PathGeometry whose first figure's first segment is an ArcSegment; any other
      // geometry type is handed to the line builder, and a first segment that is not an arc draws
      // nothing.
      PathGeometry path = ImgOffset as PathGeometry;

      // 円弧は行けないので、直線
      if (null == path) {
        this.makePathExecimgTool_line(ctx);
        return;
      }

      PathFigure pathfigure = path.Figures[0];
      if (null == pathfigure) { return; }

      ArcSegment arc = pathfigure.Segments[0] as ArcSegment;
      if (null == arc) { return; }


      Point startPoint = pathfigure.StartPoint;   // 円弧の始点
      Point endPoint = arc.Point;                 // 円弧の終点

      // The middle point is not taken from the geometry but converted from Pt3's millimetre values
      // with JgScale.MmToPixel, one call per axis.
      Point middlePoint = new Point(
        JgScale.MmToPixel(this.Pt3.X, true),
        JgScale.MmToPixel(this.Pt3.Y, false));   // 円弧の中間点

      double centerX = 0;
      double centerY = 0;

      // CenterFrom3pt finds the circle through start, middle and end; when it reports failure no
      // footprint is drawn.
      bool retc = JgMath.CenterFrom3pt(
        startPoint.X, startPoint.Y,
        middlePoint.X, middlePoint.Y,
        endPoint.X, endPoint.Y,
        ref centerX, ref centerY);

      if (!retc)
      {
        return;
      }

      Point centerPoint = new Point(centerX, centerY);

      // The radius is the ArcSegment's width, used for the visibility square and for the arc
      // lengths below.
      double radus = arc.Size.Width;        // 半径
      double diameter = radus * 2;   // 直径

      Rect r = ToolShapeInfo.ViewportShape;

      Point arc_p = new Point(centerPoint.X - radus, centerPoint.Y - radus);
      Size arc_s = new Size(diameter, diameter);
      Rect arc_r = new Rect(arc_p, arc_s);
      if (!r.IntersectsWith(arc_r))
      {
        return;
      }

      // Whenever the sweep direction is not Clockwise the start and end points swap here, and the
      // tool angles swap further down, so both halves are traversed the same way round from
      // startPoint through middlePoint to endPoint.
      bool isCounterClockwise =
        (SweepDirection.Clockwise == arc.SweepDirection);

      if (!isCounterClockwise)
      {
        Point tmp;
        tmp = startPoint;
        startPoint = endPoint;
        endPoint = tmp;
      }

      Vector v1 = startPoint - centerPoint;
      Vector v2 = endPoint - centerPoint;
      Vector v3 = middlePoint - centerPoint;

      double angle1 = JgUtility.Rad_to_Deg(Math.Atan2(v1.Y, v1.X));
      double angle2 = JgUtility.Rad_to_Deg(Math.Atan2(v2.Y, v2.X));
      double angle3 = JgUtility.Rad_to_Deg(Math.Atan2(v3.Y, v3.X));
      // Atan2 gives angles between −180 and 180 degrees; adding 360 and taking the remainder turns
      // each difference into a sweep in [0, 360). Start at −90 and middle at 0 give 90, while
      // start at 0 and middle at −90 give 270.
      double diff_angle1 = (angle3 - angle1 + 360) % 360;
      double diff_angle2 = (angle2 - angle3 + 360) % 360;

      // The arc length of each half is diameter × sweep × π / 360, the radius times the sweep in
      // radians; a 90 degree sweep on radius 50 gives about 78.5.
      double dist1 = diameter * Math.Abs(diff_angle1) * Math.PI / 360;
      double dist2 = diameter * Math.Abs(diff_angle2) * Math.PI / 360;

      double tool_w = ToolShapeInfo.DrawWidth;
      double tool_h = ToolShapeInfo.DrawHeight;

      double tool_max = ToolShapeType.OVAL == ProjectMng.ToolShape_Type ?
        tool_w + tool_h :                  // 楕円: 枠内に収まる最大の円の直径＝幅＋高さ
        Math.Sqrt(tool_w * tool_w + tool_h * tool_h);   // 四角: hypot（直角三角形の斜辺の長さ）

      // Tool angles come from the R values of Pt1, Pt2 and Pt3; the middle angle belongs to the
      // arc's middle point, so each half turns the tool from its own end angle to that middle
      // angle.
      double s_angle = this.Pt1.R;
      double e_angle = this.Pt2.R;
      double m_angle = this.Pt3.R;
      double tmpAngle;

      if (!isCounterClockwise)
      {
        tmpAngle = s_angle;
        s_angle = e_angle;
        e_angle = tmpAngle;
      }

      double diff_angle_tool1 = m_angle - s_angle;
      double diff_angle_tool2 = e_angle - m_angle;

      double bender1 = tool_max * Math.Abs(diff_angle_tool1) * Math.PI / 360;
      double bender2 = tool_max * Math.Abs(diff_angle_tool2) * Math.PI / 360;
      double dist_b1 = dist1 + bender1;
      double dist_b2 = dist2 + bender2;

      double quality = ToolShapeInfo.ViewQuality;
      // Each half gets its own step count with the same rules as a line (length times quality, at
      // least 3, at least one step per started it_max degrees of tool turn); the Divide_max cap is
      // applied later inside figureArc.
      int divide1 = (int)(dist_b1 * quality);

      int angle_divide1 = 0 == diff_angle_tool1 ? 0 :
              (int)(Math.Abs(diff_angle_tool1) / it_max) + 1;

      divide1 = Math.Max(divide1, 3);
      divide1 = Math.Max(divide1, angle_divide1);

      int divide2 = (int)(dist_b2 * quality);

      int angle_divide2 = 0 == diff_angle_tool2 ? 0 :
              (int)(Math.Abs(diff_angle_tool2) / it_max) + 1;

      divide2 = Math.Max(divide2, 3);
      divide2 = Math.Max(divide2, angle_divide2);

      // Both halves use the same computed centre; the segment at the middle point is drawn twice,
      // as the end of the first half and the start of the second.
      this.figureArc(ctx,
        startPoint, middlePoint, centerPoint,
        s_angle, m_angle, diff_angle1, diff_angle_tool1, divide1);

      this.figureArc(ctx,
        middlePoint, endPoint, centerPoint,
        m_angle, e_angle, diff_angle2, diff_angle_tool2, divide2);
    }

    /// <summary>
    /// Adds one stroked segment from p1 to p2 as its own open figure, unless the segment's bounding
    /// rectangle misses ToolShapeInfo.ViewportTool; ToolShapeInfo.ExecImgLines counts only the
    /// segments actually added.
    /// </summary>
    private void figureLine(StreamGeometryContext ctx, Point p1, Point p2)
    {
      Rect r = ToolShapeInfo.ViewportTool;
      Rect pt1_2 = new Rect(p1, p2);
      if (!r.IntersectsWith(pt1_2))
      {
        return;
      }

      // ツールの上下に線（配線ツール：線）を描く
      ctx.BeginFigure(p1, true /* is filled */, false /* is closed */);
      ctx.LineTo(p2, true /* is stroked */, false /* is smooth join */);
      ToolShapeInfo.ExecImgLines++; // 描画線数を加算
    }

    /// <summary>
    /// Draws the footprint along one arc half: the segment position rotates about centerPoint_Shape
    /// by the shape sweep while its orientation rotates by the tool turn, both split into the same
    /// number of steps, with segments at the exact start and end angles framing the stepped ones.
    /// </summary>
    private void figureArc(StreamGeometryContext ctx, Point startPoint, Point endPoint, Point centerPoint_Shape,
      double sp_toolAngle_deg, double ep_toolAngle_deg,
      double rotateAngleShape_deg, double rotateAngleTool_deg,
      int divide_num)
    {
      double fromAngle_deg = ToolShapeInfo.MountingAangle + sp_toolAngle_deg;
      double half_w = ToolShapeInfo.DrawHeight_d2;

      double angle1 = JgUtility.Deg_to_Rad(-fromAngle_deg);
      double sin_d = Math.Sin(angle1);
      double cos_d = Math.Cos(angle1);
      double cur_lx = -sin_d * half_w;
      double cur_ly = cos_d * half_w;

      Point t1 = new Point(startPoint.X + cur_lx, startPoint.Y + cur_ly);
      Point t2 = new Point(startPoint.X - cur_lx, startPoint.Y - cur_ly);

      this.figureLine(ctx, t1, t2);

      // Besides the caller's count, each half needs at least one step per started it_max degrees
      // of whichever is larger, sweep or tool turn: a 100 degree sweep gives 100/30 + 1 = 4. The
      // result is then capped at Divide_max.
      double max_angle = Math.Max(Math.Abs(rotateAngleShape_deg), Math.Abs(rotateAngleTool_deg));
      int angle_divide = 0 == max_angle ? 0 :
              (int)(max_angle / it_max) + 1;

      int divide = Math.Max(divide_num, angle_divide);
      divide = Math.Min(divide, ToolShapeInfo.Divide_max);	// 分割上限

      if (0 < divide)
      {
        double durationDeg_Shape = rotateAngleShape_deg / divide;
        double durationDeg_Tool = rotateAngleTool_deg / divide;

        // The position rotates by the positive shape step, the direction in which the Atan2 sweep
        // was measured, while the orientation rotates by the negated tool step, as in the line and
        // point builders.
        angle1 = JgUtility.Deg_to_Rad(durationDeg_Shape);
        double d_sin = Math.Sin(angle1);
        double d_cos = Math.Cos(angle1);

        angle1 = JgUtility.Deg_to_Rad(-durationDeg_Tool);
        double t_sin = Math.Sin(angle1);
        double t_cos = Math.Cos(angle1);

        // (oriX, oriY) is the offset from the centre to startPoint; rotating it each step keeps
        // every segment at startPoint's distance from the centre.
        double oriX = startPoint.X - centerPoint_Shape.X;
        double oriY = startPoint.Y - centerPoint_Shape.Y;
        double tmpX = oriX;

        // 前回のラインの線端を元にループ
        while (0 < divide)
        {
          tmpX = d_cos * oriX - d_sin * oriY;
          oriY = d_sin * oriX + d_cos * oriY;
          oriX = tmpX;

          // angle1 now holds the tool step in radians, so a zero tool turn leaves the orientation
          // unrotated.
          if (0 != angle1)
          {
            double tmpLx = t_cos * cur_lx - t_sin * cur_ly;
            cur_ly = t_sin * cur_lx + t_cos * cur_ly;
            cur_lx = tmpLx;
          }

          t1 = new Point(oriX + centerPoint_Shape.X + cur_lx, oriY + centerPoint_Shape.Y + cur_ly);
          t2 = new Point(oriX + centerPoint_Shape.X - cur_lx, oriY + centerPoint_Shape.Y - cur_ly);

          this.figureLine(ctx, t1, t2);

          divide--;
        }
      }

      // The closing segment is rebuilt from ep_toolAngle_deg at endPoint itself, so rounding
      // accumulated in the loop does not shift the final position or angle.
      fromAngle_deg = ToolShapeInfo.MountingAangle + ep_toolAngle_deg;

      angle1 = JgUtility.Deg_to_Rad(-fromAngle_deg);
      sin_d = Math.Sin(angle1);
      cos_d = Math.Cos(angle1);
      cur_lx = -sin_d * half_w;
      cur_ly =  cos_d * half_w;

      t1 = new Point(endPoint.X + cur_lx, endPoint.Y + cur_ly);
      t2 = new Point(endPoint.X - cur_lx, endPoint.Y - cur_ly);

      this.figureLine(ctx, t1, t2);
    }

    /// <summary>
    /// 図形更新：オフセット
    /// </summary>
    /// <param name="pixelX1">Ｐｔ１のＸ座標</param>
    /// <param name="pixelY1">Ｐｔ１のＹ座標</param>
    /// <param name="pixelX2">Ｐｔ２のＸ座標</param>
    /// <param name="pixelY2">Ｐｔ２のＹ座標</param>
    /// <param name="pixelX3">Ｐｔ３のＸ座標</param>
    /// <param name="pixelY3">Ｐｔ３のＹ座標</param>
    public void UpdateShapeOffset(double pixelX1, double pixelY1, double pixelX2, double pixelY2, double pixelX3, double pixelY3)
    {
      // Moves only the offset outline; markers, tooltips and the execution image are untouched.
      // Ellipses and arcs are always updated with the non-edit flag, and ellipses with no Extend
      // information.
      try
      {
        switch (shapeType)
        {
          case ShapeType.point:
            // 点出力
            UpdateLineGeometory(pathOffset, pixelX1, pixelY1, pixelX1, pixelY1);
            break;
          case ShapeType.line:
            UpdateLineGeometory(pathOffset, pixelX1, pixelY1, pixelX2, pixelY2);
            break;
          case ShapeType.ellipse:
            UpdateEllipseGeometory(pathOffset, pixelX1, pixelY1, pixelX2, pixelY2, false, null);
            break;
          case ShapeType.arc:
            UpdateArcGeometory(pathOffset, pixelX1, pixelY1, pixelX2, pixelY2, pixelX3, pixelY3, false);
            break;
          default:
            break;
        }
      }
      catch (System.Exception ex)
      {
        System.Console.WriteLine("err JgShapeBase.UpdateShapeOffset");
        throw ex;
      }
    }
    /// <summary>
    /// 図形長押し：編集状態の更新
    /// </summary>
    public void UpdateEditStateForMake()
    {
      // Each call advances creation by one step and reveals the marker for the point about to be
      // placed: yet to edit1 shows the main path and, except for a point, the start marker; edit1
      // to edit2 shows the end marker, or for an ellipse outside ellipse edit mode the midpoint
      // marker; from edit2 a line or ellipse finishes, while an arc goes to edit3 and shows its
      // middle marker.
      try
      {
        if (EditStatus.yet == editStatus)
        {
          editStatus = EditStatus.edit1;

          pathMain.Visibility = Visibility.Visible;
          if (ShapeType.point != shapeType)
          {
            PathStartPoint.Visibility = Visibility.Visible;
          }
        }
        else if (EditStatus.edit1 == editStatus)
        {
          // A point is complete after one placement and finishes here without making its execution
          // image visible, unlike the other types.
          if (ShapeType.point == shapeType)
          {
            editStatus = EditStatus.done;
            return;
          }

          editStatus = EditStatus.edit2;
          if (ShapeType.ellipse == shapeType)
          {
            if (EditMode.ellipse == AppSettings.ActiveEditMode)
            {
              PathEndPoint.Visibility = Visibility.Visible;
            }
            else
            {
              PathArcPoint.Visibility = Visibility.Visible;
            }
          }
          else
          {
            PathEndPoint.Visibility = Visibility.Visible;
          }
        }
        else if (EditStatus.edit2 == editStatus)
        {
          // Lines and ellipses are defined by two placed points, so reaching this state ends their
          // creation and shows the execution image.
          if ((ShapeType.line == shapeType) ||
            (ShapeType.ellipse == shapeType))
          {
            pathExecImg.Visibility = System.Windows.Visibility.Visible;
            editStatus = EditStatus.done;
            return;
          }
          else
          {
            editStatus = EditStatus.edit3;
            PathArcPoint.Visibility = Visibility.Visible;
          }
        }
        else if (EditStatus.edit3 == editStatus)
        {
          // done and the move states match none of the branches, so further calls change nothing.
          pathExecImg.Visibility = System.Windows.Visibility.Visible;
          editStatus = EditStatus.done;
        }
      }
      catch (Exception ex)
      {
        System.Console.WriteLine("err JgShapeBase.UpdateEditStateForMake");
        throw ex;
      }
    }

    /// <summary>
    /// 図形長押し＆移動：位置を指定
    /// </summary>
    /// <param name="mmX">移動先Ｘ座標</param>
    /// <param name="mmY">移動先Ｙ座標</param>
    public void SetPointForMake(double mmX, double mmY)
    {
      // The state reached through UpdateEditStateForMake decides which points follow the cursor;
      // in edit1 all three follow, so the shape stays zero-sized until the next state.
      if (EditStatus.edit1 == this.EditStatus)
      {
        this.pt3.X = this.pt2.X = this.pt1.X = mmX;
        this.pt3.Y = this.pt2.Y = this.pt1.Y = mmY;
      }
      else if (EditStatus.edit2 == this.EditStatus)
      {
        // In ellipse edit mode the cursor drags pt2 and pt3 stays the midpoint. Otherwise the
        // cursor drags pt3 as the centre and pt2 is pt1 mirrored through it, rounded to 4
        // decimals: pt1 (0,0) and cursor (5,2) give pt2 (10,4).
        if (ShapeType.ellipse == shapeType)
        {
          if (EditMode.ellipse == AppSettings.ActiveEditMode)
          {
            this.pt2.X = mmX;
            this.pt2.Y = mmY;
            this.pt3.X = (this.pt1.X + pt2.X) / 2;
            this.pt3.Y = (this.pt1.Y + pt2.Y) / 2;
            return;
          }
          this.pt3.X = mmX;
          this.pt3.Y = mmY;
          this.pt2.X = Math.Round(this.pt1.X + (this.pt3.X - this.pt1.X) * 2, 4);
          this.pt2.Y = Math.Round(this.pt1.Y + (this.pt3.Y - this.pt1.Y) * 2, 4);
          return;
        }
        // Lines and arcs move pt2 and pt3 together in edit2; for an arc, edit3 then moves only
        // pt3, the middle point.
        this.pt3.X = this.pt2.X = mmX;
        this.pt3.Y = this.pt2.Y = mmY;
      }
      else if (EditStatus.edit3 == this.EditStatus)
      {
        this.pt3.X = mmX;
        this.pt3.Y = mmY;
      }
    }

    /// <summary>
    /// 図形一括配置：絶対座標
    /// </summary>
    /// <param name="mmX1">移動先Ｘ座標</param>
    /// <param name="mmY1">移動先Ｙ座標</param>
    public void SetPointAllAbsolute(double mmX1, double mmY1, double mmX2, double mmY2, double mmX3, double mmY3)
    {
      // Sets all three positions at once and marks the shape done without passing through the
      // creation states; Z, R and Extend are kept.
      pt1.X = mmX1;
      pt1.Y = mmY1;
      pt2.X = mmX2;
      pt2.Y = mmY2;
      pt3.X = mmX3;
      pt3.Y = mmY3;

      editStatus = EditStatus.done;
    }

    /// <summary>
    /// 図形編集＆移動：編集状態の更新:位置変更
    /// </summary>
    public EditStatus GetEditStatusByPath(Path path)
    {
      // Maps a clicked path to the move state for that part: the main path means moving the whole
      // shape, a marker means moving its point. A path matching none of them yields yet, and
      // pathMain is checked first.
      EditStatus editStatus = EditStatus.yet;

      // xmlのpathと比較して、edit番号を返す
      if (path.Equals(pathMain))
      {
        editStatus = EditStatus.moveAll;
      }
      else if (path.Equals(pathStartPoint))
      {
        editStatus = EditStatus.move1;
      }
      else if (path.Equals(pathEndPoint))
      {
        editStatus = EditStatus.move2;
      }
      else if (path.Equals(pathArcPoint))
      {
        editStatus = EditStatus.move3;
      }
      return editStatus;
    }

    /// <summary>
    /// 図形編集＆移動：編集状態の更新:位置変更
    /// </summary>
    public void BeginEditStateForMove(EditStatus status)
    {
      // The status set here, such as one from GetEditStatusByPath, selects which points the
      // SetPoint and Culc methods change until EndEditStateForMove sets done.
      editStatus = status;
    }

    /// <summary>
    /// 図形編集＆移動：編集状態の更新:位置変更
    /// </summary>
    public void EndEditStateForMove()
    {
      editStatus = EditStatus.done;
    }

    /// <summary>
    /// 図形編集＆移動：１点の移動：絶対座標指定
    /// </summary>
    /// <param name="mmX">移動先Ｘ座標</param>
    /// <param name="mmY">移動先Ｙ座標</param>
    public void SetPointOneAbsolute(double mmX, double mmY)
    {
      // In moveAll only a point shape takes the absolute position; other types keep their points
      // here, while SetPointRelative and MoveAllPointsRelative move all points.
      if (EditStatus.moveAll == this.editStatus)
      {
        if (ShapeType.point == shapeType)
        {
          pt1.X = mmX; pt1.Y = mmY;
        }
      }
      else if (EditStatus.move1 == this.editStatus)
      {
        pt1.X = mmX; pt1.Y = mmY;
      }
      else if (EditStatus.move2 == this.editStatus)
      {
        pt2.X = mmX; pt2.Y = mmY;
      }
      else if (EditStatus.move3 == this.editStatus)
      {
        pt3.X = mmX; pt3.Y = mmY;
      }

      // Whatever moved, an ellipse's pt3 is reset to the midpoint of pt1 and pt2, so a value
      // written to pt3 in move3 is replaced for an ellipse.
      if (ShapeType.ellipse == shapeType)
      {
        pt3.X = (pt1.X + pt2.X) / 2;
        pt3.Y = (pt1.Y + pt2.Y) / 2;
      }
    }

    /// <summary>
    /// 図形編集＆移動：１点の移動：相対座標指定
    /// </summary>
    /// <param name="mmX">移動距離Ｘ</param>
    /// <param name="mmY">移動距離Ｙ</param>
    public void SetPointRelative(JgShapeBase baseShape, double moveMmX, double moveMmY)
    {
      // Offsets are added to baseShape's points rather than the current ones, so repeated calls
      // with the total drag distance do not accumulate: base pt1 (10,10) and a drag of (3,−2) give
      // (13,8) on every call.
      if (EditStatus.moveAll == this.editStatus)
      {
        pt1.X = baseShape.pt1.X + moveMmX; pt1.Y = baseShape.pt1.Y + moveMmY;
        pt2.X = baseShape.pt2.X + moveMmX; pt2.Y = baseShape.pt2.Y + moveMmY;
        pt3.X = baseShape.pt3.X + moveMmX; pt3.Y = baseShape.pt3.Y + moveMmY;
      }
      else if (EditStatus.move1 == this.editStatus)
      {
        pt1.X = baseShape.pt1.X + moveMmX; pt1.Y = baseShape.pt1.Y + moveMmY;
      }
      else if (EditStatus.move2 == this.editStatus)
      {
        pt2.X = baseShape.pt2.X + moveMmX; pt2.Y = baseShape.pt2.Y + moveMmY;
      }
      else if (EditStatus.move3 == this.editStatus)
      {
        pt3.X = baseShape.pt3.X + moveMmX; pt3.Y = baseShape.pt3.Y + moveMmY;

        // For an ellipse the dragged midpoint sets pt2 as pt1 mirrored through it, so pt1 (0,0)
        // and pt3 (4,6) give pt2 (8,12); the midpoint recalculation below then returns pt3 to
        // (4,6).
        if (ShapeType.ellipse == shapeType)
        {
          pt2.X = (pt1.X + (pt3.X - pt1.X) * 2);
          pt2.Y = (pt1.Y + (pt3.Y - pt1.Y) * 2);
        }
      }

      if (ShapeType.ellipse == shapeType)
      {
        pt3.X = (pt1.X + pt2.X) / 2;
        pt3.Y = (pt1.Y + pt2.Y) / 2;
      }

    }

    /// <summary>
    /// 図形編集＆移動：全点の相対座標指定
    /// </summary>
    /// <param name="mmX">移動距離Ｘ</param>
    /// <param name="mmY">移動距離Ｙ</param>
    public void MoveAllPointsRelative(double moveMmX, double moveMmY)
    {
      // Unlike SetPointRelative this adds the offset to the current points, so each call moves the
      // shape further; an ellipse's pt3 is reset to the midpoint afterwards.
      pt1.X = pt1.X + moveMmX;
      pt1.Y = pt1.Y + moveMmY;
      pt2.X = pt2.X + moveMmX;
      pt2.Y = pt2.Y + moveMmY;
      pt3.X = pt3.X + moveMmX;
      pt3.Y = pt3.Y + moveMmY;

      if (ShapeType.ellipse == shapeType)
      {
        pt3.X = (pt1.X + pt2.X) / 2;
        pt3.Y = (pt1.Y + pt2.Y) / 2;
      }

    }

    /// <summary>
    /// 座標コピー
    /// </summary>
    /// <param name="x_src">コピー元</param>
    public void CopyCoordinate(JgShape x_src)
    {
      // Copies X, Y, Z and R of all three points from x_src but keeps this shape's Extend objects
      // and paths, then marks the shape done.
      pt1.X = x_src.pt1.X;
      pt1.Y = x_src.pt1.Y;
      pt1.Z = x_src.pt1.Z;
      pt1.R = x_src.pt1.R;
      pt2.X = x_src.pt2.X;
      pt2.Y = x_src.pt2.Y;
      pt2.Z = x_src.pt2.Z;
      pt2.R = x_src.pt2.R;
      pt3.X = x_src.pt3.X;
      pt3.Y = x_src.pt3.Y;
      pt3.Z = x_src.pt3.Z;
      pt3.R = x_src.pt3.R;
      editStatus = EditStatus.done;
    }
    /// <summary>
    /// ツール補正：ツール補正後の座標を図形の座標に反映
    /// </summary>
    public void CopyCoordinateFromToolOffset()
    {
      // Only X and Y come from the ToolOffsetPt fields; Z, R and Extend stay as they are, and the
      // shape is marked done.
      pt1.X = ToolOffsetPt1.X;
      pt1.Y = ToolOffsetPt1.Y;
      pt2.X = ToolOffsetPt2.X;
      pt2.Y = ToolOffsetPt2.Y;
      pt3.X = ToolOffsetPt3.X;
      pt3.Y = ToolOffsetPt3.Y;
      editStatus = EditStatus.done;
    }

    /// <summary>
    /// 図形追加：垂直や水平になるように角度を調整する
    /// </summary>
    /// <param name="newPosMmX">変更後の位置Ｘ</param>
    /// <param name="newPosMmY">変更後の位置Ｙ</param>
    public void CulcAngleSnapForMake(ref double newPosMmX, ref double newPosMmY)
    {
      // The adjustment depends on which point is being placed: none for the first, the second
      // point is passed to CulcJustAnglePointToPoint with pt1, and the arc middle point to
      // CulcJustCentralAngle with pt1 and pt2; the new position comes back through the ref
      // parameters.
      if (EditStatus.edit1 == this.EditStatus)
      {
        return;
      }
      else if (EditStatus.edit2 == this.EditStatus)
      {
        JgMath.CulcJustAnglePointToPoint(pt1.X, pt1.Y, ref newPosMmX, ref newPosMmY);
      }
      else if (EditStatus.edit3 == this.EditStatus)
      {
        JgMath.CulcJustCentralAngle(pt1.X, pt1.Y, pt2.X, pt2.Y, ref newPosMmX, ref newPosMmY);
      }

    }

    /// <summary>
    /// 図形編集＆移動：角度を保持して移動
    /// </summary>
    /// <param name="baseShape">退避座標</param>
    public void CulcAngleKeepForMove(JgShape baseShape)
    {
      double newPosMmX;
      double newPosMmY;
      // The non-dragged endpoint is restored from baseShape, and the dragged one is passed to
      // CulcKeepAnglePointToPoint with the original pair, fixed point first, so its result is tied
      // to the line's starting direction.
      if (EditStatus.move1 == this.editStatus)
      {
        pt2.X = baseShape.pt2.X;  // 移動対象外
        pt2.Y = baseShape.pt2.Y;  // 移動対象外

        newPosMmX = pt1.X;
        newPosMmY = pt1.Y;   // 移動対象
        JgMath.CulcKeepAnglePointToPoint(baseShape.pt2.X, baseShape.pt2.Y, baseShape.pt1.X, baseShape.pt1.Y, ref newPosMmX, ref newPosMmY);

        pt1.X = newPosMmX;
        pt1.Y = newPosMmY;  // 移動対象
      }
      else if (EditStatus.move2 == this.editStatus)
      {
        pt1.X = baseShape.pt1.X;
        pt1.Y = baseShape.pt1.Y;

        newPosMmX = pt2.X;
        newPosMmY = pt2.Y;
        JgMath.CulcKeepAnglePointToPoint(baseShape.pt1.X, baseShape.pt1.Y, baseShape.pt2.X, baseShape.pt2.Y, ref newPosMmX, ref newPosMmY);

        pt2.X = newPosMmX;
        pt2.Y = newPosMmY;
      }
      else if (EditStatus.move3 == this.editStatus)
      {
        // For an ellipse a move3 adjusts pt2 against the original pt1 and pt2 and leaves pt3 as
        // dragged; for an arc the dragged middle point is passed to CulcJustCentralAngle with the
        // current pt1 and pt2.
        if (ShapeType.ellipse == baseShape.shapeType)
        {
          pt1.X = baseShape.pt1.X;
          pt1.Y = baseShape.pt1.Y;

          newPosMmX = pt2.X;
          newPosMmY = pt2.Y;
          JgMath.CulcKeepAnglePointToPoint(baseShape.pt1.X, baseShape.pt1.Y, baseShape.pt2.X, baseShape.pt2.Y, ref newPosMmX, ref newPosMmY);

          pt2.X = newPosMmX;
          pt2.Y = newPosMmY;
        }
        else
        {
          newPosMmX = pt3.X;
          newPosMmY = pt3.Y;

          JgMath.CulcJustCentralAngle(pt1.X, pt1.Y, pt2.X, pt2.Y, ref newPosMmX, ref newPosMmY);

          pt3.X = newPosMmX;
          pt3.Y = newPosMmY;
        }
      }
    }

    /// <summary>
    /// 図形編集＆移動：大きさを保持して移動
    /// </summary>
    /// <param name="baseShape">退避座標</param>
    public void CulcSizeKeepForMove(JgShape baseShape)
    {
      // Keeps the shape's size while a point is dragged: a line keeps its original length, an
      // ellipse its original centre, an arc its original centre and radius. Results come back
      // through the ref variables and overwrite only the affected point.
      double distMm = 0;
      double centerMmX = 0;
      double centerMmY = 0;

      double newPosMmX;
      double newPosMmY;

      // The length comes from baseShape while the fixed endpoint is the current one, so the
      // dragged endpoint is placed at the original distance from where the other end now is.
      if (ShapeType.line == shapeType)
      {
        // 2点間の距離を計算
        distMm = JgMath.CulcDist(baseShape.pt1.X, baseShape.pt1.Y, baseShape.pt2.X, baseShape.pt2.Y, true);

        if (EditStatus.move1 == this.EditStatus)
        {
          newPosMmX = pt1.X; newPosMmY = pt1.Y;
          JgMath.CulcKeepLengthPointToPoint(distMm, pt2.X, pt2.Y, ref newPosMmX, ref newPosMmY);

          pt1.X = newPosMmX; pt1.Y = newPosMmY;
        }
        else if (EditStatus.move2 == this.EditStatus)
        {
          newPosMmX = pt2.X; newPosMmY = pt2.Y;
          JgMath.CulcKeepLengthPointToPoint(distMm, pt1.X, pt1.Y, ref newPosMmX, ref newPosMmY);

          pt2.X = newPosMmX; pt2.Y = newPosMmY;
        }
      }
      else if (ShapeType.ellipse == shapeType)
      {
        // 中心座標取得
        centerMmX = (baseShape.pt1.X + baseShape.pt2.X) / 2;
        // For an ellipse, dragging one point moves the opposite one: the dragged point and the
        // original centre are passed to CulcKeepCenterEllipse and the result is written to the
        // other point, while pt3 is not changed here.
        centerMmY = (baseShape.pt1.Y + baseShape.pt2.Y) / 2;// pt3は更新しない

        if (EditStatus.move1 == this.EditStatus)
        {
          newPosMmX = pt2.X; newPosMmY = pt2.Y;
          JgMath.CulcKeepCenterEllipse(centerMmX, centerMmY, pt1.X, pt1.Y, ref newPosMmX, ref newPosMmY);

          pt2.X = newPosMmX; pt2.Y = newPosMmY;
        }
        else if (EditStatus.move2 == this.EditStatus)
        {
          newPosMmX = pt1.X; newPosMmY = pt1.Y;
          JgMath.CulcKeepCenterEllipse(centerMmX, centerMmY, pt2.X, pt2.Y, ref newPosMmX, ref newPosMmY);

          pt1.X = newPosMmX; pt1.Y = newPosMmY;
        }
      }
      else if (ShapeType.arc == shapeType)
      {
        // 中心座標取得
        centerMmX = 0; centerMmY = 0;
        // When the three original points give no circle, the midpoint of pt1 and pt2 is used as
        // centre; the radius is then the distance from that centre to the original pt1.
        bool ret = JgMath.CenterFrom3pt(baseShape.pt1.X, baseShape.pt1.Y, baseShape.pt2.X, baseShape.pt2.Y, baseShape.pt3.X, baseShape.pt3.Y, ref centerMmX, ref centerMmY);
        if (!ret)
        {
          centerMmX = (baseShape.pt1.X + baseShape.pt2.X) / 2;
          centerMmY = (baseShape.pt1.Y + baseShape.pt2.Y) / 2;
        }

        // 半径
        distMm = JgMath.CulcDist(centerMmX, centerMmY, baseShape.pt1.X, baseShape.pt1.Y, true);

        // Every arc point, the middle one included, is passed with the fixed centre and radius to
        // CulcKeepCenterArc.
        if (EditStatus.move1 == this.EditStatus)
        {
          newPosMmX = pt1.X; newPosMmY = pt1.Y;
          JgMath.CulcKeepCenterArc(centerMmX, centerMmY, distMm, ref newPosMmX, ref newPosMmY);

          pt1.X = newPosMmX; pt1.Y = newPosMmY;
        }
        else if (EditStatus.move2 == this.EditStatus)
        {
          newPosMmX = pt2.X; newPosMmY = pt2.Y;
          JgMath.CulcKeepCenterArc(centerMmX, centerMmY, distMm, ref newPosMmX, ref newPosMmY);

          pt2.X = newPosMmX; pt2.Y = newPosMmY;
        }
        else if (EditStatus.move3 == this.EditStatus)
        {
          newPosMmX = pt3.X; newPosMmY = pt3.Y;
          JgMath.CulcKeepCenterArc(centerMmX, centerMmY, distMm, ref newPosMmX, ref newPosMmY);

          pt3.X = newPosMmX; pt3.Y = newPosMmY;
        }
      }
    }

    /// <summary>
    /// Swaps start and end together with their Z, R and Extend, reversing the direction of a line
    /// or arc; point and ellipse shapes are left unchanged, and no path is redrawn here.
    /// </summary>
    public void ReverseStartEndPath()
    {
      try
      {
        switch (shapeType)
        {
          case ShapeType.line:
          case ShapeType.arc:
            double oldPt1X = pt1.X;
            double oldPt1Y = pt1.Y;
            double oldPt1Z = pt1.Z;
            double oldPt1R = pt1.R;
            ExtendInfomation oldPt1Extend = pt1.Extend;
            pt1.X = pt2.X;
            pt1.Y = pt2.Y;
            pt1.Z = pt2.Z;
            pt1.R = pt2.R;
            pt1.Extend = pt2.Extend;
            pt2.X = oldPt1X;
            pt2.Y = oldPt1Y;
            pt2.Z = oldPt1Z;
            pt2.R = oldPt1R;
            pt2.Extend = oldPt1Extend;
            break;
        }
      }
      catch (System.Exception ex)
      {
        System.Console.WriteLine("err JgShapeBase.ReverseStartEndPath");
        throw ex;
      }
    }
    /// <summary>
    /// ツールヒント情報を保持：名前が入ったらツールヒント情報を上書き
    /// </summary>
    /// <param name="startName"></param>
    /// <param name="endName"></param>
    /// <param name="arcName"></param>
    /// <param name="mainName"></param>
    public void SetTooltipData(string startName, string endName, string arcName, string mainName)
    {
      // Non-empty names replace the stored names while null or empty ones keep them; each existing
      // marker gets a fresh tooltip with its stored coordinates and R, and the main path gets one
      // only for a point shape.
      string tooltipString = string.Empty;

      if (null != pathStartPoint)
      {
        if (!string.IsNullOrEmpty(startName))
        {
          _pathStartName = startName;
        }
        tooltipString = GetTooltipString(pathStartPoint, _pathStartName, pt1.X, pt1.Y, pt1.R);
        pathStartPoint.ToolTip = new ToolTip { Content = tooltipString };
      }

      if (null != pathEndPoint)
      {
        if (!string.IsNullOrEmpty(endName))
        {
          _pathEndName = endName;
        }
        tooltipString = GetTooltipString(pathEndPoint, _pathEndName, pt2.X, pt2.Y, pt2.R);
        pathEndPoint.ToolTip = new ToolTip { Content = tooltipString };
      }

      if (null != pathArcPoint)
      {
        if (!string.IsNullOrEmpty(arcName))
        {
          _pathArcName = arcName;
        }
        tooltipString = GetTooltipString(pathArcPoint, _pathArcName, pt3.X, pt3.Y, pt3.R);
        pathArcPoint.ToolTip = new ToolTip { Content = tooltipString };
      }

      if ((null != pathMain) && (ShapeType == ShapeType.point))
      {
        if (!string.IsNullOrEmpty(mainName))
        {
          _pathMainName = mainName;
        }
        tooltipString = GetTooltipString(pathMain, _pathMainName, pt1.X, pt1.Y, pt1.R);
        pathMain.ToolTip = new ToolTip { Content = tooltipString };
      }
    }

    /// <summary>
    /// Writes the name, when present, on its own line, then X and Y formatted with
    /// ParseInfo.Culture; when ProjectMng.IsAxisHorizontalX is false the values are swapped, so a
    /// stored (10, 20) shows as X:20 Y:10.
    /// </summary>
    private string GetTooltipString(Path targetPath, string name, double x, double y)
    {
      double temp_x = 0;
      double temp_y = 0;

      if (ProjectMng.IsAxisHorizontalX)
      {
        temp_x = x;
        temp_y = y;
      }
      else
      {
        temp_x = y;
        temp_y = x;
      }

      string str = string.Empty;
      if (!string.IsNullOrEmpty(name))
      {
        str += name + Environment.NewLine;
      }
      str += string.Format(ParseInfo.Culture, "X:{0}  Y:{1}  ", temp_x, temp_y);
      return str;
    }
    /// <summary>
    /// Appends R only when ProjectMng.EnableRAxis is non-zero and r has a value; a null r, as for
    /// the ellipse markers in UpdateShape, shows only X and Y.
    /// </summary>
    private string GetTooltipString(Path targetPath, string name, double x, double y, double? r)
    {
      string str = GetTooltipString(targetPath, name, x, y);

      if (0 == ProjectMng.EnableRAxis || !r.HasValue)
      {
        return str;
      }

      str += string.Format(ParseInfo.Culture, "R:{0}  ", r);

      return str;
    }

    /// <summary>
    /// Missing markers are skipped, so shape types without start, end or arc paths can go through
    /// the same calls in UpdateShape; a new ToolTip replaces any earlier one.
    /// </summary>
    private void upDateTooltipString(Path targetPath, string name, double x, double y, double? r = null)
    {
      if (null == targetPath)
      {
        return;
      }

      string tooltipString = GetTooltipString(targetPath, name, x, y, r);
      targetPath.ToolTip = new ToolTip { Content = tooltipString };
    }
    #endregion
  }
}
