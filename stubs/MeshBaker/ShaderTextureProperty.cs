// Stand-in for Mesh Baker: DigitalOpus.MB.Core.ShaderTextureProperty (src names only the type, in its TextureBlender interface).
namespace DigitalOpus.MB.Core
{
	public class ShaderTextureProperty
	{
	}
}
