// Stand-in for the Blend SDK's Microsoft.Expression.Media.Effects.BloomEffect (not served here): a
// plain shader effect without its pixel shader, which is compiled art that is not rebuilt here.
using System.Windows.Media.Effects;

namespace Microsoft.Expression.Media.Effects
{
    public sealed class BloomEffect : ShaderEffect
    {
    }
}
