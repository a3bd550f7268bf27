using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows;
using System.Reflection;

namespace fenvovo
{
    class DebugMng
    {

        [DllImport( "kernel32.dll" )]
        static extern int GetStdHandle( Int32 nStdHandle );

        const int STD_OUTPUT_HANDLE = -11;

        [DllImport( "kernel32", EntryPoint = "AllocConsole" )]
        static extern bool AllocConsole();

        [DllImport( "kernel32.dll", EntryPoint = "SetConsoleTitle" )]
        static extern bool SetConsoleTitle( string lpConsoleTitle );

        // COORD構造体
        [StructLayout( LayoutKind.Sequential, Pack = 1 )]
        public struct Coord {
            public ushort x;
            public ushort y;
            public Coord( ushort tx, ushort ty )
            {
                this.x = tx;
                this.y = ty;
            }
        }

        // SMALL_RECT構造体
        [StructLayout( LayoutKind.Sequential, Pack = 1 )]
        public struct Small_Rect {
            public short Left;
            public short Top;
            public short Right;
            public short Bottom;
            public Small_Rect( short tLeft, short tTop, short tRight, short tBottom )
            {
                this.Left = tLeft;
                this.Top = tTop;
                this.Right = tRight;
                this.Bottom = tBottom;
            }
        }


        // Windows API SetConsoleScreenBufferSize
        [DllImport( "kernel32.dll", SetLastError = true )]
        public static extern bool SetConsoleScreenBufferSize( IntPtr hConsoleOutput, Coord dwSize );

        // Windows API SetConsoleWindowInfo
        [DllImport( "kernel32.dll", SetLastError = true )]
        public static extern bool SetConsoleWindowInfo( IntPtr hConsoleOutput, bool bAbsolute, ref Small_Rect lpConsoleWindow );


        public static void CreateConsole()
        {
#if DEBUGFUNC
            AllocConsole();
            SetConsoleTitle( "console" );

            // システムの標準出力をコンソールにマッピング
            Microsoft.Win32.SafeHandles.SafeFileHandle handle = new Microsoft.Win32.SafeHandles.SafeFileHandle( new IntPtr( GetStdHandle( STD_OUTPUT_HANDLE ) ), true );

            System.IO.FileStream fs = new System.IO.FileStream
                ( handle, System.IO.FileAccess.Write );

            System.Text.Encoding myEncoding = System.Text.Encoding.GetEncoding( 932 );

            System.IO.StreamWriter

                sw = new System.IO.StreamWriter( fs, myEncoding );

            sw.AutoFlush = true;

            Console.SetOut( sw );
#endif // DEBUGFUNC
        }


        /// <summary>
        /// デバッグ用文字列出力
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="newline"></param>
        public static void DPRINTF( string msg, bool newline = true )
        {
#if DEBUGFUNC
            Console.Write( msg );
            if( newline ) {
                Console.Write( Environment.NewLine );
            }
#endif // DEBUGFUNC
        }

        /// <summary>
        /// デバッグ用文字列出力
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="newline"></param>
        public static void DPRINTF( double val, bool newline = true )
        {
#if DEBUGFUNC
            DPRINTF( val.ToString(), newline );
#endif
        }

        /// <summary>
        /// デバッグ用オブジェクト文字列出力
        /// object間の参照があるとスタックオーバーフローしてしまう
        /// </summary>
        /// <param name="target"></param>
        public static void DPRINTF_OBJECT( object target )
        {
            DPRINTF_OBJECT( target, 0, 1 );
        }

