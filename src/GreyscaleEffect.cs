/*
 * Draws its input brush through a compiled pixel shader loaded from a pack URI. The static
 * constructor loads and freezes one PixelShader that every instance shares, and each instance
 * constructor attaches it and binds Input to sampler register 0.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace fenvovo
{
    /// <summary>
    /// ビットマップをグレーコンバートするクラス
    /// </summary>
    public class GreyscaleEffect : ShaderEffect
    {
        // DependencyProperty - Input
        public static readonly DependencyProperty InputProperty =
            RegisterPixelShaderSamplerProperty("Input", typeof(GreyscaleEffect), 0);

        /// <summary>
        /// シェーダーの実行に必要な情報（バイナリデータなど）を格納する
        /// </summary>
        private static PixelShader pixelShader;

        /// <summary>
        /// staticコンストラクタ
        /// </summary>
        static GreyscaleEffect()
        {
            // コンパイル済みのシェーダーのバイナリを読み込む
            pixelShader = new PixelShader();
            pixelShader.UriSource = Global.MakePackUri("CustomEffects/Bytecode/Greyscale.ps");
            // Freezing makes the shared shader immutable, so all instances and threads can use the
            // single object.
            pixelShader.Freeze();
        }

        public GreyscaleEffect()
        {
            this.PixelShader = pixelShader;
            // Pushes the current Input value to the shader register so the sampler is set before
            // any later change.
            this.UpdateShaderValue(InputProperty);
        }

        public Brush Input
        {
            get { return ((Brush)(this.GetValue(InputProperty))); }
            set { this.SetValue(InputProperty, value); }
        }
    }
}
