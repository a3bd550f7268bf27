using System.Windows;
namespace fenvovo
{
    /// <summary>
    /// 最大・最小スケール換算値
    /// </summary>
    internal struct _maxscalenum
    {
        /// <summary>横方向(X軸)に幾つスケールを用いるのか</summary>
        public int nX;
        /// <summary>縦方向(Y軸)に幾つスケールを用いるのか</summary>
        public int nY;
    }
    /// <summary>
    /// スケール関連の数値
    /// </summary>
    internal struct _scaledata
    {
        /// <summary>分母(座標値の分母 mm)</summary>
        public double denominator;
        /// <summary>数値の桁</summary>
        public double numberUnit;
        /// <summary>S(小)</summary>
        public int scaleS;
        /// <summary>M(中)</summary>
        public int scaleM;
        /// <summary>L(大)</summary>
        public int scaleL;
        /// <summary>N(無し)</summary>
        public int scaleN;
        /// <summary>G(グリッド)倍率</summary>
        public double scaleG;
    }
    /// <summary>
    /// 点名読み込み用構造体
    /// </summary>
    internal struct _pointnamedata
    {
        /// <summary>No</summary>
        public int No;
        /// <summary>点　種別</summary>
        public string TypeName;
        /// <summary>点名　日本語</summary>
        public string NameJp;
        /// <summary>点名　英語</summary>
        public string NameEn;
    }
}
