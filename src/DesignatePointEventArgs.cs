using System;

namespace fenvovo
{
    /// <summary>
    /// 点指定イベントの引数
    /// </summary>
    public class DesignatePointEventArgs : EventArgs
    {
        /// <summary>
        /// The event payload records which point changed, whether the X or the Y value changed, and
        /// the new value.
        /// </summary>
        private bool _isX;
        private double _newValue;
        /// <summary>
        /// Target stays Unknown until a sender sets it.
        /// </summary>
        private TargetPoints _target = TargetPoints.Unknown;

        public DesignatePointEventArgs()
        {
        }

        public TargetPoints Target
        {
            get { return _target; }
            set { _target = value; }
        }

        public bool IsX
        {
            get { return _isX; }
            set { _isX = value; }
        }

        public double NewValue
        {
            get { return _newValue; }
            set { _newValue = value; }
        }
    }
}
