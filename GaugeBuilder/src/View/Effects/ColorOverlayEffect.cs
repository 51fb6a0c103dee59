using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace GaugeBuilder.View.Effects
{
    /// <summary>
    /// Lays ColorFilter over an image, as strong as the colour's alpha; transparent pixels stay
    /// transparent. The compiled shader, ColorOverlayEffect.ps, is ps_2_0 bytecode written from
    /// this listing (the image is sampled premultiplied):
    ///   texld r0, t0, s0; mov r3, c0; mul r1, r3, c0.a; mul r1, r1, r0.a;
    ///   mad r2, r0, -c0.a, r0; add r2.rgb, r2, r1; mov r2.a, r0.a; mov oC0, r2
    /// </summary>
    public class ColorOverlayEffect : ShaderEffect
    {
        private static readonly PixelShader _PixelShader = new PixelShader
        {
            UriSource = new Uri("pack://application:,,,/GaugeBuilder;component/src/View/Effects/ColorOverlayEffect.ps")
        };

        public static readonly DependencyProperty InputProperty =
            ShaderEffect.RegisterPixelShaderSamplerProperty("Input", typeof(ColorOverlayEffect), 0);

        public static readonly DependencyProperty ColorFilterProperty =
            DependencyProperty.Register("ColorFilter", typeof(Color), typeof(ColorOverlayEffect),
                new UIPropertyMetadata(Colors.Transparent, PixelShaderConstantCallback(0)));

        public ColorOverlayEffect()
        {
            PixelShader = _PixelShader;
            UpdateShaderValue(InputProperty);
            UpdateShaderValue(ColorFilterProperty);
        }

        public Brush Input
        {
            get { return (Brush)GetValue(InputProperty); }
            set { SetValue(InputProperty, value); }
        }

        public Color ColorFilter
        {
            get { return (Color)GetValue(ColorFilterProperty); }
            set { SetValue(ColorFilterProperty, value); }
        }
    }
}