        public static void DPRINTF_OBJECT( object target, int indent, int maxindent )
        {
#if DEBUGFUNC
            if( maxindent < indent ) {
                return;
            }
            const int indentCount = 4;
            string indentHead = (string.Empty).PadLeft( indent * indentCount, ' ' );

            if( target == null ) {
                DPRINTF( indentHead + "null" );
                return;
            }

            PropertyInfo[] infos = target.GetType().GetProperties();


            foreach( PropertyInfo info in infos ) {
                string name = info.Name;

                // indexerがあるとExceptionが発生する
                if( info.GetIndexParameters().Length > 0 ) {
                    DPRINTF( indentHead + name + " : [indexer] *** Not Support Indexer ***" );
                    continue;
                }

                object val = info.GetValue( target, null );
                if( val == null ) {
                    DPRINTF( indentHead + name + " : null" );
                    continue;
                }
                Type type = info.PropertyType;
                if( type.IsValueType || ( type == typeof( string ) ) ) {
                    DPRINTF( indentHead + name + " : " + val.ToString() );
                }
                else {
                    if( ( type == typeof( Array ) ) || type.IsSubclassOf( typeof( Array ) ) ) {
                        DPRINTF( indentHead + name + " : [array] " + val.ToString() );
                        Array arrayObj = (Array) val;
                        int len = arrayObj.GetLength( 0 );
                        for( int i = 0; i < len; ++i ) {
                            DPRINTF( indentHead + name + " [ " + i + " ] " );
                            DPRINTF_OBJECT( val, indent + 1, maxindent );
                        }
                    }
                    else if( ( type == typeof( System.Collections.IList ) ) ||
                        type.IsSubclassOf( typeof( System.Collections.IList ) ) )
                    {
                        DPRINTF( indentHead + name + " : [ilist] " + val.ToString() );
                        System.Collections.IList iList = (System.Collections.IList) val;
                        for( int i = 0; i < iList.Count; ++i ) {
                            DPRINTF( indentHead + name + " [ " + i + " ] " );
                            DPRINTF_OBJECT( iList[i], indent + 1, maxindent );
                        }
                    }
                    else if( ( type == typeof( System.Collections.ICollection ) ) ||
                        type.IsSubclassOf( typeof( System.Collections.ICollection ) ) )
                    {
                        DPRINTF( indentHead + name + " : [icollection] " + val.ToString() );
                        System.Collections.ICollection iCollection = (System.Collections.ICollection) val;
                        System.Collections.IEnumerator iEnumrator = iCollection.GetEnumerator();
                        for( int i = 0; i < iCollection.Count; ++i ) {
                            iEnumrator.MoveNext();
                            DPRINTF( indentHead + name + " [ " + i + " ] " );
                            if( !iEnumrator.Current.GetType().IsValueType ) {
                                DPRINTF_OBJECT( iEnumrator.Current, indent + 1, maxindent );
                            }
                            else {
                                DPRINTF( indentHead + "\t" + iEnumrator.Current.ToString() );
                            }
                        }
                    }
                    else {
                        DPRINTF( indentHead + name + " : [object] " + val.ToString() );
                        DPRINTF_OBJECT( val, indent + 1, maxindent );
                    }
                }
            }
#endif // DEBUGFUNC
        }

        public static void DPRINTF_CALLHISTORY()
        {
            // 呼び出し履歴を出力
            string strHistory = GetCallMethodHistory();
            DPRINTF( "-------------------------------------" );
            DPRINTF( strHistory, false );
            DPRINTF( "-------------------------------------" );
        }

        private static string GetCallMethodHistory()
        {
            string result = string.Empty;
            StackTrace stackTrace = new StackTrace( true );
            // 先頭のメソッド(このメソッド)は省く
            for( int i = 1; i < stackTrace.FrameCount; i++ ) {
                StackFrame sf = stackTrace.GetFrame( i );
                result += sf.GetMethod();
                result += " " + sf.GetMethod().ReflectedType;
                result += " " + sf.GetFileName();
                result += " " + sf.GetFileLineNumber();
                result += Environment.NewLine;
            }

            return result;
        }
    }

    public class CulcFillet
    {
        /// <summary>
        /// カバー3番の内接円の中心と接点、交点値(メインツール径補正軌跡を取得する場合に使用)
        /// </summary>
        /// <param name="a">カバー経路の始点座標</param>
        /// <param name="b">カバー経路（内接円用）の中間点座標</param>
        /// <param name="c">カバー経路の終点座標</param>
        /// <param name="r">内接円の半径(ツール径１，６，８パスツール半径)</param>
        /// <param name="centralPoint">内接円の中心</param>
        /// <param name="abContactPoint">内接円とAB線の接点</param>
        /// <param name="cbContactPoint">内接円とCB線の接点</param>
        /// <param name="crossPoint">内接円と延長線の交点</param>

        public EnumAngleStatus GetCentralPointOfInscribedCircle( System.Windows.Point a, System.Windows.Point b, System.Windows.Point c, double r,
            ref System.Windows.Point centralPoint, ref System.Windows.Point abContactPoint, ref System.Windows.Point cbContactPoint,
            ref System.Windows.Point crossPoint )
        {
            // 角度情報を取得
            OriginalAngle angle = new OriginalAngle( b );
            EnumAngleStatus angleStatus = angle.SetEndPoint( a, c );
            if( angleStatus != EnumAngleStatus.Normal ) {
                return angleStatus;
            }

            // 内接円とAB線の接点情報
            bool isContactPoinOfAC = angle.GetContactPointOfInscribedCircle( a, r, ref abContactPoint );
            if( !isContactPoinOfAC ) {
                return EnumAngleStatus.ContactPoinNotExitOnABLine;
            }
            // 内接円とCB線の接点情報
            bool isContactPoinOfBC = angle.GetContactPointOfInscribedCircle( c, r, ref cbContactPoint );
            if( !isContactPoinOfBC ) {
                return EnumAngleStatus.ContactPoinNotExitOnCBLine;
            }

            // 内接円の中心座標を求める
            centralPoint = angle.GetCentralPointOfInscribedCircle( r );
            crossPoint = angle.GetCrossPointOfInscribedCircle( r );
            return EnumAngleStatus.Normal;

        }

    }
}
