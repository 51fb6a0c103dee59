using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace GaugeBuilder.View.Effects
{
    /// <summary>
    /// Tints an image with ColorFilter. Its compiled pixel shader, ColorOverlayEffect.ps, is
    /// missing art: the file shipped is a placeholder that passes the image through unchanged.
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
